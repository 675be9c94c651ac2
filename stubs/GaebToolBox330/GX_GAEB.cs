// Stand-in for GaebToolBox330: reads a GAEB DA XML 3.x file (any exchange phase, e.g. X83) into the
// node classes the callers navigate: project info, award, bill of quantities with its info, categories
// (label, body) and items (ID, RNoPart, Qty, QU, UP, IT, outline and detail texts).
using System.Globalization;
using System.Xml;
using System.Xml.Linq;

namespace GaebToolBox330
{
    /// <summary>A node of the file: its element, its attributes and its child nodes.</summary>
    public partial class GX_Node
    {
        internal XElement Element { get; private set; }

        internal static T From<T>(XElement element) where T : GX_Node, new() => element == null ? null : new T { Element = element };

        internal XElement Child(string name) => Element.Elements().FirstOrDefault(e => e.Name.LocalName == name);

        internal string Attribute(string name) => (string)Element.Attribute(name);

        internal string Value(string name) => Child(name)?.Value.Trim();

        internal static decimal Number(string text) => decimal.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? d : 0;

        /// <summary>The child nodes: categories, item lists and items as their classes, others as plain nodes.</summary>
        public IEnumerable<GX_Node> gNodes => Element.Elements().Select(e => e.Name.LocalName switch
        {
            "BoQCtgy" => From<GX_BoQCtgy>(e),
            "Itemlist" => From<GX_Itemlist>(e),
            "Item" => From<GX_Item>(e),
            _ => (GX_Node)From<GX_Node>(e),
        }).ToList();
    }

    /// <summary>Formatted text (p, span, br): gText is its plain text, lines joined by line breaks.</summary>
    public partial class GX_Text : GX_Node
    {
        public string gText => string.Join("\n", Paragraphs(Element).Where(p => p.Length > 0));

        private static IEnumerable<string> Paragraphs(XElement e) =>
            e.Descendants().Any(c => c.Name.LocalName == "p")
                ? e.Elements().SelectMany(c => c.Name.LocalName == "p" ? new[] { Plain(c) } : Paragraphs(c))
                : new[] { Plain(e) };

        private static string Plain(XElement e) => string.Concat(e.Nodes().Select(n => n switch
        {
            XText t => t.Value,
            XElement { Name.LocalName: "br" } => "\n",
            XElement c => Plain(c),
            _ => "",
        })).Trim();
    }

    public partial class GX_GAEB : GX_Node
    {
        public GX_PrjInfo PrjInfo { get; private set; }
        public GX_Award Award { get; private set; }

        /// <summary>The library's licence key; any key is taken here.</summary>
        public void gSetSerialNumber(string serialNumber) { }

        /// <summary>Reads the file; false when it is no readable GAEB DA XML file with an award.</summary>
        public bool gRead(string fileName)
        {
            try
            {
                var root = XDocument.Load(fileName).Root;
                if (root == null || root.Name.LocalName != "GAEB") return false;
                var gaeb = From<GX_GAEB>(root);
                PrjInfo = From<GX_PrjInfo>(gaeb.Child("PrjInfo"));
                Award = From<GX_Award>(gaeb.Child("Award"));
                return Award != null;
            }
            catch (Exception e) when (e is XmlException || e is IOException || e is UnauthorizedAccessException)
            {
                return false;
            }
        }
    }

    public partial class GX_PrjInfo : GX_Node
    {
        public string NamePrj => Value("NamePrj");
    }

    public partial class GX_Award : GX_Node
    {
        public GX_BoQ BoQ => From<GX_BoQ>(Child("BoQ"));
    }

    public partial class GX_BoQ : GX_Node
    {
        public string att_ID => Attribute("ID");
        public GX_BoQInfo BoQInfo => From<GX_BoQInfo>(Child("BoQInfo"));
        public GX_BoQBody BoQBody => From<GX_BoQBody>(Child("BoQBody"));
    }

    public partial class GX_BoQInfo : GX_Node
    {
        public string LblBoQ => Value("LblBoQ");
    }

    public partial class GX_BoQBody : GX_Node
    {
        public GX_Itemlist Itemlist => From<GX_Itemlist>(Child("Itemlist"));
    }

    public partial class GX_Itemlist : GX_Node { }

    public partial class GX_BoQCtgy : GX_Node
    {
        public string att_ID => Attribute("ID");
        public string att_RNoPart => Attribute("RNoPart");
        public GX_Text LblTx => From<GX_Text>(Child("LblTx"));
        public GX_BoQBody BoQBody => From<GX_BoQBody>(Child("BoQBody"));
    }

    public partial class GX_Item : GX_Node
    {
        public string att_ID => Attribute("ID");
        public string att_RNoPart => Attribute("RNoPart");
        public decimal Qty => Number(Value("Qty"));
        public string QU => Value("QU");
        public decimal UP => Number(Value("UP"));
        public decimal IT => Number(Value("IT"));
        public GX_Description Description => From<GX_Description>(Child("Description"));
    }

    public partial class GX_Description : GX_Node
    {
        public GX_CompleteText CompleteText => From<GX_CompleteText>(Child("CompleteText"));
        public GX_OutlineText OutlineText => From<GX_OutlineText>(Child("OutlineText"));
    }

    public partial class GX_CompleteText : GX_Node
    {
        public GX_Text DetailTxt => From<GX_Text>(Child("DetailTxt"));
        public GX_OutlineText OutlineText => From<GX_OutlineText>(Child("OutlineText"));
    }

    public partial class GX_OutlineText : GX_Node
    {
        public GX_Text OutlTxt => From<GX_Text>(Child("OutlTxt"));
    }
}
