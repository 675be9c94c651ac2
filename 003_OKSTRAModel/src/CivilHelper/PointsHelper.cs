/*
 * Reads COGO points and Civil 3D styles from the active drawing and turns them into export and
 * mapping data. Each public method opens objects for read inside TransactionHelper.Wrap, fills a
 * list or dictionary, and returns it sorted by code or name. Point data carries the raw
 * description as its code, the number from PointNumberUDP and the names of its point and label
 * styles. The two style lookups pick a style whose name equals a Kommunikationsobjekt's Status and
 * otherwise return the collection's first style. Exceptions are caught and ignored, so an object
 * that fails is missing from the result.
 */
using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.UI.Utilities;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.DatabaseServices.Styles;
using OKSTRA.Model.Export;
using OKSTRA.Model.Mapper;
using OKSTRA.Model.SettingsDataBase;
using Oklabi.NET.Wrapper;
using System.Collections.Generic;
using System.Linq;

namespace OKSTRA.Model.CivilHelper
{
    public class PointsHelper
    {
      
        /// <summary>
        /// Builds one ExportablePoint per COGO point and takes its Fachbedeutung from
        /// selectedStateData, matched by the point's raw description. The try sits inside the loop,
        /// so a point that throws while being read is left out and the remaining points are still
        /// processed.
        /// </summary>
        public static List<ExportablePoint> GetPointIds(StateData selectedStateData)
        {
            List<ExportablePoint> ListOfPoints = new List<ExportablePoint>();

            TransactionHelper.Wrap(
                delegate (Transaction ta)
                {
                    foreach (ObjectId cogopointid in CivilApplication.ActiveDocument.CogoPoints)
                    {
                        try
                        {
                            var point = ta.GetObject(cogopointid, OpenMode.ForRead) as CogoPoint;

                            var exportablepoint = new ExportablePoint(
                                    (ObjectId<CogoPoint>)cogopointid
                                );

                            exportablepoint.CodeName = point.RawDescription;
                            exportablepoint.Description = point.DescriptionFormat;
                            exportablepoint.Location = point.Location;
                            // A fresh parameterless PointNumberUDP only reads: it returns the
                            // stored text number, or the numeric PointNumber when none is stored.
                            exportablepoint.PointNumber = new CivilHelper.PointNumberUDP().GetPointNumber(point, ta);
                            exportablepoint.Fachbedeutung = selectedStateData.GetFachbedeutungByComparer(exportablepoint.CodeName, OklabiHelper.FachDataType.Point);
                            exportablepoint.LayerName = point.Layer;
                            exportablepoint.MarkerRotation = point.MarkerRotation;

                            // When the point has no style the style name stays unset. The label
                            // style check below works the same way.
                            if (!point.StyleId.IsNull)
                            {
                                var style = (PointStyle)ta.GetObject(point.StyleId, OpenMode.ForRead);
                                exportablepoint.PointStyleName = style.Name;
                            }

                            if (!point.LabelStyleId.IsNull)
                            {
                                var style = (LabelStyle)ta.GetObject(point.LabelStyleId, OpenMode.ForRead);
                                exportablepoint.PointLabelStyleName = style.Name;
                            }

                            ListOfPoints.Add(exportablepoint);

                        } catch
                        {
                        }
                    }
                }
            );

            // Sorting by CodeName groups points that share a raw description.
            return ListOfPoints.OrderBy(p => p.CodeName).ToList();
        }

        /// <summary>
        /// Produces one MappingObject per distinct raw description. The first point found with a
        /// code supplies the style names, full description and layer, and the Any check skips later
        /// points that have the same code. The result is ordered by Comparer.
        /// </summary>
        public static List<MappingObject> GetPointMappingObjects(List<SettingData> allFachDatas)
        {
            List<MappingObject> pointObjects = new List<MappingObject>();

            TransactionHelper.Wrap(
                delegate (Transaction ta)
                {
                    foreach (ObjectId cogopointid in CivilApplication.ActiveDocument.CogoPoints)
                    {
                        try
                        {
                            var point = ta.GetObject(cogopointid, OpenMode.ForRead) as CogoPoint;
                            string codeName = point.RawDescription;

                            if (!pointObjects.Any(mo => mo.Comparer == codeName))
                            {
                                // The setting is chosen in this order: an entry whose Comparer
                                // equals the code, then the entry whose Description equals the
                                // Sonstiges setting, then the first entry. An empty list gives a
                                // new SettingData. Example: entries with Comparers "A" and "B",
                                // neither matching Sonstiges, and a point code "C" give entry "A".
                                SettingData data = allFachDatas.Count > 0
                                    ? allFachDatas.FirstOrDefault(f => f.Comparer == codeName)
                                        ?? allFachDatas.FirstOrDefault(f => f.Description == Properties.Settings.Default.Sonstiges)
                                        ?? allFachDatas.First()
                                    : new SettingData();

                                // Empty strings stand for a missing point or label style in the
                                // MappingObject.
                                string style_name = "";
                                string labelstyle_name = "";
                                if (!point.StyleId.IsNull)
                                {
                                    var style = (PointStyle)ta.GetObject(point.StyleId, OpenMode.ForRead);
                                    style_name = style.Name;
                                }

                                if (!point.LabelStyleId.IsNull)
                                {
                                    var style = (LabelStyle)ta.GetObject(point.LabelStyleId, OpenMode.ForRead);
                                    labelstyle_name = style.Name;
                                }

                                // The constructor receives the names of all settings along with
                                // the chosen setting's name.
                                pointObjects.Add(new MappingObject(
                                    allFachDatas.Select(d => d.Name).ToList(),
                                    codeName,
                                    style_name,
                                    labelstyle_name,
                                    data.Name,
                                    Properties.Resources.point.ToImageSource(),
                                    point.FullDescription,
                                    point.Layer
                                ));
                            }
                        } catch
                        {
                        }
                    }
                }
            );

            return pointObjects.OrderBy(p => p.Comparer).ToList();
        }

