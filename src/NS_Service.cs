/*
 * Records the scan-driven progress of barcoded items through numbered production steps, and
 * everything those scans set off. The scans cover operator start and finish, transport pickup and
 * delivery, exception calls and their handling, and shelving. Each public method opens its own
 * OBTARA_NorthStarEntities context, reads and changes NS_Operate, NS_Barcode, NS_Orders, NS_Error,
 * NS_Info and NS_Device rows, and saves at most a few times before returning. Scan results come
 * back as strings that end in a short status suffix; Batch relies on an "ee" suffix to detect a
 * rejected scan. Update_NS_OperateByOperate is the central state machine. Batch calls it once per
 * barcode, and it calls itself once for scan-once last steps.
 */
using NorthStar_DoMain.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace NorthStar_DoMain
{
    /// <summary>
    /// Holds no fields, so each call depends only on its arguments and on the database state it
    /// reads through a fresh context.
    /// </summary>
    public class NS_Service : INS_Service
    {
        #region Step
        /// <summary>
        /// Filters on the step's stored type name rather than on the type ID, and returns an empty
        /// list when nothing matches.
        /// </summary>
        public List<NS_Step> Get_NSStepByTypeName(string StepTypeName)
        {
            OBTARA_NorthStarEntities db = new OBTARA_NorthStarEntities();
            return db.NS_Step.Where(s=>s.StepTypeName== StepTypeName).ToList();
        }
        /// <summary>
        /// Materialises every NS_Step row of one step type with ToList, so the result can be used
        /// after the method returns.
        /// </summary>
        public List<NS_Step> Get_NSStepByTypeID(int StepTypeID)
        {
            OBTARA_NorthStarEntities db = new OBTARA_NorthStarEntities();
            return db.NS_Step.Where(s=>s.StepTypeID== StepTypeID).ToList();
        }
        #endregion

        #region StepType
        /// <summary>
        /// Returns the whole NS_StepType table with no filter or ordering.
        /// </summary>
        public List<NS_StepType> Get_NS_StepTypeAll()
        {
            OBTARA_NorthStarEntities db = new OBTARA_NorthStarEntities();
            return db.NS_StepType.ToList();
        }
        #endregion

        #region Barcode

        /// <summary>
        /// Toggles a barcode's production clock through its own context, so it saves independently
        /// of any context its caller is still holding. The first call stamps ProductionStartDate
        /// and returns 0. Every later call overwrites ProductionEndDate and returns whole minutes
        /// since the start. If no row has this barcode, FirstOrDefault gives null and the property
        /// access throws.
        /// </summary>
        public int Update_NS_Barcode(string Barcode, string user)
        {
            OBTARA_NorthStarEntities Ctx = new OBTARA_NorthStarEntities();
            NS_Barcode barcodeModel = Ctx.NS_Barcode.Where(s => s.Barcode == Barcode).FirstOrDefault();
            // The start date alone decides the branch, so a barcode that is already finished is
            // re-stamped as ending now.
            if (barcodeModel.ProductionStartDate == null)
            {
                barcodeModel.ProductionStartDate = DateTime.Now;
                Ctx.SaveChanges();
                return 0;
            }
            else
            {
                barcodeModel.ProductionEndDate = DateTime.Now;
                Ctx.SaveChanges();
                // Convert.ToInt32 rounds to the nearest whole minute, ties to even. A start at
                // 9:00:00 and a call at 10:30:40 gives 90.67 minutes, which returns 91.
                return Convert.ToInt32((DateTime.Now - barcodeModel.ProductionStartDate.Value).TotalMinutes);
            }
        }
        #endregion

        #region Update_NS_OperateByOperate

        /// <summary>
        /// Handles one operator scan of a barcode at a step and returns a message string. It first
        /// checks that the operator exists, holds permission for this step type and step, and that
        /// the step exists. Step 1 has its own start and finish logic. Every other step needs the
        /// previous step finished, or a concurrency step with four early steps finished. The first
        /// scan then starts the step and a second scan by the same operator finishes it. The step
        /// with the highest ID in the type also updates the order totals.
        /// </summary>
        public string Update_NS_OperateByOperate(string Barcode, int StepTypeID, int StepID, int OperateUser)
        {
            // Keeps the last six characters, then the first four of those. For "ABC123456789" this
            // gives "456789" and then "4567". A barcode shorter than six characters makes Remove
            // throw ArgumentOutOfRangeException.
            string QrCodeScheme = Barcode.Remove(0, Barcode.Length - 6);
            QrCodeScheme = QrCodeScheme.Remove(4);

            OBTARA_NorthStarEntities Ctx = new OBTARA_NorthStarEntities();
            // This query is left unexecuted, so Count and First each send their own database
            // query.
            var UserDb = Ctx.NS_Account.Where(s => s.AccountNo == OperateUser);
            if (UserDb.Count() == 0)
            {
                return "没有此员工编号 " + DateTime.Now.ToString() + "ee";
            }

            NS_Account account = UserDb.First();

            // Permission is one NS_AccountParent row that matches the account number, the step
            // type and the step exactly. Being allowed at other steps does not count.
            NS_AccountParent accountParentDb = Ctx.NS_AccountParent.Where(s => s.AccountNo == account.AccountNo && s.StepStypeID == StepTypeID && s.StepID == StepID).FirstOrDefault();
            if (accountParentDb == null)
            {
                return "你没有权限操作此条码 " + DateTime.Now.ToString() + "ee";
            }

            // Loaded before the step-specific branches because its names and its IsConcurrency,
            // IsCheckProcess, IsScanOnce and IsTransport flags drive all the later logic.
            NS_Step stepModel = Ctx.NS_Step.Where(s => s.StepID == StepID && s.StepTypeID == StepTypeID).FirstOrDefault();
            if (stepModel == null) { return "条码关联类别错误 " + DateTime.Now.ToString() + "ee"; }
            #region OPIC-A开始
            // Step 1 is the entry step for a barcode. A start here also starts the barcode's
            // production clock, and may mark the whole order as started.
            if (StepID == 1)
            {
                var operateModelA = Ctx.NS_Operate.Where(s => s.Barcode == Barcode && s.StepID == 1).FirstOrDefault();
                var barcodeModel = Ctx.NS_Barcode.Where(s => s.Barcode == Barcode).FirstOrDefault();


                if (operateModelA != null && operateModelA.OperateStartDate != null)
                {
                    // Finishing within 80% of the planned group time is refused. A GroupStepTime
                    // of 10 minutes gives a cutTime of 8, so a second scan 7 minutes after the
                    // start is rejected.
                    var cutTime = operateModelA.GroupStepTime - operateModelA.GroupStepTime * 0.2;
                    if (operateModelA.OperateEndDate == null && cutTime >= (DateTime.Now - operateModelA.OperateStartDate.Value).TotalMinutes)
                    {
                        return "间隔时间不足：" + cutTime + "分钟 " + DateTime.Now.ToString() + "ee";
                    }
                }
                // Step 1 must already have an NS_Operate row for this barcode; a scan never
                // creates one.
                if (operateModelA == null)
                {
                    return stepModel.StepName + ":尚未派单,扫描无效ee";
                }

                // A fresh start requires both the barcode clock and the step 1 row to be
                // unstarted.
                if (barcodeModel.ProductionStartDate == null && operateModelA.OperateStartDate == null)
                {
                    var orderModel = Ctx.NS_Orders.Where(s => s.OrderNo == barcodeModel.OrderNo).FirstOrDefault();
                    var errorCount = Ctx.NS_Error.Where(s => s.ErrorOrderNo == barcodeModel.OrderNo).Count();
                    // The order counts as starting only when nothing has been produced yet and the
                    // order has no NS_Error rows at all. In that case a single main-marked record
                    // in state 1 is created to track the order's progress text. Later completions
                    // rewrite that record.
                    if (orderModel.ProducedQty == 0 && errorCount == 0)
                    {
                        orderModel.OrderStartDate = DateTime.Now;
                        var errorData = new NS_Error()
                        {
                            ErrorBarcode=Barcode,
                            ErrorDataCreate = DateTime.Now,
                            ErrorOrderNo = orderModel.OrderNo,
                            ErrorStepID = StepID,
                            ErrorMainMark=true, 
                            ErrorStepTypeID = StepTypeID,
                            ErrorUser = OperateUser.ToString(),
                            ErrorState = 1,
                            ErrorContent="订单:"+ orderModel.OrderNo+"  型号:"+ stepModel.StepTypeName+ "  总数量:"+ orderModel.Quantity+ "  已完成数量:" + orderModel.ProducedQty+ "  进行中"
                        };
                        Ctx.NS_Error.Add(errorData);
                    }
                    // The step row and any new order record are saved first. Update_NS_Barcode
                    // then stamps ProductionStartDate through its own context, and because that
                    // field is still null it returns 0.
                    operateModelA.OperateStartDate = DateTime.Now;
                    operateModelA.OperateUser = OperateUser.ToString();
                    Ctx.SaveChanges();
                    Update_NS_Barcode(Barcode, account.UserName);
                    return stepModel.StepTypeName + stepModel.StepName + "开始：[" + QrCodeScheme + "] " + DateTime.Now.ToString() + "gg3";
                }

                else if (barcodeModel.ProductionStartDate != null && operateModelA.OperateEndDate == null)
                {
                    // Finishing step 1 does not stop the barcode's production clock. That happens
                    // only when the last step of the type finishes.
                    operateModelA.OperateEndDate = DateTime.Now;
                    operateModelA.OperateUser = OperateUser.ToString();
                    Ctx.SaveChanges();
                    return stepModel.StepTypeName + stepModel.StepName + "完成：[" + QrCodeScheme + "] " + DateTime.Now.ToString() + "gg3";
                }
                else if (operateModelA.OperateStartDate != null && operateModelA.OperateEndDate != null)
                {
                    return stepModel.StepTypeName + stepModel.StepName + "请勿重复扫描：[" + QrCodeScheme + "] " + DateTime.Now.ToString() + "ee";
                }
            }
            #endregion
            // For step 1 this points back at step 1 itself. Step 1 reaches this point only when
            // none of the branches above returned, for example when its row is started but the
            // barcode clock is not.
            int previousStepID = StepID == 1 ? StepID : StepID - 1;
            NS_Operate operateModel = Ctx.NS_Operate.Where(s => s.StepID == previousStepID && s.Barcode == Barcode).FirstOrDefault();
            // Counts finished NS_Operate rows with StepID 1 to 4 for this barcode across all step
            // types. Exactly four of them lets a concurrency step start without its immediate
            // predecessor being finished.
            int finishedFirstSteps = Ctx.NS_Operate.Where(s => s.StepID <= 4 && s.OperateEndDate != null && s.Barcode == Barcode).Count();
            // The gate for every step past step 1 is either a finished previous step, or a
            // concurrency step with the four early steps finished. When neither holds, the else
            // branch at the end explains which one failed.
            if ((operateModel != null && operateModel.OperateEndDate != null) || (stepModel.IsConcurrency && finishedFirstSteps == 4))
            {
                #region 开始 结束
                // The current step's own row decides the action. No start date means this scan
                // starts the step; a start date means it is a finish attempt.
                NS_Operate operateModelFLAG = Ctx.NS_Operate.Where(s => s.Barcode == Barcode && s.StepID == StepID).FirstOrDefault();
                if (operateModelFLAG != null && operateModelFLAG.OperateStartDate == null)
                {
                    // With IsCheckProcess, every lower-numbered step of the same type must be
                    // finished, and not only the immediate predecessor.
                    if (stepModel.IsCheckProcess)
                    {
                        if (Ctx.NS_Operate.Where(s => s.Barcode == Barcode && s.StepTypeID == StepTypeID && s.StepID < StepID && s.OperateEndDate == null).Count() > 0)
                        {
                            return "请检查前面所有工序是否完成 " + DateTime.Now.ToString() + "ee";
                        }
                    }
                    //OPIC同时间段单 必须同时开始处理 15秒内
                    if (Barcode.Contains("OPIC") && stepModel.IsConcurrency)
                    {
                        // Joins this start to a group when the same operator started the same open
                        // step within the last 15 seconds. The newest such start supplies the
                        // GroupID.
                        var time = DateTime.Now.AddSeconds(-15);
                        var First = Ctx.NS_Operate.Where(s => s.StepID == StepID && s.StepTypeID == StepTypeID && s.OperateEndDate==null 
                        && s.OperateUser==OperateUser.ToString()&& s.OperateStartDate!=null && s.OperateStartDate>=time).OrderByDescending(s => s.OperateStartDate).FirstOrDefault();
                        if (First != null)
                        {
                            // The current row is not in this set, because its OperateStartDate is
                            // still null until further below. The +1 therefore counts it.
                            var GroupWorks = Ctx.NS_Operate.Where(s => s.StepID == StepID && s.StepTypeID == StepTypeID && s.OperateEndDate==null && s.OperateUser==OperateUser.ToString() && s.OperateStartDate != null && s.GroupID == First.GroupID);
                            operateModelFLAG.GroupID = First.GroupID;
                            // Planned time grows with group size. With a StepTime of 10 and two
                            // started rows already in the group, every member gets a GroupStepTime
                            // of 30. That is the value the 80% finish check uses later.
                            operateModelFLAG.GroupStepTime =stepModel.StepTime* (GroupWorks.Count() + 1);
                            foreach (var item in GroupWorks)
                            {
                                item.GroupStepTime = operateModelFLAG.GroupStepTime;
                            }
                        }
                        else
                        {
                            // A first start outside any group forms its own group, using its own
                            // ID as the GroupID and the plain step time.
                            operateModelFLAG.GroupStepTime = stepModel.StepTime;
                            operateModelFLAG.GroupID = operateModelFLAG.ID;
                        }

                    }


                    operateModelFLAG.OperateStartDate = DateTime.Now;
                    operateModelFLAG.OperateUser = OperateUser.ToString();
                    // Scan-once steps are started and finished by a single scan.
                    if (stepModel.IsScanOnce)
                    {
                        // Treats the count of steps in the type as the last StepID, which only
                        // holds if StepIDs run 1..N within each type.
                        var lastStep = Ctx.NS_Step.Where(s => s.StepTypeID == stepModel.StepTypeID).Count();
                        if (stepModel.StepID == lastStep)
                        {
                            Ctx.SaveChanges();
                            // For the last step, the start is saved and the method re-enters
                            // itself. The re-entry finds the row started and takes the finish
                            // branch, which carries out the order and barcode completion work.
                            return Update_NS_OperateByOperate(Barcode, StepTypeID, StepID, OperateUser);
                        }
                        else
                        {
                            // A scan-once step that is not the last is started and ended with the
                            // same timestamp in one save.
                            operateModelFLAG.OperateEndDate = DateTime.Now;
                            Ctx.SaveChanges();
                            return stepModel.StepTypeName + stepModel.StepName + "完成：[" + QrCodeScheme + "] " + DateTime.Now.ToString() + "gg4";
                        }
                    }
                    else
                    {
                        Ctx.SaveChanges();
                        return stepModel.StepTypeName + stepModel.StepName + "开始：[" + QrCodeScheme + "] " + DateTime.Now.ToString() + "gg3";
                    }


                }
                else
                {

                    // Reached when the row is missing, or when it is already started. These checks
                    // run in order: missing row, already finished, wrong operator, then the actual
                    // finish attempt.
                    if (operateModelFLAG == null)
                    {
                        return stepModel.StepName + ":尚未派单,扫描无效ee";
                    }
                    else if (operateModelFLAG.OperateEndDate != null)
                    {
                        return "请勿重复扫描,本工序已完成：[" + QrCodeScheme + "] " + DateTime.Now.ToString() + "ee";
                    }
                    else if (operateModelFLAG.OperateUser != OperateUser.ToString())
                    {
                        // Only the operator who started a step can finish it. OperateUser is
                        // stored as the string form of the account number, so the comparison is on
                        // that string.
                        return "条码操作人不匹配[" + QrCodeScheme + "] " + DateTime.Now.ToString() + "ee";
                    }
                    else
                    {
                        // The same 80% rule as step 1. A GroupStepTime of 30 means no finish
                        // within 24 minutes of the start.
                        var cutTime = operateModelFLAG.GroupStepTime - operateModelFLAG.GroupStepTime * 0.2;
                        if (operateModelFLAG.OperateEndDate == null && cutTime >= (DateTime.Now - operateModelFLAG.OperateStartDate.Value).TotalMinutes)
                        {
                            return "间隔时间不足：" + cutTime + "分钟 " + DateTime.Now.ToString() + "ee";
                        }
                        //此工序是否存在异常
                        var errorInfo = Ctx.NS_Error.Where(s => s.ErrorBarcode == Barcode && s.ErrorStepID == StepID && s.ErrorStepTypeID == StepTypeID && (s.ErrorState == 0 || s.ErrorState == 1 || s.ErrorState == 4));
                        // A finish is blocked while this barcode has an exception at this step in
                        // state 0, 1 or 4.
                        if (errorInfo.Count() == 0)
                        {
                            // Transport steps leave an NS_Info row with Statue 0.
                            // Update_NS_OperateByTransport later moves that row to 1 on pickup and
                            // to 2 on delivery.
                            if (stepModel.IsTransport)
                                Ctx.NS_Info.Add(new NS_Info()
                                {
                                    MsgTitle = "[" + stepModel.StepName + "]已完成",
                                    CreateDate = DateTime.Now,
                                    UserName = account.UserName,
                                    Statue = 0,
                                    Barcode = Barcode,
                                    StepTypeID = StepTypeID,
                                    StepID = StepID
                                });
                            // Set in the context here but saved only by the single SaveChanges
                            // below, together with the order and exception changes.
                            operateModelFLAG.OperateEndDate = DateTime.Now;
                            //最后工序完成
                            var lastStep = Ctx.NS_Step.Where(s => s.StepTypeID == StepTypeID).Count();
                            // Only the highest step of the type completes the barcode. That means
                            // updating the order counts, the main order record, the barcode clock
                            // and the notifications.
                            if (operateModelFLAG.StepID == lastStep)
                            {
                                var barcodeModel = Ctx.NS_Barcode.Where(s => s.Barcode == Barcode).FirstOrDefault();
                                var orderModel = Ctx.NS_Orders.Where(s => s.OrderNo == barcodeModel.OrderNo).FirstOrDefault();
                                var errorMSG = Ctx.NS_Error.Where(s => s.ErrorOrderNo == barcodeModel.OrderNo && s.ErrorMainMark == true);
                                // An order with Quantity 5 and RemainingQty 1 goes to RemainingQty
                                // 0 and ProducedQty 5 here, which then sets OrderEndDate below.
                                orderModel.RemainingQty = orderModel.RemainingQty - 1;
                                orderModel.ProducedQty = orderModel.ProducedQty + 1;
                                // The progress text is rewritten only when the order has exactly
                                // one main-marked record. Such a record is created at step 1 when
                                // the order first starts.
                                if (errorMSG.Count() == 1)
                                {
                                    var error = errorMSG.FirstOrDefault();
                                    if (orderModel.RemainingQty == 0)
                                    {
                                        error.ErrorState = 2;
                                        error.ErrorContent = "订单:" + orderModel.OrderNo + "  型号:" + stepModel.StepTypeName + "  总数量:" + orderModel.Quantity + "  已完成数量:" + orderModel.ProducedQty + "  已完成";
                                    }
                                    else
                                    {
                                        error.ErrorContent = "订单:" + orderModel.OrderNo + "  型号:" + stepModel.StepTypeName + "  总数量:" + orderModel.Quantity + "  已完成数量:" + orderModel.ProducedQty + "  进行中";
                                    }
                                }
                                // Reaching zero remaining closes the order with an end timestamp.
                                if (orderModel.RemainingQty == 0)
                                {
                                    orderModel.OrderEndDate = DateTime.Now;
                                }

                                // Because the barcode's start date is already set, this call
                                // stamps ProductionEndDate and returns the elapsed minutes. It
                                // saves through its own context, before this method's save below.
                                var productionMinutes = Update_NS_Barcode(Barcode, account.UserName);
                                //添加异常
                                Ctx.NS_Error.Add(new NS_Error()
                                {
                                    ErrorMainMark=false,
                                    ErrorUser = account.UserName,
                                    ErrorOrderNo = barcodeModel.OrderNo,
                                    ScanCount = 0,
                                    ErrorBarcode = Barcode,
                                    ErrorState = 3,
                                    ErrorDataCreate = DateTime.Now,
                                    ErrorContent = "[" + Barcode + "]全部工序已完成 耗时:[" + productionMinutes + "]分钟"
                                });

                                // Closes every notification for this barcode at Statue 2, whatever
                                // its step or earlier status.
                                var Infos = Ctx.NS_Info.Where(s => s.Barcode == Barcode);
                                foreach (var info in Infos)
                                    info.Statue = 2;
                            }
                            Ctx.SaveChanges();
                            return stepModel.StepTypeName + stepModel.StepName + "完成：[" + QrCodeScheme + "] " + DateTime.Now.ToString() + "gg4";
                        }
                        else
                        {
                            return stepModel.StepTypeName + stepModel.StepName + "存在异常需要处理：[" + QrCodeScheme + "] " + DateTime.Now.ToString() + "ee";
                        }

                    }

                }
                #endregion
            }
            else
            {
                //领料/清点/清洗
                if (finishedFirstSteps < 4)
                {
                    // Returned when neither gate passed. Fewer than four finished early steps
                    // takes this message; otherwise the predecessor is taken to be still in
                    // progress.
                    return "领料/清点/清洗 工序未开始,请稍后再试" + DateTime.Now.ToString() + "ee";
                }
                else//上一工序为开始阶段 => 则为上一工序尚未完成，请稍后
                {
                    return "上一工序尚未完成，请稍后再试 " + DateTime.Now.ToString() + "ee";
                }
            }

        }

        #endregion

        #region 配送
        /// <summary>
        /// Tracks a finished step's physical transport in two scans. The first scan after the step
        /// finishes records the pickup, and the next records the delivery. Each one moves the
        /// matching NS_Info notification one status forward.
        /// </summary>
        public string Update_NS_OperateByTransport(string Barcode, int StepTypeID, int StepID, int OperateUser)
        {
            // Keeps the first three of the last six characters, so "ABC123456789" gives "456".
            // This is one character fewer than the operator-scan version.
            string QrCodeScheme = Barcode.Remove(0, Barcode.Length - 6);
            QrCodeScheme = QrCodeScheme.Remove(3);

            OBTARA_NorthStarEntities Ctx = new OBTARA_NorthStarEntities();
            var UserDb = Ctx.NS_Account.Where(s => s.AccountNo == OperateUser);
            if (UserDb.Count() == 0)
            {
                return "没有此员工编号 " + DateTime.Now.ToString() + "ee";
            }
            // Matched on step and barcode only, not on StepTypeID, so the first row found for that
            // step is used.
            var model = Ctx.NS_Operate.Where(s => s.StepID == StepID && s.Barcode == Barcode).FirstOrDefault();
            // Pickup needs the step finished and no earlier pickup. The TransportCreate and
            // TransportEndDate timestamps then decide which of the later branches applies.
            if (model != null && model.OperateEndDate != null && model.TransportCreate == null)
            {
                model.TransportCreate = DateTime.Now;
                model.TransporUser = OperateUser.ToString();
                var infoModel = Ctx.NS_Info.Where(s => s.Barcode == Barcode && s.StepTypeID == StepTypeID && s.StepID == StepID && s.Statue == 0).FirstOrDefault();
                if (infoModel != null)
                {
                    infoModel.Statue = 1;
                }
                Ctx.SaveChanges();
                return "工序:" + model.StepName + "已取件：[" + QrCodeScheme + "] " + DateTime.Now.ToString() + "gg0";
            }
            else
            if (model != null && model.TransportCreate != null && model.TransportEndDate == null)
            {
                // Delivery is recorded without a check that the delivering account matches
                // TransporUser.
                model.TransportEndDate = DateTime.Now;
                var infoModel = Ctx.NS_Info.Where(s => s.Barcode == Barcode && s.StepTypeID == StepTypeID && s.StepID == StepID && s.Statue == 1).FirstOrDefault();
                if (infoModel != null)
                {
                    infoModel.Statue = 2;
                }
                Ctx.SaveChanges();
                return "工序:" + model.StepName + "已配送：[" + QrCodeScheme + "] " + DateTime.Now.ToString() + "gg0";
            }
            else if (model != null && model.TransportCreate != null && model.TransportEndDate != null)
            {
                return "此工序已配送完成 " + DateTime.Now.ToString() + "gg0";
            }
            else
            {
                return "请扫描正确的条码 " + DateTime.Now.ToString() + "ee";
            }
        }


        #endregion

        #region 异常呼叫
        /// <summary>
        /// Raises an exception call for an order or a barcode. Input shorter than 20 characters is
        /// treated as an order number and resolved to the barcode of one NS_Barcode row of that
        /// order; longer input is used as the barcode itself. Apart from that resolution, the rules
        /// are the same as in Error_NS_OperateByOperate.
        /// </summary>
        public string Error_NS_OperateByOperate_Order(string OrderNo, int StepTypeID, int StepID, int OperateUser)
        {
            OBTARA_NorthStarEntities Ctx = new OBTARA_NorthStarEntities();
            string Barcode = OrderNo;
            // When no barcode row exists for the order number, the order number stays in place as
            // the barcode, and the NS_Operate lookup below then finds nothing.
            if (OrderNo.Length < 20)
            {
                var barcodeModel = Ctx.NS_Barcode.Where(s => s.OrderNo == OrderNo).FirstOrDefault();
                if (barcodeModel != null)
                    Barcode = barcodeModel.Barcode;
            }

            var model = Ctx.NS_Account.Where(s => s.AccountNo == OperateUser).FirstOrDefault();
            if (model == null)
            {
                return "没有此员工编号 " + DateTime.Now.ToString() + "ee";
            }

            NS_AccountParent accountParentDb = Ctx.NS_AccountParent.Where(s => s.AccountNo == OperateUser && s.StepStypeID == StepTypeID && s.StepID == StepID).FirstOrDefault();
            if (accountParentDb == null)
            {
                return "你没有权限操作此条码 " + DateTime.Now.ToString() + "ee";
            }

            // A call is refused unless this step has an NS_Operate row for the barcode and type.
            // It is also refused if that row is already finished.
            var list = Ctx.NS_Operate.Where(s => (s.Barcode == Barcode) && s.StepTypeID == StepTypeID && s.StepID == StepID);
            if (list.Count() == 0)
            {
                return "订单尚未开始,异常呼叫失败 " + DateTime.Now.ToString() + "ee";
            }
            // Compares against exactly 1, so it only refuses when one finished row exists.
            var endList = list.Where(s => s.OperateEndDate != null).Count();
            if (endList == 1)
            {
                return "订单已完成,异常呼叫失败 " + DateTime.Now.ToString() + "ee";
            }

            // At most one open exception per barcode and user. The same user calling again while a
            // record is in state 0 or 1 reuses that record instead of adding another.
            var errorModel = Ctx.NS_Error.Where(s => s.ErrorBarcode == Barcode && s.ErrorUser == model.UserName && (s.ErrorState == 0 || s.ErrorState == 1)).FirstOrDefault();
            if (errorModel == null)
            {
                Ctx.NS_Error.Add(new NS_Error()
                {
                    ErrorOrderNo = OrderNo,
                    ErrorUser = model.UserName,
                    ErrorStepTypeID = StepTypeID,
                    ErrorStepID = StepID,
                    ErrorBarcode = Barcode,
                    ErrorDataCreate = DateTime.Now,
                    ScanCount=0,
                    ErrorContent="[" + Barcode + "] " + model.UserName + "  异常呼叫[" + 1 + "]次"
                });
                Ctx.NS_Info.Add(new NS_Info()
                {
                    MsgTitle = "[" + model.UserName + "]异常呼叫" ,
                    CreateDate = DateTime.Now,
                    UserName =model.UserName,
                    Statue = 0,
                    Barcode = Barcode,
                    StepTypeID = StepTypeID,
                    StepID = StepID
                });
                Ctx.SaveChanges();
            }
            else
            {
                // A repeat call on a record already in state 1 changes nothing and still returns
                // the generic call message.
                if(errorModel.ErrorState==0)
                {
                    // Repeat calls are rate-limited by ErrorDataCreate, which each accepted repeat
                    // resets. A call at 10:00, then 10:03, then 10:06 gives a rejection at 10:03
                    // and an increase of ScanCount at 10:06.
                    var time = (DateTime.Now - errorModel.ErrorDataCreate).Value.TotalMinutes;
                    if (time >= 5)
                    {
                        errorModel.ErrorDataCreate = DateTime.Now;
                        errorModel.ScanCount++;
                        errorModel.ErrorContent = "[" +  OrderNo + "] " + model.UserName + "  异常呼叫[" + errorModel.ScanCount + "]次";
                        Ctx.SaveChanges();

                    }
                    else
                    {
                        return "5分钟内请勿多次呼叫 " + DateTime.Now.ToString() + "ee";
                    }
                }
            }
            return "异常呼叫 " + DateTime.Now.ToString() + "ee";
        }

        /// <summary>
        /// Raises or repeats an exception call for a barcode at a step. A first call creates an
        /// NS_Error row together with an NS_Info notification at Statue 0. A repeat call raises
        /// ScanCount, at most once every five minutes. Error_NS_ErroUpdate later moves the record
        /// through states 1 and 2, and Error_NS_ErroUpdateByShelvedDate can park it in state 4.
        /// </summary>
        public string Error_NS_OperateByOperate(string Barcode, int StepTypeID, int StepID, int OperateUser)
        {
            OBTARA_NorthStarEntities Ctx = new OBTARA_NorthStarEntities();
            var model = Ctx.NS_Account.Where(s => s.AccountNo == OperateUser).FirstOrDefault();
            if (model == null)
            {
                return "没有此员工编号 " + DateTime.Now.ToString() + "ee";
            }

            NS_AccountParent accountParentDb = Ctx.NS_AccountParent.Where(s => s.AccountNo == OperateUser && s.StepStypeID == StepTypeID && s.StepID == StepID).FirstOrDefault();
            if (accountParentDb == null)
            {
                return "你没有权限操作此条码 " + DateTime.Now.ToString() + "ee";
            }

            var list = Ctx.NS_Operate.Where(s => s.Barcode == Barcode && s.StepTypeID == StepTypeID && s.StepID == StepID);
            if (list.Count() == 0)
            {
                return "工序尚未开始,异常呼叫失败 " + DateTime.Now.ToString() + "ee";
            }
            var endList = list.Where(s => s.OperateEndDate != null).Count();
            if (endList == 1)
            {
                return "工序已完成,异常呼叫失败 " + DateTime.Now.ToString() + "ee";
            }

            // The open-record check ignores the step, so a user's open record at any step of this
            // barcode suppresses a new one.
            var errorModel = Ctx.NS_Error.Where(s => s.ErrorBarcode == Barcode && s.ErrorUser == model.UserName && (s.ErrorState == 0 || s.ErrorState == 1)).FirstOrDefault();
            if (errorModel == null)
            {
                // The order number for the new record comes from the barcode row; a barcode
                // without an NS_Barcode row throws on the property access.
                var barcodeModel = Ctx.NS_Barcode.Where(s => s.Barcode == Barcode).FirstOrDefault();
                Ctx.NS_Error.Add(new NS_Error()
                {
                    ErrorOrderNo = barcodeModel.OrderNo,
                    ErrorUser = model.UserName,
                    ErrorStepTypeID = StepTypeID,
                    ErrorStepID = StepID,
                    ErrorBarcode = Barcode,
                    ErrorDataCreate = DateTime.Now,
                    ScanCount = 0,
                    ErrorContent = "[" + Barcode + "] " + model.UserName + "  异常呼叫[" + 1 + "]次"
                });
                Ctx.NS_Info.Add(new NS_Info()
                {
                    MsgTitle = "[" + model.UserName + "]异常呼叫",
                    CreateDate = DateTime.Now,
                    UserName = model.UserName,
                    Statue = 0,
                    Barcode = Barcode,
                    StepTypeID = StepTypeID,
                    StepID = StepID
                });
                Ctx.SaveChanges();
            }
            else
            {
                // Only records still in state 0 count repeat calls; once handling has started,
                // repeats are silently accepted.
                if (errorModel.ErrorState == 0)
                {
                    var time = (DateTime.Now - errorModel.ErrorDataCreate).Value.TotalMinutes;
                    if (time >= 5)
                    {
                        errorModel.ErrorDataCreate = DateTime.Now;
                        errorModel.ScanCount++;
                        errorModel.ErrorContent = "[" + Barcode + "] " + model.UserName + "  异常呼叫[" + errorModel.ScanCount + "]次";
                        Ctx.SaveChanges();

                    }
                    else
                    {
                        return "5分钟内请勿多次呼叫 " + DateTime.Now.ToString() + "ee";
                    }
                }
            }
            return "异常呼叫 " + DateTime.Now.ToString() + "ee";
        }
        #endregion



        #region 异常搁置独立避免影响业务
        /// <summary>
        /// Pauses and resumes handling of an exception. It moves the first non-main record of the
        /// barcode in state 1 or 4 between those states, and stamps the start and end of the pause.
        /// Records in state 4 stay in the open sets used by Error_NS_Error_All, and they still
        /// block a finish in Update_NS_OperateByOperate.
        /// </summary>
        public string Error_NS_ErroUpdateByShelvedDate(string Barcode, int StepTypeID, int StepID, int OperateUser)
        {
            OBTARA_NorthStarEntities Ctx = new OBTARA_NorthStarEntities();

            // The filter is on the barcode alone; the step, type and user arguments do not narrow
            // it.
            var list = Ctx.NS_Error.Where(s => s.ErrorBarcode == Barcode && (s.ErrorState == 1 || s.ErrorState == 4) && s.ErrorMainMark != true);
            if (list.Count() > 0)
            {
                var model = list.FirstOrDefault();
                // Pausing needs state 1 and an unset ShelvedDateAdd; resuming needs state 4 and a
                // set ShelvedDateAdd. Any other combination falls through to the no-exception
                // message.
                if (model.ShelvedDateAdd == null && model.ErrorState == 1)
                {
                    model.ShelvedDateAdd = DateTime.Now;
                    model.ErrorState = 4;
                    Ctx.SaveChanges();
                    return "异常搁置开始 " + DateTime.Now.ToString() + "pp";
                }
                else if (model.ShelvedDateAdd != null && model.ErrorState == 4)
                {
                    // ShelvedDateAdd is left in place on resume, so both timestamps of the pause
                    // stay on the record.
                    model.ShelvedDateEnd = DateTime.Now;
                    model.ErrorState = 1;
                    Ctx.SaveChanges();
                    return "异常搁置结束 " + DateTime.Now.ToString() + "pp";
                }
            }

            return "没有要搁置的异常 " + DateTime.Now.ToString() + "gg0";
        }
        #endregion

        #region 异常解决
        /// <summary>
        /// Same two-scan handling flow as Error_NS_ErroUpdate. The only difference is that input
        /// shorter than 20 characters is treated as an order number and resolved to one of its
        /// barcodes first.
        /// </summary>
        public string Error_NS_ErroUpdate_Order(string OrderNo, int StepTypeID, int StepID, int OperateUser)
        {
            OBTARA_NorthStarEntities Ctx = new OBTARA_NorthStarEntities();
            string Barcode = OrderNo;
            if (OrderNo.Length < 20)
            {
                var barcodeModel = Ctx.NS_Barcode.Where(s => s.OrderNo == OrderNo).FirstOrDefault();
                if (barcodeModel != null)
                    Barcode = barcodeModel.Barcode;
            }
            // Main-marked order-progress records are excluded, so only exception calls can be
            // handled here.
            var model = Ctx.NS_Error.Where(s => s.ErrorBarcode == Barcode && s.ErrorStepTypeID == StepTypeID && s.ErrorStepID == StepID && (s.ErrorState == 0 || s.ErrorState == 1) && s.ErrorMainMark != true).FirstOrDefault();
            var operateList = Ctx.NS_Operate.Where(s => s.Barcode == Barcode && s.StepTypeID == StepTypeID && s.StepID == StepID);
            // Handling needs both an open exception and an operate row for the same barcode, type
            // and step.
            if (model != null && operateList.Count() > 0)
            {
                var operateModel = operateList.FirstOrDefault();
                // First scan: the record moves from 0 to 1 and ScanDataAdd is stamped. The step's
                // notification moves from 0 to 1. The device bound to this barcode and step shows
                // a message only when that notification existed.
                if (model.ErrorState == 0)
                {
                    model.ScanDataAdd = DateTime.Now;
                    model.ErrorState = 1;
                    model.ScanCount = model.ScanCount + 1;
                    model.ErrorContent = "[" + Barcode + "] 处理中,工序:" + operateModel.StepName;
                    var infoModel = Ctx.NS_Info.Where(s => s.Barcode == Barcode && s.StepTypeID == StepTypeID && s.StepID == StepID && s.Statue == 0).FirstOrDefault();
                    if (infoModel != null)
                    {
                        infoModel.Statue = 1;
                        var deviceModel = Ctx.NS_Device.Where(s => s.Barcode == Barcode && s.DeviceStepType == StepTypeID && s.DeviceBindStepValue == StepID).FirstOrDefault();
                        if (deviceModel != null)
                        {
                            deviceModel.DeviceMsg = "开始处理异常";
                        }

                    }
                    Ctx.SaveChanges();
                    return "开始处理异常 " + DateTime.Now.ToString() + "gg0";
                }
                else if (model.ErrorState == 1)
                {
                    // Second scan: the record moves from 1 to 2. The duration is cast to int, so
                    // it truncates, and 12.9 minutes is shown as 12.
                    model.ScanDataEnd = DateTime.Now;
                    model.ErrorState = 2;
                    // ScanDataAdd was set by the first scan; the cast reads it through Value,
                    // which throws if it is null.
                    model.ErrorContent = "[" + Barcode + "] 已处理(" + operateModel.StepName + "),耗时[" + (int)(DateTime.Now - model.ScanDataAdd).Value.TotalMinutes + "]分钟";
                    var infoModel = Ctx.NS_Info.Where(s => s.Barcode == Barcode && s.StepTypeID == StepTypeID && s.StepID == StepID && s.Statue == 1).FirstOrDefault();
                    if (infoModel != null)
                    {
                        infoModel.Statue = 2;
                        var deviceModel = Ctx.NS_Device.Where(s => s.Barcode == Barcode && s.DeviceStepType == StepTypeID && s.DeviceBindStepValue == StepID).FirstOrDefault();
                        if (deviceModel != null)
                        {
                            deviceModel.DeviceMsg = "异常处理完毕";
                        }
                    }
                    Ctx.SaveChanges();
                    return "异常处理完毕 " + DateTime.Now.ToString() + "gg0";
                }
                else
                {
                    return "请扫描正确的条码 " + DateTime.Now.ToString() + "ee";
                }
            }
            else
            {
                return "暂无异常需要处理 " + DateTime.Now.ToString() + "gg0";
            }
        }

        /// <summary>
        /// Handles an exception at a barcode's step in two scans. The first marks it in progress
        /// and the second marks it resolved. Each scan also moves the matching NS_Info notification
        /// one status forward and updates the message of the device bound to that barcode and step.
        /// </summary>
        public string Error_NS_ErroUpdate(string Barcode, int StepTypeID, int StepID, int OperateUser)
        {
            OBTARA_NorthStarEntities Ctx = new OBTARA_NorthStarEntities();
            var model = Ctx.NS_Error.Where(s => s.ErrorBarcode == Barcode && s.ErrorStepTypeID == StepTypeID && s.ErrorStepID == StepID && (s.ErrorState == 0 || s.ErrorState == 1) && s.ErrorMainMark != true).FirstOrDefault();
            var operateList = Ctx.NS_Operate.Where(s => s.Barcode == Barcode && s.StepTypeID == StepTypeID && s.StepID == StepID);
            if (model != null && operateList.Count() > 0)
            {
                var operateModel=operateList.FirstOrDefault();
                if (model.ErrorState == 0)
                {
                    model.ScanDataAdd = DateTime.Now;
                    model.ErrorState = 1;
                    model.ScanCount = model.ScanCount + 1;
                    model.ErrorContent = "[" + Barcode + "] 处理中,工序:" + operateModel.StepName;
                    var infoModel = Ctx.NS_Info.Where(s => s.Barcode == Barcode && s.StepTypeID == StepTypeID && s.StepID == StepID && s.Statue == 0).FirstOrDefault();
                    if (infoModel != null)
                    {
                        infoModel.Statue = 1;
                        var deviceModel = Ctx.NS_Device.Where(s => s.Barcode == Barcode && s.DeviceStepType == StepTypeID && s.DeviceBindStepValue == StepID).FirstOrDefault();
                        if (deviceModel != null)
                        {
                            deviceModel.DeviceMsg = "开始处理异常";
                        }

                    }
                    Ctx.SaveChanges();
                    return "开始处理异常 " + DateTime.Now.ToString() + "gg0";
                }
                else if (model.ErrorState == 1)
                {
                    model.ScanDataEnd = DateTime.Now;
                    model.ErrorState = 2;
                    model.ErrorContent = "[" + Barcode + "] 已处理(" + operateModel.StepName + "),耗时[" + (int)(DateTime.Now - model.ScanDataAdd).Value.TotalMinutes + "]分钟";
                    var infoModel = Ctx.NS_Info.Where(s => s.Barcode == Barcode && s.StepTypeID == StepTypeID && s.StepID == StepID && s.Statue == 1).FirstOrDefault();
                    if (infoModel != null)
                    {
                        infoModel.Statue = 2;
                        var deviceModel = Ctx.NS_Device.Where(s => s.Barcode == Barcode && s.DeviceStepType == StepTypeID && s.DeviceBindStepValue == StepID).FirstOrDefault();
                        if (deviceModel != null)
                        {
                            deviceModel.DeviceMsg = "异常处理完毕";
                        }
                    }
                    Ctx.SaveChanges();
                    return "异常处理完毕 " + DateTime.Now.ToString() + "gg0";
                }
                else
                {
                    return "请扫描正确的条码 " + DateTime.Now.ToString() + "ee";
                }
            }
            else
            {
                return "暂无异常需要处理 " + DateTime.Now.ToString() + "gg0";
            }
        }

        #endregion

        #region 批量处理
        /// <summary>
        /// Runs the operator scan for every barcode of an order and step type, in database order.
        /// It stops at the first reply containing "ee", which is returned unchanged. When every
        /// barcode succeeds, the last reply is replaced by a summary with the barcode count.
        /// </summary>
        public string Batch(string orderNo, int StepTypeID, int StepID, int OperateUser)
        {
            OBTARA_NorthStarEntities Ctx = new OBTARA_NorthStarEntities();
            var barcodes = Ctx.NS_Barcode.Where(s => s.OrderNo == orderNo && s.StepTypeID == StepTypeID).ToList();
            string message = "";
            NS_StepType stepTypeModel = null;
            if (barcodes.Count == 0)
                message = "找不到此订单号:[" + orderNo + "] " + DateTime.Now.ToString() + "ee";
            else
                stepTypeModel = Ctx.NS_StepType.Where(s => s.ID == StepTypeID).FirstOrDefault();
            // Each barcode is processed by Update_NS_OperateByOperate with its own context and
            // saves. Barcodes handled before a failing one therefore keep their changes.
            foreach (var item in barcodes)
            {
                message = Update_NS_OperateByOperate(item.Barcode, StepTypeID, StepID, OperateUser);
                if (message.Contains("ee"))
                {
                    break;
                }
            }
            // The summary is chosen by whether the last reply was a start or a finish. A final
            // reply with neither word is returned as it is. An empty order already holds an "ee"
            // message, so stepTypeModel is only used when barcodes were loaded.
            if (!message.Contains("ee") && message.Contains("开始"))
                message = stepTypeModel.StepName + "开始" + barcodes.Count.ToString() + "台[" + orderNo + "] " + DateTime.Now.ToString() + "gg3";
            else if (!message.Contains("ee") && message.Contains("完成"))
                message = stepTypeModel.StepName + "完成" + barcodes.Count.ToString() + "台[" + orderNo + "] " + DateTime.Now.ToString() + "gg4";
            return message;
        }
        #endregion

        #region 错误
        /// <summary>
        /// Builds the exception board list: open records always, and resolved or completion records
        /// only from the last three days.
        /// </summary>
        public List<NS_Error> Error_NS_Error_All()
        {
            var threeDaysAgo = DateTime.Now.AddDays(-3);
            OBTARA_NorthStarEntities Ctx = new OBTARA_NorthStarEntities();
            // Sorted by state descending, so shelved records (4) come first, then the completion
            // (3) and resolved (2) records. Within each state the oldest record comes first.
            return Ctx.NS_Error.Where(s => s.ErrorState == 0 || s.ErrorState == 1 || s.ErrorState == 4 || ((s.ErrorState == 2 || s.ErrorState == 3) && s.ErrorDataCreate > threeDaysAgo)).OrderByDescending(s => s.ErrorState).ThenBy(s => s.ErrorDataCreate).ToList();
        }
        /// <summary>
        /// Returns the newest open record, judged by the highest ID, or null when none is open.
        /// </summary>
        public NS_Error Error_NS_Error_Top1()
        {
            OBTARA_NorthStarEntities Ctx = new OBTARA_NorthStarEntities();
            return Ctx.NS_Error.Where(s => s.ErrorState == 0 || s.ErrorState == 1 || s.ErrorState == 4).OrderByDescending(s => s.ID).Take(1).FirstOrDefault();
        }
        #endregion

        #region 错误
        /// <summary>
        /// Returns notifications that are still pending or in progress.
        /// </summary>
        public List<NS_Info> Error_NS_Info_All()
        {

            OBTARA_NorthStarEntities Ctx = new OBTARA_NorthStarEntities();
            // Take(20) without an OrderBy, so which 20 rows come back depends on the database.
            return Ctx.NS_Info.Where(s => s.Statue == 0 || s.Statue == 1).Take(20).ToList();
        }
        #endregion


        #region 超管功能需要表
        public List<NS_Account> NS_Account_All()
        {
            OBTARA_NorthStarEntities Ctx = new OBTARA_NorthStarEntities();
            return Ctx.NS_Account.ToList();
        }

        public List<NS_Orders> NS_Orders_All()
        {
            OBTARA_NorthStarEntities Ctx = new OBTARA_NorthStarEntities();
            return Ctx.NS_Orders.ToList();
        }
        /// <summary>
        /// Filters orders on the OrderReleaesStatus flag and returns a fully materialised list.
        /// </summary>
        public List<NS_Orders> NS_Orders_ByReseasStatus(bool ReseasStatus)
        {
            OBTARA_NorthStarEntities Ctx = new OBTARA_NorthStarEntities();
            return Ctx.NS_Orders.Where(s=>s.OrderReleaesStatus== ReseasStatus).ToList();
        }

        /// <summary>
        /// Lists the barcodes of one order and type whose production clock has not started, meaning
        /// their step 1 start has not yet been recorded.
        /// </summary>
        public List<NS_Barcode> NS_BarcodeByNotStartOrders(string OrderNo, int typeID)
        {
            OBTARA_NorthStarEntities Ctx = new OBTARA_NorthStarEntities();
            return Ctx.NS_Barcode.Where(s => s.ProductionStartDate == null && s.OrderNo == OrderNo && s.StepTypeID == typeID).ToList();
        }

        /// <summary>
        /// Adds one patrol record stamped with the current time.
        /// </summary>
        public bool NS_Patrol_Add(string AccountNo, string ToLocation, int PatrolStatus)
        {
            OBTARA_NorthStarEntities Ctx = new OBTARA_NorthStarEntities();
            Ctx.NS_Patrol.Add(new NS_Patrol()
            {
                AccountNo = AccountNo,
                PatrolStatus = PatrolStatus,
                ToLocation = ToLocation,
                CreateDate = DateTime.Now
            });
            // SaveChanges returns the number of written entries, and Convert.ToBoolean turns any
            // nonzero count into true. One added row gives 1, so the result is true.
            return Convert.ToBoolean(Ctx.SaveChanges());
        }
        #endregion
    }
}
