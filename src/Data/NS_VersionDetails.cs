/*
 * Lists one file by name and path under a version, which it references through VersionID.
 */
using System;

namespace NorthStar_DoMain.Data
{
    public partial class NS_VersionDetails
    {
        public int ID { get; set; }
        public int VersionID { get; set; }
        public string FileName { get; set; }
        public string FilePath { get; set; }
        public System.DateTime CreateDate { get; set; }
    }
}
