using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.UI.Utilities;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Windows.Data;
using OKSTRA.Model.Export;
using OKSTRA.Model.Mapper;
using OKSTRA.Model.OklabiHelper;
using OKSTRA.Model.Properties;
using OKSTRA.Model.SettingsDataBase;
using System.Collections.Generic;
using System.Linq;

namespace OKSTRA.Model.CivilHelper
{
    public class HatchesHelper
    {
        /// <summary>
        /// gets all hatch objects
        /// </summary>
        /// <returns>returns all hatch objects</returns>
        public static List<ExportableHatch> GetHatchIds(StateData selectedStateData)
        {

            List<ExportableHatch> ListofHatches = new List<ExportableHatch>();
            //get all hatch Ids
            TransactionHelper.Wrap(ta =>
            {
                var hatchIds = HostApplicationServices.WorkingDatabase.GetAllObjectIdsOfType<Hatch>();
                foreach (var ids in hatchIds)
                {
                    
                    var hatch = ta.GetObject(ids.OId, OpenMode.ForRead) as Hatch;
                    //instantiate new exportable hatch object
                    ExportableHatch eHatch = new ExportableHatch(hatch.ObjectId);
                    eHatch.LayerName = hatch.Layer;
                    eHatch.PatternName = hatch.PatternName;
                    eHatch.geometryInfo = GetHatchGeometryInfo(hatch);
                    // The feature meaning is looked up by layer name, so all hatches on one layer
                    // get the same meaning.
                    eHatch.Fachbedeutung = selectedStateData.GetFachbedeutungByComparer(hatch.Layer, FachDataType.Hatch);
                    ListofHatches.Add(eHatch);

                }

            }, false, false, false);

            // Sorting by layer keeps hatches of the same layer next to each other.
            ListofHatches = ListofHatches.OrderBy(h => h.LayerName).ToList();
            return ListofHatches;
        }

        

        public static List<MappingObject> GetHatchMappingObject(List<SettingData> allFachDatas)
        {

            List<MappingObject> ListofExportablehatches = new List<MappingObject>();
            //get all hatch Ids
            TransactionHelper.Wrap(ta =>
            {
                var hatchIds = HostApplicationServices.WorkingDatabase.GetAllObjectIdsOfType<Hatch>();
                foreach (var ids in hatchIds)
                {
                    try
                    {

                        var hatch = ta.GetObject(ids.OId, OpenMode.ForRead) as Hatch;

                        //check if the layer already exists in the list of exportable hatches
                        if (!ListofExportablehatches.Any(d => d.Comparer == hatch.Layer))
                        {
                            //get the fachdata for the layer
                            SettingData y = allFachDatas.Count > 0 ? allFachDatas?.FirstOrDefault(f => f.Comparer == hatch.Layer) : new SettingData();
                            if (y == null)
                            {
                                // A layer with no matching comparer is preselected with the
                                // setting data described as Sonstiges.
                                y = allFachDatas?.FirstOrDefault(f => f.Description == Settings.Default.Sonstiges);
                                //if there is no Sonstiges the first fachdata will be used
                                if(y == null)
                                {
                                    y = allFachDatas?.First();
                                }
                            }

                            //instantiate new mapping object
                            MappingObject exExportedHatches = new MappingObject
                                (allFachDatas.Select(d => d.Name).ToList() //all available fachdata to map to
                                , hatch.Layer // Layer of hatch, will be used to compare with fachdata of the setting database
                                , hatch.PatternName // Pattern of Hatch, not shown in UI, will be used for export as a feature to check  
                                ,"" //value field, will be used to connect communication objects to features, not used in pre mapping
                                , y.Name //the preselected fachdata for the layer
                                , Resources.hatchicon.ToImageSource() // the image for the mapping object, same for ThemaDatas, SettingData, Communication Objects
                                ,"" //hightling field, not used
                                , ""); //id field, not used
                            //add to the list of mapping objects
                            ListofExportablehatches.Add(exExportedHatches);
                        }
                    }
                    catch
                    {
                    }
                }

            }, false, false, false);

            // The mapping list is returned ordered by layer name, which is its comparer.
            ListofExportablehatches = ListofExportablehatches.OrderBy(l => l.Comparer).ToList();
            return ListofExportablehatches;
        }


