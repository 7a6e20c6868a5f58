/*
 * Row for a barcode at a step type and step, with an error text, nullable operation times, a
 * check-before flag, a permission text and an order number; get_RemainingDevice returns lists of
 * it.
 */
using System;

namespace NorthStar_DoMain.Data
{
    public partial class View_Remaining
    {
        public int ID { get; set; }
        public string Barcode { get; set; }
        public string BarcodeError { get; set; }
        public Nullable<System.DateTime> OperateStartDate { get; set; }
        public Nullable<System.DateTime> OperateEndDate { get; set; }
        public string StepTypeName { get; set; }
        public string StepName { get; set; }
        public int StepTypeID { get; set; }
        public int StepID { get; set; }
        public bool IsCheckBefore { get; set; }
        /// <summary>
        /// Held as one string here, while get_RemainingDevice in the Android contract takes its
        /// permission values as a string array.
        /// </summary>
        public string permission { get; set; }
        public string OrderNo { get; set; }
    }
}
