/*
 * Opens a session with the BIM service as soon as it is constructed and ends it in Dispose. The
 * service type stored in the settings picks which credentials and application GUID are sent, and
 * the resulting session is exposed to the service wrapper that owns this handler.
 */
using System;
using System.Linq;
using ZENRETIA.ForAutoCAD.WebApi.BIMServiceReference;
using NLog;
using ZENRETIA.ForAutoCAD.WebApi.Properties;

namespace ZENRETIA.ForAutoCAD.WebApi
{
    /// <summary>
    /// Handles connecting and disconnecting to the BELNORO-BIM service.
    /// </summary>
    internal class SessionHandler : IDisposable
    {
        private readonly ZENRETIAService _zenretiaService;
        public BIMSession Session { get; }
        public SessionHandler(ZENRETIAService zenretiaService, ILogger logger)
        {
            _zenretiaService = zenretiaService;
            // Constructing this object makes a remote call, and any failure there propagates out
            // of the constructor.
            Session = BeginSession(logger);
        }

        private BIMSession BeginSession(ILogger logger)
        {
            // Username, Password can be empty or null

            BIMBeginSessionResult beginSessionResult;
            // The settings are read once, at construction, so a later change of ServiceType only
            // takes effect with a new handler.
            switch (Settings.Default.ServiceType) {
                case ZENRETIAServiceType.Local:
                    beginSessionResult = _zenretiaService.Service.BeginSession(string.Empty, string.Empty.Decrypt(), Guid.Empty, "deu");
                    break;
                case ZENRETIAServiceType.Online:
                // Online and any unlisted value fall through to this branch, which sends the
                // stored user credentials with the online application GUID.
                default:
                    beginSessionResult = _zenretiaService.Service.BeginSession(Settings.Default.Username, Settings.Default.Password.Decrypt(),
                                                                      Settings.Default.ApplicationGuidOnline, "deu");
                    break;
                // The server branch sends the same stored credentials as online, but with an empty
                // application GUID.
                case ZENRETIAServiceType.Server:
                    beginSessionResult = _zenretiaService.Service.BeginSession(Settings.Default.Username, Settings.Default.Password.Decrypt(),
                                                                      Guid.Empty, "deu");
                    break;
            }

            // Messages is assumed non-null here, unlike in ZENRETIAService.LogMessages.
            if (beginSessionResult.Messages.Length > 0) {
                logger.Info(string.Join("\n", beginSessionResult.Messages.Select(m => m.Message)));
            }

            return beginSessionResult.Session;
        }

        public void Dispose()
        {
            // Disposing ends only the session held by this handler and leaves the SOAP client
            // open.
            _zenretiaService.Service.EndSession(Session.Id);
        }
    }
}
