// Stand-in for the MapGuide geometry classes (OSGeo.MapGuide): polygons, curve polygons with linear and
// arc segments, multi-polygons, coordinates and their iterators, with area, centroid and buffer computed
// from the coordinates. They are read from the drawing's geometry form:
//   { "type": "Polygon", "rings": [ [ [x, y], ... ], ... ] }            (first ring exterior)
//   { "type": "CurvePolygon", "rings": [ [ [x, y], { "arc": [x, y] }, [x, y], ... ] ] }
//       (an { "arc": control point } makes an arc from the point before it through it to the point after)
//   { "type": "MultiPolygon" | "MultiCurvePolygon", "polygons": [ { "rings": ... }, ... ] }
using System.Text.Json.Nodes;
using NetTopologySuite.Geometries;

namespace OSGeo.MapGuide
{
    public static partial class MgGeometryType
    {
        public const int Polygon = 3;
        public const int MultiPolygon = 6;
        public const int CurvePolygon = 11;
        public const int MultiCurvePolygon = 13;
    }

    public partial class MgCoordinate
    {
        internal MgCoordinate(double x, double y) { X = x; Y = y; }
        public double X { get; }
        public double Y { get; }
        /// <summary>Two-dimensional data has no Z.</summary>
        public double Z => double.NaN;
    }

    public partial class MgCoordinateIterator
    {
        private readonly IList<MgCoordinate> coordinates;
        private int index = -1;
        internal MgCoordinateIterator(IList<MgCoordinate> coordinates) { this.coordinates = coordinates; }
        public bool MoveNext() => ++index < coordinates.Count;
        public MgCoordinate GetCurrent() => coordinates[index];
    }

    public partial class MgPoint
    {
        private readonly MgCoordinate coordinate;
        internal MgPoint(MgCoordinate coordinate) { this.coordinate = coordinate; }
        public MgCoordinate GetCoordinate() => coordinate;
    }

    public partial class MgMeasure { }

    public abstract partial class MgGeometry
    {
        public abstract int GeometryType { get; }
        public int GetGeometryType() => GeometryType;

        /// <summary>The rings as closed point lists (arcs densified), exterior first, for area, centroid and buffer.</summary>
        internal abstract IEnumerable<IList<MgCoordinate>> Rings();
        internal IEnumerable<MgCoordinate> Points() => Rings().SelectMany(r => r);

        public virtual double Area => Polygons().Sum(p => Math.Abs(Signed(p[0])) - p.Skip(1).Sum(r => Math.Abs(Signed(r))));

        /// <summary>The area-weighted centre of the polygons, holes taken out.</summary>
        public virtual MgPoint Centroid
        {
            get
            {
                double a = 0, x = 0, y = 0;
                foreach (var p in Polygons())
                    foreach (var (ring, i) in p.Select((r, i) => (r, i)))
                    {
                        double s = Signed(ring), sign = (i == 0 ? 1 : -1) * Math.Sign(s);
                        var (cx, cy) = RingCentroid(ring);
                        a += sign * s; x += sign * s * cx; y += sign * s * cy;
                    }
                return new MgPoint(new MgCoordinate(x / a, y / a));
            }
        }

        /// <summary>The geometry grown by the distance (a measure is not needed for planar data).</summary>
        public MgGeometry Buffer(double distance, MgMeasure measure)
        {
            var factory = new GeometryFactory();
            LinearRing Ring(IList<MgCoordinate> r)
            {
                var points = r.Select(c => new Coordinate(c.X, c.Y)).ToList();
                if (!points[0].Equals2D(points[^1])) points.Add(points[0].Copy());
                return factory.CreateLinearRing(points.ToArray());
            }
            var polygons = Polygons().Select(p => factory.CreatePolygon(Ring(p[0]), p.Skip(1).Select(Ring).ToArray())).ToArray();
            var grown = factory.CreateMultiPolygon(polygons).Buffer(distance);
            MgPolygon From(Polygon p) => new MgPolygon(new[] { p.ExteriorRing }.Concat(p.InteriorRings).Select(r => (IList<MgCoordinate>)r.Coordinates.Select(c => new MgCoordinate(c.X, c.Y)).ToList()).ToList());
            return grown is Polygon single ? From(single) : new MgMultiPolygon(((MultiPolygon)grown).Geometries.Cast<Polygon>().Select(From).ToList());
        }

        internal virtual IEnumerable<IList<IList<MgCoordinate>>> Polygons() => new[] { Rings().ToList() };

        private static double Signed(IList<MgCoordinate> r)
        {
            double s = 0;
            for (int i = 0; i < r.Count; i++)
            {
                var a = r[i]; var b = r[(i + 1) % r.Count];
                s += a.X * b.Y - b.X * a.Y;
            }
            return s / 2;
        }

        private static (double X, double Y) RingCentroid(IList<MgCoordinate> r)
        {
            double s = 0, x = 0, y = 0;
            for (int i = 0; i < r.Count; i++)
            {
                var a = r[i]; var b = r[(i + 1) % r.Count];
                double f = a.X * b.Y - b.X * a.Y;
                s += f; x += (a.X + b.X) * f; y += (a.Y + b.Y) * f;
            }
            return (x / (3 * s), y / (3 * s));
        }

