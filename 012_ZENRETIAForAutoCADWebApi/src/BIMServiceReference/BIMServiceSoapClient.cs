using System.ServiceModel;

namespace ZENRETIA.ForAutoCAD.WebApi.BIMServiceReference
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    public class BIMServiceSoapClient : System.ServiceModel.ClientBase<BIMServiceSoap>, BIMServiceSoap
    {
        public BIMServiceSoapClient(EndpointConfiguration endpointConfiguration) :
            base(BIMServiceSoapClient.GetBindingForEndpoint(endpointConfiguration), BIMServiceSoapClient.GetEndpointAddress(endpointConfiguration))
        {
            this.Endpoint.Name = endpointConfiguration.ToString();
        }

        public BIMServiceSoapClient(EndpointConfiguration endpointConfiguration, string remoteAddress) :
            base(BIMServiceSoapClient.GetBindingForEndpoint(endpointConfiguration), new System.ServiceModel.EndpointAddress(remoteAddress))
        {
            this.Endpoint.Name = endpointConfiguration.ToString();
        }

        public BIMServiceSoapClient(EndpointConfiguration endpointConfiguration, System.ServiceModel.EndpointAddress remoteAddress) :
            base(BIMServiceSoapClient.GetBindingForEndpoint(endpointConfiguration), remoteAddress)
        {
            this.Endpoint.Name = endpointConfiguration.ToString();
        }

        public BIMServiceSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) :
            base(binding, remoteAddress)
        {
        }

        public BIMGetCurrentBIMKeyResult GetCurrentBIMKey(System.Guid SessionId)
        {
            return base.Channel.GetCurrentBIMKey(SessionId);
        }

        public System.Threading.Tasks.Task<BIMGetCurrentBIMKeyResult> GetCurrentBIMKeyAsync(System.Guid SessionId)
        {
            return base.Channel.GetCurrentBIMKeyAsync(SessionId);
        }

        public BIMIsBIMKeyUpdateAvailableResult IsBIMKeyUpdateAvailable(System.Guid sessionId, string bimKey)
        {
            return base.Channel.IsBIMKeyUpdateAvailable(sessionId, bimKey);
        }

        public System.Threading.Tasks.Task<BIMIsBIMKeyUpdateAvailableResult> IsBIMKeyUpdateAvailableAsync(System.Guid sessionId, string bimKey)
        {
            return base.Channel.IsBIMKeyUpdateAvailableAsync(sessionId, bimKey);
        }

        public BIMUpdateBIMKeyResult UpdateBIMKey(System.Guid sessionId, string bimKey)
        {
            return base.Channel.UpdateBIMKey(sessionId, bimKey);
        }

        public System.Threading.Tasks.Task<BIMUpdateBIMKeyResult> UpdateBIMKeyAsync(System.Guid sessionId, string bimKey)
        {
            return base.Channel.UpdateBIMKeyAsync(sessionId, bimKey);
        }

        public BIMGetDataLanguagesResult GetDataLanguages(System.Guid ApplicationId)
        {
            return base.Channel.GetDataLanguages(ApplicationId);
        }

        public System.Threading.Tasks.Task<BIMGetDataLanguagesResult> GetDataLanguagesAsync(System.Guid ApplicationId)
        {
            return base.Channel.GetDataLanguagesAsync(ApplicationId);
        }

        public BIMGetBIMElementDescriptionResult GetBIMElementDescription(System.Guid SessionId, string BIMKey)
        {
            return base.Channel.GetBIMElementDescription(SessionId, BIMKey);
        }

        public System.Threading.Tasks.Task<BIMGetBIMElementDescriptionResult> GetBIMElementDescriptionAsync(System.Guid SessionId, string BIMKey)
        {
            return base.Channel.GetBIMElementDescriptionAsync(SessionId, BIMKey);
        }

        public BIMGetBIMElementTaxonomiesResult GetBIMElementTaxonomies(System.Guid SessionId, string BIMKey)
        {
            return base.Channel.GetBIMElementTaxonomies(SessionId, BIMKey);
        }

        public System.Threading.Tasks.Task<BIMGetBIMElementTaxonomiesResult> GetBIMElementTaxonomiesAsync(System.Guid SessionId, string BIMKey)
        {
            return base.Channel.GetBIMElementTaxonomiesAsync(SessionId, BIMKey);
        }

        public BIMGetBIMElementWorkItemsPricingResult GetBIMElementWorkItemsPricing(System.Guid SessionId, string BIMKey)
        {
            return base.Channel.GetBIMElementWorkItemsPricing(SessionId, BIMKey);
        }

        public System.Threading.Tasks.Task<BIMGetBIMElementWorkItemsPricingResult> GetBIMElementWorkItemsPricingAsync(System.Guid SessionId, string BIMKey)
        {
            return base.Channel.GetBIMElementWorkItemsPricingAsync(SessionId, BIMKey);
        }

        public BIMGetDINSPECFeaturesResult GetDINSPECFeatures(System.Guid SessionId, string BIMKey)
        {
            return base.Channel.GetDINSPECFeatures(SessionId, BIMKey);
        }

        public System.Threading.Tasks.Task<BIMGetDINSPECFeaturesResult> GetDINSPECFeaturesAsync(System.Guid SessionId, string BIMKey)
        {
            return base.Channel.GetDINSPECFeaturesAsync(SessionId, BIMKey);
        }

        public BIMSetDINSPECFeaturesResult SetDINSPECFeatures(System.Guid SessionId, DINSPECFeatureSet DINSPECFeatureSet, string BIMKey)
        {
            return base.Channel.SetDINSPECFeatures(SessionId, DINSPECFeatureSet, BIMKey);
        }

        public System.Threading.Tasks.Task<BIMSetDINSPECFeaturesResult> SetDINSPECFeaturesAsync(System.Guid SessionId, DINSPECFeatureSet DINSPECFeatureSet, string BIMKey)
        {
            return base.Channel.SetDINSPECFeaturesAsync(SessionId, DINSPECFeatureSet, BIMKey);
        }

        public BIMInitializeGuiResult InitializeGui(System.Guid SessionId, string CallbackUrl, bool NavigateCallback)
        {
            return base.Channel.InitializeGui(SessionId, CallbackUrl, NavigateCallback);
        }

        public System.Threading.Tasks.Task<BIMInitializeGuiResult> InitializeGuiAsync(System.Guid SessionId, string CallbackUrl, bool NavigateCallback)
        {
            return base.Channel.InitializeGuiAsync(SessionId, CallbackUrl, NavigateCallback);
        }

        public BIMPresetGuiHomeResult PresetGuiHome(System.Guid SessionId)
        {
            return base.Channel.PresetGuiHome(SessionId);
        }

        public System.Threading.Tasks.Task<BIMPresetGuiHomeResult> PresetGuiHomeAsync(System.Guid SessionId)
        {
            return base.Channel.PresetGuiHomeAsync(SessionId);
        }

        public BIMPresetGuiLOIHomeResult PresetGuiLOIHome(System.Guid SessionId)
        {
            return base.Channel.PresetGuiLOIHome(SessionId);
        }

        public System.Threading.Tasks.Task<BIMPresetGuiLOIHomeResult> PresetGuiLOIHomeAsync(System.Guid SessionId)
        {
            return base.Channel.PresetGuiLOIHomeAsync(SessionId);
        }

        public BIMPresetGuiSearchResult PresetGuiSearch(System.Guid SessionId, string Phrase)
        {
            return base.Channel.PresetGuiSearch(SessionId, Phrase);
        }

        public System.Threading.Tasks.Task<BIMPresetGuiSearchResult> PresetGuiSearchAsync(System.Guid SessionId, string Phrase)
        {
            return base.Channel.PresetGuiSearchAsync(SessionId, Phrase);
        }

        public BIMPresetGuiTaxonomyResult PresetGuiTaxonomy(System.Guid SessionId, string Type, string Value)
        {
            return base.Channel.PresetGuiTaxonomy(SessionId, Type, Value);
        }

        public System.Threading.Tasks.Task<BIMPresetGuiTaxonomyResult> PresetGuiTaxonomyAsync(System.Guid SessionId, string Type, string Value)
        {
            return base.Channel.PresetGuiTaxonomyAsync(SessionId, Type, Value);
        }

        public BIMPresetGuiShopResult PresetGuiShop(System.Guid SessionId)
        {
            return base.Channel.PresetGuiShop(SessionId);
        }

        public System.Threading.Tasks.Task<BIMPresetGuiShopResult> PresetGuiShopAsync(System.Guid SessionId)
        {
            return base.Channel.PresetGuiShopAsync(SessionId);
        }

        public BIMPresetGuiBIMKeyResult PresetGuiBIMKey(System.Guid SessionId, string BIMKey)
        {
            return base.Channel.PresetGuiBIMKey(SessionId, BIMKey);
        }

        public System.Threading.Tasks.Task<BIMPresetGuiBIMKeyResult> PresetGuiBIMKeyAsync(System.Guid SessionId, string BIMKey)
        {
            return base.Channel.PresetGuiBIMKeyAsync(SessionId, BIMKey);
        }

        public BIMGetRegionsResult GetRegions(System.Guid ApplicationId)
        {
            return base.Channel.GetRegions(ApplicationId);
        }

        public System.Threading.Tasks.Task<BIMGetRegionsResult> GetRegionsAsync(System.Guid ApplicationId)
        {
            return base.Channel.GetRegionsAsync(ApplicationId);
        }

        public BIMGetCurrentRegionResult GetCurrentRegion(System.Guid SessionId)
        {
            return base.Channel.GetCurrentRegion(SessionId);
        }

        public System.Threading.Tasks.Task<BIMGetCurrentRegionResult> GetCurrentRegionAsync(System.Guid SessionId)
        {
            return base.Channel.GetCurrentRegionAsync(SessionId);
        }

        public BIMSetCurrentRegionResult SetCurrentRegion(System.Guid SessionId, string RegionId)
        {
            return base.Channel.SetCurrentRegion(SessionId, RegionId);
        }

        public System.Threading.Tasks.Task<BIMSetCurrentRegionResult> SetCurrentRegionAsync(System.Guid SessionId, string RegionId)
        {
            return base.Channel.SetCurrentRegionAsync(SessionId, RegionId);
        }

        public BIMBeginSessionResult BeginSession(string Login, string Password, System.Guid ApplicationId, string DataLanguage)
        {
            return base.Channel.BeginSession(Login, Password, ApplicationId, DataLanguage);
        }

        public System.Threading.Tasks.Task<BIMBeginSessionResult> BeginSessionAsync(string Login, string Password, System.Guid ApplicationId, string DataLanguage)
        {
            return base.Channel.BeginSessionAsync(Login, Password, ApplicationId, DataLanguage);
        }

        public BIMEndSessionResult EndSession(System.Guid SessionId)
        {
            return base.Channel.EndSession(SessionId);
        }

        public System.Threading.Tasks.Task<BIMEndSessionResult> EndSessionAsync(System.Guid SessionId)
        {
            return base.Channel.EndSessionAsync(SessionId);
        }

        public BIMGetCurrentLOIKeyResult GetCurrentLOIKey(System.Guid sessionId)
        {
            return base.Channel.GetCurrentLOIKey(sessionId);
        }

        public System.Threading.Tasks.Task<BIMGetCurrentLOIKeyResult> GetCurrentLOIKeyAsync(System.Guid sessionId)
        {
            return base.Channel.GetCurrentLOIKeyAsync(sessionId);
        }

        public BIMPresetGuiLOIKeyResult PresetGuiLOIKey(System.Guid sessionId, string loiKey)
        {
            return base.Channel.PresetGuiLOIKey(sessionId, loiKey);
        }

        public System.Threading.Tasks.Task<BIMPresetGuiLOIKeyResult> PresetGuiLOIKeyAsync(System.Guid sessionId, string loiKey)
        {
            return base.Channel.PresetGuiLOIKeyAsync(sessionId, loiKey);
        }

        public BIMGetLOIDetailsResult GetLOIDetails(System.Guid sessionId, string loiKey)
        {
            return base.Channel.GetLOIDetails(sessionId, loiKey);
        }

        public System.Threading.Tasks.Task<BIMGetLOIDetailsResult> GetLOIDetailsAsync(System.Guid sessionId, string loiKey)
        {
            return base.Channel.GetLOIDetailsAsync(sessionId, loiKey);
        }

        public virtual System.Threading.Tasks.Task OpenAsync()
        {
            return System.Threading.Tasks.Task.Factory.FromAsync(((System.ServiceModel.ICommunicationObject)(this)).BeginOpen(null, null), new System.Action<System.IAsyncResult>(((System.ServiceModel.ICommunicationObject)(this)).EndOpen));
        }

        private static System.ServiceModel.Channels.Binding GetBindingForEndpoint(EndpointConfiguration endpointConfiguration)
        {
            if ((endpointConfiguration == EndpointConfiguration.BIMServiceSoap))
            {
                System.ServiceModel.BasicHttpBinding result = new System.ServiceModel.BasicHttpBinding();
                result.MaxBufferSize = int.MaxValue;
                result.ReaderQuotas = System.Xml.XmlDictionaryReaderQuotas.Max;
                result.MaxReceivedMessageSize = 2147483647;
                result.AllowCookies = true;
                result.Security.Mode = System.ServiceModel.BasicHttpSecurityMode.Transport;
                return result;
            }
            if ((endpointConfiguration == EndpointConfiguration.BIMServiceSoap12))
            {
                System.ServiceModel.Channels.CustomBinding result = new System.ServiceModel.Channels.CustomBinding();
                System.ServiceModel.Channels.TextMessageEncodingBindingElement textBindingElement = new System.ServiceModel.Channels.TextMessageEncodingBindingElement();
                textBindingElement.MessageVersion = System.ServiceModel.Channels.MessageVersion.CreateVersion(System.ServiceModel.EnvelopeVersion.Soap12, System.ServiceModel.Channels.AddressingVersion.None);
                result.Elements.Add(textBindingElement);
                System.ServiceModel.Channels.HttpsTransportBindingElement httpsBindingElement = new System.ServiceModel.Channels.HttpsTransportBindingElement();
                httpsBindingElement.AllowCookies = true;
                httpsBindingElement.MaxBufferSize = int.MaxValue;
                httpsBindingElement.MaxReceivedMessageSize = 2147483647;
                result.Elements.Add(httpsBindingElement);
                return result;
            }
            throw new System.InvalidOperationException(string.Format("Could not find endpoint with name \'{0}\'.", endpointConfiguration));
        }

        private static System.ServiceModel.EndpointAddress GetEndpointAddress(EndpointConfiguration endpointConfiguration)
        {
            if ((endpointConfiguration == EndpointConfiguration.BIMServiceSoap))
            {
                return new System.ServiceModel.EndpointAddress("https://bim.api.example/Service/V2/BIMService.asmx");
            }
            if ((endpointConfiguration == EndpointConfiguration.BIMServiceSoap12))
            {
                return new System.ServiceModel.EndpointAddress("https://bim.api.example/Service/V2/BIMService.asmx");
            }
            throw new System.InvalidOperationException(string.Format("Could not find endpoint with name \'{0}\'.", endpointConfiguration));
        }

        public enum EndpointConfiguration
        {
            BIMServiceSoap,

            BIMServiceSoap12,
        }
    }
}
