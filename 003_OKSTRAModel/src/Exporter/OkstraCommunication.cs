/*
 * Stores extra Civil 3D properties, such as layer, style or pattern names, as OKSTRA
 * Kommunikationsobjekt entries attached to an exported object, and reads them back later.
 * AddExtraInformation writes the property name into Beschreibung and its value into Status. The
 * getters search those same Beschreibung values and hand the match to the drawing helpers. Writer
 * and reader therefore have to use the same constant names.
 */
using Oklabi.NET.Wrapper;
using System.Collections.Generic;
using System.Linq;

using OKSTRA.Model.CivilHelper;
namespace OKSTRA.Model.Exporter
{
    public  class OkstraCommunication
    {
        public const string LayerPropertyName = "LayerName";
        public const string PointStylePropertyName = "PointStyle";
        public const string PointLabelStylePropertyName = "PointLableStyle";
        public const string HatchPatternPropertyName = "PatternName";
        public const string TextStylePropertyName = "TextStyle";




        public static void AddExtraInformation(Database db, OkstraObject InformationTobeAddedOn, string PropertyName, string Propertyvalue, Oklabi_NET.Datum dateTime)
        {
            // Empty or null values produce no communication object at all, so a reader may find no
            // entry for that property.
            if (string.IsNullOrEmpty(Propertyvalue))
                return;

            Kommunikationsobjekt kommunikationsobjekt = new Kommunikationsobjekt()
            {
                Beschreibung = PropertyName,
                Status = Propertyvalue,
                Datum = dateTime,
                Uhrzeit = dateTime,
                Sachbearbeiter = "Civil3D"
            };
            kommunikationsobjekt.zu_OKSTRA_Objekt.Add(InformationTobeAddedOn);
            db.Add(kommunikationsobjekt);
        }

        public static Autodesk.AutoCAD.DatabaseServices.ObjectId GetCivilInformationFromOkstraObject(HashSet<Kommunikationsobjekt> CommunicationObjects, string PropertyName)
        {
            // If no entry matches, communObj is null, and that null is passed on to the helper
            // chosen below.
            var communObj = CommunicationObjects.FirstOrDefault(k => k.Beschreibung == PropertyName);
            switch (PropertyName)
            {
                case LayerPropertyName:


                    return DrawingHelper.GetLayerIDFromCommunication(communObj);
                case PointStylePropertyName:


                    return PointsHelper.GetPointStyleByName(communObj);
                case PointLabelStylePropertyName:


                    return PointsHelper.GetPointLaybelStyleByName(communObj);
                case TextStylePropertyName:


                    return TextHelper.GetTextStyleByName(communObj);
                default:
                    // Any property name without a case here yields the default ObjectId.
                    return default;

            }
        }

        public static string GetCivilInformationFromHatchObject(Kommunikationsobjekt CommunicationObject, string PropertyName)
        {

            if (PropertyName == HatchPatternPropertyName)
            {


                return HatchesHelper.GetHatchPatternByName(CommunicationObject);
            }

            // Any property other than the pattern name yields an empty string instead of a lookup.
            return "";

        }
    }
}
