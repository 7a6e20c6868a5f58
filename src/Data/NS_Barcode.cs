/*
 * Holds one barcode row tied to an order number, an optional step type and node, a creation time,
 * and production start and end times that may be null.
 */
using System;

namespace NorthStar_DoMain.Data
{
    public partial class NS_Barcode
    {
        public string Barcode { get; set; }
        public string OrderNo { get; set; }
        public Nullable<int> StepTypeID { get; set; }
        public Nullable<int> StepNodeID { get; set; }
        public System.DateTime CreateDate { get; set; }
        public Nullable<System.DateTime> ProductionStartDate { get; set; }
        public Nullable<System.DateTime> ProductionEndDate { get; set; }
    }
}
