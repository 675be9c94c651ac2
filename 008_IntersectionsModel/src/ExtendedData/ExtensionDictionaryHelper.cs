/*
 * Stores the settings of a small or big drop in an extension dictionary on a drawing object and
 * reads them back as an IntersectionSettings. Each write method opens its target for write inside
 * TransactionHelper.Wrap and stores every value as a one-element array under a fixed key. Small
 * and big drops use different dictionary names, so GetSettings, IsSmallDrop and IsBigDrop must be
 * given the kind that was written. GetSettings opens the dictionary read-only and passes it, with
 * the transaction, to the IntersectionSettings constructor.
 */
using Autodesk.AutoCAD.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using Intersections.Model.Settings;

namespace Intersections.Model.ExtendedData
{
    public partial class ExtensionDictionaryHelper
    {
        /// <summary>
        /// Dictionary names that tell a small drop from a big one; readers find an entry only under
        /// the same name used when writing.
        /// </summary>
        private const string ExtensionNameSmallDrop1 = "SmallDropExtension";
        private const string ExtensionNameBigDrop1 = "BigDropDropExtension";
        /// <summary>
        /// Public keys holding the triangle id and the drop's own id.
        /// </summary>
        public const string TriangleProp = "TriangleProp";
        public const string DropProp = "DropProp";

        public static void AddExtensionDictionarySmallDrop(ObjectId smallDropId, IntersectionSettings _Settings)
        {
            TransactionHelper.Wrap(ta =>
            {
                using (var dictionary = ExtensionDictionary.Get(ta.GetObject(smallDropId, OpenMode.ForWrite), ExtensionNameSmallDrop1, OpenMode.ForWrite))
                {
                    dictionary.Set("SelectedIntersection", new string[] { _Settings.SelectedIntersection });
                    dictionary.SetObjectId("MainAlignment", true, new ObjectId[] { _Settings.MainAlignment });
                    dictionary.SetObjectId("CurbAlignmentID", true, new ObjectId[] { _Settings.CurbAlignmentID });
                    // A failure writing SurfaceID is swallowed, so the remaining keys are still
                    // written and the dictionary simply lacks that entry.
                    try
                    {
                        dictionary.SetObjectId("SurfaceID", true, new ObjectId[] { _Settings.SurfaceID });
                    }
                    catch
                    {
                    }
                    dictionary.SetObjectId("layerID", true, new ObjectId[] { _Settings.layerID });
                    dictionary.Set("LaneWidth", new double[] { _Settings.LaneWidth });
                    dictionary.Set("R1Small", new double[] { _Settings.R1Small });
                    dictionary.Set("R2Small", new double[] { _Settings.R2Small });
                    dictionary.Set("DropWidth", new double[] { _Settings.DropWidth });
                    // The drop stores its own id, so a reader of the dictionary can reach the drop
                    // entity.
                    dictionary.SetObjectId(DropProp, true, new ObjectId[] { smallDropId });
                    dictionary.Set("IsDynamicLink", new bool[] { _Settings.IsDynamicLink });
                }
            });
        }

        public static void AddExtensionDictionaryBigDrop(ObjectId bigDropId, ObjectId triangleId, IntersectionSettings _Settings, bool IsAddToDrop = true)
        {
            // The dictionary goes on the drop by default, or on the triangle when IsAddToDrop is
            // false; if the chosen id is null, for example IsAddToDrop false with a null
            // triangleId, nothing is written and no transaction is opened.
            var AddToId = bigDropId;
            if (!IsAddToDrop)
                AddToId = triangleId;
            if (AddToId.IsNull)
                return;

            TransactionHelper.Wrap(ta =>
            {
                using (var dictionary = ExtensionDictionary.Get(ta.GetObject(AddToId, OpenMode.ForWrite), ExtensionNameBigDrop1, OpenMode.ForWrite))
                {
                    dictionary.Set("SelectedIntersection", new string[] { _Settings.SelectedIntersection });
                    dictionary.SetObjectId("MainAlignment", true, new ObjectId[] { _Settings.MainAlignment });
                    dictionary.SetObjectId("CurbAlignmentID", true, new ObjectId[] { _Settings.CurbAlignmentID });
                    // A null surface is skipped, leaving no SurfaceID key, instead of relying on
                    // an exception as the small-drop writer does.
                    if (!_Settings.SurfaceID.IsNull)
                        dictionary.SetObjectId("SurfaceID", true, new ObjectId[] { _Settings.SurfaceID });
                    dictionary.SetObjectId("layerID", true, new ObjectId[] { _Settings.layerID });
                    dictionary.Set("LaneWidth", new double[] { _Settings.LaneWidth });
                    dictionary.Set("R1Big", new double[] { _Settings.R1Big });
                    dictionary.Set("R2Big", new double[] { _Settings.R2Big });
                    // TriangleProp is written only when a triangle exists.
                    if (!triangleId.IsNull)
                        dictionary.SetObjectId(TriangleProp, true, new ObjectId[] { triangleId });
                    dictionary.Set("IsRightOffset", new bool[] { _Settings.IsRightOffset });
                    dictionary.Set("IsWithoutEdge", new bool[] { _Settings.IsWithoutEdge });
                    dictionary.Set("IsAddTriangle", new bool[] { _Settings.IsAddTriangle });
                    dictionary.Set("TriangleLength", new double[] { _Settings.TriangleLength });
                    dictionary.Set("RightOffset", new double[] { _Settings.RightOffset });
                    // DropProp always holds bigDropId, even when the dictionary sits on the
                    // triangle, so the triangle points back to its drop.
                    dictionary.SetObjectId(DropProp, true, new ObjectId[] { bigDropId });
                    dictionary.Set("IsDynamicLink", new bool[] { _Settings.IsDynamicLink });
                }
            });
        }

        /// <summary>
        /// Returns null if the dictionary is missing or the constructor throws, because the catch
        /// leaves intersectionSettings unset; callers must check for null.
        /// </summary>
        public static IntersectionSettings GetSettings(ObjectId dropId, bool IsSmallDrop)
        {
            IntersectionSettings intersectionSettings = null;
            TransactionHelper.Wrap(ta =>
            {
                try
                {
                    // IsSmallDrop picks which dictionary name is read, so asking for the wrong
                    // kind ends in the null result.
                    var dictionary = ExtensionDictionary.Get(dropId, IsSmallDrop ? ExtensionNameSmallDrop1 : ExtensionNameBigDrop1, OpenMode.ForRead);
                    intersectionSettings = new IntersectionSettings(dictionary, ta, IsSmallDrop);
                }
                catch
                {
                }
            });
            return intersectionSettings;
        }

        public static bool IsSmallDrop(ObjectId id, Transaction ta)
        {
            return IsDropOrTriangle(id, ta, ExtensionNameSmallDrop1);
        }

        public static bool IsBigDrop(ObjectId id, Transaction ta)
        {
            return IsDropOrTriangle(id, ta, ExtensionNameBigDrop1);
        }
    }
}
