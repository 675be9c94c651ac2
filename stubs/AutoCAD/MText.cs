// Stand-in for Autodesk.AutoCAD.DatabaseServices.MText: formatted text in a box. Contents keeps the
// format codes ("\P" breaks a paragraph); Text is the plain text. The box is as wide as its longest line
// (0.8 of the height a character) and as high as its lines, placed at the attachment point.
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class MText : Entity
    {
        public const string BlockBegin = "{";
        public const string BlockEnd = "}";
        public const string UnderlineOn = "\\L";
        public const string ParagraphBreak = "\\P";

        public string Contents { get; set; } = string.Empty;
        public Point3d Location { get; set; }
        public double TextHeight { get; set; } = 2.5;
        public double Rotation { get; set; }
        public double Width { get; set; }
        public bool ShowBorders { get; set; }
        public AttachmentPoint Attachment { get; set; } = AttachmentPoint.TopLeft;
        private ObjectId textStyleId;
        public ObjectId TextStyleId { get => textStyleId.IsNull && Database != null ? Database.Textstyle : textStyleId; set => textStyleId = value; }
        public string TextStyleName => (TextStyleId.Target as TextStyleTableRecord)?.Name ?? "Standard";

        /// <summary>The text without format groups; paragraphs on lines of their own.</summary>
        public string Text => Regex.Replace(Contents.Replace(ParagraphBreak, "\n"), @"\{\\[^;]*;|[{}]|\\[LlOo]", "");

        private string[] Lines => Text.Split('\n');
        public double ActualWidth => Math.Max(Width, Lines.Max(l => l.Length) * 0.8 * TextHeight);
        /// <summary>
        /// Lines sit 5/3 of the height apart, so one line gives a box exactly TextHeight high and
        /// two lines give 8/3 of TextHeight; AutoCAD's ActualHeight comes from the font and the
        /// line spacing instead.
        /// </summary>
        public double ActualHeight => Lines.Length * TextHeight * 5 / 3 - TextHeight * 2 / 3;

        /// <summary>The corners of the box: top left, top right, bottom left, bottom right.</summary>
        public Point3dCollection GetBoundingPoints()
        {
            int a = (int)Attachment, column = a > 9 ? a - 10 : (a - 1) % 3, row = a > 9 ? 2 : (a - 1) / 3;
            var x = new Vector3d(Math.Cos(Rotation), Math.Sin(Rotation), 0);
            var y = new Vector3d(-Math.Sin(Rotation), Math.Cos(Rotation), 0);
            var topLeft = Location - x * (ActualWidth * column / 2) + y * (ActualHeight * row / 2);
            return new Point3dCollection(new[] { topLeft, topLeft + x * ActualWidth, topLeft - y * ActualHeight, topLeft + x * ActualWidth - y * ActualHeight });
        }

        protected override IEnumerable<Point3d> ExtentPoints() => GetBoundingPoints();

        protected internal override void ReadData(JsonObject data)
        {
            base.ReadData(data);
            Contents = (string)data["contents"] ?? string.Empty;
            Location = data["location"].ToPoint3d();
            TextHeight = (double?)data["height"] ?? 2.5;
            Rotation = (double?)data["rotation"] ?? 0;
            Width = (double?)data["width"] ?? 0;
            ShowBorders = (bool?)data["borders"] ?? false;
            Attachment = data["attachment"] != null ? Enum.Parse<AttachmentPoint>((string)data["attachment"]) : AttachmentPoint.TopLeft;
            TextStyleId = data["style"] != null ? Database.TextStyleTableId.Target is TextStyleTable t && t.Has((string)data["style"]) ? t[(string)data["style"]] : ObjectId.Null : ObjectId.Null;
        }

        protected internal override void WriteData(JsonObject data)
        {
            base.WriteData(data);
            data["contents"] = Contents;
            data["location"] = Location.ToJson();
            data["height"] = TextHeight;
            if (Rotation != 0) data["rotation"] = Rotation;
            if (Width != 0) data["width"] = Width;
            if (ShowBorders) data["borders"] = true;
            data["attachment"] = Attachment.ToString();
            if (!TextStyleId.IsNull) data["style"] = TextStyleName;
        }
    }
}
