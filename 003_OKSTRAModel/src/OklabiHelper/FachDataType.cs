/*
 * Distinguishes point, line, hatch and text data kinds.
 */
namespace OKSTRA.Model.OklabiHelper;

public enum FachDataType
{
    Point, Line, Hatch, Text,
}
