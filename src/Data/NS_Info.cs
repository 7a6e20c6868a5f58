/*
 * Holds one message row for a barcode at a step type and step, with a title, content, user name,
 * an integer Statue code and a creation time.
 */
using System;

namespace NorthStar_DoMain.Data
{
    public partial class NS_Info
    {
        public int ID { get; set; }
        public string Barcode { get; set; }
        public int StepTypeID { get; set; }
        public int StepID { get; set; }
        public string MsgTitle { get; set; }
        public string MsgContent { get; set; }
        public string UserName { get; set; }
        public int Statue { get; set; }
        public System.DateTime CreateDate { get; set; }
    }
}
