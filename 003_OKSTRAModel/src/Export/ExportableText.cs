/*
 * Carries the properties of one drawing text entity needed for the OKSTRA export: layer, style,
 * font, height, placement, rotation, box size, colour, alignment and content. It only stores
 * values, and the entity itself is referenced through the ObjectId handed to the Exportable base.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System.Windows.Media.TextFormatting;

namespace OKSTRA.Model.Export
{
    public class ExportableText : Exportable<Entity>
    {
        public string LayerName
        {
            get;
            set;
        }

        public string StyleName
        {
            get;
            set;
        }

        public string FontName
        {
            get;
            set;
        }

        public double Fontheight
        {
            get;
            set;
        }

        public bool isTextBox
        {
            get;
            set;
        }

        public Point3d Location { get; set; }
        public Point3d AlignmentPoint { get; set; }

        public string Text
        {
            get;
            set;
        }

        public double Rotaion { get; set; }
        public double WidthTextBox { get; set; }
        public double HeightTextBox { get; set; }
        public System.Drawing.Color Color { get; set; }

        public string VerticalAlignment { get; set; }
        public string HorizontalAlignment { get; set; }
        public string Einfuegeposition { get; set; }

        /// <summary>
        /// Only passes the id on; every other property stays at its default until a caller assigns
        /// it.
        /// </summary>
        public ExportableText(AutoCAD.Extensions.DatabaseServices.ObjectId<Entity> objectId) : base(objectId)
        {

        }
    }
}
