/*
 * Checks NS_Service's read-only lists and NS_Patrol_Add against rows seeded by Db.Line or added by
 * hand. Results are sorted before comparing wherever the service's order is not part of the test.
 * One test scans a barcode first, so the not-started list has a started item to leave out.
 */
using System.Linq;
using NorthStar_DoMain.Data;
using Xunit;

namespace NorthStar_DoMain.Tests
{
    /// <summary>
    /// The lists and records of NS_Service that the rows of the other program feed.
    /// </summary>
    public class ListTests
    {
        readonly NS_Service service = new NS_Service();

        [Fact]
        public void Get_NS_StepTypeAll_lists_the_step_types()
        {
            var db = Db.Line(1);
            // A second step type, so the list is shown to hold more than Db.Line's single type.
            db.NS_StepType.Add(new NS_StepType { ID = 2, StepName = "Sewing", StepNodeID = 20 });
            db.SaveChanges();

            Assert.Equal(new[] { "Cutting", "Sewing" }, service.Get_NS_StepTypeAll().Select(s => s.StepName).OrderBy(n => n));
        }

        [Fact]
        public void The_steps_of_a_step_type_by_its_ID_and_by_its_name()
        {
            var db = Db.Line(2);
            // Hem, of type 2 "Sewing", must show up only under that name, not under ID 1.
            db.NS_Step.Add(new NS_Step { ID = 9, StepTypeID = 2, StepTypeName = "Sewing", StepID = 1, StepName = "Hem" });
            db.SaveChanges();

            Assert.Equal(new[] { "S1", "S2" }, service.Get_NSStepByTypeID(1).Select(s => s.StepName).OrderBy(n => n));
            Assert.Equal("Hem", service.Get_NSStepByTypeName("Sewing").Single().StepName);
        }

        [Fact]
        public void NS_Account_All_lists_the_accounts()
        {
            Db.Line(1);
            Assert.Equal(new[] { "ann", "bob" }, service.NS_Account_All().Select(a => a.UserName).OrderBy(n => n));
        }

        [Fact]
        public void The_orders_all_and_by_release_status()
        {
            var db = Db.Line(1);
            // Db.Line's ORD1 is released; ORD2 is not. Each release status therefore picks exactly
            // one order.
            db.NS_Orders.Add(new NS_Orders { OrderNo = "ORD2", OrderReleaesStatus = false });
            db.SaveChanges();

            Assert.Equal(2, service.NS_Orders_All().Count);
            Assert.Equal("ORD2", service.NS_Orders_ByReseasStatus(false).Single().OrderNo);
            Assert.Equal("ORD1", service.NS_Orders_ByReseasStatus(true).Single().OrderNo);
        }

        [Fact]
        public void NS_BarcodeByNotStartOrders_lists_the_barcodes_not_yet_started()
        {
            Db.Line(2, "ORD1-000001", "ORD1-000002");
            // Starting step 1 of 000001 leaves 000002 as the only barcode not yet started.
            service.Update_NS_OperateByOperate("ORD1-000001", 1, 1, 100);

            Assert.Equal("ORD1-000002", service.NS_BarcodeByNotStartOrders("ORD1", 1).Single().Barcode);
        }

        [Fact]
        public void NS_Patrol_Add_records_a_patrol()
        {
            Db.Fresh();
            // The account number is passed as a string; 1 is stored as PatrolStatus.
            Assert.True(service.NS_Patrol_Add("100", "Hall B", 1));

            var patrol = new OBTARA_NorthStarEntities().NS_Patrol.Single();
            Assert.Equal("Hall B", patrol.ToLocation);
            Assert.Equal("100", patrol.AccountNo);
            Assert.Equal(1, patrol.PatrolStatus);
        }
    }
}
