// Stand-in of the web service that WPFwindows' Service1Client asks (the real server cannot be
// had). It hosts IService1 over basicHttpBinding on this machine and answers GetData from the
// value it gets.
using System;
using System.Configuration;
using System.ServiceModel;

namespace Service1
{
    [ServiceContract(Namespace = "http://tempuri.org/")]
    public interface IService1
    {
        [OperationContract]
        string GetData(int value);
    }

    public class Service1 : IService1
    {
        public string GetData(int value)
        {
            return string.Format("You entered: {0}", value);
        }
    }

    public static class Program
    {
        /// <summary>
        /// Opens the service at address, e.g. http://127.0.0.1:18733/Service1/.
        /// </summary>
        public static ServiceHost Open(string address)
        {
            ServiceHost host = new ServiceHost(typeof(Service1));
            host.AddServiceEndpoint(typeof(IService1), new BasicHttpBinding(), new Uri(address));
            host.Open();
            return host;
        }

        /// <summary>
        /// The address is the first argument, else the "address" setting of the config file.
        /// </summary>
        public static void Main(string[] args)
        {
            string address = args.Length > 0 ? args[0] : ConfigurationManager.AppSettings["address"];
            ServiceHost host = Open(address);
            Console.WriteLine("Service1 listens on " + address + "; press Enter to stop.");
            Console.ReadLine();
            host.Close();
        }
    }
}
