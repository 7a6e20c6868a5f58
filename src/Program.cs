using System;
using System.ServiceModel;
using System.Threading;

namespace NorthStar_DoMain
{
    public static class Program
    {
        /// <summary>
        /// Opens one ServiceHost for each service, as App.config configures it.
        /// </summary>
        public static ServiceHost[] Open()
        {
            var hosts = new[] { new ServiceHost(typeof(NS_Service)), new ServiceHost(typeof(NS_AndroidService)), new ServiceHost(typeof(NS_PhotoService)) };
            foreach (var host in hosts)
            {
                host.Open();
                Console.WriteLine(host.BaseAddresses[0]);
            }
            return hosts;
        }

        static void Main()
        {
            Open();
            // Serves until the process is stopped, also in the background with no terminal.
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
