using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.CodeDom.Compiler;

namespace RingMenuForOS.www_ringmenu_jp
{
    [GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [DataContractAttribute(Name = "OrderByType", Namespace = "http://schemas.datacontract.org/2004/07/LorveRex.RingMenuWebService")]
    public enum OrderByType : int
    {
        [EnumMemberAttribute()]
        UpdateDate = 1,

        [EnumMemberAttribute()]
        CreateDate = 2,

        [EnumMemberAttribute()]
        Name = 3,

        [EnumMemberAttribute()]
        SoftwareName = 4,

        [EnumMemberAttribute()]
        Company = 5,

        [EnumMemberAttribute()]
        Description = 6,

    }

    [GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [DataContractAttribute(Name = "SearchType", Namespace = "http://schemas.datacontract.org/2004/07/LorveRex.RingMenuWebService")]
    public enum SearchType : int
    {
        [EnumMemberAttribute()]
        Name = 1,

        [EnumMemberAttribute()]
        Company = 2,

        [EnumMemberAttribute()]
        SoftwareName = 3,

        [EnumMemberAttribute()]
        Description = 4,

    }

    [ServiceContractAttribute(ConfigurationName = "RingMenuForOS.www_ringmenu_jp.IRingMenuService")]
    [GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    public interface IRingMenuService
    {
        [OperationContractAttribute(Action = "http://tempuri.org/IRingMenuService/GetRingMenuItem", ReplyAction = "http://tempuri.org/IRingMenuService/GetRingMenuItemResponse")]
        ReplyItem GetRingMenuItem(string lable);

        [OperationContractAttribute(Action = "http://tempuri.org/IRingMenuService/GetRingMenuItems", ReplyAction = "http://tempuri.org/IRingMenuService/GetRingMenuItemsResponse")]
        System.ComponentModel.BindingList<ReplyItem> GetRingMenuItems(System.ComponentModel.BindingList<string> lableList);

        [OperationContractAttribute(Action = "http://tempuri.org/IRingMenuService/GetRingMenuIcomPath", ReplyAction = "http://tempuri.org/IRingMenuService/GetRingMenuIcomPathResponse")]
        System.ComponentModel.BindingList<ReplyIconPath> GetRingMenuIcomPath(System.ComponentModel.BindingList<string> labelList);

        [OperationContractAttribute(Action = "http://tempuri.org/IRingMenuService/AddMetaData", ReplyAction = "http://tempuri.org/IRingMenuService/AddMetaDataResponse")]
        bool AddMetaData(RingMenuItemOriginalData itemdData);

        [OperationContractAttribute(Action = "http://tempuri.org/IRingMenuService/GetRingMenuItemList", ReplyAction = "http://tempuri.org/IRingMenuService/GetRingMenuItemListResponse")]
        System.ComponentModel.BindingList<RingMenuItemOriginalData> GetRingMenuItemList(int page, bool isAscending, OrderByType orderByType);

        [OperationContractAttribute(Action = "http://tempuri.org/IRingMenuService/SearchRingMenuItem", ReplyAction = "http://tempuri.org/IRingMenuService/SearchRingMenuItemResponse")]
        System.ComponentModel.BindingList<RingMenuItemOriginalData> SearchRingMenuItem(string label, int page, SearchType searchType, bool isAscending, OrderByType orderByType);

        [OperationContractAttribute(Action = "http://tempuri.org/IRingMenuService/GetMetadataCount", ReplyAction = "http://tempuri.org/IRingMenuService/GetMetadataCountResponse")]
        int GetMetadataCount();

        [OperationContractAttribute(Action = "http://tempuri.org/IRingMenuService/GetRingMenuOriginalItem", ReplyAction = "http://tempuri.org/IRingMenuService/GetRingMenuOriginalItemResponse")]
        RingMenuItemOriginalData GetRingMenuOriginalItem(string name);
    }

    /// <summary>
    /// Data contracts of the web service's replies and metadata.
    /// </summary>
    [DataContractAttribute(Name = "ReplyItem")]
    public class ReplyItem
    {
    }

    [DataContractAttribute(Name = "ReplyIconPath")]
    public class ReplyIconPath
    {
    }

    [DataContractAttribute(Name = "RingMenuItemOriginalData")]
    public class RingMenuItemOriginalData
    {
    }
}
