/*
 * Holds one device's state: its number, the barcode on it, a step type, a bound step value and its
 * name, a message with a status code, an operate status and a creation time.
 */
using System;

namespace NorthStar_DoMain.Data
{
    public partial class NS_Device
    {
        public int DeviceNo { get; set; }
        public string Barcode { get; set; }
        public int DeviceStepType { get; set; }
        public int DeviceBindStepValue { get; set; }
        public string DeviceBindStepValueName { get; set; }
        public string DeviceMsg { get; set; }
        public int DeviceMsgStatus { get; set; }
        public int OperateStatus { get; set; }
        public System.DateTime CreateDate { get; set; }
        /// <summary>
        /// Nullable, so null is a third case next to true and false.
        /// </summary>
        public Nullable<bool> isBatch { get; set; }
    }
}
