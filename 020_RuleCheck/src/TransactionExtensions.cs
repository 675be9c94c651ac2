/*
 * Opens each given object for read in the caller's transaction and unions the geometric extents of
 * every entity among them.
 */
using Autodesk.AutoCAD.DatabaseServices;

namespace RuleCheck;
public static class TransactionExtensions
{
  public static Autodesk.AutoCAD.DatabaseServices.Extents3d GetExtents(this Transaction tr, ObjectIdCollection ids)
  {
    Autodesk.AutoCAD.DatabaseServices.Extents3d extents = new Extents3d();
    bool hasExtents = false;
    foreach (ObjectId oid in ids)
    {
      try
      {
        // Objects that are not entities are ignored. Objects whose extents throw are skipped by
        // the catch below.
        if (tr.GetObject(oid, OpenMode.ForRead) is Entity en)
        {
          var x1 = en.GeometricExtents;
          // The first entity's extents seed the result, so the empty default box never enters the
          // union.
          if (hasExtents) extents.AddExtents(x1);
          else { extents = x1; hasExtents = true; }
        }
      }
      catch { continue; }
    }
    // If no entity contributed, this returns a default-constructed Extents3d.
    return extents;
  }
}
