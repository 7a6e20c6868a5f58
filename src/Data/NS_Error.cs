/*
 * Records one error against an order number and a barcode at a step type and step, with the user,
 * the error text, an integer state, a scan count, and nullable times for creation, scanning and
 * shelving.
 */
using System;

namespace NorthStar_DoMain.Data
{
    public partial class NS_Error
    {
        public int ID { get; set; }
        public string ErrorOrderNo { get; set; }
        public string ErrorBarcode { get; set; }
        public int ErrorStepTypeID { get; set; }
        public int ErrorStepID { get; set; }
        public string ErrorUser { get; set; }
        public string ErrorContent { get; set; }
        public int ErrorState { get; set; }
        public Nullable<System.DateTime> ErrorDataCreate { get; set; }
        public Nullable<System.DateTime> ScanDataAdd { get; set; }
        public Nullable<System.DateTime> ScanDataEnd { get; set; }
        public int ScanCount { get; set; }
        public Nullable<System.DateTime> ShelvedDateAdd { get; set; }
        public Nullable<System.DateTime> ShelvedDateEnd { get; set; }
        /// <summary>
        /// Nullable flag, so a reader has to treat null as a separate case from false.
        /// </summary>
        public Nullable<bool> ErrorMainMark { get; set; }
    }
}
