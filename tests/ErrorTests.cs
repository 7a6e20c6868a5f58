/*
 * Drives NS_Service's transport, error-call, error-handling and shelving calls through the same
 * scan sequence operators use. NS_Error, NS_Info, NS_Operate and NS_Device are then read back
 * through a new context to check the state each call leaves. AtStepTwo is the common start: three
 * scans by ann finish step 1 and start step 2, the state in which an error call on step 2 is
 * accepted. The tests expect ErrorState 0 after a call, 1 in handling, 2 when done and 4 while
 * shelved, with NS_Info.Statue following 0, 1, 2. Refusals are checked with OperateTests.Refused.
 */
using System;
using System.Linq;
using NorthStar_DoMain.Data;
using Xunit;

namespace NorthStar_DoMain.Tests
{
    /// <summary>
    /// Transport, error calls, error handling, shelving and the error and info boards.
    /// </summary>
    public class ErrorTests
    {
        const string Item = "ORD1-000001";
        readonly NS_Service service = new NS_Service();

        /// <summary>
        /// Step 1 of the item finished and step 2 started, by ann (100).
        /// </summary>
        void AtStepTwo()
        {
            // The first two scans of step 1 start and finish it; the third scan starts step 2.
            foreach (var step in new[] { 1, 1, 2 })
                service.Update_NS_OperateByOperate(Item, 1, step, 100);
        }

        [Fact]
        public void Transport_picks_up_and_delivers_a_finished_step_once()
        {
            var db = Db.Line(2, Item, "ORD1-000002");
            // An open info on step 1 of the item; delivering that step is expected to close it
            // with Statue 2.
            db.NS_Info.Add(new NS_Info { Barcode = Item, StepTypeID = 1, StepID = 1, Statue = 0, CreateDate = DateTime.Now });
            db.SaveChanges();
            AtStepTwo();
            // ORD1-000002 has no finished step, so transport is refused for it.
            OperateTests.Refused(service.Update_NS_OperateByTransport("ORD1-000002", 1, 1, 100), "请扫描正确的条码");

            // The first transport scan records bob (101) as carrier but leaves TransportEndDate
            // empty. The second scan sets it, and a third is answered as already delivered.
            Assert.Contains("已取件", service.Update_NS_OperateByTransport(Item, 1, 1, 101));
            Assert.Equal("101", Db.Operate(Item, 1).TransporUser);
            Assert.Null(Db.Operate(Item, 1).TransportEndDate);
            Assert.Contains("已配送", service.Update_NS_OperateByTransport(Item, 1, 1, 101));
            Assert.NotNull(Db.Operate(Item, 1).TransportEndDate);
            Assert.Contains("此工序已配送完成", service.Update_NS_OperateByTransport(Item, 1, 1, 101));
            Assert.Equal(2, new OBTARA_NorthStarEntities().NS_Info.Single().Statue);
        }

        [Fact]
        public void An_error_call_writes_an_error_and_an_info_and_is_taken_once_in_five_minutes()
        {
            Db.Line(2, Item);
            AtStepTwo();
            Assert.Contains("异常呼叫", service.Error_NS_OperateByOperate(Item, 1, 2, 100));

            var db = new OBTARA_NorthStarEntities();
            var error = db.NS_Error.Single(e => e.ErrorUser == "ann");
            Assert.Equal(0, error.ErrorState);
            Assert.Equal("ORD1", error.ErrorOrderNo);
            Assert.Equal(2, error.ErrorStepID);
            var info = db.NS_Info.Single();
            Assert.Equal(0, info.Statue);
            Assert.Equal("[ann]异常呼叫", info.MsgTitle);
            // A second call on the same step within five minutes is refused and adds no row.
            OperateTests.Refused(service.Error_NS_OperateByOperate(Item, 1, 2, 100), "5分钟内请勿多次呼叫");

            // Moving the creation time back six minutes takes the error out of the window. The
            // next call then counts on the same error, and Single below proves no second row was
            // added for ann.
            error.ErrorDataCreate = DateTime.Now.AddMinutes(-6);
            db.SaveChanges();
            service.Error_NS_OperateByOperate(Item, 1, 2, 100);
            Assert.Equal(1, new OBTARA_NorthStarEntities().NS_Error.Single(e => e.ErrorUser == "ann").ScanCount);
        }