        /// <summary>
        /// gets the geometryinfo of the hatch needed as a class member
        /// </summary>
        /// <param name="hatch">the current hatch object</param>
        /// <returns>the creates geometry info of the hatch (boundary)</returns>
        private static GeometryInfo GetHatchGeometryInfo(Hatch hatch)
        {
            GeometryInfo geometryInfo = new GeometryInfo();
            //get all hatchloops
            for (int i = 0; (i <= (hatch.NumberOfLoops - 1)); i++)
            {
                var loop = hatch.GetLoopAt(i);
                // The plane normal orients the helper circle, so that parameters 0 to 2*PI follow
                // the hatch plane.
                Plane plane = hatch.GetPlane();
                //if it is a polyline
                if (loop.IsPolyline)
                {
                    Polyline polyline = new Polyline();
                    int count = 0;

                    //all vertices need to converted to a polyline because it is not a normal polyline but a collection of bulge vertices
                    foreach (BulgeVertex me in (System.Collections.CollectionBase)loop.Polyline)
                    {

                        // Vertices are kept in loop order. Start and end widths are 0 because only
                        // the geometry is exported.
                        polyline.AddVertexAt(count, me.Vertex, me.Bulge, 0, 0);
                        count++;
                    }

                    // The helper polyline carries the hatch elevation, so the segments derived
                    // from it lie at the hatch height.
                    polyline.Elevation = hatch.Elevation;

                    var segments = geometryInfo.GetPolylineSegments(polyline);

                    geometryInfo.HatchObject.Add(segments);
                }

                //if it is not a polyline but an outline made up of straight lines and circular arcs
                else
                {
                    //only if there are curves
                    if (loop.Curves.Count > 0)
                    {
                        // Straight lines and arcs of one loop are collected into one segment list,
                        // in the loop's curve order.
                        var segments = new List<OkstraSegments>();
                        foreach (Curve2d c in loop.Curves)
                        {

                            //if it is a straight line
                            if (c is LineSegment2d l)
                            {
                                StraightLine lobj = new StraightLine();
                                lobj.Vertices.Add(new Point3d(l.StartPoint.X, l.StartPoint.Y, hatch.Elevation));
                                lobj.Vertices.Add(new Point3d(l.EndPoint.X, l.EndPoint.Y, hatch.Elevation));

                                segments.Add(lobj);
                            }
                            else if (c is CircularArc2d arc)
                            {
                                //if it is a completely round circle it will be split in two arcs
                                if (arc.StartPoint == arc.EndPoint)
                                {
                                    Circle ent = new Circle(new Point3d(arc.Center.X, arc.Center.Y, hatch.Elevation), plane.Normal, arc.Radius);
                                    // A full circle cannot be given as one three-point arc,
                                    // because its start and end points coincide. It is split into
                                    // two half arcs. The first runs from parameter 0 to PI, with
                                    // its middle point at PI/2. For radius 2 around (0,0), that
                                    // gives (2,0), (-2,0) and (0,2).
                                    CircularObject cobj = new CircularObject(ent.GetPointAtParameter(0), ent.GetPointAtParameter(System.Math.PI), ent.GetPointAtParameter(System.Math.PI / 2));
                                    segments.Add(cobj);

                                    // This is the second half, from PI to 2*PI. Its middle point
                                    // lies at 3*PI/2, which for the same circle is (0,-2).
                                    // Together the two halves cover the circle with no gap.
                                    CircularObject cobj2 = new CircularObject(ent.GetPointAtParameter(System.Math.PI), ent.GetPointAtParameter(2 * System.Math.PI), ent.GetPointAtParameter(4.71238898038469));
                                    segments.Add(cobj2);
                                }
                                else
                                {
                                    //get point on arc in the middle
                                    var middlePoint = arc.EvaluatePoint((arc.EndAngle + arc.StartAngle) / 2);
                                    // Loop curves are 2D, so every point gets the hatch elevation
                                    // as its Z value.
                                    CircularObject cobj = new CircularObject(new Point3d(arc.StartPoint.X, arc.StartPoint.Y, hatch.Elevation),
                                                                            new Point3d(arc.EndPoint.X, arc.EndPoint.Y, hatch.Elevation),
                                                                            new Point3d(middlePoint.X, middlePoint.Y, hatch.Elevation));

                                    segments.Add(cobj);
                                }
                            }
                        }

                        geometryInfo.HatchObject.Add(segments);
                    }
                }
            }

            return geometryInfo;
        }

        public static List<string> GetHatchPatterns()
        {
            var allPatternDatas = HatchPatterns.Instance.AllPatterns.Select(t => t.ToString()).ToList();
            // Pattern names are sorted alphabetically, independent of the order in the pattern
            // list.
            allPatternDatas.Sort();
            return allPatternDatas;
        }

        public static string GetHatchPatternByName(Oklabi.NET.Wrapper.Kommunikationsobjekt CommunicationObject)
        {
            // Without a communication object or its status, the first available pattern is
            // returned as the default.
            if (CommunicationObject is null || string.IsNullOrEmpty(CommunicationObject.Status))
            {
                return HatchPatterns.Instance.AllPatterns.First().ToString();
            }
            // The status holds the pattern name and is compared with the string form of each
            // pattern.
            var selectedHatchPattern = HatchPatterns.Instance.AllPatterns?.FirstOrDefault(t => t.ToString() == CommunicationObject.Status)?.ToString();

            // A status that names no known pattern falls back to the first pattern as well.
            selectedHatchPattern ??= HatchPatterns.Instance.AllPatterns.First().ToString();
            return selectedHatchPattern ;
        }
    }
}
