/*
 * Serves device, account, permission and step data from the NorthStar database through
 * OBTARA_NorthStarEntities, with every method opening its own new context. set_Device and
 * get_DeviceMsg work as a pair: set_Device writes a device's barcode, message and step settings
 * and sets DeviceMsgStatus to 0, and get_DeviceMsg hands that message out once by setting the flag
 * to 1. get_RemainingDevice filters the remaining-work view by permission and drops rows whose
 * barcode still has unfinished operations at earlier steps.
 */
namespace NorthStar_DoMain
{
    using NorthStar_DoMain.Data;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.ServiceModel;

    public class NS_AndroidService : INS_AndroidService
    {


        /// <summary>
        /// 取得裝置資料
        /// </summary>
        /// <param name="DeviceID"></param>
        public List<NS_Device> get_Device(int DeviceID)
        {
            OBTARA_NorthStarEntities OPE = new OBTARA_NorthStarEntities();
            var ListDevice = OPE.NS_Device.Where(s => s.DeviceNo == DeviceID).ToList();

            return ListDevice;
        }

        public NS_Device get_DeviceMsg(int DeviceID)
        {
            OBTARA_NorthStarEntities OPE = new OBTARA_NorthStarEntities();
            // Only a device whose DeviceMsgStatus is 0 is returned, and the flag is saved as 1
            // first, so a second call gets null until set_Device resets it.
            var Device = OPE.NS_Device.Where(s => s.DeviceNo == DeviceID && s.DeviceMsgStatus == 0).FirstOrDefault();
            if (Device != null)
            {
                Device.DeviceMsgStatus = 1;
                OPE.SaveChanges();
                return Device;
            }
            else
                return null;
        }

        /// <summary>
        /// 取得可處理的剩餘設備
        /// </summary>
        /// <param name="Permission"></param>
        /// <returns></returns>
        public List<View_Remaining> get_RemainingDevice(string[] Permission)
        {
            OBTARA_NorthStarEntities OPE = new OBTARA_NorthStarEntities();

            var Remainings = OPE.View_Remaining.Where(s => Permission.Contains(s.permission)).ToList();
            // Operations missing a start or end date are loaded once, so the per-row counts below
            // run in memory instead of querying the database again.
            var Operates = OPE.View_Operate.Where(s => s.OperateStartDate == null || s.OperateEndDate == null).ToList();

            // The loop walks a copied array because RemoveAll on Remainings inside a foreach over
            // Remainings itself would throw for a modified collection.
            View_Remaining[] temps = new View_Remaining[Remainings.Count];
            Remainings.CopyTo(temps);

            foreach (var temp in temps)
            {

                // Keeps the barcode text before the first '_', so "A123_2" becomes "A123"; a
                // barcode with no '_' makes IndexOf return -1 and Remove throw.
                var barcode = temp.Barcode.Remove(temp.Barcode.IndexOf('_'));


                // With IsCheckBefore, the bound is the row's own StepID: a row at step 7 is
                // dropped if the same barcode has an unfinished operation at step 3. Otherwise the
                // bound is fixed at steps below 5.
                if (temp.IsCheckBefore)
                {
                    var count = Operates.Where(s => s.Barcode == barcode && s.StepID < temp.StepID && (s.OperateEndDate == null || s.OperateStartDate == null || s.OperateUser == null)).Count();
                    if (count != 0)
                    {
                        // Removal is by ID, so every remaining row sharing that ID is dropped, not
                        // just this one.
                        Remainings.RemoveAll(s => s.ID == temp.ID);
                    }
                }
                else
                {
                    var count = Operates.Where(s => s.Barcode == barcode && s.StepID < 5 && (s.OperateEndDate == null || s.OperateStartDate == null || s.OperateUser == null)).Count();
                    if (count != 0)
                    {

                        Remainings.RemoveAll(s => s.ID == temp.ID);
                    }
                }
            }

            return Remainings;

        }

        /// <summary>
        /// 設定裝置資料
        /// </summary>
        /// <param name="DeviceNo"></param>
        /// <param name="Barcode"></param>
        /// <param name="DeviceMsg"></param>
        public void set_Device(int DeviceNo, string Barcode, int DeviceStepType, int DeviceBindStepValue, string DeviceMsg, int OperateStatus)
        {
            OBTARA_NorthStarEntities OPE = new OBTARA_NorthStarEntities();

            // Only the first device with this number is updated; when none exists the method
            // writes nothing and reports nothing.
            var Device = OPE.NS_Device.Where(s => s.DeviceNo == DeviceNo).FirstOrDefault();

            if (Device != null)
            {


                Device.Barcode = Barcode;
                Device.DeviceMsg = DeviceMsg;
                Device.OperateStatus = OperateStatus;
                // Resetting the flag to 0 lets get_DeviceMsg return this new message once.
                Device.DeviceMsgStatus = 0;
                Device.DeviceStepType = DeviceStepType;
                Device.DeviceBindStepValue = DeviceBindStepValue;
                Device.CreateDate = DateTime.Now;
                OPE.SaveChanges();

            }


        }

        /// <summary>
        /// 取得帳號資料
        /// </summary>
        /// <param name="accountNo"></param>
        /// <returns></returns>
        public NS_Account get_Account(int accountNo)
        {
            OBTARA_NorthStarEntities OPE = new OBTARA_NorthStarEntities();

            // Yields null when no account has this number.
            return OPE.NS_Account.Where(s => s.AccountNo == accountNo).FirstOrDefault();
        }

        /// <summary>
        /// 取得裝置權限
        /// </summary>
        /// <param name="deviceNo"></param>
        /// <returns></returns>
        public List<NS_DevicePermission> get_NS_DevicePermission(int deviceNo)
        {
            OBTARA_NorthStarEntities OPE = new OBTARA_NorthStarEntities();

            return OPE.NS_DevicePermission.Where(s => s.DeviceNo == deviceNo).ToList();
        }

        public List<NS_StepType> get_NS_StepType()
        {
            OBTARA_NorthStarEntities OPE = new OBTARA_NorthStarEntities();
            return OPE.NS_StepType.ToList();
        }

        public List<NS_Step> get_NS_Step(int[] StepTypeID)
        {
            OBTARA_NorthStarEntities OPE = new OBTARA_NorthStarEntities();
            // An empty StepTypeID array matches no steps and returns an empty list.
            return OPE.NS_Step.Where(s => StepTypeID.Contains(s.StepTypeID)).ToList();
        }
    }
}
