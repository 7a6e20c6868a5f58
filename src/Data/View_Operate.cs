/*
 * Operation row with step type and step names, both users and the order-update flag, where every
 * time field and the TimeSap and TranTimeSap values come back as strings.
 */
namespace NorthStar_DoMain.Data
{
    public partial class View_Operate
    {
        public int ID { get; set; }
        public string Barcode { get; set; }
        public int StepTypeID { get; set; }
        public string StepTypeName { get; set; }
        public int StepID { get; set; }
        public string StepName { get; set; }
        /// <summary>
        /// These are text, not DateTime, so any date arithmetic must parse them first and accept
        /// whatever format the source column holds.
        /// </summary>
        public string OperateStartDate { get; set; }
        public string OperateEndDate { get; set; }
        public string TimeSap { get; set; }
        public string TransportCreate { get; set; }
        public string TransportEndDate { get; set; }
        public string TranTimeSap { get; set; }
        public string OperateUser { get; set; }
        public string TransporUser { get; set; }
        public bool IsUpdateOrder { get; set; }
    }
}
