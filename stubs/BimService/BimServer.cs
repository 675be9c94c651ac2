// Stand-in for the remote BIM catalogue and pricing web service: SOAP 1.1, document/literal wrapped, as the
// client in 012 sends it (operations in http://fdata.de/BIMService/V1, data in http://weltetro.de/BIMService/V1).
// Any login opens a session; a call with an unknown or ended session gets a SOAP fault. The web GUI is a
// small page of its own: picking an entry sets the session's current key and navigates to the callback.
using System.Collections.Concurrent;
using System.Net;
using System.Text;
using System.Xml.Linq;
using System.Xml.Serialization;
using ZENRETIA.ForAutoCAD.WebApi.BIMServiceReference;

namespace BimService
{
    public sealed class BimServer : IDisposable
    {
        public const string ServiceNamespace = "http://fdata.de/BIMService/V1";
        public const string DataNamespace = "http://weltetro.de/BIMService/V1";
        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        private static readonly XNamespace Op = ServiceNamespace;
        private static readonly ConcurrentDictionary<(Type, string), XmlSerializer> serializers = new ConcurrentDictionary<(Type, string), XmlSerializer>();

        private class Session
        {
            public string CurrentKey;
            public string CallbackUrl = "autocadBimCallback";
        }

        private readonly HttpListener listener = new HttpListener();
        private readonly ConcurrentDictionary<Guid, Session> sessions = new ConcurrentDictionary<Guid, Session>();
        private readonly Catalogue catalogue;

        public string Address { get; }

        public BimServer(int port, string catalogueFile)
        {
            catalogue = Catalogue.Read(catalogueFile);
            Address = $"http://127.0.0.1:{port}/";
            listener.Prefixes.Add(Address);
        }

