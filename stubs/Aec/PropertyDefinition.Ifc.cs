// Stand-in for the descriptive members of Autodesk.Aec.PropertyData.DatabaseServices.PropertyDefinition
// that the IFC property set definition sets.
namespace Autodesk.Aec.PropertyData.DatabaseServices
{
    public partial class PropertyDefinition
    {
        public string Description { get; set; } = string.Empty;
        public bool IsVisible { get; set; } = true;
        public bool IsReadOnly { get; set; }
    }
}
