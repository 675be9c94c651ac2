// Stand-in for AutoCAD's typed values and result buffers (XData, Xrecords, selection filters).
using System.Collections;
using System.Text.Json.Nodes;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum DxfCode
    {
        Invalid = -9999, Start = 0, Text = 1, XRefPath = 1, ShapeName = 2, BlockName = 2, AttributeTag = 2, SymbolTableName = 2,
        MlineStyleName = 2, SymbolTableRecordName = 2, Handle = 5, LinetypeName = 6, LayerName = 8, XCoordinate = 10,
        YCoordinate = 20, ZCoordinate = 30, Real = 40, TxtSize = 40, Int16 = 70, Int32 = 90, Color = 62,
        ExtendedDataAsciiString = 1000, ExtendedDataRegAppName = 1001, ExtendedDataControlString = 1002,
        ExtendedDataLayerName = 1003, ExtendedDataBinaryChunk = 1004, ExtendedDataHandle = 1005,
        ExtendedDataXCoordinate = 1010, ExtendedDataReal = 1040, ExtendedDataDist = 1041, ExtendedDataScale = 1042,
        ExtendedDataInteger16 = 1070, ExtendedDataInteger32 = 1071, Operator = -4, Text2 = 3, SoftPointerId = 330, HardPointerId = 340
    }

    public struct TypedValue
    {
        public short TypeCode { get; }
        public object Value { get; }
        public TypedValue(int typeCode) : this(typeCode, null) { }
        public TypedValue(int typeCode, object value) { TypeCode = (short)typeCode; Value = value; }
        public override string ToString() => $"({TypeCode},{Value})";
    }

    public class ResultBuffer : DisposableWrapperList
    {
        public ResultBuffer() { }
        public ResultBuffer(params TypedValue[] values) { foreach (var v in values) Add(v); }
        public TypedValue[] AsArray() => Values.ToArray();

        internal JsonArray ToJson()
        {
            var a = new JsonArray();
            foreach (var v in Values)
            {
                JsonNode value = v.Value switch
                {
                    null => null,
                    string s => s,
                    double d => d,
                    short s16 => s16,
                    int i => i,
                    long l => l,
                    bool b => b,
                    Point3d p => new JsonArray(p.X, p.Y, p.Z),
                    ObjectId id => id.Handle.ToString(),
                    byte[] bytes => Convert.ToBase64String(bytes),
                    _ => v.Value.ToString()
                };
                a.Add(new JsonArray(v.TypeCode, value));
            }
            return a;
        }

        internal static ResultBuffer FromJson(JsonArray a)
        {
            if (a == null) return null;
            var rb = new ResultBuffer();
            foreach (JsonArray item in a)
            {
                int code = (int)item[0];
                var node = item[1];
                // Values under pointer codes such as 330 and 340 fall to the last case and come
                // back as handle text, whereas AutoCAD's typed values under those codes hold an
                // ObjectId.
                object value = node switch
                {
                    null => null,
                    JsonArray p => new Point3d((double)p[0], (double)p[1], (double)p[2]),
                    _ when code == 1004 => Convert.FromBase64String((string)node),
                    _ when (code >= 70 && code < 80) || code == 1070 => (short)(int)node,
                    _ when (code >= 90 && code < 100) || code == 1071 => (int)node,
                    _ when (code >= 40 && code < 60) || (code >= 1040 && code <= 1042) => (double)node,
                    _ => (string)node
                };
                rb.Add(new TypedValue(code, value));
            }
            return rb;
        }
    }

    /// <summary>The list behind a result buffer.</summary>
    public class DisposableWrapperList : Runtime.DisposableWrapper, IEnumerable<TypedValue>
    {
        internal List<TypedValue> Values { get; } = new List<TypedValue>();
        public void Add(TypedValue value) => Values.Add(value);
        public IEnumerator<TypedValue> GetEnumerator() => Values.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
