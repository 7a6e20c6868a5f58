/*
 * Main WCF contract for production tracking. It looks up step types and steps, by type ID or by
 * type name, and sets a barcode's online time. It records operations and transport starts per
 * barcode, and reports, repairs and shelves errors by barcode or by order number. It also runs a
 * batch step over an order and adds patrol records. Its read calls return error, info, account and
 * order lists, orders filtered by release flag, and the barcodes of an order that have not yet
 * been scanned at a given step type.
 */
using NorthStar_DoMain.Data;
using System.Collections.Generic;
using System.ServiceModel;

namespace NorthStar_DoMain
{
    /// <summary>
    /// Most step calls share one signature: a barcode or order number, a step type ID, a step ID
    /// and an integer user, returning a string. The user is an int here, although NS_Operate and
    /// NS_Error store users as text. Update_NS_Barcode differs: it takes the user as text and
    /// returns an int. Error_NS_Error_All returns a list of NS_Error and Error_NS_Error_Top1
    /// returns a single one. NS_Patrol_Add returns a bool and passes the account number as text,
    /// which matches NS_Patrol.
    /// </summary>
    [ServiceContract]
    public interface INS_Service
    {   
        /// <summary>
        /// 获取所有工序节点
        /// </summary>
        [OperationContract]
        List<NS_StepType> Get_NS_StepTypeAll();

        /// <summary>
        /// 根据工序节点获取工序链
        /// </summary>
        [OperationContract]
        List<NS_Step> Get_NSStepByTypeID(int StepTypeID);

        /// <summary>
        /// 根据工序名称获取工序链
        /// </summary>
        [OperationContract]
        List<NS_Step> Get_NSStepByTypeName(string StepTypeName);

        /// <summary>
        /// 吊牌上线时间
        /// </summary>
        [OperationContract]
        int Update_NS_Barcode(string Barcode, string user);


        /// <summary>
        /// 工序操作
        /// </summary>
        [OperationContract]
        string Update_NS_OperateByOperate(string Barcode, int StepTypeID, int StepID, int OperateUser);

        /// <summary>
        ///  工序操作错误
        /// </summary>
        [OperationContract]
        string Error_NS_OperateByOperate(string Barcode, int StepTypeID, int StepID, int OperateUser);



        /// <summary>
        ///  工序操作错误根据订单号
        /// </summary>
        [OperationContract]
        string Error_NS_OperateByOperate_Order(string OrderNo, int StepTypeID, int StepID, int OperateUser);


        /// <summary>
        /// 工序错误修复根据订单号
        /// </summary>
        [OperationContract]
        string Error_NS_ErroUpdate_Order(string OrderNo, int StepTypeID, int StepID, int OperateUser);


        /// <summary>
        /// 错误Error表查询
        /// </summary>
        [OperationContract]
        List<NS_Error> Error_NS_Error_All();

        /// <summary>
        /// 错误Error表查询
        /// </summary>
        [OperationContract]
        NS_Error Error_NS_Error_Top1();

        /// <summary>
        /// Info消息表查询
        /// </summary>
        [OperationContract]
        List<NS_Info> Error_NS_Info_All();


        /// <summary>
        /// 工序错误修复
        /// </summary>
        [OperationContract]
        string Error_NS_ErroUpdate(string Barcode, int StepTypeID, int StepID, int OperateUser);


        /// <summary>
        /// 工序操作起始时间
        /// </summary>
        [OperationContract]
        string Update_NS_OperateByTransport(string Barcode, int StepTypeID, int StepID, int OperateUser);


        /// <summary>
        /// 上架时间
        /// </summary>
        [OperationContract]
        string Error_NS_ErroUpdateByShelvedDate(string Barcode, int StepTypeID, int StepID, int OperateUser);


        /// <summary>
        /// 账户权限查询所有
        /// </summary>
        [OperationContract]
        List<NS_Account> NS_Account_All();



        /// <summary>
        /// 订单表查询所有订单 Home
        /// </summary>
        [OperationContract]
        List<NS_Orders> NS_Orders_All();

        /// <summary>
        /// 订单表根据发布状态查询订单
        /// </summary>
        [OperationContract]
        List<NS_Orders> NS_Orders_ByReseasStatus(bool ReseasStatus);


        /// <summary>
        /// 根据订单，查询吊牌表没有扫描过此工序的吊牌
        /// </summary>
        [OperationContract]
        List<NS_Barcode> NS_BarcodeByNotStartOrders(string OrderNo, int typeID);

     
        /// <summary>
        /// 批量操作
        /// </summary>
        [OperationContract]
        string Batch(string orderNo, int StepTypeID, int StepID, int OperateUser);


        /// <summary>
        /// 添加巡查记录
        /// </summary>
        [OperationContract]
        bool NS_Patrol_Add(string AccountNo, string ToLocation, int PatrolStatus);

    }




}
