/*
 * Records one barcode's pass through a step type and step. It keeps nullable start and end times
 * for the operation and for transport, the user for each, an order-update flag with its text, an
 * optional group and group step time, and a check flag.
 */
using System;

namespace NorthStar_DoMain.Data
{
    public partial class NS_Operate
    {
        public int ID { get; set; }
        public string Barcode { get; set; }
        public int StepTypeID { get; set; }
        public string StepTypeName { get; set; }
        public int StepID { get; set; }
        public string StepName { get; set; }
        public Nullable<System.DateTime> OperateStartDate { get; set; }
        public Nullable<System.DateTime> OperateEndDate { get; set; }
        public string OperateUser { get; set; }
        public Nullable<System.DateTime> TransportCreate { get; set; }
        public Nullable<System.DateTime> TransportEndDate { get; set; }
        public string TransporUser { get; set; }
        public bool IsUpdateOrder { get; set; }
        public string UpdateOrderContent { get; set; }
        /// <summary>
        /// GroupID and GroupStepTime are both nullable, so rows without a group keep null here
        /// rather than zero.
        /// </summary>
        public Nullable<int> GroupID { get; set; }
        public Nullable<int> GroupStepTime { get; set; }
        public bool IsCheckBefore { get; set; }
    }
}
