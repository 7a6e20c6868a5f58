/*
 * Mirrors account-step link rows and adds the user name, type name and step name, plus a nullable
 * CreateDate and AddTime.
 */
using System;

namespace NorthStar_DoMain.Data
{
    public partial class View_AccountParent
    {
        public int ID { get; set; }
        public int AccountNo { get; set; }
        public string UserName { get; set; }
        public int StepStypeID { get; set; }
        public string TypeName { get; set; }
        public int StepID { get; set; }
        public string StepName { get; set; }
        public Nullable<System.DateTime> CreateDate { get; set; }
        public Nullable<System.DateTime> AddTime { get; set; }
    }
}
