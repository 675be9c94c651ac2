using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;
using OKSTRA.Model.CivilHelper;
using Ext = AutoCAD.Extensions.DatabaseServices;

namespace OKSTRA.Model.Export
{
    /// <summary>A Cogo point as read by PointsHelper.</summary>
    public class ExportablePoint : Exportable<CogoPoint>
    {
        public ExportablePoint(Ext.ObjectId<CogoPoint> id) : base(id) { }
        public string CodeName { get; set; }
        public string Description { get; set; }
        public Point3d Location { get; set; }
        public string PointNumber { get; set; }
        public string LayerName { get; set; }
        public double MarkerRotation { get; set; }
        public string PointStyleName { get; set; }
        public string PointLabelStyleName { get; set; }
    }

    /// <summary>A line, arc, circle, polyline or feature line as segments (LinesHelper).</summary>
    public class ExportableLine : Exportable<Curve>
    {
        public ExportableLine(Ext.ObjectId<Curve> id) : base(id) { }
        public string LayerName { get; set; }
        public LineType Type { get; set; }
        public GeometryInfo geometryInfo { get; set; }
    }

    /// <summary>A hatch with its loops as segment lists (HatchesHelper).</summary>
    public class ExportableHatch : Exportable<Hatch>
    {
        public ExportableHatch(Ext.ObjectId<Hatch> id) : base(id) { }
        public string LayerName { get; set; }
        public string PatternName { get; set; }
        public GeometryInfo geometryInfo { get; set; }
    }

    /// <summary>A TIN surface: its triangles, points and breaklines (DGMHelper).</summary>
    public class ExportableDGM : Exportable<TinSurface>
    {
        public ExportableDGM(Ext.ObjectId<TinSurface> id) : base(id) { }
        public string Name { get; set; }
        public string Description { get; set; }
        public GeometryInfo geometryInfo { get; set; }
        public List<Point3d> AllPoints { get; set; }
        public GeometryInfo BreakLines { get; set; }
    }

    /// <summary>An alignment: its elements, profiles and design speeds (AlignmentHelper).</summary>
    public class ExportableAlignment : Exportable<Alignment>
    {
        public ExportableAlignment(Ext.ObjectId<Alignment> id) : base(id) { }
        public string Name { get; set; }
        public string Description { get; set; }
        public AlignmentType C3DType { get; set; }
        public GeometryInfo Geometry { get; set; }
        public List<ExportableProfile> Profiles { get; set; }
        /// <summary>Station and speed.</summary>
        public Dictionary<double, double> DesignSpeed { get; set; }
    }

    /// <summary>A finished-ground or existing-ground profile (ProfileHelper).</summary>
    public class ExportableProfile : Exportable<Profile>
    {
        public ExportableProfile(Ext.ObjectId<Profile> id) : base(id) { }
        public string Name { get; set; }
        public string Description { get; set; }
        public ProfileType ProfileType { get; set; }
        public GeometryInfo Geometry { get; set; }
    }

    /// <summary>A corridor: its link codes and per baseline the cross-sections (CorridorHelper).</summary>
    public class ExportableCorridor : Exportable<Corridor>
    {
        public ExportableCorridor(Ext.ObjectId<Corridor> id) : base(id) { }
        public string Name { get; set; }
        public string Description { get; set; }
        public List<string> CodeNames { get; set; }
        public List<BaseLineHelper> Baselines { get; set; } = new List<BaseLineHelper>();
    }

    public class BaseLineHelper
    {
        public string BaseLineName { get; set; }
        public ObjectId AlignmentID { get; set; }
        public string AlignmentName { get; set; }
        public List<StationInfo> CrossSectionInfoAtStation { get; set; } = new List<StationInfo>();
    }

    /// <summary>The links of one station, one per code.</summary>
    public class StationInfo
    {
        public double Station { get; set; }
        public List<LinkInfo> LinkData { get; set; } = new List<LinkInfo>();
    }

    /// <summary>The points of one link code at a station, left to right.</summary>
    public class LinkInfo
    {
        public string Name { get; set; }
        public List<CrossSectionInfo> Info { get; set; } = new List<CrossSectionInfo>();
    }

    public class CrossSectionInfo
    {
        public double OffsetDisctance { get; set; }
        public double Height { get; set; }
    }

    /// <summary>The superelevation of an alignment, one entry per lane (SuperelevationHelper).</summary>
    public class ExportableSuperelevation : Exportable<Alignment>
    {
        public ExportableSuperelevation(Ext.ObjectId<Alignment> id) : base(id) { }
        public string AlignmentName { get; set; }
        public double StartStation { get; set; }
        public double EndStation { get; set; }
        /// <summary>Every alignment of the drawing by name: the axes a lane may refer to.</summary>
        public Dictionary<string, ObjectId> AllAlignments { get; set; }
        public List<OffsetAlignmentData> OffsetAlignmentData { get; set; } = new List<OffsetAlignmentData>();
    }

    public class OffsetAlignmentData
    {
        public string SpurName { get; set; }
        public int OkstraSpurNumber { get; set; }
        public SpurMapping SpurC3D { get; set; }
        public List<SEData> SuperElevationData { get; set; } = new List<SEData>();
    }

    /// <summary>A cross slope in percent at a station.</summary>
    public class SEData
    {
        public double Station { get; set; }
        public double Slope { get; set; }
    }

    /// <summary>An embankment hatch with its upper and lower edges (EmbankmentHelper).</summary>
    public class ExportableEmbankment : Exportable<BlockReference>
    {
        public ExportableEmbankment(Ext.ObjectId<BlockReference> id) : base(id) { }
        public string Name { get; set; }
        public List<GeometryInfo> UpperCurves { get; set; }
        public List<GeometryInfo> LowerCurves { get; set; }
    }
}
