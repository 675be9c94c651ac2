/*
 * Pairs one AutoCAD object id with its IFC GUID and one GAEB id; ConvertToLink turns each pair
 * into a link record. The hash code adds the three parts' hashes, and Equals first checks for the
 * same reference, then uses AreAttributesEqual over public fields.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;

namespace ZENRETIA.ForAutoCAD.Export.LV
{
    public class LinkElement : IEquatable<LinkElement>
    {
        public string GaebId { get; }
        public string IfcId { get; }
        public ObjectId ObjectId { get; }

        public LinkElement(ObjectId objectId, string ifcId, string gaebId)
        {
            ObjectId = objectId;
            GaebId = gaebId;
            IfcId = ifcId;
        }

        public override int GetHashCode()
        {
            return ObjectId.GetHashCode() + GaebId.GetHashCode() + IfcId.GetHashCode();
        }

        public bool Equals(LinkElement other)
        {
            return other != null && (ReferenceEquals(other, this) || this.AreAttributesEqual(other));
        }
    }
}
