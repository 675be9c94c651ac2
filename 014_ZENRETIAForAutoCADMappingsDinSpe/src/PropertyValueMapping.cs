/*
 * A wildcard name and its key, used by property-based type mappings.
 */
namespace ZENRETIA.ForAutoCAD.Mappings.DinSpec
{
	public class PropertyValueMapping : NameMapping
	{

	}
}
