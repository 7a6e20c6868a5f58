/*
 * Calls each of the three services over SOAP through the endpoints that Db.Hosts opened from
 * App.config, using a client BasicHttpBinding. The test covers hosting and configuration end to
 * end, not only the service classes, with one call per service checked against a seeded step type.
 */
using System;
using System.Linq;
using System.ServiceModel;
using NorthStar_DoMain.Data;
using Xunit;

namespace NorthStar_DoMain.Tests
{
    public class StartTests
    {
        [Fact]
        public void The_three_services_answer_SOAP_through_their_configured_endpoints()
        {
            var db = Db.Fresh();
            db.NS_StepType.Add(new NS_StepType { ID = 1, StepName = "Cutting", StepNodeID = 10 });
            db.SaveChanges();
            var binding = new BasicHttpBinding();
            // Db.Hosts keeps Program.Open's order: index 0 is NS_Service, 1 NS_AndroidService and
            // 2 NS_PhotoService.
            var service = ChannelFactory<INS_Service>.CreateChannel(binding, Db.Hosts[0].Description.Endpoints[0].Address);
            var android = ChannelFactory<INS_AndroidService>.CreateChannel(binding, Db.Hosts[1].Description.Endpoints[0].Address);
            var photo = ChannelFactory<INS_PhotoService>.CreateChannel(binding, Db.Hosts[2].Description.Endpoints[0].Address);

            Assert.Equal("http://localhost:8733/NS_Service", Db.Hosts[0].Description.Endpoints[0].Address.Uri.ToString());
            Assert.Equal("Cutting", service.Get_NS_StepTypeAll().Single().StepName);
            Assert.Equal(10, android.get_NS_StepType().Single().StepNodeID);
            Assert.True(photo.AddPhoto("7", "a.jpg", "/photos/a.jpg", DateTime.Now));
        }
    }
}
