/*
 * Represents one acquisition part read from the intersected layer; it reuses the Parcel fields and
 * adds acquisition attributes. A LaPart is created empty, and the caller fills its geometry
 * fields. SetPartAttributes then copies the attributes from the feature reader's current row.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Geometry;
using OSGeo.MapGuide;

namespace Grunderwerb.Geospatial.Data;
public class LaPart: Parcel
{   

    public string Erwerbsart {  get; set; } 
    public string FeatId { get; set; }
    public string GE_Teilflaeche { get; set; }
    public string Erwerbszweck { get; set; }

    /// <summary>
    /// The base Parcel constructor gets only null and false arguments here. The "?" values mark
    /// Erwerbsart and Erwerbszweck as unknown until attributes are read.
    /// </summary>
    public LaPart() : base(null,null,false,null,null,false)
    {
        Erwerbsart = "?";
        Erwerbszweck = "?";
    }

    public void SetPartAttributes(MgFeatureReader featureReader, List<string> AllProperties)
    {
        // Each column is found through the member's own name via nameof, so renaming a property
        // changes which attribute is read. The reader must still be on the row that produced this
        // part's geometry.
        FID = Layers.ReadProperty(featureReader, Layers.GetPropertyName(AllProperties, nameof(FID)));
        AREA = Layers.ReadProperty(featureReader, Layers.GetPropertyName(AllProperties, nameof(AREA)));
        AMTLICHEFLAECHE = Layers.ReadProperty(featureReader, Layers.GetPropertyName(AllProperties, nameof(AMTLICHEFLAECHE)));
        EASTING_CENTROID = Layers.ReadProperty(featureReader, Layers.GetPropertyName(AllProperties, nameof(EASTING_CENTROID)));
        FID_GEMARKUNG = Layers.ReadProperty(featureReader, Layers.GetPropertyName(AllProperties, nameof(FID_GEMARKUNG)));
        FID_GEMEINDEZUGEHOERIGKEIT = Layers.ReadProperty(featureReader, Layers.GetPropertyName(AllProperties, nameof(FID_GEMEINDEZUGEHOERIGKEIT)));
        FID_ISTGEBUCHT = Layers.ReadProperty(featureReader, Layers.GetPropertyName(AllProperties, nameof(FID_ISTGEBUCHT)));
        FLURNUMMER = Layers.ReadProperty(featureReader, Layers.GetPropertyName(AllProperties, nameof(FLURNUMMER)));
        FLURSTUECKSKENNZEICHEN = Layers.ReadProperty(featureReader, Layers.GetPropertyName(AllProperties, nameof(FLURSTUECKSKENNZEICHEN)));
        ID_ANLASS_1 = Layers.ReadProperty(featureReader, Layers.GetPropertyName(AllProperties, nameof(ID_ANLASS_1)));
        ID_ANLASS_2 = Layers.ReadProperty(featureReader, Layers.GetPropertyName(AllProperties, nameof(ID_ANLASS_2)));
        NENNER = Layers.ReadProperty(featureReader, Layers.GetPropertyName(AllProperties, nameof(NENNER)));
        ZAEHLER = Layers.ReadProperty(featureReader, Layers.GetPropertyName(AllProperties, nameof(ZAEHLER)));
        ZEITPUNKTDERENTSTEHUNG = Layers.ReadProperty(featureReader, Layers.GetPropertyName(AllProperties, nameof(ZEITPUNKTDERENTSTEHUNG)));
        // Erwerbsart always takes the value read and replaces the "?" default. Erwerbszweck below
        // keeps only the first character, so "Strasse" becomes "S".
        Erwerbsart = Layers.ReadProperty(featureReader, Layers.GetPropertyName(AllProperties, nameof(Erwerbsart)));
        FeatId = Layers.ReadProperty(featureReader, Layers.GetPropertyName(AllProperties, nameof(FeatId)));
        // An empty or missing value falls back to "?".
        Erwerbszweck = Layers.ReadProperty(featureReader, Layers.GetPropertyName(AllProperties, nameof(Erwerbszweck))) is { Length: > 0 } zweck ? zweck.Substring(0,1) : "?";
        GE_Teilflaeche = Layers.ReadProperty(featureReader, Layers.GetPropertyName(AllProperties, nameof(GE_Teilflaeche)));
    }
    /// <summary>
    /// The display text is the FLURSTUECKSKENNZEICHEN value set by SetPartAttributes.
    /// </summary>
    public override string ToString()
    {
        return FLURSTUECKSKENNZEICHEN;
    }
}
