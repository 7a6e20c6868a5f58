/*
 * Holds a step type's ID, its name and a step node number.
 */
namespace NorthStar_DoMain.Data
{
    public partial class NS_StepType
    {
        public int ID { get; set; }
        public string StepName { get; set; }
        public int StepNodeID { get; set; }
    }
}
