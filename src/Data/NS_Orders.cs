/*
 * Holds one order by its number text, with its current step type and node and their names, the
 * planned, produced and remaining quantities, and a release flag. It also keeps a creation time
 * and nullable start and end times.
 */
using System;

namespace NorthStar_DoMain.Data
{
    public partial class NS_Orders
    {
        public string OrderNo { get; set; }
        public int StepTypeID { get; set; }
        public string StepTypeName { get; set; }
        public int StepNodeID { get; set; }
        public string StepNodeName { get; set; }
        public int Quantity { get; set; }
        public int ProducedQty { get; set; }
        public int RemainingQty { get; set; }
        public bool OrderReleaesStatus { get; set; }
        public System.DateTime CreateDate { get; set; }
        public Nullable<System.DateTime> OrderStartDate { get; set; }
        public Nullable<System.DateTime> OrderEndDate { get; set; }
    }
}
