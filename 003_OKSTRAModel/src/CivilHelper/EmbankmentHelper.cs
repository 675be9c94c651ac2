using AutoCAD.Extensions.DatabaseServices;

using Autodesk.AutoCAD.DatabaseServices;

using OKSTRA.Model.Export;

using System.Collections.Generic;
using System.Linq;

// ReSharper disable InconsistentNaming

namespace OKSTRA.Model.CivilHelper
{
    /// <summary>
    /// Since we want to include breakages without a surface entity, we have to detect the embankments. Therefore, we need to
    /// define what an embankment is (2 curve objects and a block reference with certain names...)
    /// </summary>
    public partial class EmbankmentHelper
    {
        /// <summary>
        /// Key of the extension dictionary that holds the upper and lower curve references of an
        /// embankment.
        /// </summary>
        public const string ExtensionName = "EmbankmentHatches";

        /// <summary>
        /// Gets all embankments as an exportable embankments.
        /// </summary>
        public static List<ExportableEmbankment> GetEmbankments()
        {
            var Embankments = new List<ExportableEmbankment>();
            TransactionHelper.Wrap(ta =>
            {
                var TagIds = DatabaseExtensions.GetAllObjectIdsOfType<BlockReference>(HostApplicationServices.WorkingDatabase);
                foreach (ObjectId id in TagIds)
                {
                    // Only block references that pass IsEmbankment are read; all others are
                    // ignored.
                    if (IsEmbankment(id, ta))
                    {
                        var br = (BlockReference)ta.GetObject(id, OpenMode.ForRead);
                        var c = new ExportableEmbankment((ObjectId<BlockReference>)id);
                        c.Name = br.Name;


                        var XDict = ExtensionDictionary.Get(id, ExtensionName, OpenMode.ForRead);
                        
                        // Stored ids are cast to curve ids without checking the type;
                        // GetGeometryInfos drops any id that fails later on.
                        var highlines = XDict.GetMany<ObjectId>("UpperLine").Select(lineId => (ObjectId<Curve>)lineId);
                        var lowlines = XDict.GetMany<ObjectId>("LowerLine").Select(lineId => (ObjectId<Curve>)lineId);

                        c.UpperCurves = GetGeometryInfos(highlines.ToList(), ta);
                        c.LowerCurves = GetGeometryInfos(lowlines.ToList(), ta);

                        // An embankment is exported only when it has at least one usable upper and
                        // one usable lower curve.
                        if(c.UpperCurves.Count>0 && c.LowerCurves.Count > 0)
                        {
                            Embankments.Add(c);
                        }
                    }
                }
            });
            return Embankments;
        }

        /// <summary>
        /// Invalid ids, curves that throw, and curves without segments are skipped, so the list can
        /// be shorter than the input or empty.
        /// </summary>
        private static List<GeometryInfo> GetGeometryInfos(List<ObjectId<Curve>> CurveIds, Transaction ta)
        {
            var geos = new List<GeometryInfo>();
                foreach (ObjectId id in CurveIds)
                {
                    try
                    {
                        if (!id.IsValid) continue;
                        var line = LinesInfo.GetLineInfo(id.GetObject(OpenMode.ForRead));

                        var seg = line.GetSegments(ta);
                        if (seg != null) geos.Add(seg);
                    }
                    catch
                    {
                        //Something went wrong while creating geometries. nothing to do here for now. 
                    }
                }


            return geos;
        }
    }
}
