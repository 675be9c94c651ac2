// Stand-in for Autodesk.Aec.PropertyData.DatabaseServices.PropertySetDefinition: a named list of
// property definitions, kept in the drawing's dictionary of property set definitions.
using System.Text.Json.Nodes;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.Aec.PropertyData.DatabaseServices
{
    public partial class PropertySetDefinition : DBObject
    {
        public string Name { get; internal set; } = string.Empty;
        public string Description { get; set; } = string.Empty;
        public PropertyDefinitionCollection Definitions { get; } = new PropertyDefinitionCollection();

        public void SetToStandard(Database db) { Description = string.Empty; Definitions.Clear(); }
        public void SubSetDatabaseDefaults(Database db) { }

        protected internal override void ReadData(JsonObject data)
        {
            Name = (string)data["name"] ?? string.Empty;
            Description = (string)data["description"] ?? string.Empty;
            Definitions.Clear();
            foreach (JsonObject d in data["definitions"] as JsonArray ?? new JsonArray())
                Definitions.Add(PropertyDefinition.FromJson(d));
        }

        protected internal override void WriteData(JsonObject data)
        {
            data["name"] = Name;
            data["description"] = Description;
            data["definitions"] = new JsonArray(Definitions.Select(d => (JsonNode)d.ToJson()).ToArray());
        }
    }
}
