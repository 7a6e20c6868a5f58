/*
 * Tests the scanning rules of Update_NS_OperateByOperate and Batch through Scan, which by default
 * scans Item under step type 1 as ann. A first scan of a step starts it, a second finishes it, and
 * a third is refused. A later step starts only once the one before is finished, and only its
 * starting user may finish it, and only while no error is open. A refusal ends in "ee"; the tests
 * expect gg3 for first-step scans and later starts, and gg4 when a later step finishes. Finishing
 * an item's last step counts it in its order and closes the order when none remain.
 */
using System;
using System.Linq;
using NorthStar_DoMain.Data;
using Xunit;

namespace NorthStar_DoMain.Tests
{
    /// <summary>
    /// Update_NS_OperateByOperate, Batch, and the barcode's online time that they set.
    /// </summary>
    public class OperateTests
    {
        const string Item = "ORD1-000001";
        readonly NS_Service service = new NS_Service();

        /// <summary>
        /// A refusal: the message, and "ee" at its end.
        /// </summary>
        internal static void Refused(string result, string message)
        {
            Assert.Contains(message, result);
            Assert.EndsWith("ee", result);
        }

        /// <summary>
        /// The step type is always 1; the user and barcode default to ann (100) and Item.
        /// </summary>
        string Scan(int step, int user = 100, string barcode = Item)
        {
            return service.Update_NS_OperateByOperate(barcode, 1, step, user);
        }

        [Fact]
        public void Update_NS_Barcode_sets_the_start_then_the_end_and_gives_the_minutes()
        {
            Db.Line(1, Item);
            // The first call sets ProductionStartDate and returns 0. The second sets the end and
            // returns the minutes since the start: 30, after the start is moved back below.
            Assert.Equal(0, service.Update_NS_Barcode(Item, "ann"));
            var db = new OBTARA_NorthStarEntities();
            var barcode = db.NS_Barcode.Single();
            Assert.NotNull(barcode.ProductionStartDate);
            Assert.Null(barcode.ProductionEndDate);
            barcode.ProductionStartDate = DateTime.Now.AddMinutes(-30);
            db.SaveChanges();

            Assert.Equal(30, service.Update_NS_Barcode(Item, "ann"));
            Assert.NotNull(new OBTARA_NorthStarEntities().NS_Barcode.Single().ProductionEndDate);
        }

        [Fact]
        public void A_first_step_scan_starts_the_item_and_its_order()
        {
            Db.Line(2, Item);
            var result = Scan(1);

            Assert.Contains("开始", result);
            Assert.EndsWith("gg3", result);
            var db = new OBTARA_NorthStarEntities();
            var operate = db.NS_Operate.Single(s => s.StepID == 1);
            Assert.NotNull(operate.OperateStartDate);
            Assert.Equal("100", operate.OperateUser);
            Assert.NotNull(db.NS_Barcode.Single().ProductionStartDate);
            Assert.NotNull(db.NS_Orders.Single().OrderStartDate);
            // The first start of an order also writes the order's main error row, with
            // ErrorMainMark true and ErrorState 1.
            var main = db.NS_Error.Single();
            Assert.True(main.ErrorMainMark);
            Assert.Equal(1, main.ErrorState);
        }

        [Fact]
        public void A_scan_is_refused_for_an_unknown_employee_a_missing_link_a_step_outside_the_type_or_no_dispatch()
        {
            var db = Db.Line(2, Item);
            db.NS_Account.Add(new NS_Account { AccountNo = 102, UserName = "cid" });
            // Links ann to step 3, which step type 1 does not have, so the link exists but the
            // step does not.
            db.NS_AccountParent.Add(new NS_AccountParent { ID = 50, AccountNo = 100, StepStypeID = 1, StepID = 3 });
            db.SaveChanges();

            // In turn: no account (999), an account with no link (102), a step outside the type
            // (3), and a barcode with no operate rows. None of these scans starts step 1.
            Refused(Scan(1, 999), "没有此员工编号");
            Refused(Scan(1, 102), "你没有权限操作此条码");
            Refused(Scan(3), "条码关联类别错误");
            Refused(Scan(1, 100, "ORD1-000009"), "尚未派单");
            Assert.Null(Db.Operate(Item, 1).OperateStartDate);

            // With step 2's operate row removed, step 1 still starts and finishes, but step 2
            // counts as not dispatched.
            db.NS_Operate.Remove(db.NS_Operate.Single(s => s.Barcode == Item && s.StepID == 2));
            db.SaveChanges();
            Scan(1);
            Scan(1);
            Refused(Scan(2), "尚未派单");
        }

        [Fact]
        public void A_first_step_is_finished_by_the_second_scan_and_a_third_is_refused()
        {
            Db.Line(2, Item);
            Scan(1);
            var result = Scan(1);

            Assert.Contains("完成", result);
            Assert.EndsWith("gg3", result);
            Assert.NotNull(Db.Operate(Item, 1).OperateEndDate);
            Refused(Scan(1), "请勿重复扫描");
        }

