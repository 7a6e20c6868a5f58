/*
 * Records one patrol entry with a location, an integer status and a creation time; AccountNo is
 * text here, unlike the integer in account rows.
 */
using System;

namespace NorthStar_DoMain.Data
{
    public partial class NS_Patrol
    {
        public int ID { get; set; }
        public string AccountNo { get; set; }
        public string ToLocation { get; set; }
        public int PatrolStatus { get; set; }
        public System.DateTime CreateDate { get; set; }
    }
}
