using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using NorthStar_DoMain.Data;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NorthStar_DoMain.Tests
{
    /// <summary>
    /// Makes a fresh database for each test from src/Data/OBTARA_NorthStar.sql and points the
    /// connection string's |DataDirectory| at it. Rows that another program makes are put in here.
    /// </summary>
    static class Db
    {
        /// <summary>
        /// The three services, opened as Program.Main opens them, before the first database: under
        /// Mono, a ServiceHost made in the test domain after Entity Framework has saved finds no
        /// configured endpoint. They open on a thread of their own, since ServiceHost.Open leaves an
        /// ambient transaction on its thread that SQLite connections would enlist in.
        /// </summary>
        public static readonly ServiceHost[] Hosts = OpenHosts();

        static ServiceHost[] OpenHosts()
        {
            ServiceHost[] hosts = null;
            var opener = new Thread(() => hosts = Program.Open());
            opener.Start();
            opener.Join();
            return hosts;
        }

        public static OBTARA_NorthStarEntities Fresh()
        {
            var dir = Path.Combine(Path.GetTempPath(), "northstar-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            AppDomain.CurrentDomain.SetData("DataDirectory", dir);
            using (var connection = new SQLiteConnection("data source=" + Path.Combine(dir, "OBTARA_NorthStar.db")))
            using (var command = new SQLiteCommand(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "OBTARA_NorthStar.sql")), connection))
            {
                connection.Open();
                command.ExecuteNonQuery();
            }
            return new OBTARA_NorthStarEntities();
        }

        /// <summary>
        /// Step type 1 with steps 1 to steps, accounts 100 (ann) and 101 (bob) linked to each step,
        /// order ORD1 of the barcodes, and a dispatched NS_Operate row for each barcode and step.
        /// </summary>
        public static OBTARA_NorthStarEntities Line(int steps, params string[] barcodes)
        {
            var db = Fresh();
            db.NS_StepType.Add(new NS_StepType { ID = 1, StepName = "Cutting", StepNodeID = 10 });
            db.NS_Account.Add(new NS_Account { AccountNo = 100, UserName = "ann" });
            db.NS_Account.Add(new NS_Account { AccountNo = 101, UserName = "bob" });
            db.NS_Orders.Add(new NS_Orders { OrderNo = "ORD1", StepTypeID = 1, StepTypeName = "Cutting", Quantity = barcodes.Length, RemainingQty = barcodes.Length, OrderReleaesStatus = true });
            for (int step = 1; step <= steps; step++)
            {
                db.NS_Step.Add(new NS_Step { ID = step, StepTypeID = 1, StepTypeName = "Cutting", StepID = step, StepName = "S" + step });
                db.NS_AccountParent.Add(new NS_AccountParent { ID = step, AccountNo = 100, StepStypeID = 1, StepID = step });
                db.NS_AccountParent.Add(new NS_AccountParent { ID = 100 + step, AccountNo = 101, StepStypeID = 1, StepID = step });
            }
            foreach (var barcode in barcodes)
            {
                db.NS_Barcode.Add(new NS_Barcode { Barcode = barcode, OrderNo = "ORD1", StepTypeID = 1 });
                for (int step = 1; step <= steps; step++)
                    db.NS_Operate.Add(new NS_Operate { ID = db.NS_Operate.Local.Count + 1, Barcode = barcode, StepTypeID = 1, StepTypeName = "Cutting", StepID = step, StepName = "S" + step });
            }
            db.SaveChanges();
            return db;
        }

        public static NS_Operate Operate(string barcode, int step)
        {
            return new OBTARA_NorthStarEntities().NS_Operate.Single(s => s.Barcode == barcode && s.StepID == step);
        }
    }
}