        [Fact]
        public void An_error_call_is_refused_on_a_step_not_dispatched_or_already_done()
        {
            Db.Line(2, Item);
            AtStepTwo();
            // Step 1 is already finished, barcode 000009 has no NS_Operate rows, and 999 has no
            // account. None of these refusals writes an info.
            OperateTests.Refused(service.Error_NS_OperateByOperate(Item, 1, 1, 100), "工序已完成");
            OperateTests.Refused(service.Error_NS_OperateByOperate("ORD1-000009", 1, 2, 100), "工序尚未开始");
            OperateTests.Refused(service.Error_NS_OperateByOperate(Item, 1, 2, 999), "没有此员工编号");
            Assert.Empty(new OBTARA_NorthStarEntities().NS_Info);
        }

        [Fact]
        public void An_error_call_by_order_writes_an_error_on_the_order_barcode()
        {
            Db.Line(2, Item);
            AtStepTwo();
            // The call names the order, not a barcode; the error is written on the order's
            // barcode, here the only one, Item.
            Assert.Contains("异常呼叫", service.Error_NS_OperateByOperate_Order("ORD1", 1, 2, 100));

            var error = new OBTARA_NorthStarEntities().NS_Error.Single(e => e.ErrorUser == "ann");
            Assert.Equal(Item, error.ErrorBarcode);
            Assert.Equal("ORD1", error.ErrorOrderNo);
            OperateTests.Refused(service.Error_NS_OperateByOperate_Order("ORD9", 1, 2, 100), "订单尚未开始");
        }

        [Fact]
        public void Error_handling_starts_then_ends_and_tells_the_device()
        {
            var db = Db.Line(2, Item);
            // Device 7 is bound to step 2 of the item, so handling messages for that step are
            // written to its DeviceMsg.
            db.NS_Device.Add(new NS_Device { DeviceNo = 7, Barcode = Item, DeviceStepType = 1, DeviceBindStepValue = 2 });
            db.SaveChanges();
            AtStepTwo();
            service.Error_NS_OperateByOperate(Item, 1, 2, 100);

            // The first handling call starts handling: the result ends in gg0, ErrorState becomes
            // 1 and the info Statue 1. The second call ends it with ErrorState 2, ScanDataEnd set
            // and Statue 2. A third call finds nothing to handle.
            Assert.EndsWith("gg0", service.Error_NS_ErroUpdate(Item, 1, 2, 100));
            db = new OBTARA_NorthStarEntities();
            Assert.Equal(1, db.NS_Error.Single(e => e.ErrorUser == "ann").ErrorState);
            Assert.Equal(1, db.NS_Info.Single().Statue);
            Assert.Equal("开始处理异常", db.NS_Device.Single().DeviceMsg);

            Assert.Contains("异常处理完毕", service.Error_NS_ErroUpdate(Item, 1, 2, 100));
            db = new OBTARA_NorthStarEntities();
            var error = db.NS_Error.Single(e => e.ErrorUser == "ann");
            Assert.Equal(2, error.ErrorState);
            Assert.NotNull(error.ScanDataEnd);
            Assert.Equal(2, db.NS_Info.Single().Statue);
            Assert.Equal("异常处理完毕", db.NS_Device.Single().DeviceMsg);
            Assert.Contains("暂无异常需要处理", service.Error_NS_ErroUpdate(Item, 1, 2, 100));
        }

        [Fact]
        public void Error_handling_by_order_starts_on_the_order_barcode()
        {
            Db.Line(2, Item);
            AtStepTwo();
            service.Error_NS_OperateByOperate_Order("ORD1", 1, 2, 100);

            Assert.Contains("开始处理异常", service.Error_NS_ErroUpdate_Order("ORD1", 1, 2, 100));
            Assert.Equal(1, new OBTARA_NorthStarEntities().NS_Error.Single(e => e.ErrorUser == "ann").ErrorState);
            // An unknown order has no error to handle, so the answer is the nothing-to-handle
            // message, not a refusal.
            Assert.Contains("暂无异常需要处理", service.Error_NS_ErroUpdate_Order("ORD9", 1, 2, 100));
        }

