/*
 * Immutable catalog declaration holding an identifier, a type label and a name, all fixed when it
 * is constructed.
 */
using System;

namespace ZENRETIA.ForAutoCAD.Export.GAEB
{
    public class GaebCatalog
    {
        public GaebCatalog(string id, string type, string name)
        {
            Id = id;
            Type = type;
            Name = name;
        }

        public string Id { get; }
        public string Name { get; }
        public string Type { get; }
    }
}
