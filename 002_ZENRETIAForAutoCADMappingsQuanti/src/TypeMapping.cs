namespace ZENRETIA.ForAutoCAD.Mappings.Quantity
{
   public enum QuantityUnitType
   {
      Count = 0,
      Length,
      Area,
      Volume,
      // The names 011 uses: an area priced per square metre is the Area quantity; a unit the parts
      // do not know has no quantity property.
      SquareArea = Area,
      Unknown = -1
   }

   public class TypeMapping
   {
      public string MappedTypeName { get; set; }
      public string LengthProperty { get; set; }
      public string AreaProperty { get; set; }
      public string VolumeProperty { get; set; }

      public string GetProperty(QuantityUnitType qut)
      {
         switch(qut)
         {
            case QuantityUnitType.Count:
               // Count needs no property, so it returns an empty string, which is non-null and
               // therefore matches on the first mapping found.
               return string.Empty;
            case QuantityUnitType.Length:
               return LengthProperty;
            case QuantityUnitType.Area:
               return AreaProperty;
            case QuantityUnitType.Volume:
               return VolumeProperty;
            default:
               // Values outside the enum return null, so no mapping ever matches them.
               return null;
         }
      }

      public override string ToString()
      {
         return MappedTypeName;
      }
   }

}
