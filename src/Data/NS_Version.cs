/*
 * Holds one version number as text, with its details text and creation time.
 */
using System;

namespace NorthStar_DoMain.Data
{
    public partial class NS_Version
    {
        public int ID { get; set; }
        public string VersionNo { get; set; }
        public string VersionDetails { get; set; }
        public System.DateTime CreateDate { get; set; }
    }
}