        public void Start()
        {
            listener.Start();
            Task.Run(async () =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = await listener.GetContextAsync(); }
                    catch (Exception) { return; }
                    _ = Task.Run(() => Handle(context));
                }
            });
        }

        public void Dispose() => listener.Close();

        private void Handle(HttpListenerContext context)
        {
            var response = context.Response;
            try
            {
                var path = context.Request.Url.AbsolutePath;
                if (path.StartsWith("/gui/"))
                    Gui(context.Request, response, path.Split('/', StringSplitOptions.RemoveEmptyEntries));
                else if (context.Request.HttpMethod == "POST")
                    Answer(response, 200, Call(XDocument.Load(context.Request.InputStream)));
                else
                    response.StatusCode = 404;
            }
            catch (Exception e)
            {
                Answer(response, 500, new XElement(Soap + "Fault",
                    new XElement("faultcode", "soap:Client"), new XElement("faultstring", e.Message)));
            }
            finally
            {
                response.Close();
            }
        }

        private static void Answer(HttpListenerResponse response, int status, XElement body)
        {
            var envelope = new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", Soap), new XElement(Soap + "Body", body));
            var bytes = Encoding.UTF8.GetBytes(envelope.ToString(SaveOptions.DisableFormatting));
            response.StatusCode = status;
            response.ContentType = "text/xml; charset=utf-8";
            response.OutputStream.Write(bytes);
        }

        /// <summary>Runs the operation the request body names and wraps its result as OpResponse/OpResult.</summary>
        private XElement Call(XDocument request)
        {
            var op = request.Root.Element(Soap + "Body").Elements().First();
            var name = op.Name.LocalName;
            string Arg(string n) => op.Element(Op + n)?.Value;
            object result = name switch
            {
                "BeginSession" => BeginSession(Arg("Login")),
                "EndSession" => EndSession(Arg("SessionId")),
                "GetBIMElementDescription" => Lookup(Arg("SessionId"), Arg("BIMKey"), (e, m) => new BIMGetBIMElementDescriptionResult { ElementDescription = e?.ElementDescription, Messages = m }),
                "GetBIMElementWorkItemsPricing" => Lookup(Arg("SessionId"), Arg("BIMKey"), (e, m) => new BIMGetBIMElementWorkItemsPricingResult { ElementDetail = e?.ElementDetail, Messages = m }),
                "GetBIMElementTaxonomies" => Lookup(Arg("SessionId"), Arg("BIMKey"), (e, m) => new BIMGetBIMElementTaxonomiesResult { Taxonomies = e?.Taxonomies, Messages = m }),
                "GetDINSPECFeatures" => Lookup(Arg("SessionId"), Arg("BIMKey"), (e, m) => new BIMGetDINSPECFeaturesResult { FeatureSet = e?.FeatureSet, Messages = m }),
                "SetDINSPECFeatures" => SetDINSPECFeatures(Arg("SessionId"), op.Element(Op + "DINSPECFeatureSet"), Arg("BIMKey")),
                "GetCurrentBIMKey" => new BIMGetCurrentBIMKeyResult { BIMKey = SessionOf(Arg("SessionId")).CurrentKey, Messages = [] },
                "InitializeGui" => InitializeGui(Arg("SessionId"), Arg("CallbackUrl")),
                "PresetGuiHome" => new BIMPresetGuiHomeResult { GuiUrl = GuiUrl(Arg("SessionId"), ""), Messages = [] },
                "PresetGuiBIMKey" => new BIMPresetGuiBIMKeyResult { GuiUrl = GuiUrl(Arg("SessionId"), "?key=" + Uri.EscapeDataString(Arg("BIMKey") ?? "")), Messages = [] },
                "PresetGuiSearch" => new BIMPresetGuiSearchResult { GuiUrl = GuiUrl(Arg("SessionId"), "?q=" + Uri.EscapeDataString(Arg("Phrase") ?? "")), Messages = [] },
                _ => throw new NotSupportedException($"The operation {name} is not offered by this service.")
            };
            return new XElement(Op + (name + "Response"), Serialize(result, name + "Result"));
        }

        private static XElement Serialize(object value, string elementName)
        {
            var serializer = serializers.GetOrAdd((value.GetType(), elementName), k => new XmlSerializer(k.Item1, new XmlRootAttribute(k.Item2) { Namespace = ServiceNamespace }));
            var document = new XDocument();
            using (var writer = document.CreateWriter())
                serializer.Serialize(writer, value);
            return document.Root;
        }

        private static T Deserialize<T>(XElement element)
        {
            var serializer = serializers.GetOrAdd((typeof(T), element.Name.LocalName), k => new XmlSerializer(k.Item1, new XmlRootAttribute(k.Item2) { Namespace = ServiceNamespace }));
            using var reader = element.CreateReader();
            return (T)serializer.Deserialize(reader);
        }

        private Session SessionOf(string sessionId) =>
            Guid.TryParse(sessionId, out var id) && sessions.TryGetValue(id, out var session) ? session
                : throw new InvalidOperationException("Unknown or ended session.");

        private BIMBeginSessionResult BeginSession(string login)
        {
            var id = Guid.NewGuid();
            sessions[id] = new Session();
            return new BIMBeginSessionResult
            {
                Session = new BIMSession { Id = id },
                Messages = [new BIMAPIInformation { Message = $"Session started for '{login}'." }]
            };
        }

        private BIMEndSessionResult EndSession(string sessionId)
        {
            SessionOf(sessionId);
            sessions.TryRemove(Guid.Parse(sessionId), out _);
            return new BIMEndSessionResult { Messages = [] };
        }

        /// <summary>The answer for the catalogue entry of the key (null for an unknown key, with an error message).</summary>
        private object Lookup(string sessionId, string bimKey, Func<CatalogueEntry, BIMAPIMessage[], object> answer)
        {
            SessionOf(sessionId);
            var entry = catalogue.Find(bimKey);
            return answer(entry, entry == null ? [new BIMAPIError { Message = "BIMKey not found or not accessible." }] : []);
        }

        /// <summary>The key whose feature set matches the one sent: the given key where it matches, else the first in the catalogue.</summary>
        private BIMSetDINSPECFeaturesResult SetDINSPECFeatures(string sessionId, XElement featureSet, string bimKey)
        {
            SessionOf(sessionId);
            var sent = featureSet == null ? null : Deserialize<DINSPECFeatureSet>(featureSet);
            var match = new[] { catalogue.Find(bimKey) }.Concat(catalogue.Entries).FirstOrDefault(e => e != null && e.Matches(sent))
                ?? throw new InvalidOperationException("No catalogue element has these DIN SPEC features.");
            return new BIMSetDINSPECFeaturesResult { BIMKey = match.BIMKey, Messages = [] };
        }

        private BIMInitializeGuiResult InitializeGui(string sessionId, string callbackUrl)
        {
            SessionOf(sessionId).CallbackUrl = callbackUrl;
            return new BIMInitializeGuiResult { Messages = [] };
        }

        private string GuiUrl(string sessionId, string query)
        {
            SessionOf(sessionId);
            return $"{Address}gui/{sessionId}/{query}";
        }

        /// <summary>
        /// /gui/{session}/?q=phrase|key=key lists the entries (the phrase filters them, the key is marked);
        /// /gui/{session}/select?key=key sets the session's current key and navigates to the callback.
        /// </summary>
        private void Gui(HttpListenerRequest request, HttpListenerResponse response, string[] parts)
        {
            var session = SessionOf(parts.ElementAtOrDefault(1));
            var key = request.QueryString["key"];
            if (parts.ElementAtOrDefault(2) == "select" && catalogue.Find(key) != null)
            {
                session.CurrentKey = key;
                response.Redirect(new Uri(request.Url, session.CallbackUrl).AbsoluteUri);
                return;
            }
            var phrase = request.QueryString["q"] ?? "";
            var rows = catalogue.Entries
                .Where(e => (e.BIMKey + " " + e.ElementDescription?.Caption + " " + e.ElementDescription?.ShortText).Contains(phrase, StringComparison.OrdinalIgnoreCase))
                .Select(e => $"<li{(e.BIMKey == key ? " class=\"current\"" : "")}><a href=\"select?key={Uri.EscapeDataString(e.BIMKey)}\">{WebUtility.HtmlEncode(e.BIMKey)}</a> {WebUtility.HtmlEncode(e.ElementDescription?.Caption)}</li>");
            var html = $"<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>BIM catalogue</title></head><body><h1>BIM catalogue</h1><ul>{string.Concat(rows)}</ul></body></html>";
            var bytes = Encoding.UTF8.GetBytes(html);
            response.ContentType = "text/html; charset=utf-8";
            response.OutputStream.Write(bytes);
        }
    }
}
