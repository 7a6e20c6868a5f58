/*
 * Links an account number to a step type and a step, with an optional time the link was added.
 */
using System;

namespace NorthStar_DoMain.Data
{
    public partial class NS_AccountParent
    {
        public int ID { get; set; }
        public int AccountNo { get; set; }
        public int StepStypeID { get; set; }
        public int StepID { get; set; }
        public Nullable<System.DateTime> AddTime { get; set; }
    }
}
