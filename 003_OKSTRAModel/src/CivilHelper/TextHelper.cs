/*
 * Reads every single-line and multiline text in the working drawing inside one transaction and
 * turns each into an ExportableText. Each entry holds position, layer, style, font, colour, box
 * size, HTML-encoded content and alignment codes as strings. The private helpers convert host
 * values into those codes: a by-layer colour is looked up on the layer, MText box size comes from
 * its bounding points, and attachment or justification values become digit strings from "0" to
 * "9". GetTextMappingObject builds one MappingObject per distinct text layer, matched to setting
 * data by layer with fallbacks. GetTextStyles and GetTextStyleByName list the drawing's text
 * styles and pick one by the Status of a Kommunikationsobjekt.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.UI.Utilities;
using OKSTRA.Model.Export;
using OKSTRA.Model.Mapper;
using OKSTRA.Model.OklabiHelper;
using OKSTRA.Model.Properties;
using OKSTRA.Model.SettingsDataBase;
using Oklabi.NET.Wrapper;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Web;

namespace OKSTRA.Model.CivilHelper
{
    public class TextHelper
    {
        /// <summary>
        /// Collects DBText entries first, then MText, both read in the single transaction given by
        /// TransactionHelper.Wrap, and returns the combined list sorted by layer name. An exception
        /// on a DBText is not caught inside its loop, while each MText is read in its own try block
        /// and is skipped silently if anything throws.
        /// </summary>
        public static List<ExportableText> GetTextIds(StateData selectedStateData)
        {
            var ListofExportableTExt = new List<ExportableText>();

            TransactionHelper.Wrap(ta =>
            {
                var db = HostApplicationServices.WorkingDatabase;
                foreach (ObjectId<DBText> id in db.GetAllObjectIdsOfType<DBText>())
                {
                    var newText = new ExportableText((ObjectId<Entity>)id.OId);
                    var text = (DBText)ta.GetObject(id.OId, OpenMode.ForRead);
                    newText.Location = text.Position;
                    newText.LayerName = text.Layer;
                    newText.StyleName = text.TextStyleName;
                    // The string is HTML-encoded twice, so "&" becomes "&amp;amp;"; the same
                    // double encoding is used for MText in GetText.
                    newText.Text = HttpUtility.HtmlEncode(HttpUtility.HtmlEncode(text.TextString));
                    newText.Rotaion = text.Rotation;
                    newText.Color = GetTextColor(text.LayerId, ta, text.Color);
                    // Single-line text has no box, so width and height stay 0 and it is never
                    // flagged as a text box.
                    newText.WidthTextBox = 0;
                    newText.HeightTextBox = 0;
                    newText.isTextBox = false;
                    newText.Fontheight = text.Height;
                    newText.FontName = GetFontName(ta, text.TextStyleId);
                    // When the alignment point lies at 0,0 in X and Y, the insertion position is
                    // used instead; Z is not compared.
                    newText.AlignmentPoint = IsEqualToOrign(text.AlignmentPoint) ? text.Position : text.AlignmentPoint;
                    // The two alignment codes come from the separate horizontal and vertical
                    // modes, while the insertion code comes from the combined Justify value
                    // through the same table that MText uses.
                    newText.HorizontalAlignment = GetHorizontalMode(text);
                    newText.VerticalAlignment = GetVerticalMode(text);
                    newText.Einfuegeposition = GetAttachment(text.Justify);
                    // The layer name is looked up in the selected state data with the Text data
                    // type to fill Fachbedeutung.
                    newText.Fachbedeutung = selectedStateData.GetFachbedeutungByComparer(text.Layer, FachDataType.Text);
                    ListofExportableTExt.Add(newText);
                }
                foreach (ObjectId<MText> id in db.GetAllObjectIdsOfType<MText>())
                {
                    try
                    {
                        var newText = new ExportableText((ObjectId<Entity>)id.OId);
                        // The MText is opened for read, since only properties are read here.
                        var text = (MText)ta.GetObject(id.OId, OpenMode.ForRead);
                        newText.Location = text.Location;
                        newText.LayerName = text.Layer;
                        newText.StyleName = text.TextStyleName;
                        newText.Text = GetText(text);
                        newText.Rotaion = text.Rotation;
                        newText.Color = GetTextColor(text.LayerId, ta, text.Color);
                        newText.WidthTextBox = GetWidth(text);
                        newText.HeightTextBox = GetHeight(text);
                        newText.isTextBox =text.ShowBorders;
                        newText.Fontheight = text.TextHeight;
                        newText.FontName = GetFontName(ta, text.TextStyleId);
                        // For MText the alignment point is always its location, with no origin
                        // check.
                        newText.AlignmentPoint = text.Location;
                        // Both alignment codes and the insertion code are derived from the one
                        // Attachment value.
                        newText.HorizontalAlignment = GetAttachmentHorizontal(text.Attachment);
                        newText.VerticalAlignment = GetAttachmentVertical(text.Attachment);
                        newText.Einfuegeposition = GetAttachment(text.Attachment);
                        newText.Fachbedeutung = selectedStateData.GetFachbedeutungByComparer(text.Layer, FachDataType.Text);
                        ListofExportableTExt.Add(newText);
                    }
                    catch { }

                }
            });
            return ListofExportableTExt.OrderBy(t => t.LayerName).ToList();

        }

        /// <summary>
        /// Produces one entry per distinct layer that carries text, MText layers first, and returns
        /// them sorted by Comparer. The duplicate check tests each existing entry's Comparer
        /// against the text's layer, so a layer is added at most once however many texts sit on it.
        /// </summary>
        public static List<MappingObject> GetTextMappingObject(List<SettingData> allFachDatas)
        {
            var ListofExportableText = new List<MappingObject>();

            TransactionHelper.Wrap(ta =>
            {
                var db = HostApplicationServices.WorkingDatabase;
                foreach (ObjectId<MText> id in db.GetAllObjectIdsOfType<MText>())
                {
                    try
                    {
                        var text = (MText)ta.GetObject(id.OId, OpenMode.ForRead);
                        if (!ListofExportableText.Any(d => d.Comparer == text.Layer))
                        {
                            // The setting used is the one whose Comparer equals the layer; failing
                            // that, the one whose Description equals the Sonstiges setting;
                            // failing that, the first setting. For example, with settings A
                            // (Comparer "L1") and B (Description Sonstiges), a text on layer "L2"
                            // gets B. With an empty list a fresh SettingData is used, so neither
                            // fallback runs.
                            var fs = allFachDatas.Count > 0 ? allFachDatas.FirstOrDefault(f => f.Comparer == text.Layer) : new SettingData();
                            if (fs == null)
                            {
                                fs = allFachDatas?.FirstOrDefault(f => f.Description == Settings.Default.Sonstiges);
                                if (fs == null)
                                {
                                    fs = allFachDatas?.First();
                                }
                            }
                            // Every entry is built from the names of all settings, the layer, the
                            // text style name and the matched setting's name, together with the
                            // text icon.
                            var newObject = new MappingObject(allFachDatas.Select(d => d.Name).ToList(), text.Layer, text.TextStyleName, "", fs.Name, Resources.texticon.ToImageSource(), "", "");
                            ListofExportableText.Add(newObject);
                        }

                    }
                    catch { }

                }
                // DBText uses the same lookup and fallbacks as the MText loop above, and skips
                // layers already added from MText.
                foreach (ObjectId<DBText> id in db.GetAllObjectIdsOfType<DBText>())
                {
                    try
                    {
                        var text = (DBText)ta.GetObject(id.OId, OpenMode.ForRead);
                        if (!ListofExportableText.Any(d => d.Comparer == text.Layer))
                        {
                            var fs = allFachDatas.Count > 0 ? allFachDatas.FirstOrDefault(f => f.Comparer == text.Layer) : new SettingData();
                            if (fs==null)
                            {
                                fs = allFachDatas?.FirstOrDefault(f => f.Description == Settings.Default.Sonstiges);
                                if (fs == null)
                                {
                                    fs = allFachDatas?.First();
                                }
                            }
                            var newObject = new MappingObject(allFachDatas.Select(d => d.Name).ToList(), text.Layer, text.TextStyleName, "", fs.Name, Resources.texticon.ToImageSource(), "", "");
                            ListofExportableText.Add(newObject);
                        }
                    }
                    catch { }
                }
            });

            return ListofExportableText.OrderBy(l => l.Comparer).ToList();

        }
        /// <summary>
        /// Resolves a display colour. A by-layer colour reads the layer record's colour, while
        /// by-colour, by-index and by-block colours return the entity's own ColorValue. Any other
        /// colour method, or a read that throws, yields an empty System.Drawing.Color.
        /// </summary>
        private static System.Drawing.Color GetTextColor(ObjectId layerid, Transaction ta, Autodesk.AutoCAD.Colors.Color Colour)
        {
            Color newValue = new Color();
            if (Colour.IsByLayer)
            {
                try
                {
                    var layer = ta.GetObject(layerid, OpenMode.ForRead) as LayerTableRecord;
                    newValue = layer.Color.ColorValue;
                }
                catch { }
            }
            else if (Colour.IsByColor || Colour.IsByAci)
            {
                try
                {
                    return Colour.ColorValue;
                }
                catch { }
            }
            else if (Colour.IsByBlock)
            {
                try
                {
                    return Colour.ColorValue;
                }
                catch { }
            }
            return newValue;

        }

        private static double GetWidth(Extents3d Extents)
        {
            return Extents.MaxPoint.X - Extents.MinPoint.X;
        }
        private static double GetWidth(MText text)
        {
            double Width = 0;
            // Only the first point pair is measured for width and the first and third for height,
            // so four bounding points are assumed whenever any exist.
            var p = text.GetBoundingPoints();
            if (p.Count > 0)
            {
                var p1 = p[0];
                var p2 = p[1];
                Width = p1.DistanceTo(p2);
            }
            return Width;
        }
        private static double GetHeight(MText text)
        {
            double Height = 0;
            var p = text.GetBoundingPoints();
            if (p.Count > 0)
            {
                var p3 = p[0];
                var p4 = p[2];
                Height = p3.DistanceTo(p4);
            }
            return Height;
        }

        /// <summary>
        /// Maps an attachment point to a digit string laid out row by row, left to right: top row
        /// "1" to "3", middle row "4" to "6", bottom row "7" to "9". Base variants share a code
        /// with another point: BaseLeft with bottom-left "7", BaseRight with bottom-right "9", and
        /// BaseMid with the middle centre "5". BaseCenter is not listed and stays "0".
        /// </summary>
        private static string GetAttachment(AttachmentPoint att)
        {

            var kd = "0";
            switch (att)
            {

                case AttachmentPoint.TopLeft:
                    kd = "1";
                    break;
                case AttachmentPoint.TopCenter:
                case AttachmentPoint.TopMid:
                    kd = "2";
                    break;
                case AttachmentPoint.TopRight:
                    kd = "3";
                    break;
                case AttachmentPoint.MiddleLeft:
                    kd = "4";
                    break;
                case AttachmentPoint.MiddleCenter:
                case AttachmentPoint.BaseMid:
                case AttachmentPoint.MiddleMid:
                    kd = "5";
                    break;
                case AttachmentPoint.MiddleRight:
                    kd = "6";
                    break;
                case AttachmentPoint.BottomLeft:
                case AttachmentPoint.BaseLeft:
                    kd = "7";
                    break;
                case AttachmentPoint.BottomCenter:
                case AttachmentPoint.BottomMid:
                    kd = "8";
                    break;
                case AttachmentPoint.BaseRight:
                case AttachmentPoint.BottomRight:
                    kd = "9";
                    break;
            }
            return kd;
        }
        /// <summary>
        /// Left gives "1" and right gives "2"; centre and every other horizontal mode give "0".
        /// </summary>
        private static string GetHorizontalMode(DBText entDBText)
        {

            var kd = "0";
            switch (entDBText.HorizontalMode)
            {
                case TextHorizontalMode.TextLeft:
                    kd = "1";
                    break;
                case TextHorizontalMode.TextRight:
                    kd = "2";
                    break;
                case TextHorizontalMode.TextCenter:
                    kd = "0";
                    break;
            }
            return kd;
        }
        /// <summary>
        /// Top gives "1" and bottom gives "2"; base and middle both fall through to "0".
        /// </summary>
        private static string GetVerticalMode(DBText entDBText)
        {

            var kd = "0";
            switch (entDBText.VerticalMode)
            {
                case TextVerticalMode.TextTop:
                    kd = "1";
                    break;
                case TextVerticalMode.TextBottom:
                    kd = "2";
                    break;
            }
            return kd;
        }

        /// <summary>
        /// Uses the column of the attachment point: left "1", right "2", centre and mid columns
        /// "0". These are the same codes GetHorizontalMode returns for DBText.
        /// </summary>
        private static string GetAttachmentHorizontal(AttachmentPoint att)
        {

            var kd = "0";
            switch (att)
            {
                case AttachmentPoint.TopLeft:
                case AttachmentPoint.MiddleLeft:
                case AttachmentPoint.BottomLeft:
                case AttachmentPoint.BaseLeft:
                    kd = "1";
                    break;
                case AttachmentPoint.TopRight:
                case AttachmentPoint.MiddleRight:
                case AttachmentPoint.BaseRight:
                case AttachmentPoint.BottomRight:
                    kd = "2";
                    break;
            }
            return kd;
        }
        /// <summary>
        /// Uses the row: top "1", bottom "2"; middle and all base rows give "0". So BaseLeft is "1"
        /// horizontally but "0" here.
        /// </summary>
        private static string GetAttachmentVertical(AttachmentPoint att)
        {

            var kd = "0";
            switch (att)
            {
                case AttachmentPoint.TopLeft:
                case AttachmentPoint.TopCenter:
                case AttachmentPoint.TopMid:
                case AttachmentPoint.TopRight:
                    kd = "1";
                    break;
                case AttachmentPoint.BottomLeft:
                case AttachmentPoint.BottomCenter:
                case AttachmentPoint.BottomRight:
                case AttachmentPoint.BottomMid:
                    kd = "2";
                    break;
            }
            return kd;
        }
        /// <summary>
        /// Returns the typeface of the font set on the text style; the id must refer to a text
        /// style record, or the property access throws.
        /// </summary>
        private static string GetFontName(Transaction ta, ObjectId textStyleID)
        {
            var textStyle = ta.GetObject(textStyleID, OpenMode.ForWrite) as TextStyleTableRecord;
            return textStyle.Font.TypeFace;
        }

        /// <summary>
        /// Rebuilds MText contents as HTML-like lines. The raw contents are split at each paragraph
        /// break code, and each paragraph is cleaned, double HTML-encoded and wrapped in &lt;br&gt;
        /// and &lt;/br&gt;. If anything throws, the whole result is replaced by the plain Text
        /// property, double-encoded and without line tags.
        /// </summary>
        private static string GetText(MText text)
        {
            var strTexte = text.Contents.Split(new[] { "\\P" }, StringSplitOptions.None);//direkte strings war erforderlich -> fatal error!
            var fullTexts = "";
            try
            {
                foreach (var s in strTexte)
                {
                    var strText = s;
                    // In a paragraph that holds a formatting block, the text between the first ';'
                    // and the first '}' is kept and the underline-on code is removed from it.
                    // Everything after the first block end is then appended. For example,
                    // "{\fArial|b0;Road} 12" becomes "Road 12".
                    if (s.Contains(MText.BlockBegin) && s.Contains(MText.BlockEnd))
                    {
                        var tempString = strText.Substring(s.IndexOf(MText.BlockEnd) + 1);
                        var firstCharPos = strText.IndexOf(';');
                        var lastCharPos = strText.IndexOf('}');
                        var firstString = strText.Substring(firstCharPos + 1, lastCharPos - firstCharPos - 1);
                        firstString = firstString.Replace(MText.UnderlineOn, "");
                        strText = firstString + tempString;
                    }
                    fullTexts = fullTexts + "<br>" + HttpUtility.HtmlEncode(HttpUtility.HtmlEncode(strText)) + "</br>";
                }
            }
            catch
            {
                fullTexts = HttpUtility.HtmlEncode(HttpUtility.HtmlEncode(text.Text));
            }

            return fullTexts;
        }
        /// <summary>
        /// Projects the point onto XY and compares it with the 2D origin using the default
        /// geometric tolerance.
        /// </summary>
        private static bool IsEqualToOrign(Point3d P1)
        {
            var point1 = new Point2d(P1.X, P1.Y);
            var point2 = new Point2d();
            return point1.IsEqualTo(point2);
        }

        /// <summary>
        /// Maps each text style record's ObjectId to its name, opening every record inside one
        /// transaction, and builds the result from the entries ordered by name.
        /// </summary>
        public static Dictionary<ObjectId, string> GetTextStyles()
        {
            Dictionary<ObjectId, string> Names = new Dictionary<ObjectId, string>();
            TransactionHelper.Wrap(ta =>
            {
                var db = HostApplicationServices.WorkingDatabase;
                var allPlotSettingEntityIds = db.GetAllObjectIdsOfType<TextStyleTableRecord>();
                foreach (var item in allPlotSettingEntityIds)
                {
                    var obj = ta.GetObject(item, OpenMode.ForWrite) as TextStyleTableRecord;
                    if (obj != null)
                        Names[item] = obj.Name;
                }
            });
            return Names.OrderBy(x => x.Value).ToDictionary(x => x.Key, x => x.Value);
        }
        /// <summary>
        /// Chooses the text style whose name equals the Status of the given object. A null object
        /// or an empty Status returns the first entry of GetTextStyles. A name with no match does
        /// the same, because FirstOrDefault then yields a default pair whose ObjectId is null. With
        /// no text styles at all, First throws InvalidOperationException.
        /// </summary>
        public static ObjectId GetTextStyleByName(Kommunikationsobjekt CommunicationObject)
        {
            var allTextStyles = GetTextStyles();
            if (CommunicationObject == null || string.IsNullOrEmpty(CommunicationObject.Status))
            {
                return allTextStyles.First().Key;
            }
            var pid = allTextStyles.FirstOrDefault(s => s.Value == CommunicationObject.Status).Key;
            if (pid.IsNull)
            {
                pid = allTextStyles.First().Key;
            }
            return pid;
        }
    }
}
