/*
 * Stores a bus bay's definition and placement in a dictionary named BusBayData under the given
 * object, and reads them back into a BusBayMain. Writing and reading must use the same key names,
 * because the constructor looks the values up by key.
 */
using Autodesk.AutoCAD.DatabaseServices;

using AutoCAD.Extensions.DatabaseServices;

namespace BusBay.Model.Common
{
    /// <summary>The data of a bus bay, kept in the extension dictionary of its alignment (in a transaction).</summary>
    public static class ExtensionDictionaryHelper
    {
        public const string BusBayData = "BusBayData";

        public static BusBayMain GetBusBayData(ObjectId busBayId)
        {
            // The dictionary is disposed as soon as the constructor returns, so BusBayMain has to
            // take over the values themselves rather than keep the dictionary.
            using (var data = ExtensionDictionary.Get(busBayId, BusBayData, OpenMode.ForRead))
            {
                return new BusBayMain(data);
            }
        }

        /// <summary>Writes the keys that BusBayMain(ExtensionDictionary) reads.</summary>
        public static void SetBusBayData(ObjectId busBayId, BusBayMain busBay)
        {
            using (var data = ExtensionDictionary.Get(busBayId, BusBayData, OpenMode.ForWrite))
            {
                data.Set("Name", busBay.Bay.Name);
                data.Set("R1", busBay.Bay.R1);
                data.Set("R2", busBay.Bay.R2);
                data.Set("R3", busBay.Bay.R3);
                data.Set("R4", busBay.Bay.R4);
                data.Set("a", busBay.Bay.a);
                data.Set("l", busBay.Bay.l);
                data.Set("b", busBay.Bay.b);
                data.Set("t", busBay.Bay.t);
                data.Set("Side", (int)busBay.Side);
                data.Set("DynamicLink", (int)busBay.DynamicLink);
                data.Set("PickedStation", busBay.PickedStation);
                data.SetObjectId("AlignmentID", true, busBay.AlignmentID);
            }
        }
    }
}
