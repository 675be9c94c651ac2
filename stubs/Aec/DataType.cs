// Stand-in for Autodesk.Aec.PropertyData.DataType: the data type of a property definition.
namespace Autodesk.Aec.PropertyData
{
    public enum DataType { Text = 2 }
}