        internal static MgCoordinate Coordinate(JsonNode n) => new MgCoordinate((double)n[0], (double)n[1]);

        /// <summary>Reads a geometry from its drawing form.</summary>
        internal static MgGeometry Parse(JsonNode data)
        {
            var type = (string)data?["type"] ?? throw new ArgumentException("The feature has no geometry.");
            return type switch
            {
                "Polygon" => MgPolygon.ParsePolygon(data),
                "CurvePolygon" => MgCurvePolygon.ParseCurvePolygon(data),
                "MultiPolygon" => new MgMultiPolygon(((JsonArray)data["polygons"]).Select(MgPolygon.ParsePolygon).ToList()),
                "MultiCurvePolygon" => new MgMultiCurvePolygon(((JsonArray)data["polygons"]).Select(MgCurvePolygon.ParseCurvePolygon).ToList()),
                _ => throw new ArgumentException("Unknown geometry type " + type),
            };
        }
    }

    public partial class MgLinearRing
    {
        private readonly IList<MgCoordinate> coordinates;
        internal MgLinearRing(IList<MgCoordinate> coordinates) { this.coordinates = coordinates; }
        public MgCoordinateIterator GetCoordinates() => new MgCoordinateIterator(coordinates);
    }

    public partial class MgPolygon : MgGeometry
    {
        private readonly IList<IList<MgCoordinate>> rings;
        internal MgPolygon(IList<IList<MgCoordinate>> rings) { this.rings = rings; }
        public override int GeometryType => MgGeometryType.Polygon;
        public MgLinearRing GetExteriorRing() => new MgLinearRing(rings[0]);
        internal override IEnumerable<IList<MgCoordinate>> Rings() => rings;

        internal static MgPolygon ParsePolygon(JsonNode data) =>
            new MgPolygon(((JsonArray)data["rings"]).Select(r => (IList<MgCoordinate>)((JsonArray)r).Select(Coordinate).ToList()).ToList());
    }

    public abstract partial class MgCurveSegment
    {
        public MgCoordinate StartCoordinate { get; internal set; }
        public MgCoordinate EndCoordinate { get; internal set; }
        public MgCoordinate GetStartCoordinate() => StartCoordinate;
        public MgCoordinate GetEndCoordinate() => EndCoordinate;
        internal abstract IEnumerable<MgCoordinate> Densified();
        /// <summary>The segment's share of the ring's signed area: the shoelace terms of its points, and for an arc the circular segment beside its chord.</summary>
        internal virtual double SignedArea()
        {
            var points = Densified().Append(EndCoordinate).ToList();
            return Enumerable.Range(0, points.Count - 1).Sum(i => points[i].X * points[i + 1].Y - points[i + 1].X * points[i].Y) / 2;
        }
    }

    public partial class MgLinearSegment : MgCurveSegment
    {
        private readonly IList<MgCoordinate> coordinates;
        internal MgLinearSegment(IList<MgCoordinate> coordinates) { this.coordinates = coordinates; StartCoordinate = coordinates[0]; EndCoordinate = coordinates[^1]; }
        public MgCoordinateIterator GetCoordinates() => new MgCoordinateIterator(coordinates);
        internal override IEnumerable<MgCoordinate> Densified() => coordinates.Take(coordinates.Count - 1);
    }

    /// <summary>A circular arc through three points.</summary>
    public partial class MgArcSegment : MgCurveSegment
    {
        internal MgArcSegment(MgCoordinate start, MgCoordinate control, MgCoordinate end) { StartCoordinate = start; ControlCoordinate = control; EndCoordinate = end; }
        public MgCoordinate ControlCoordinate { get; }
        private double radius, sweep;

        internal override double SignedArea()
        {
            Densified();
            return (StartCoordinate.X * EndCoordinate.Y - EndCoordinate.X * StartCoordinate.Y) / 2
                + Math.Sign(sweep) * radius * radius / 2 * (Math.Abs(sweep) - Math.Sin(Math.Abs(sweep)));
        }

        /// <summary>The arc's points every degree or less, from the start, without the end.</summary>
        internal override IEnumerable<MgCoordinate> Densified()
        {
            double ax = StartCoordinate.X, ay = StartCoordinate.Y, bx = ControlCoordinate.X, by = ControlCoordinate.Y, cx = EndCoordinate.X, cy = EndCoordinate.Y;
            double d = 2 * (ax * (by - cy) + bx * (cy - ay) + cx * (ay - by));
            if (Math.Abs(d) < 1e-12) return new[] { StartCoordinate };
            double ux = ((ax * ax + ay * ay) * (by - cy) + (bx * bx + by * by) * (cy - ay) + (cx * cx + cy * cy) * (ay - by)) / d;
            double uy = ((ax * ax + ay * ay) * (cx - bx) + (bx * bx + by * by) * (ax - cx) + (cx * cx + cy * cy) * (bx - ax)) / d;
            double r = Math.Sqrt((ax - ux) * (ax - ux) + (ay - uy) * (ay - uy));
            double a0 = Math.Atan2(ay - uy, ax - ux), a1 = Math.Atan2(by - uy, bx - ux), a2 = Math.Atan2(cy - uy, cx - ux);
            double Ccw(double from, double to) { double s = to - from; while (s < 0) s += 2 * Math.PI; return s; }
            // Counter-clockwise when the control point lies on the counter-clockwise way from start to end.
            radius = r;
            sweep = Ccw(a0, a1) <= Ccw(a0, a2) ? Ccw(a0, a2) : Ccw(a0, a2) - 2 * Math.PI;
            int n = Math.Max(2, (int)Math.Ceiling(Math.Abs(sweep) / (Math.PI / 180)));
            return Enumerable.Range(0, n).Select(i => new MgCoordinate(ux + r * Math.Cos(a0 + sweep * i / n), uy + r * Math.Sin(a0 + sweep * i / n)));
        }
    }

