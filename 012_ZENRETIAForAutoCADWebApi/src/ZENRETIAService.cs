using System;
using System.ServiceModel;
using System.Threading.Tasks;
using NLog;
using ZENRETIA.ForAutoCAD.WebApi.BIMServiceReference;
using ZENRETIA.ForAutoCAD.WebApi.Properties;

namespace ZENRETIA.ForAutoCAD.WebApi
{
    /// <summary>
    /// Provides a type-safe wrapper around <see cref="BIMServiceSoapClient"/>.
    /// </summary>
    public class ZENRETIAService
    {
        public const string ZENRETIATabID = "DACH.zenretia";
        public const string ZENRETIATabTitle = "BELNORO-BIM";
        private readonly ILogger _logger;
        private ZENRETIAServiceType _serviceType;
        private readonly Lazy<SessionHandler> _sessionHandler;

        /// <summary>
        /// Shared instance; it stays null when construction failed, so callers must check the
        /// result of GetInstance.
        /// </summary>
        internal static ZENRETIAService Instance { get; private set; }
        public static ZENRETIAService GetInstance(ILogger logger, out bool changed)
        {
            changed = false;
            if (Instance == null) {
                TryInitialiseNewInstance(logger);
            } else {
                // A change of ServiceType in settings needs a new endpoint and a new session, so
                // the old instance is disposed and rebuilt.
                changed = Instance._serviceType != Settings.Default.ServiceType;
                if (changed) {
                    DisposeService();
                    TryInitialiseNewInstance(logger);
                }
            }
            return Instance;
        }

        private static void TryInitialiseNewInstance(ILogger logger)
        {
            try {
                // The constructor can throw when the registry lookup or the endpoint address
                // fails; the error is logged and the instance is left null.
                Instance = new ZENRETIAService(logger);
            } catch (Exception e) {
                logger.Error(e);
                Instance = null;
            }
        }

        public BIMServiceSoapClient Service { get; }
        private SessionHandler SessionHandler => _sessionHandler.Value;
        /// <summary>
        /// The first access signs in through a blocking BeginSession call, so the initial request
        /// on a new instance pays that cost.
        /// </summary>
        private Guid SessionId => SessionHandler.Session.Id;

        public ZENRETIAService(ILogger logger)
        {
            _logger = logger;
            _serviceType = Settings.Default.ServiceType;
            Service = CreateAndConfigureService();
            // Lazy defers signing in until the first call that needs a session id, so creating the
            // service does no network traffic.
            _sessionHandler = new Lazy<SessionHandler>(() => new SessionHandler(this, logger));
        }

        private static BIMServiceSoapClient CreateAndConfigureService()
        {
            // Local and Server read the address from the registry and may return null, which makes
            // EndpointAddress throw; the constructor then fails.
            var address = Settings.Default.ServiceType switch
                          {
                              ZENRETIAServiceType.Local  => RegistryExtensions.GetOfflineServiceAddress(true),
                              ZENRETIAServiceType.Server => RegistryExtensions.GetOfflineServiceAddress(false),
                              _                        => Settings.Default.ServiceAddressOnline
                          };
            var endpointAddress = new EndpointAddress(address);
            // Transport security is only chosen for https addresses; an http address runs without
            // transport security.
            return new BIMServiceSoapClient(new BasicHttpBinding(
                                                endpointAddress.Uri.AbsoluteUri.StartsWith("https")
                                                    ? BasicHttpSecurityMode.Transport
                                                    : BasicHttpSecurityMode.None), endpointAddress);
        }

        private void LogMessages(BIMAPIMessage[] messages)
        {
            // Messages may be null in a result, so it is checked before iterating.
            if (messages != null) {
                foreach (var message in messages) {
                    _logger?.Info(message.Message);
                }
            }
        }

        /// <summary>
        /// Queries a description for a BIMKey.  Message is return by the HTTP-statuscode off the webservice.
        /// If the BIMKey does not exists or the user does not have permission to view or edit it "BIMKey not found or not accessible" is returned.
        /// There could be suffix-letters removed if it's an extern BIMKey. Message is return by the HTTP-statuscode off the query.
        /// </summary>
        /// <param name="bimKey">A BIMKey in the form XXXX.XXX-XXX-XXX.## with an optional 1 - 4 suffix-letters</param>
        public async Task<BIMElementDescription> GetBIMElementDescriptionAsync(string bimKey)
        {
            // Empty keys return null without contacting the service, and so do failed calls, so
            // callers cannot tell a missing key from an error.
            if (string.IsNullOrEmpty(bimKey)) {
                return null;
            }

            try {
                var result = await Service.GetBIMElementDescriptionAsync(SessionId, bimKey);
                LogMessages(result.Messages);
                return result.ElementDescription;
            } catch (Exception e) {
                _logger.Error(e, "Error getting BIMElementDescription.");
                return null;
            }
        }

        /// <summary>
        /// <para>Detailed costs for a BIMKey. BIMKey is extended to include all credit entries under the BIMKey.</para>
        /// <para>
        /// Message will be returned by the HTTP-statuscode of the webservice. If the BIMKey does not exist or the user has no permission to view or edit
        /// then "BIMKey not found or not accessible." will be returned. If the BIMKey is an extern BIMKey then it may be that its suffix-letters were deleted.
        /// The Message is returned by the HTTP status code as part of the request.
        /// </para>
        /// </summary>
        /// <param name="bimKey">A BIMKey in the form XXXX.XXX-XXX-XXX.## with an optional 1 - 4 suffix-letters</param>
        public async Task<BIMElementDetailPricing> GetBIMElementDetailPricingAsync(string bimKey)
        {
            if (string.IsNullOrEmpty(bimKey)) {
                return null;
            }

            try {
                var result = await Service.GetBIMElementWorkItemsPricingAsync(SessionId, bimKey);
                LogMessages(result.Messages);
                return result.ElementDetail;
            } catch (Exception e) {
                _logger.Error(e, "Error getting BIMElementDetailPricing.");
                return null;
            }
        }

