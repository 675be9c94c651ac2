/*
 * Stores and reads a text point number on Civil 3D COGO points through a user-defined property
 * whose classification and property both carry the name in UDPClassName. The constructor that
 * takes arguments first makes sure the classification and its string property exist, then writes
 * the given number onto the point. The parameterless constructor is for reads. GetPointNumber
 * falls back to the point's numeric PointNumber when the property is absent or empty.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using OKSTRA.Model.Export;
using System.Linq;


namespace OKSTRA.Model.CivilHelper
{
    public class PointNumberUDP
    {
        private const string UDPClassName = "OKSTRA_Punknummer";

        public PointNumberUDP(CogoPoint point, string okstraPointNumber, Transaction ta)
        {
            CreatePointNumberUDP(ta);
            AddUDP(ta, point, okstraPointNumber);
        }

        public PointNumberUDP()
        {
        }

        private void CreatePointNumberUDP(Transaction ta)
        {
            CivilDocument cdoc = CivilApplication.ActiveDocument;

            // Returning early lets the constructor run for many points without adding the
            // classification a second time.
            if (cdoc.PointUDPClassifications.Contains(UDPClassName))
                return;

            UDPClassification classif=cdoc.PointUDPClassifications.Add(UDPClassName);

            // The string property gets the classification's name, which is the name AddUDP and
            // GetPointNumber look for among the document's PointUDPs.
            AttributeTypeInfoString attrTypInfoString=new AttributeTypeInfoString(UDPClassName);

            classif.CreateUDP(attrTypInfoString);
        }

        private void AddUDP(Transaction ta, CogoPoint point, string pointnummer)
        {
            var udp = CivilApplication.ActiveDocument.PointUDPs.Where(u => u.Name == UDPClassName).FirstOrDefault();

            point.SetUDPValue((UDPString)udp, pointnummer);
        }

        public string GetPointNumber(CogoPoint cogopoint, Transaction ta)
        {
            UDP udp = CivilApplication.ActiveDocument.PointUDPs.Where(u => u.Name == UDPClassName).FirstOrDefault();

            // Example: a point numbered 17 with no such property defined, or with an empty value,
            // yields "17".
            if (udp == null)
                return ((int)cogopoint.PointNumber).ToString();

            string pointnummer = cogopoint.GetUDPValue((UDPString)udp);

            if(!string.IsNullOrEmpty(pointnummer))
                return pointnummer;
            else 
                return ((int)cogopoint.PointNumber).ToString();

        }


    }
}
