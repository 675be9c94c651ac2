// Stand-in for Autodesk.Aec.PropertyData.DatabaseServices.PropertyDefinition: one property of a
// property set definition (name, data type, default value).
using System.Text.Json.Nodes;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.Aec.PropertyData.DatabaseServices
{
    public partial class PropertyDefinition
    {
        public string Name { get; set; } = string.Empty;
        public DataType DataType { get; set; } = DataType.Text;
        public object DefaultData { get; set; } = string.Empty;

        public void SetToStandard(Database db) { Name = string.Empty; DataType = DataType.Text; DefaultData = string.Empty; }
        public void SubSetDatabaseDefaults(Database db) { }

        internal JsonObject ToJson() => new JsonObject { ["name"] = Name, ["dataType"] = DataType.ToString(), ["default"] = PropertySet.ToJson(DefaultData) };

        internal static PropertyDefinition FromJson(JsonObject data) => new PropertyDefinition
        {
            Name = (string)data["name"],
            DataType = Enum.Parse<DataType>((string)data["dataType"] ?? nameof(DataType.Text)),
            DefaultData = PropertySet.FromJson(data["default"]),
        };
    }

    public partial class PropertyDefinitionCollection : List<PropertyDefinition> { }
}
