/*
 * Tests NS_AndroidService's device, step, account and permission queries and
 * NS_PhotoService.AddPhoto against a fresh SQLite database that Db builds for each test.
 * WithDevice adds device 7 and two permission rows to a Db.Line setup. One of those rows belongs
 * to device 8, so the per-device filter has something to leave out. Each test seeds rows, saves
 * them and calls the service. Results are then read back through a new OBTARA_NorthStarEntities,
 * so nothing cached in the seeding context is what gets checked.
 */
using System;
using System.Linq;
using NorthStar_DoMain.Data;
using Xunit;

namespace NorthStar_DoMain.Tests
{
    public class AndroidAndPhotoTests
    {
        /// <summary>
        /// xUnit makes a new class instance for each test, so each test gets its own service
        /// object.
        /// </summary>
        readonly NS_AndroidService android = new NS_AndroidService();

        static OBTARA_NorthStarEntities WithDevice()
        {
            var db = Db.Line(2, "ORD1-000001");
            db.NS_Device.Add(new NS_Device { DeviceNo = 7, DeviceMsg = "hello", DeviceMsgStatus = 0 });
            db.NS_DevicePermission.Add(new NS_DevicePermission { ID = 1, DeviceNo = 7, StepTypeID = 1, StepID = 2 });
            db.NS_DevicePermission.Add(new NS_DevicePermission { ID = 2, DeviceNo = 8, StepTypeID = 1, StepID = 1 });
            db.SaveChanges();
            return db;
        }

        [Fact]
        public void get_RemainingDevice_gives_the_permitted_operations_whose_earlier_steps_are_done()
        {
            var db = Db.Line(3, "ORD1-000001");
            foreach (var operate in db.NS_Operate)
            {
                // Steps 2 and 3 are marked IsCheckBefore and only step 1 is finished. Of steps 2
                // and 3, only step 2 therefore has its earlier step done.
                operate.IsCheckBefore = operate.StepID > 1;
                if (operate.StepID == 1)
                {
                    operate.OperateStartDate = operate.OperateEndDate = DateTime.Now;
                    operate.OperateUser = "100";
                }
            }
            db.SaveChanges();

            // For "1_2" the remaining entry for ORD1-000001 comes back as Barcode "ORD1-000001_2",
            // BarcodeError "ORD1-000001" and OrderNo "ORD1", the part before the dash.
            var remaining = android.get_RemainingDevice(new[] { "1_2" }).Single();
            Assert.Equal("ORD1-000001_2", remaining.Barcode);
            Assert.Equal("ORD1-000001", remaining.BarcodeError);
            Assert.Equal("ORD1", remaining.OrderNo);
            // "1_3" drops out because its earlier step, step 2, is not yet finished. Only StepID 2
            // is left.
            Assert.Equal(new[] { 2 }, android.get_RemainingDevice(new[] { "1_2", "1_3" }).Select(r => r.StepID));
        }

        [Fact]
        public void get_DeviceMsg_gives_a_message_once_and_get_Device_the_device()
        {
            WithDevice();
            // The first read hands out the message and sets DeviceMsgStatus to 1, so the second
            // read finds nothing to give.
            Assert.Equal("hello", android.get_DeviceMsg(7).DeviceMsg);
            Assert.Null(android.get_DeviceMsg(7));
            Assert.Equal(1, android.get_Device(7).Single().DeviceMsgStatus);
        }

        [Fact]
        public void set_Device_sets_the_barcode_step_and_message_to_be_read()
        {
            var db = WithDevice();
            // Status 1 marks the old message as read. set_Device must reset it for get_DeviceMsg
            // to return "go" below.
            db.NS_Device.Single().DeviceMsgStatus = 1;
            db.SaveChanges();
            android.set_Device(7, "ORD1-000001", 1, 2, "go", 3);

            var device = new OBTARA_NorthStarEntities().NS_Device.Single();
            Assert.Equal("ORD1-000001", device.Barcode);
            Assert.Equal(2, device.DeviceBindStepValue);
            Assert.Equal(3, device.OperateStatus);
            Assert.Equal("go", android.get_DeviceMsg(7).DeviceMsg);
        }

        [Fact]
        public void get_Account_gives_the_login_account()
        {
            Db.Line(1);
            Assert.Equal("bob", android.get_Account(101).UserName);
            // An account number with no row gives null rather than throwing.
            Assert.Null(android.get_Account(999));
        }

        [Fact]
        public void get_NS_DevicePermission_gives_the_permissions_of_one_device()
        {
            WithDevice();
            // The permission of device 8 is left out, so only the step-2 row of device 7 remains.
            Assert.Equal(2, android.get_NS_DevicePermission(7).Single().StepID);
        }

        [Fact]
        public void Step_types_and_their_steps_for_a_device()
        {
            var db = WithDevice();
            db.NS_Step.Add(new NS_Step { ID = 9, StepTypeID = 2, StepID = 1, StepName = "Hem" });
            db.NS_Step.Add(new NS_Step { ID = 10, StepTypeID = 3, StepID = 1, StepName = "Pack" });
            db.SaveChanges();

            Assert.Equal("Cutting", android.get_NS_StepType().Single().StepName);
            // get_NS_Step takes step type IDs. Type 3's "Pack" is left out, while type 1's S1 and
            // S2 and type 2's Hem come back. Names are sorted because the query's order is not
            // what is asserted.
            Assert.Equal(new[] { "Hem", "S1", "S2" }, android.get_NS_Step(new[] { 1, 2 }).Select(s => s.StepName).OrderBy(n => n));
        }

        [Fact]
        public void AddPhoto_records_the_photo()
        {
            Db.Fresh();
            // A fixed time lets CreateDate be compared exactly after the round trip through the
            // database.
            var taken = new DateTime(2026, 12, 1, 9, 30, 0);
            Assert.True(new NS_PhotoService().AddPhoto("7", "a.jpg", "/photos/a.jpg", taken));

            var photo = new OBTARA_NorthStarEntities().NS_Photo.Single();
            Assert.Equal("/photos/a.jpg", photo.ImagePath);
            Assert.Equal(taken, photo.CreateDate);
        }
    }
}