        /// <summary>
        /// Maps each point style id to its name, ordered by name. The single try wraps the whole
        /// loop, so one style that throws ends the scan and keeps only the styles read before it.
        /// </summary>
        public static Dictionary<ObjectId, string> GetPointStyleNames(CivilDocument doc)
        {
            Dictionary<ObjectId, string> Names = new Dictionary<ObjectId, string>();
            TransactionHelper.Wrap(
                delegate (Transaction ta)
                {
                    try
                    {
                        foreach (ObjectId id in doc.Styles.PointStyles)
                        {
                            var style = (PointStyle)ta.GetObject(id, OpenMode.ForRead);
                            Names.Add(id, style.Name);
                        }
                    } catch
                    {
                    }
                }
                );

            return Names.OrderBy(x => x.Value).ToDictionary(x => x.Key, x => x.Value);
        }

        /// <summary>
        /// Does what GetPointStyleNames does, applied to the point label style collection.
        /// </summary>
        public static Dictionary<ObjectId, string> GetPointLaybelStyleNames(CivilDocument doc)
        {
            Dictionary<ObjectId, string> Names = new Dictionary<ObjectId, string>();
            TransactionHelper.Wrap(
                delegate (Transaction ta)
                {
                    try
                    {
                        foreach (ObjectId id in doc.Styles.LabelStyles.PointLabelStyles.LabelStyles)
                        {
                            var style = (LabelStyle)ta.GetObject(id, OpenMode.ForRead);
                            Names.Add(id, style.Name);
                        }
                    }
                    catch
                    {
                    }
                }
                );

            return Names.OrderBy(x => x.Value).ToDictionary(x => x.Key, x => x.Value);
        }

        /// <summary>
        /// Returns the id of the point style named by CommunicationObject.Status. A null object, an
        /// empty Status, or a name that matches no style all give the first style in the
        /// collection.
        /// </summary>
        public static ObjectId GetPointStyleByName(Kommunikationsobjekt CommunicationObject)
        {
            ObjectId Id;

            CivilDocument Doc = CivilApplication.ActiveDocument;
            PointStyleCollection allStyles = Doc.Styles.PointStyles;

            if (CommunicationObject==null || string.IsNullOrEmpty(CommunicationObject.Status))
            {
                return allStyles.First();
            }

            // Starting from the null ObjectId lets the IsNull check after the loop detect that no
            // name matched.
            Id = default(ObjectId);
            TransactionHelper.Wrap(
                delegate (Transaction ta)
                {
                    try
                    {
                        foreach (ObjectId _id in allStyles)
                        {
                            var style = (PointStyle)ta.GetObject(_id, OpenMode.ForRead);
                            if (style.Name == CommunicationObject.Status)
                            {
                                Id = _id;
                                break;
                            }
                        }
                    }
                    catch
                    {
                    }

                    // This check runs after the catch, so an exception thrown during the scan also
                    // falls back to the first style.
                    if (Id.IsNull)
                        Id = allStyles.First();
                }
                );

            return Id;
        }

        /// <summary>
        /// Does what GetPointStyleByName does, using point label styles and the same Status text.
        /// </summary>
        public static ObjectId GetPointLaybelStyleByName(Kommunikationsobjekt CommunicationObject)
        {
            ObjectId Id;

            CivilDocument Doc = CivilApplication.ActiveDocument;
            LabelStyleCollection allStyles = Doc.Styles.LabelStyles.PointLabelStyles.LabelStyles;

            if (CommunicationObject == null || string.IsNullOrEmpty(CommunicationObject.Status))
            {
                return allStyles.First();
            }

            Id = default(ObjectId);
            TransactionHelper.Wrap(
                delegate (Transaction ta)
                {
                    try
                    {
                        foreach (ObjectId _id in allStyles)
                        {
                            var style = (LabelStyle)ta.GetObject(_id, OpenMode.ForRead);
                            if (style.Name == CommunicationObject.Status)
                            {
                                Id = _id;
                                break;
                            }
                        }
                    }
                    catch
                    {
                    }

                    // This also covers a scan that an exception cut short.
                    if (Id.IsNull)
                        Id = allStyles.First();

                }
                );

            return Id;
        }

        /// <summary>
        /// Gathers every description key from every point description key set in the active
        /// database, keyed by the key's ObjectId. The value is the set name, a hyphen, and the key
        /// code with its asterisks removed. Example: set "Survey" with code "TREE*" gives
        /// "Survey-TREE".
        /// </summary>
        public static Dictionary<ObjectId, string> GetDescriptionKeySet()
        {
            Dictionary<ObjectId, string> Codes = new Dictionary<ObjectId, string>();
            TransactionHelper.Wrap(
                delegate (Transaction ta) 
                {
                    foreach (ObjectId id in PointDescriptionKeySetCollection.GetPointDescriptionKeySets(Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database))
                    {
                        PointDescriptionKeySet keyset = (PointDescriptionKeySet)ta.GetObject(id, OpenMode.ForWrite);
                        
                        foreach (ObjectId descid in keyset.GetPointDescriptionKeyIds())
                        {
                            PointDescriptionKey desckey = (PointDescriptionKey)ta.GetObject(descid, OpenMode.ForWrite);
                            Codes.Add(descid, keyset.Name + "-" + desckey.Code.Replace("*", ""));
                        }
                    }
                }
            );

            return Codes;
        }
    }
}
