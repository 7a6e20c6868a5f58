/*
 * Records one image by name and path against a device number held as text, together with its
 * creation time.
 */
using System;

namespace NorthStar_DoMain.Data
{
    public partial class NS_Photo
    {
        public int ID { get; set; }
        public string DeviceNo { get; set; }
        public string ImageName { get; set; }
        public string ImagePath { get; set; }
        public System.DateTime CreateDate { get; set; }
    }
}
