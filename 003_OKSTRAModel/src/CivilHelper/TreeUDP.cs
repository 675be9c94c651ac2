/*
 * Maps the public properties of Baum onto Civil 3D point user-defined properties. CreateTreeUDP
 * registers a point UDP classification named OKSTRA_Baum, with one string or double property per
 * Baum property. AddUDP copies a Baum instance's values onto a COGO point, finding each property
 * by name among the document's point UDPs. For those names to exist, CreateTreeUDP has to run
 * first.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using Oklabi.NET.Wrapper;
using System;
using System.Linq;
using System.Reflection;

namespace OKSTRA.Model.CivilHelper
{
    public class TreeUDP
    {
        private const string UDPClassName = "OKSTRA_Baum";

        public void CreateTreeUDP(Transaction ta)
        {
            CivilDocument civilDocument = CivilApplication.ActiveDocument;

            // Returns at once if the classification already exists, so repeated calls do not
            // create the properties twice.
            if (civilDocument.PointUDPClassifications.Contains(UDPClassName)) return;
            UDPClassification topographyClassification = civilDocument.PointUDPClassifications.Add(UDPClassName);

            // Only string and double properties become UDPs; properties of any other type get
            // none.
            foreach (PropertyInfo property in typeof(Baum).GetProperties())
            {
                // Bestimme den Typ der Eigenschaft (String oder Double)
                if (property.PropertyType == typeof(string))
                {
                    AttributeTypeInfoString string_udp = new AttributeTypeInfoString(property.Name);
                    topographyClassification.CreateUDP(string_udp);
                }
                else if (property.PropertyType == typeof(double))
                {
                    AttributeTypeInfoDouble double_udp = new AttributeTypeInfoDouble(property.Name);
                    topographyClassification.CreateUDP(double_udp);
                }
            }

        }
        public void AddUDP(Transaction ta, CogoPoint point, Baum OkstraTreeObject)
        {
            CivilDocument civilDocument = CivilApplication.ActiveDocument;
            foreach (var prop in OkstraTreeObject.GetType().GetProperties())
            {
                // Bestimme den Typ der Eigenschaft (String oder Double)
                UDP udp = civilDocument.PointUDPs.Where(u => u.Name == prop.Name).FirstOrDefault();
                if (prop.PropertyType == typeof(string))
                {
                    // A null string value is stored as an empty string; double values are unboxed
                    // directly.
                    point.SetUDPValue((UDPString)udp, prop.GetValue(OkstraTreeObject)?.ToString() ?? "");

                }
                else if (prop.PropertyType == typeof(double))
                {
                    point.SetUDPValue((UDPDouble)udp, (double)prop.GetValue(OkstraTreeObject));
                }
            }

        }

    }
}
