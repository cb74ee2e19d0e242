using System.ServiceModel;
using WPFwindows._192_168_170_129;
using Xunit;

namespace RingMenu.Tests
{
    public class Service1ClientTests
    {
        /// <summary>
        /// The call GetRingMenuItemFromInterNetWindow makes, with the endpoint from this
        /// assembly's config file, answered by the stand-in server.
        /// </summary>
        [Fact]
        public void GetDataIsAnsweredByTheServiceOfTheConfig()
        {
            ServiceHost host = Service1.Program.Open("http://127.0.0.1:18733/Service1/");
            try
            {
                Service1Client client = new Service1Client();
                Assert.Equal("You entered: 200", client.GetData(200));
                client.Close();
            }
            finally
            {
                host.Close();
            }
        }
    }
}
