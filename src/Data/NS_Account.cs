/*
 * Holds one account row with an integer account number, a user name, a password, a creation time,
 * and an optional kind number with its kind name.
 */
using System;

namespace NorthStar_DoMain.Data
{
    public partial class NS_Account
    {
        public int AccountNo { get; set; }
        public string UserName { get; set; }
        public System.DateTime CreateDate { get; set; }
        public Nullable<int> UserKind { get; set; }
        public string Password { get; set; }
        public string UserKindName { get; set; }
    }
}
