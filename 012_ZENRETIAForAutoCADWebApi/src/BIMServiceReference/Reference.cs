namespace ZENRETIA.ForAutoCAD.WebApi.BIMServiceReference {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://fdata.de/BIMService/V1")]
    public enum STLBComplementPropertyType {
        
        bidder,
        
        planner,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://fdata.de/BIMService/V1", ConfigurationName="ZENRETIA.ForAutoCAD.WebApi.BIMServiceReference.BIMServiceSoap")]
    public interface BIMServiceSoap {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://fdata.de/BIMService/V1/GetCurrentBIMKey", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(BIMElementWorkItemBase))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        BIMGetCurrentBIMKeyResult GetCurrentBIMKey(System.Guid SessionId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://fdata.de/BIMService/V1/GetCurrentBIMKey", ReplyAction="*")]
        System.Threading.Tasks.Task<BIMGetCurrentBIMKeyResult> GetCurrentBIMKeyAsync(System.Guid SessionId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://fdata.de/BIMService/V1/IsBIMKeyUpdateAvailable", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(BIMElementWorkItemBase))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        BIMIsBIMKeyUpdateAvailableResult IsBIMKeyUpdateAvailable(System.Guid sessionId, string bimKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://fdata.de/BIMService/V1/IsBIMKeyUpdateAvailable", ReplyAction="*")]
        System.Threading.Tasks.Task<BIMIsBIMKeyUpdateAvailableResult> IsBIMKeyUpdateAvailableAsync(System.Guid sessionId, string bimKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://fdata.de/BIMService/V1/UpdateBIMKey", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(BIMElementWorkItemBase))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        BIMUpdateBIMKeyResult UpdateBIMKey(System.Guid sessionId, string bimKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://fdata.de/BIMService/V1/UpdateBIMKey", ReplyAction="*")]
        System.Threading.Tasks.Task<BIMUpdateBIMKeyResult> UpdateBIMKeyAsync(System.Guid sessionId, string bimKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://fdata.de/BIMService/V1/GetDataLanguages", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(BIMElementWorkItemBase))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        BIMGetDataLanguagesResult GetDataLanguages(System.Guid ApplicationId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://fdata.de/BIMService/V1/GetDataLanguages", ReplyAction="*")]
        System.Threading.Tasks.Task<BIMGetDataLanguagesResult> GetDataLanguagesAsync(System.Guid ApplicationId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://fdata.de/BIMService/V1/GetBIMElementDescription", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(BIMElementWorkItemBase))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        BIMGetBIMElementDescriptionResult GetBIMElementDescription(System.Guid SessionId, string BIMKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://fdata.de/BIMService/V1/GetBIMElementDescription", ReplyAction="*")]
        System.Threading.Tasks.Task<BIMGetBIMElementDescriptionResult> GetBIMElementDescriptionAsync(System.Guid SessionId, string BIMKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://fdata.de/BIMService/V1/GetBIMElementTaxonomies", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(BIMElementWorkItemBase))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        BIMGetBIMElementTaxonomiesResult GetBIMElementTaxonomies(System.Guid SessionId, string BIMKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://fdata.de/BIMService/V1/GetBIMElementTaxonomies", ReplyAction="*")]
        System.Threading.Tasks.Task<BIMGetBIMElementTaxonomiesResult> GetBIMElementTaxonomiesAsync(System.Guid SessionId, string BIMKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://fdata.de/BIMService/V1/GetBIMElementWorkItemsPricing", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(BIMElementWorkItemBase))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        BIMGetBIMElementWorkItemsPricingResult GetBIMElementWorkItemsPricing(System.Guid SessionId, string BIMKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://fdata.de/BIMService/V1/GetBIMElementWorkItemsPricing", ReplyAction="*")]
        System.Threading.Tasks.Task<BIMGetBIMElementWorkItemsPricingResult> GetBIMElementWorkItemsPricingAsync(System.Guid SessionId, string BIMKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://fdata.de/BIMService/V1/GetDINSPECFeatures", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(BIMElementWorkItemBase))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        BIMGetDINSPECFeaturesResult GetDINSPECFeatures(System.Guid SessionId, string BIMKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://fdata.de/BIMService/V1/GetDINSPECFeatures", ReplyAction="*")]
        System.Threading.Tasks.Task<BIMGetDINSPECFeaturesResult> GetDINSPECFeaturesAsync(System.Guid SessionId, string BIMKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://fdata.de/BIMService/V1/SetDINSPECFeatures", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(BIMElementWorkItemBase))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        BIMSetDINSPECFeaturesResult SetDINSPECFeatures(System.Guid SessionId, DINSPECFeatureSet DINSPECFeatureSet, string BIMKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://fdata.de/BIMService/V1/SetDINSPECFeatures", ReplyAction="*")]
        System.Threading.Tasks.Task<BIMSetDINSPECFeaturesResult> SetDINSPECFeaturesAsync(System.Guid SessionId, DINSPECFeatureSet DINSPECFeatureSet, string BIMKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://fdata.de/BIMService/V1/InitializeGui", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(BIMElementWorkItemBase))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        BIMInitializeGuiResult InitializeGui(System.Guid SessionId, string CallbackUrl, bool NavigateCallback);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://fdata.de/BIMService/V1/InitializeGui", ReplyAction="*")]
        System.Threading.Tasks.Task<BIMInitializeGuiResult> InitializeGuiAsync(System.Guid SessionId, string CallbackUrl, bool NavigateCallback);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://fdata.de/BIMService/V1/PresetGuiHome", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(BIMElementWorkItemBase))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        BIMPresetGuiHomeResult PresetGuiHome(System.Guid SessionId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://fdata.de/BIMService/V1/PresetGuiHome", ReplyAction="*")]
        System.Threading.Tasks.Task<BIMPresetGuiHomeResult> PresetGuiHomeAsync(System.Guid SessionId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://fdata.de/BIMService/V1/PresetGuiLOIHome", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(BIMElementWorkItemBase))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        BIMPresetGuiLOIHomeResult PresetGuiLOIHome(System.Guid SessionId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://fdata.de/BIMService/V1/PresetGuiLOIHome", ReplyAction="*")]
        System.Threading.Tasks.Task<BIMPresetGuiLOIHomeResult> PresetGuiLOIHomeAsync(System.Guid SessionId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://fdata.de/BIMService/V1/PresetGuiSearch", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(BIMElementWorkItemBase))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        BIMPresetGuiSearchResult PresetGuiSearch(System.Guid SessionId, string Phrase);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://fdata.de/BIMService/V1/PresetGuiSearch", ReplyAction="*")]
        System.Threading.Tasks.Task<BIMPresetGuiSearchResult> PresetGuiSearchAsync(System.Guid SessionId, string Phrase);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://fdata.de/BIMService/V1/PresetGuiTaxonomy", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(BIMElementWorkItemBase))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        BIMPresetGuiTaxonomyResult PresetGuiTaxonomy(System.Guid SessionId, string Type, string Value);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://fdata.de/BIMService/V1/PresetGuiTaxonomy", ReplyAction="*")]
        System.Threading.Tasks.Task<BIMPresetGuiTaxonomyResult> PresetGuiTaxonomyAsync(System.Guid SessionId, string Type, string Value);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://fdata.de/BIMService/V1/PresetGuiShop", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(BIMElementWorkItemBase))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        BIMPresetGuiShopResult PresetGuiShop(System.Guid SessionId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://fdata.de/BIMService/V1/PresetGuiShop", ReplyAction="*")]
        System.Threading.Tasks.Task<BIMPresetGuiShopResult> PresetGuiShopAsync(System.Guid SessionId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://fdata.de/BIMService/V1/PresetGuiBIMKey", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(BIMElementWorkItemBase))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        BIMPresetGuiBIMKeyResult PresetGuiBIMKey(System.Guid SessionId, string BIMKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://fdata.de/BIMService/V1/PresetGuiBIMKey", ReplyAction="*")]
        System.Threading.Tasks.Task<BIMPresetGuiBIMKeyResult> PresetGuiBIMKeyAsync(System.Guid SessionId, string BIMKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://fdata.de/BIMService/V1/GetRegions", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(BIMElementWorkItemBase))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        BIMGetRegionsResult GetRegions(System.Guid ApplicationId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://fdata.de/BIMService/V1/GetRegions", ReplyAction="*")]
        System.Threading.Tasks.Task<BIMGetRegionsResult> GetRegionsAsync(System.Guid ApplicationId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://fdata.de/BIMService/V1/GetCurrentRegion", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(BIMElementWorkItemBase))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        BIMGetCurrentRegionResult GetCurrentRegion(System.Guid SessionId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://fdata.de/BIMService/V1/GetCurrentRegion", ReplyAction="*")]
        System.Threading.Tasks.Task<BIMGetCurrentRegionResult> GetCurrentRegionAsync(System.Guid SessionId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://fdata.de/BIMService/V1/SetCurrentRegion", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(BIMElementWorkItemBase))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        BIMSetCurrentRegionResult SetCurrentRegion(System.Guid SessionId, string RegionId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://fdata.de/BIMService/V1/SetCurrentRegion", ReplyAction="*")]
        System.Threading.Tasks.Task<BIMSetCurrentRegionResult> SetCurrentRegionAsync(System.Guid SessionId, string RegionId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://fdata.de/BIMService/V1/BeginSession", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(BIMElementWorkItemBase))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        BIMBeginSessionResult BeginSession(string Login, string Password, System.Guid ApplicationId, string DataLanguage);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://fdata.de/BIMService/V1/BeginSession", ReplyAction="*")]
        System.Threading.Tasks.Task<BIMBeginSessionResult> BeginSessionAsync(string Login, string Password, System.Guid ApplicationId, string DataLanguage);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://fdata.de/BIMService/V1/EndSession", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(BIMElementWorkItemBase))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        BIMEndSessionResult EndSession(System.Guid SessionId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://fdata.de/BIMService/V1/EndSession", ReplyAction="*")]
        System.Threading.Tasks.Task<BIMEndSessionResult> EndSessionAsync(System.Guid SessionId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://fdata.de/BIMService/V1/GetCurrentLOIKey", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(BIMElementWorkItemBase))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        BIMGetCurrentLOIKeyResult GetCurrentLOIKey(System.Guid sessionId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://fdata.de/BIMService/V1/GetCurrentLOIKey", ReplyAction="*")]
        System.Threading.Tasks.Task<BIMGetCurrentLOIKeyResult> GetCurrentLOIKeyAsync(System.Guid sessionId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://fdata.de/BIMService/V1/PresetGuiLOIKey", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(BIMElementWorkItemBase))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        BIMPresetGuiLOIKeyResult PresetGuiLOIKey(System.Guid sessionId, string loiKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://fdata.de/BIMService/V1/PresetGuiLOIKey", ReplyAction="*")]
        System.Threading.Tasks.Task<BIMPresetGuiLOIKeyResult> PresetGuiLOIKeyAsync(System.Guid sessionId, string loiKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://fdata.de/BIMService/V1/GetLOIDetails", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(BIMElementWorkItemBase))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        BIMGetLOIDetailsResult GetLOIDetails(System.Guid sessionId, string loiKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://fdata.de/BIMService/V1/GetLOIDetails", ReplyAction="*")]
        System.Threading.Tasks.Task<BIMGetLOIDetailsResult> GetLOIDetailsAsync(System.Guid sessionId, string loiKey);
    }
}
