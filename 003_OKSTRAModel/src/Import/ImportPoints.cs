using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;
using OKSTRA.Model.CivilHelper;
using OKSTRA.Model.Exporter;
using Oklabi.NET.Wrapper;

namespace OKSTRA.Model.Import
{
    /// <summary>
    /// Creates a Cogo point for every point object of the checked entries, with the entry's code,
    /// styles and layer, and keeps the OKSTRA point number in its user-defined property; a tree
    /// entry becomes one point carrying the tree's data.
    /// </summary>
    public class ImportPoints
    {
        public static void Execute(Transaction ta, ImportModel importModel)
        {
            var points = importModel.civilDocument.CogoPoints;
            foreach (ImportObject item in importModel.PointsToImport)
            {
                if (!item.IsChecked) continue;
                if (item.IsTree)
                {
                    var tree = (CogoPoint)ta.GetObject(points.Add(GeometryConverter.ConvertPoint(item.TreeObject.Multigeometrie.Punktgeometrie), true), OpenMode.ForWrite);
                    Place(tree, item, new HashSet<Kommunikationsobjekt>());
                    tree.RawDescription = item.OkstraType;
                    var treeUDP = new TreeUDP();
                    treeUDP.CreateTreeUDP(ta);
                    treeUDP.AddUDP(ta, tree, item.TreeObject);
                    continue;
                }
                foreach (var okstraPoint in item.LinkedPointObjects)
                {
                    // A point that fails is skipped, as the other import steps do.
                    try
                    {
                        var point = (CogoPoint)ta.GetObject(points.Add(GeometryConverter.ConvertPoint(okstraPoint.Punktgeometrie), true), OpenMode.ForWrite);
                        Place(point, item, okstraPoint.zu_Kommunikationsobjekt);
                        // The code the mapping compares with the point's description.
                        point.RawDescription = item.OkstraType2;
                        if (!string.IsNullOrEmpty(okstraPoint.Punktnummer))
                            new PointNumberUDP(point, okstraPoint.Punktnummer, ta);
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// Layer and styles as the drawing that wrote the file had them, where the object carries
        /// them as communication objects; else those chosen for the entry.
        /// </summary>
        private static void Place(CogoPoint point, ImportObject item, HashSet<Kommunikationsobjekt> communication)
        {
            point.LayerId = FromCommunication(communication, OkstraCommunication.LayerPropertyName, item.layerID);
            point.StyleId = FromCommunication(communication, OkstraCommunication.PointStylePropertyName, item.Style1);
            point.LabelStyleId = FromCommunication(communication, OkstraCommunication.PointLabelStylePropertyName, item.Style2);
        }

        internal static ObjectId FromCommunication(HashSet<Kommunikationsobjekt> communication, string propertyName, ObjectId chosen) =>
            communication.Any(k => k.Beschreibung == propertyName) ? OkstraCommunication.GetCivilInformationFromOkstraObject(communication, propertyName) : chosen;
    }
}
