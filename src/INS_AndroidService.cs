/*
 * WCF contract that reads remaining-work rows, devices, one account, device permissions, step
 * types and steps, and writes device state through set_Device. Each call takes plain IDs, strings
 * or arrays and returns entity classes from the data namespace. WCF serializes these by their
 * public read/write properties.
 */
using System.Collections.Generic;
using System.ServiceModel;
using NorthStar_DoMain.Data;

namespace NorthStar_DoMain
{
    /// <summary>
    /// get_DeviceMsg returns one NS_Device and get_Device returns a list for the same int argument.
    /// set_Device takes six values and none for DeviceBindStepValueName, CreateDate or isBatch, so
    /// those fields are not passed through this contract.
    /// </summary>
    [ServiceContract]
    public interface INS_AndroidService
    {
        /// <summary>
        /// 获取当前工序剩余时间长的设备
        /// </summary>
        [OperationContract]
        List<View_Remaining> get_RemainingDevice(string[] permission);

        /// <summary>
        /// 获取设备
        /// </summary>
        [OperationContract]
        NS_Device get_DeviceMsg(int DeviceID);

        /// <summary>
        /// 获取设备
        /// </summary>
        [OperationContract]
        List<NS_Device> get_Device(int DeviceID);

        /// <summary>
        /// 获取登陆账户
        /// </summary>
        [OperationContract]
        NS_Account get_Account(int accountNo);

        /// <summary>
        /// 获取权限
        /// </summary>
        [OperationContract]
        List<NS_DevicePermission> get_NS_DevicePermission(int deviceNo);

        /// <summary>
        /// 获取工序分类
        /// </summary>
        [OperationContract]
        List<NS_StepType> get_NS_StepType();

        /// <summary>
        /// 获取工序
        /// </summary>
        [OperationContract]
        List<NS_Step> get_NS_Step(int[] StepTypeID);

        /// <summary>
        /// 设置设备信息
        /// </summary>
        [OperationContract]
        void set_Device(int DeviceNo,string Barcode,int DeviceStepType,int DeviceBindStepValue,string DeviceMsg,int OperateStatus);



    }
}