        /// <summary>
        /// Retrieves the BIMKeys currently selected in the GUI for the current session.
        /// </summary>
        public async Task<string> GetCurrentBIMKeyAsync()
        {
            // Unlike the lookup methods, this and the GUI preset calls do not catch exceptions, so
            // service faults reach the caller.
            var result = await Service.GetCurrentBIMKeyAsync(SessionId);
            LogMessages(result.Messages);
            return result.BIMKey;
        }

        /// <summary>
        /// Retrieves the BIMElementTaxonomy for one BIMKey. At the moment the taxonomy list includes two items:
        /// the first contains a taxonomy type and the second contains the taxonomy values. If there is only one taxonomy then the list has only one entry.
        /// </summary>
        public async Task<BIMTaxonomy[]> GetBIMElementTaxonomiesAsync(string bimKey)
        {
            if (string.IsNullOrEmpty(bimKey)) {
                return null;
            }

            try {
                var result = await Service.GetBIMElementTaxonomiesAsync(SessionId, bimKey);
                LogMessages(result.Messages);
                return result.Taxonomies;
            } catch (Exception e) {
                _logger.Error(e, "Error getting BIMElementTaxonomies.");
                return null;
            }
        }

        /// <summary>
        /// Retrieves the DINSPEC-Features for one BIMKey.
        /// </summary>
        public async Task<DINSPECFeatureSet> GetDINSPECFeaturesAsync(string bimKey)
        {
            if (string.IsNullOrEmpty(bimKey)) {
                return null;
            }

            try {
                var result = await Service.GetDINSPECFeaturesAsync(SessionId, bimKey);
                LogMessages(result.Messages);
                return result.FeatureSet;
            } catch (Exception e) {
                _logger.Error(e, "Error getting DINSPECFeatures.");
                return null;
            }
        }

        /// <summary>
        /// <para>Initializes the WebGUI with a given CallbackUrl and NavigateCallback setting.  These two parameters need to be set for the WebGUI to trigger
        /// callbacks to an external application.</para>
        /// <para>CallbackUrl defines the url the callback is posted to as part of the http-request.</para>
        /// <para>If NavigateCallback is set to true a callback is posted on every navigation-event of the webGUI.</para>
        /// </summary>
        public void InitializeGui(string callbackUrl, bool navigateCallback)
        {
            var result = Service.InitializeGui(SessionId, callbackUrl, navigateCallback);
            LogMessages(result.Messages);
        }

        /// <summary>
        /// Preset the position of the WebGUI according to a BIMKey.  The URL to the WebGUI with this preset is returned.
        /// </summary>
        /// <param name="bimKey">Preset the WebGUI according to the specified key.</param>
        /// <returns>Url to open the WebGUI with this preset in a browser.</returns>
        public async Task<string> PresetGuiBIMKeyAsync(string bimKey)
        {
            var result = await Service.PresetGuiBIMKeyAsync(SessionId, bimKey);
            LogMessages(result.Messages);
            return result.GuiUrl;
        }

        /// <summary>
        /// Preset the position of the WebGUI to the “START” view.  The URL to the WebGUI with this preset is returned.
        /// </summary>
        /// <returns>Url to open the WebGUI with this preset in a browser.</returns>
        public async Task<string> PresetGuiHomeAsync()
        {
            var result = await Service.PresetGuiHomeAsync(SessionId);
            LogMessages(result.Messages);
            return result.GuiUrl;
        }

        /// <summary>
        /// Preset the WebGUI's search form to a given phrase. It will not execute the search. The URL to the WebGUI with this preset is returned.
        /// </summary>
        public async Task<string> PresetGuiSearchAsync(string phrase)
        {
            var result = await Service.PresetGuiSearchAsync(SessionId, phrase);
            LogMessages(result.Messages);
            return result.GuiUrl;
        }

        /// <summary>
        /// Creates a DINSPEC-Element with the given features in the BIMDatabase for a BIMKey and sets the content of the BIMKey to the DINSPEC-Element.
        /// In order to use this method the user must have the appropriate access rights.
        /// </summary>
        /// <param name="dinspecFeatureSet">Contains all DINSPEC-Features and its types to create the DINSPEC-Element with</param>
        /// <param name="bimKey">Change the content of this existing BIMKey (null creates a temporary BIMKey with default permissions)</param>
        public async Task<string> SetDINSPECFeaturesAsync(DINSPECFeatureSet dinspecFeatureSet, string bimKey)
        {
            var result = await Service.SetDINSPECFeaturesAsync(SessionId, dinspecFeatureSet, bimKey);
            LogMessages(result.Messages);
            return result.BIMKey;
        }

        public static void DisposeService()
        {
            if (Instance != null) {
                // Only ends a session that was actually started, so disposing never signs in just
                // to sign out.
                if (Instance._sessionHandler.IsValueCreated) {
                    Instance.SessionHandler.Dispose();
                }
                ((IDisposable)Instance.Service).Dispose();
            }
        }
    }
}
