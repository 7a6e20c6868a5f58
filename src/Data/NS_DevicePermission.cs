/*
 * Pairs a device number with one step type and one step, storing each name beside its ID.
 */
namespace NorthStar_DoMain.Data
{
    public partial class NS_DevicePermission
    {
        public int ID { get; set; }
        public int DeviceNo { get; set; }
        public int StepTypeID { get; set; }
        public string StepTypeName { get; set; }
        public int StepID { get; set; }
        public string StepName { get; set; }
    }
}
