using System.ServiceModel;

namespace WPFwindows._192_168_170_129
{
    /// <summary>
    /// Contract of the web service that GetRingMenuItemFromInterNetWindow asks. The configuration
    /// name is the assembly-qualified type name, so a runtime that resolves the config file's
    /// contract name to a type (Mono) finds it directly.
    /// </summary>
    [ServiceContract(ConfigurationName = "WPFwindows._192_168_170_129.IService1, WPFwindows")]
    public interface IService1
    {
        [OperationContract(Action = "http://tempuri.org/IService1/GetData", ReplyAction = "http://tempuri.org/IService1/GetDataResponse")]
        string GetData(int value);
    }

    /// <summary>
    /// Client proxy of IService1. The endpoint address and binding come from the host program's
    /// config file (system.serviceModel/client, contract "WPFwindows._192_168_170_129.IService1, WPFwindows").
    /// </summary>
    public class Service1Client : ClientBase<IService1>, IService1
    {
        public Service1Client()
        {
        }

        public string GetData(int value)
        {
            return base.Channel.GetData(value);
        }
    }
}
