/*
 * Turns one land-use feature row into an object and classifies it against a prepared list of
 * Nutzungart codes. The FSTNUTZUNG constructor reads the feature reader's current row, so it must
 * run while the reader is on that row. It samples the boundary through GeometryInformation using
 * the arc interval. Nutzungart splits a short code into two identifiers and a combined integer
 * key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Geometry;
using OSGeo.MapGuide;

namespace Grunderwerb.Geospatial.Data;
public class FSTNUTZUNG
{

    public MgGeometry Geometry { get; set; }

    public Autodesk.AutoCAD.Geometry.Point3dCollection Boundary { get; set; }
    public string FID { get; set; }
    public string Area { get; set; }
    public string id { get; set; }

    public string Izb { get; set; }
    public string Fst_ID { get; set; }
    public string Flurstueckskennzeichen { get; set; }
    public string Art_Table { get; set; }

    public string Eig1 { get; set; }

    public Nutzungart Nutzungart { get; set; }

    public FSTNUTZUNG(MgGeometry geometry, double ArcInterval, MgFeatureReader FeatureReader, List<Nutzungart> Nutzungarts, List<string> AllProperties)
    {

        // Only the sampled vertices are kept from this helper; Area below is the attribute text,
        // not the computed geometric area.
        var geometryinformation = new GeometryInformation(geometry, ArcInterval);

        Geometry = geometry;
        Boundary = geometryinformation.Vertices;
        FID = Layers.ReadProperty(FeatureReader, Layers.GetPropertyName(AllProperties, "fid"));
        Area = Layers.ReadProperty(FeatureReader, Layers.GetPropertyName(AllProperties, "area"));

        id = Layers.ReadProperty(FeatureReader, Layers.GetPropertyName(AllProperties, nameof(id)));
        Fst_ID = Layers.ReadProperty(FeatureReader, Layers.GetPropertyName(AllProperties, "fst_id"));
        Flurstueckskennzeichen = Layers.ReadProperty(FeatureReader, Layers.GetPropertyName(AllProperties, "flurstueckskennzeichen"));
        Art_Table = Layers.ReadProperty(FeatureReader, Layers.GetPropertyName(AllProperties, "art_tabelle"));
        Eig1 = Layers.ReadProperty(FeatureReader, Layers.GetPropertyName(AllProperties, "eig1"));
        // Eig1 is the preferred lookup key, and art_tabelle is used only when Eig1 is null or
        // empty. FirstOrDefault leaves Nutzungart null when no code matches, and the first of
        // several equal ShortValues wins.
        if (!string.IsNullOrEmpty(Eig1))
        {
            Nutzungart = Nutzungarts.Where(n => n.ShortValue == Eig1).FirstOrDefault();
        }
        else
        {
            Nutzungart = Nutzungarts.Where(n => n.ShortValue == Art_Table).FirstOrDefault();
        }
    }
}

public class Nutzungart
{

    public string ShortValue { get; set; }
    public string Value { get; set; }

    public string ALKISIDENTIFIER { get; set; }
    public string KEYIDENTIFIER { get; set; }
    public int OKSTRAKEY { get; set; }

    public Nutzungart(string shortValue, string value)
    {
        ShortValue = shortValue;
        Value = value;
        // A ten-character code takes characters 0 to 4 and 6 to 9 and skips index 5, so
        // "12345-6789" yields 12345, 6789 and OKSTRAKEY 123456789. Non-digit characters make
        // Convert.ToInt32 throw FormatException, and a null code throws on Length.
        if (shortValue.Length == 10)
        {
            ALKISIDENTIFIER = ShortValue.Substring(0, 5);
            KEYIDENTIFIER = ShortValue.Substring(6);
            OKSTRAKEY = Convert.ToInt32(ALKISIDENTIFIER + KEYIDENTIFIER);

        }
        else if (shortValue.Length == 5)
        {
            // A five-character code gets the key "0000", so "12345" becomes 123450000. A code of
            // any other length leaves both identifiers null and OKSTRAKEY 0.
            ALKISIDENTIFIER = ShortValue;
            KEYIDENTIFIER = "0000";
            OKSTRAKEY = Convert.ToInt32(ALKISIDENTIFIER + KEYIDENTIFIER);


        }
    }
}