        [Fact]
        public void A_later_step_waits_for_the_one_before_it_its_own_user_and_its_open_errors()
        {
            Db.Line(3, Item);
            Scan(1);
            // Step 1 is started but not yet finished, so step 2 may not begin.
            Refused(Scan(2), "工序未开始");
            Scan(1);
            Assert.EndsWith("gg3", Scan(2));
            Assert.NotNull(Db.Operate(Item, 2).OperateStartDate);

            // bob did not start step 2, so he may not finish it.
            Refused(Scan(2, 101), "条码操作人不匹配");
            // An open error blocks the step both while called and while in handling. The second
            // handling call closes it and frees the scan below.
            service.Error_NS_OperateByOperate(Item, 1, 2, 100);
            Refused(Scan(2), "存在异常需要处理");
            service.Error_NS_ErroUpdate(Item, 1, 2, 100);
            Refused(Scan(2), "存在异常需要处理");
            service.Error_NS_ErroUpdate(Item, 1, 2, 100);

            Assert.EndsWith("gg4", Scan(2));
            Assert.NotNull(Db.Operate(Item, 2).OperateEndDate);
            // Step 2 of 3 is done, so the item is not yet counted as produced.
            Assert.Equal(0, new OBTARA_NorthStarEntities().NS_Orders.Single().ProducedQty);
        }

        [Fact]
        public void Finishing_the_last_step_counts_the_item_and_closes_the_order_when_none_remain()
        {
            var db = Db.Line(2, Item, "ORD1-000002");
            // An info in state 1 on the item; finishing the item is expected to set it to 2.
            db.NS_Info.Add(new NS_Info { Barcode = Item, StepTypeID = 1, StepID = 1, Statue = 1, CreateDate = DateTime.Now });
            db.SaveChanges();
            foreach (var step in new[] { 1, 1, 2, 2 })
                Scan(step);

            db = new OBTARA_NorthStarEntities();
            var order = db.NS_Orders.Single();
            Assert.Equal(1, order.ProducedQty);
            Assert.Equal(1, order.RemainingQty);
            Assert.Null(order.OrderEndDate);
            // With 000002 still open, the order stays open and its main error stays at 1, while
            // the finished item gets an error row of state 3.
            Assert.Equal(1, db.NS_Error.Single(e => e.ErrorMainMark == true).ErrorState);
            Assert.Equal(Item, db.NS_Error.Single(e => e.ErrorState == 3).ErrorBarcode);
            Assert.Equal(2, db.NS_Info.Single().Statue);
            Assert.NotNull(db.NS_Barcode.Single(b => b.Barcode == Item).ProductionEndDate);

            foreach (var step in new[] { 1, 1, 2, 2 })
                Scan(step, 100, "ORD1-000002");
            db = new OBTARA_NorthStarEntities();
            order = db.NS_Orders.Single();
            Assert.Equal(2, order.ProducedQty);
            Assert.Equal(0, order.RemainingQty);
            Assert.NotNull(order.OrderEndDate);
            // Once the last item is done, RemainingQty reaches 0, OrderEndDate is set and the main
            // error moves to 2.
            Assert.Equal(2, db.NS_Error.Single(e => e.ErrorMainMark == true).ErrorState);
        }

        [Fact]
        public void A_scan_once_step_starts_and_finishes_in_one_scan_also_as_the_last_step()
        {
            var db = Db.Line(3, Item);
            // Steps 2 and 3 become one-scan steps. Step 3, as the last, must also count the item
            // when its single scan finishes it.
            foreach (var step in db.NS_Step.Where(s => s.StepID > 1))
                step.IsScanOnce = true;
            db.SaveChanges();
            Scan(1);
            Scan(1);

            Assert.EndsWith("gg4", Scan(2));
            Assert.NotNull(Db.Operate(Item, 2).OperateEndDate);
            Assert.EndsWith("gg4", Scan(3));
            Assert.NotNull(Db.Operate(Item, 3).OperateEndDate);
            Assert.Equal(1, new OBTARA_NorthStarEntities().NS_Orders.Single().ProducedQty);
        }

        [Fact]
        public void Batch_starts_every_barcode_of_the_order_and_refuses_an_unknown_order()
        {
            Db.Line(2, Item, "ORD1-000002");
            Refused(service.Batch("ORD9", 1, 1, 100), "找不到此订单号");

            // Both barcodes of ORD1 get step 1 started, and the result reports the count, 2.
            var result = service.Batch("ORD1", 1, 1, 100);
            Assert.Contains("开始2台", result);
            Assert.EndsWith("gg3", result);
            Assert.All(new OBTARA_NorthStarEntities().NS_Operate.Where(s => s.StepID == 1), s => Assert.NotNull(s.OperateStartDate));
        }
    }
}
