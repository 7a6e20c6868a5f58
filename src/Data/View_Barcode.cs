/*
 * Barcode row whose start, end and creation times and TimeSap are all strings, so sorting or
 * comparing them orders by text, not by time.
 */
using System;

namespace NorthStar_DoMain.Data
{
    public partial class View_Barcode
    {
        public string Barcode { get; set; }
        public string ProductionStartDate { get; set; }
        public string ProductionEndDate { get; set; }
        public string TimeSap { get; set; }
        public string OrderNo { get; set; }
        public Nullable<int> StepTypeID { get; set; }
        public string CreateDate { get; set; }
        public string StepTypeName { get; set; }
    }
}
