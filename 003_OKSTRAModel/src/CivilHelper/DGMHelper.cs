/*
 * Turns the TIN surfaces of the working database into ExportableDGM records that carry their valid
 * vertex locations, valid triangles and breakline vertex arrays, and also lists the drawing's
 * surface style names. GetDGMS opens each surface inside one TransactionHelper.Wrap transaction
 * and calls GetGeometry and GetBreakLines on it, so both helpers run while that transaction is
 * open. Surfaces that fail anywhere are skipped silently, and both public methods return their
 * results sorted by name.
 */
using AutoCAD.Extensions.DatabaseServices;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.DatabaseServices.Styles;

using OKSTRA.Model.Export;

using System;
using System.Collections.Generic;
using System.Linq;

using Exception = System.Exception;

namespace OKSTRA.Model.CivilHelper
{
    public class DGMHelper
    {
        /// <summary>
        /// Gets all DGMS as exportable DGMS with info about breaklines and other stuff.
        /// </summary>
        public static List<ExportableDGM> GetDGMS(CivilDocument civilDoc)
        {
            var ListofDGMS = new List<ExportableDGM>();

            TransactionHelper.Wrap(ta =>
            
            {
                var SurfacesIDs = DatabaseExtensions.GetAllObjectIdsOfType<TinSurface>(HostApplicationServices.WorkingDatabase);

                foreach (var id in SurfacesIDs)
                {
                    try
                    {
                        var Surface = (TinSurface)ta.GetObject(id, OpenMode.ForRead);
                        // A surface with no vertices is skipped, and any exception while reading a
                        // surface, its triangles or its breaklines drops just that surface.
                        if (Surface.Vertices.Count == 0) continue;

                        var d = new ExportableDGM(id);

                        d.Name = Surface.Name;
                        d.Description = Surface.Description;
                        d.geometryInfo = GetGeometry(Surface);
                        // Only vertices reporting IsValid contribute locations, so the point list
                        // can be shorter than Vertices.Count.
                        d.AllPoints = Surface.Vertices.Where(v=>v.IsValid).Select(v => v.Location).ToList();
                        d.BreakLines = GetBreakLines(Surface);
                
                        ListofDGMS.Add(d);
                    }
                    catch { }
                }

            });


            // Sorting by Name happens after the transaction has closed and works only on the
            // collected records.
            return ListofDGMS.OrderBy(d=>d.Name).ToList();
        }

        private static GeometryInfo GetGeometry(TinSurface Surface)
        {
            TinSurfaceTriangleCollection a = Surface.GetTriangles(false);
            var GeoInfo = new GeometryInfo();
            if (a.Count > 0)
            {
                foreach (TinSurfaceTriangle triangle in a)
                {
                    // A triangle is kept only when it and all three of its vertices are valid;
                    // otherwise it is left out rather than stored with missing corners.
                    if (triangle.IsValid && triangle.Vertex1.IsValid && triangle.Vertex2.IsValid && triangle.Vertex3.IsValid)
                    {
                        GeoInfo.Triangles.Add(new Triangle(triangle.Vertex1.Location, triangle.Vertex2.Location, triangle.Vertex3.Location));
                    }
                }
            }

            return GeoInfo;
        }

        /// <summary>
        /// Gets all Breaklines within the surface and exports them to a geometry info.
        /// </summary>
        private static GeometryInfo GetBreakLines(TinSurface Surface)
        {
            var Singlebreaklines = new GeometryInfo();

            //Get all BreakLines
            var Breaklines = Surface.BreaklinesDefinition;

            //all breakline definitions
            for (int i = 0; i < Breaklines.Count; i++)
            {
                //The defintion (breakline of a single type)
                var BreaklineDefinition = Breaklines[i];

                //all single Breaklines
                for (int j = 0; j < BreaklineDefinition.Count; j++)
                {
                    //The single breakline
                    var SingleBreakline = BreaklineDefinition[j];

                    var adding = true;
                    // The surface's own build options decide the filter. With minimum exclusion on
                    // and MinimumElevation 100, a breakline whose vertex at index 1 has Z 95 is
                    // not exported. With both exclusions on, either check alone rejects it, and
                    // only that one vertex is compared.
                    if (Surface.BuildOptions.ExecludeMinimumElevation)
                    {
                        if (SingleBreakline.Vertices[1].Z < Surface.BuildOptions.MinimumElevation)
                        {
                            adding = false;
                        }
                    }

                    if (Surface.BuildOptions.ExecludeMaximumElevation)
                    {
                        if (SingleBreakline.Vertices[1].Z > Surface.BuildOptions.MaximumElevation)
                        {
                            adding = false;
                        }
                    }

                    //The points of the breakline are ok. Add to list 
                    if (adding) Singlebreaklines.vertices.Add(SingleBreakline.Vertices);

                }
            }

            // The result holds one vertex array per accepted breakline, taken across all breakline
            // definitions in definition order, so the breaklines stay separate.
            return Singlebreaklines;
        }

        public static Dictionary<ObjectId, string> GetDGMStyles(CivilDocument doc)
        {
            var Names = new Dictionary<ObjectId, string>();
            TransactionHelper.Wrap(_ =>
                                   {

                                       try
                                       {
                                           foreach (ObjectId id in doc.Styles.SurfaceStyles)
                                           {
                                               var surfaceStyle = (SurfaceStyle)_.GetObject(id, OpenMode.ForRead);
                                               // Style ids are unique, so Add meets no duplicate
                                               // keys. If opening a style throws, the loop stops
                                               // and the names gathered so far are still returned.
                                               Names.Add(id, surfaceStyle.Name);
                                           }
                                       }
                                       catch
                                       {
                                           //Not so importend. There are styles with the different entities like mainlines and buildings etc. are not assigned correctly.
                                       }
                                   }
            );
            // The map is rebuilt from its entries ordered by style name.
            return Names.OrderBy(x => x.Value).ToDictionary(x => x.Key, x => x.Value);
        }
    }
}
