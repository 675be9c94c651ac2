// Stand-in for the TIN surface members that the OKSTRA exchange uses (Autodesk.Civil.DatabaseServices):
// creation with a style, vertices added directly, the breakline definitions (each stored breakline
// segment as a breakline of two vertices, in one definition), the build options and faces as definition.
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.Civil.DatabaseServices
{
    public partial class TinSurfaceVertex { public bool IsValid => true; }
    public partial class TinSurfaceTriangle { public bool IsValid => true; }

    public partial class SurfaceBuildOptions
    {
        /// <summary>
        /// These options are only stored and never affect the triangulation in this stub; in Civil
        /// 3D, elevation limits and the maximum-angle setting change which triangles the built
        /// surface keeps.
        /// </summary>
        public bool ExecludeMinimumElevation { get; set; }
        public bool ExecludeMaximumElevation { get; set; }
        public double MinimumElevation { get; set; }
        public double MaximumElevation { get; set; }
        public bool UseMaximumAngle { get; set; }
        public double MaximumAngleBetweenAdjacentTinLines { get; set; }
    }

    public partial class SurfaceBreakline
    {
        internal SurfaceBreakline(Point3dCollection vertices) { Vertices = vertices; }
        public Point3dCollection Vertices { get; }
    }

    public partial class SurfaceOperationAddBreaklines
    {
        internal List<SurfaceBreakline> Breaklines { get; } = new List<SurfaceBreakline>();
        public string Description { get; set; } = string.Empty;
        public int Count => Breaklines.Count;
        public SurfaceBreakline this[int index] => Breaklines[index];
    }

    public partial class SurfaceDefinitionBreaklines
    {
        private readonly TinSurface surface;
        private readonly List<SurfaceOperationAddBreaklines> definitions;
        internal SurfaceDefinitionBreaklines(TinSurface surface, List<SurfaceOperationAddBreaklines> definitions) { this.surface = surface; this.definitions = definitions; }
        public int Count => definitions.Count;
        public SurfaceOperationAddBreaklines this[int index] => definitions[index];

        /// <summary>One definition with the polyline as its breakline; its segments become edges of the surface.</summary>
        public SurfaceOperationAddBreaklines AddStandardBreaklines(Point3dCollection points, double midOrdinateDistance, double maximumDistance, double weedingDistance, double weedingAngle)
        {
            // The four distance and angle arguments are ignored, and each pair of consecutive
            // points becomes one straight breakline; Civil 3D uses them to supplement and weed the
            // breakline vertices.
            for (int i = 0; i + 1 < points.Count; i++)
                surface.AddBreakline(points[i], points[i + 1]);
            return definitions[^1];
        }
    }

    public partial class TinSurface
    {
        public SurfaceBuildOptions BuildOptions { get; } = new SurfaceBuildOptions();

        public static ObjectId Create(string surfaceName, ObjectId styleId)
        {
            var db = HostApplicationServices.WorkingDatabase;
            var id = Create(db, surfaceName);
            ((TinSurface)id.Target).StyleId = styleId;
            return id;
        }

        /// <summary>
        /// The includeHiddenTriangles flag is ignored, and every triangle is returned; Civil 3D
        /// leaves out hidden triangles when the flag is false.
        /// </summary>
        public TinSurfaceTriangleCollection GetTriangles(bool includeHiddenTriangles) => Triangles;

        public void AddVertices(Point3dCollection points)
        {
            this.points.AddRange(points);
            Changed();
        }

        /// <summary>The stored breaklines, one definition holding each segment.</summary>
        public SurfaceDefinitionBreaklines BreaklinesDefinition
        {
            get
            {
                var definition = new SurfaceOperationAddBreaklines();
                definition.Breaklines.AddRange(breaklines.Select(b => new SurfaceBreakline(new Point3dCollection { b.A, b.B })));
                return new SurfaceDefinitionBreaklines(this, new List<SurfaceOperationAddBreaklines> { definition });
            }
        }
    }

    public partial class SurfaceDefinitionDrawingObjects
    {
        /// <summary>Adds the corners of each face as points, its edges as breaklines where maintainEdges.</summary>
        public void AddFrom3DFaces(ObjectIdCollection faceIds, bool maintainEdges, string description)
        {
            foreach (ObjectId id in faceIds)
            {
                // The description is ignored here, whereas Civil 3D records it on the added
                // definition operation.
                var face = (Face)id.Target;
                var corners = Enumerable.Range(0, 3).Select(i => face.GetVertexAt((short)i)).ToList();
                if (maintainEdges)
                    for (int i = 0; i < 3; i++) surface.AddBreakline(corners[i], corners[(i + 1) % 3]);
                else
                    surface.AddVertices(new Point3dCollection(corners));
            }
        }
    }
}