        [Fact]
        public void An_error_at_the_first_step_is_handled_and_shelved_apart_from_the_order_row()
        {
            Db.Line(2, Item);
            // Only one scan: step 1 is started, not finished, and this first start of the order
            // also wrote the order's main error row.
            service.Update_NS_OperateByOperate(Item, 1, 1, 100);
            service.Error_NS_OperateByOperate(Item, 1, 1, 100);

            Assert.Contains("开始处理异常", service.Error_NS_ErroUpdate(Item, 1, 1, 100));
            Assert.Contains("异常搁置开始", service.Error_NS_ErroUpdateByShelvedDate(Item, 1, 1, 100));
            var db = new OBTARA_NorthStarEntities();
            Assert.Equal(4, db.NS_Error.Single(e => e.ErrorUser == "ann").ErrorState);
            // Shelving ann's error to state 4 leaves the main row (ErrorMainMark) at state 1,
            // untouched.
            Assert.Equal(1, db.NS_Error.Single(e => e.ErrorMainMark == true).ErrorState);
        }

        [Fact]
        public void Shelving_an_error_in_handling_starts_and_ends()
        {
            var db = Db.Fresh();
            // A bare error that is already in handling, with no line seeded. It has only a barcode
            // and ErrorState 1, which is all shelving needs here.
            db.NS_Error.Add(new NS_Error { ErrorBarcode = Item, ErrorState = 1 });
            db.SaveChanges();

            // Shelving toggles. The first call sets state 4 with ShelvedDateAdd, and the second
            // sets state 1 again with ShelvedDateEnd. A barcode with no error has nothing to
            // shelve.
            Assert.EndsWith("pp", service.Error_NS_ErroUpdateByShelvedDate(Item, 1, 2, 100));
            var error = new OBTARA_NorthStarEntities().NS_Error.Single();
            Assert.Equal(4, error.ErrorState);
            Assert.NotNull(error.ShelvedDateAdd);
            Assert.Contains("异常搁置结束", service.Error_NS_ErroUpdateByShelvedDate(Item, 1, 2, 100));
            error = new OBTARA_NorthStarEntities().NS_Error.Single();
            Assert.Equal(1, error.ErrorState);
            Assert.NotNull(error.ShelvedDateEnd);
            Assert.Contains("没有要搁置的异常", service.Error_NS_ErroUpdateByShelvedDate("ORD1-000002", 1, 2, 100));
        }

        [Fact]
        public void The_error_board_leaves_out_closed_errors_older_than_three_days()
        {
            var db = Db.Fresh();
            // Pairs of (ErrorState, age in days). Only the state-2 error, four days old, is left
            // out; the open state-0 error stays though ten days old. Results come newest first, so
            // the states read 4, 3, 0, and Top1 is the fourth row inserted.
            foreach (var error in new[] { Tuple.Create(0, -10), Tuple.Create(2, -4), Tuple.Create(3, -1), Tuple.Create(4, 0) })
                db.NS_Error.Add(new NS_Error { ErrorState = error.Item1, ErrorDataCreate = DateTime.Now.AddDays(error.Item2) });
            db.SaveChanges();

            Assert.Equal(new[] { 4, 3, 0 }, service.Error_NS_Error_All().Select(e => e.ErrorState));
            Assert.Equal(4, service.Error_NS_Error_Top1().ID);
        }

        [Fact]
        public void Error_NS_Info_All_lists_the_infos_not_yet_done()
        {
            var db = Db.Fresh();
            // Statue 2 marks an info as done, so only m0 and m1 are listed.
            foreach (var statue in new[] { 0, 1, 2 })
                db.NS_Info.Add(new NS_Info { Statue = statue, MsgTitle = "m" + statue, CreateDate = DateTime.Now });
            db.SaveChanges();

            Assert.Equal(new[] { "m0", "m1" }, service.Error_NS_Info_All().Select(i => i.MsgTitle).OrderBy(t => t));
        }
    }
}
