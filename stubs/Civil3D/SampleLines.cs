// Stand-in for Civil 3D sample line groups and sample lines: a group belongs to an alignment, a sample
// line to a group and lies at a station.
using System.Text.Json.Nodes;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.Civil.DatabaseServices
{
    public class SampleLineGroup : Entity
    {
        public string Name { get; set; }
        public ObjectId AlignmentId { get; internal set; }

        public ObjectIdCollection GetSampleLineIds() =>
            new ObjectIdCollection(Database.AllObjects.OfType<SampleLine>().Where(l => !l.IsErased && l.GroupId == ObjectId).OrderBy(l => l.Handle.Value).Select(l => l.ObjectId));

        protected internal override void ReadData(JsonObject data)
        {
            base.ReadData(data);
            Name = (string)data["name"];
            AlignmentId = new ObjectId(Database, Convert.ToInt64((string)data["alignment"], 16));
        }

        protected internal override void WriteData(JsonObject data)
        {
            base.WriteData(data);
            data["name"] = Name;
            data["alignment"] = AlignmentId.Handle.ToString();
        }
    }

    public class SampleLine : Entity
    {
        public string Name { get; set; }
        public double Station { get; set; }
        public ObjectId GroupId { get; internal set; }

        protected internal override void ReadData(JsonObject data)
        {
            base.ReadData(data);
            Name = (string)data["name"];
            Station = (double)data["station"];
            GroupId = new ObjectId(Database, Convert.ToInt64((string)data["group"], 16));
        }

        protected internal override void WriteData(JsonObject data)
        {
            base.WriteData(data);
            data["name"] = Name;
            data["station"] = Station;
            data["group"] = GroupId.Handle.ToString();
        }
    }
}