    public partial class MgCurveRing
    {
        private readonly IList<MgCurveSegment> segments;
        internal MgCurveRing(IList<MgCurveSegment> segments) { this.segments = segments; }
        public int Count => segments.Count;
        public MgCurveSegment GetSegment(int index) => segments[index];
        internal IList<MgCoordinate> Densified() => segments.SelectMany(s => s.Densified()).ToList();
        internal double SignedArea() => segments.Sum(s => s.SignedArea());
    }

    public partial class MgCurvePolygon : MgGeometry
    {
        private readonly IList<MgCurveRing> rings;
        internal MgCurvePolygon(IList<MgCurveRing> rings) { this.rings = rings; }
        public override int GeometryType => MgGeometryType.CurvePolygon;
        public MgCurveRing ExteriorRing => rings[0];
        /// <summary>Exact, the arcs included.</summary>
        public override double Area => Math.Abs(rings[0].SignedArea()) - rings.Skip(1).Sum(r => Math.Abs(r.SignedArea()));
        internal override IEnumerable<IList<MgCoordinate>> Rings() => rings.Select(r => r.Densified());

        /// <summary>Linear runs of points become linear segments; an arc item joins its neighbours by an arc.</summary>
        internal static MgCurvePolygon ParseCurvePolygon(JsonNode data)
        {
            var rings = new List<MgCurveRing>();
            foreach (JsonArray ring in (JsonArray)data["rings"])
            {
                var segments = new List<MgCurveSegment>();
                var run = new List<MgCoordinate>();
                for (int i = 0; i < ring.Count; i++)
                {
                    if (ring[i] is JsonObject arc)
                    {
                        if (run.Count > 1) segments.Add(new MgLinearSegment(run));
                        var start = run[^1];
                        var end = Coordinate(ring[++i]);
                        segments.Add(new MgArcSegment(start, Coordinate(arc["arc"]), end));
                        run = new List<MgCoordinate> { end };
                    }
                    else
                        run.Add(Coordinate(ring[i]));
                }
                if (run.Count > 1) segments.Add(new MgLinearSegment(run));
                rings.Add(new MgCurveRing(segments));
            }
            return new MgCurvePolygon(rings);
        }
    }

    public partial class MgMultiPolygon : MgGeometry
    {
        private readonly IList<MgPolygon> polygons;
        internal MgMultiPolygon(IList<MgPolygon> polygons) { this.polygons = polygons; }
        public override int GeometryType => MgGeometryType.MultiPolygon;
        public int GetCount() => polygons.Count;
        public MgPolygon GetPolygon(int index) => polygons[index];
        internal override IEnumerable<IList<MgCoordinate>> Rings() => polygons.SelectMany(p => p.Rings());
        internal override IEnumerable<IList<IList<MgCoordinate>>> Polygons() => polygons.SelectMany(p => p.Polygons());
    }

    public partial class MgMultiCurvePolygon : MgGeometry
    {
        private readonly IList<MgCurvePolygon> polygons;
        internal MgMultiCurvePolygon(IList<MgCurvePolygon> polygons) { this.polygons = polygons; }
        public override int GeometryType => MgGeometryType.MultiCurvePolygon;
        public int GetCount() => polygons.Count;
        public MgCurvePolygon GetCurvePolygon(int index) => polygons[index];
        internal override IEnumerable<IList<MgCoordinate>> Rings() => polygons.SelectMany(p => p.Rings());
        internal override IEnumerable<IList<IList<MgCoordinate>>> Polygons() => polygons.SelectMany(p => p.Polygons());
    }

    /// <summary>Holds a feature's geometry as the feature reader hands it out.</summary>
    public partial class MgByteReader
    {
        internal MgByteReader(JsonNode geometry) { Geometry = geometry; }
        internal JsonNode Geometry { get; }
    }

    public partial class MgAgfReaderWriter
    {
        /// <summary>
        /// Only polygons, curve polygons and their multi forms are read in this stub, and from the
        /// drawing's JSON form instead of AGF bytes; any other geometry type throws
        /// ArgumentException, whereas the MapGuide reader also returns points, line strings and
        /// curve strings.
        /// </summary>
        public MgGeometry Read(MgByteReader reader) => MgGeometry.Parse(reader.Geometry);
    }
}
