/*
 * Models one cadastral parcel read from a MapGuide feature reader and gathers the land-acquisition
 * parts that lie on it. When built as a main parcel, the constructor sorts the given parts into
 * six kinds by an Erwerbsart keyword and the parcel identifier, keeping each kind as a lazy query
 * plus a flag and, for three kinds, the first part number. Callers then fill attributes with
 * SetParcelProperties before SetOwners and SetfSTNUTZUNGs, which key on FID_ISTGEBUCHT and FID,
 * and set Centroid before SetBauKm. The area getters sum the parts of one or more kinds.
 */
using AutoCAD.Extensions.Civil.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using OSGeo.MapGuide;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Grunderwerb.Geospatial.Data
{
    /// <summary>
    /// GetLaParts maps each value to a lowercase keyword searched for in a part's Erwerbsart; the
    /// numbers are explicit, so reordering the members does not change them.
    /// </summary>
    public enum LandAcquisitionType
    {
        ToBeAcquired = 0,
        PermanentlyCharged = 1,
        TemporarilyCharged = 2,
        Unknown = 3,
        ResidualLandAcquisition = 4,
        BackwardLandAcquisition = 5
    }
    public class Parcel
    {
        public MgGeometry Geometry { get; set; }
        public Autodesk.AutoCAD.Geometry.Point3dCollection Boundary { get; set; }
        public string FID { get; set; }
        public string AREA { get; set; }
        public string AMTLICHEFLAECHE { get; set; }
        public string EASTING_CENTROID { get; set; }
        public string Northing_CENTROID { get; set; }
        public string FID_GEMARKUNG { get; set; }
        public string FID_GEMEINDEZUGEHOERIGKEIT { get; set; }
        public string FID_ISTGEBUCHT { get; set; }
        public string FLURNUMMER { get; set; }
        public string FLURSTUECKSKENNZEICHEN { get; set; }
        public string ID_ANLASS_1 { get; set; }
        public string ID_ANLASS_2 { get; set; }
        public string NENNER { get; set; }
        public string ZAEHLER { get; set; }
        public string ZEITPUNKTDERENTSTEHUNG { get; set; }
        /// <summary>
        /// Station of Centroid along an alignment divided by 1000 and rounded to two places; stays
        /// 0 until SetBauKm sets it.
        /// </summary>
        public Double Baukilometer { get; set; } = 0;

        public string BauKilometerstring { get; set; }

        public Double Baumeter { get; set; } = 0;

        public string Baumeterstring { get; set; }
        public Double Area { get; set; }= 0;
        public Autodesk.AutoCAD.Geometry.Point3d Centroid { get; set; }
        public List<Owner> Owners { get; set; }
        public List<FSTNUTZUNG> FSTNUTZUNGs { get; set; }
        public string Usage { get; set; }
        /// <summary>
        /// Set once in the constructor; each area getter reads a kind's parts only when its flag is
        /// true, so every getter returns 0 for a parcel not built as a main parcel.
        /// </summary>
        public bool HasPermanentlyCharged { get; set; } 
        public bool HasToBeAcquired { get; set; } 
        public bool HasTemporarilyCharged { get; set; } 

        public bool HasUnknownArea { get; set; } 
        public bool HasResidualLandAcquisition { get; set; } 
        public bool HasBackwardLandAcquisition { get; set; } 
        private MgLayerBase IntersectedLayer { get; set; }

        /// <summary>
        /// Part number (GE_Teilflaeche) of the first part of the kind, or an empty string when the
        /// kind has none or the parcel is not a main parcel.
        /// </summary>
        public string ToBeAcuriqedID { get; set; }
        public string TemporarilyChargedID { get; set; }
        public string PermanentlyChargedID { get; set; }
        public string LabelID { get; set; }
        /// <summary>
        /// The identifier is read first because GetLaParts compares every part against it; the
        /// other attributes wait for SetParcelProperties.
        /// </summary>
        public Parcel(MgLayerBase intersectedLayer, MgFeatureReader featureReader, bool FromMainParcel, List<string> AllProperties, IEnumerable<LaPart> parts,bool IsSAGis)
        {
            FLURSTUECKSKENNZEICHEN = Layers.ReadProperty(featureReader, Layers.GetPropertyName(AllProperties, "flurstueckskennzeichen"));
            Owners = [];
            IntersectedLayer = intersectedLayer;
            // Fields that SetParcelProperties does not reach, for example after a read throws,
            // keep these empty strings instead of null.
            FID = "";
            AREA = "";
            AMTLICHEFLAECHE = "";
            EASTING_CENTROID = "";
            FID_GEMARKUNG = "";
            FID_GEMEINDEZUGEHOERIGKEIT = "";
            FID_ISTGEBUCHT = "";
            FLURNUMMER = "";
            ID_ANLASS_1 = "";
            ID_ANLASS_2 = "";
            NENNER = "";
            ZAEHLER = "";
            ZEITPUNKTDERENTSTEHUNG = "";
            ToBeAcuriqedID ="" ;
            TemporarilyChargedID = "";
            PermanentlyChargedID = "";
            // Only a main parcel gets kind queries; otherwise all six query properties stay null
            // and every Has flag stays false.
            if (FromMainParcel == true)
            {

                // GetLaParts returns a lazy query, so the Any() call below runs the filter. A part
                // with a null Erwerbsart does not match there; if the filter throws, the empty
                // catch then leaves the flag false. The ID of a kind is the part number (GE_Teilflaeche) of its first part.
                TemporarilyCharged = GetLaParts(LandAcquisitionType.TemporarilyCharged, parts);
                try
                {
                    HasTemporarilyCharged = TemporarilyCharged.Any();
                    TemporarilyChargedID = TemporarilyCharged.Select(p => p.GE_Teilflaeche).FirstOrDefault() ?? "";
                }
                catch
                {
                }
                PermanentlyCharged = GetLaParts(LandAcquisitionType.PermanentlyCharged, parts);
                try
                {
                    HasPermanentlyCharged = PermanentlyCharged.Any();
                    PermanentlyChargedID = PermanentlyCharged.Select(p => p.GE_Teilflaeche).FirstOrDefault() ?? "";
                }
                catch
                {
                }


                ToBeAcquired = GetLaParts(LandAcquisitionType.ToBeAcquired, parts);
                try
                {
                    HasToBeAcquired = ToBeAcquired.Any();
                    ToBeAcuriqedID = ToBeAcquired.Select(p => p.GE_Teilflaeche).FirstOrDefault() ?? "";
                }
                catch
                {
                }
                UnknownArea = GetLaParts(LandAcquisitionType.Unknown, parts);
                try
                {
                    HasUnknownArea = UnknownArea.Any();
                }
               
                catch
                {

                }
                ResidualLandAcquisition = GetLaParts(LandAcquisitionType.ResidualLandAcquisition, parts);
                try
                {
                    HasResidualLandAcquisition = ResidualLandAcquisition.Any();
                }

                catch
                {

                }
                BackwardLandAcquisition = GetLaParts(LandAcquisitionType.BackwardLandAcquisition, parts);
                try
                {
                    HasBackwardLandAcquisition = BackwardLandAcquisition.Any();
                }

                catch
                {

                }


            }
        }
        /// <summary>
        /// Lazy queries from GetLaParts: each enumeration, as in the area getters, runs the filter
        /// again against the parcel's current FLURSTUECKSKENNZEICHEN, while the Has flags keep the
        /// result seen in the constructor.
        /// </summary>
        public IEnumerable<LaPart> ToBeAcquired { get; set; }
        public IEnumerable<LaPart> PermanentlyCharged { get; set; }
        public IEnumerable<LaPart> TemporarilyCharged { get; set; }
        public IEnumerable<LaPart> UnknownArea { get; set; }
        public IEnumerable<LaPart> ResidualLandAcquisition { get; set; }
        public IEnumerable<LaPart> BackwardLandAcquisition { get; set; }

        /// <summary>
        /// Keeps parts whose Erwerbsart contains the kind's keyword, ignoring case, and whose
        /// FLURSTUECKSKENNZEICHEN equals this parcel's. An Erwerbsart of "Vorübergehend
        /// beansprucht" lowercases to a string containing "vorübergehend", so it counts as
        /// TemporarilyCharged. A part whose Erwerbsart holds keywords of several kinds is returned
        /// for each of them.
        /// </summary>
        public IEnumerable<LaPart> GetLaParts(LandAcquisitionType type, IEnumerable<LaPart> parts)
        {
            var PropertyToMatch = "";

            if (type == LandAcquisitionType.PermanentlyCharged)
            {
                PropertyToMatch = "dauernd";
            }
            else if (type == LandAcquisitionType.TemporarilyCharged)
            {
                PropertyToMatch = "vorübergehend";
            }
            else if (type == LandAcquisitionType.ToBeAcquired)
            {
                PropertyToMatch = "erwerbende";
            }
            else if(type == LandAcquisitionType.Unknown)
            {
                PropertyToMatch = "unbekannt";
            }
  
            else if (type == LandAcquisitionType.ResidualLandAcquisition)
            {
                PropertyToMatch = "Restflächenerwerb";
            }
            else if (type == LandAcquisitionType.BackwardLandAcquisition)
            {
                PropertyToMatch = "rückständiger";
            }
            // A null Erwerbsart makes the ?. chain yield null, and comparing with true turns that
            // into false.
            return parts.Where(p => p.Erwerbsart?.ToLower().Contains(PropertyToMatch.ToLower()) == true && p.FLURSTUECKSKENNZEICHEN == this.FLURSTUECKSKENNZEICHEN);
        }
        /// <summary>
        /// Parses each Area with invariant culture, so a dot is the decimal separator on any
        /// machine, and rounds with Math.Round's default half-to-even: parts of 10.4 and 2.1 give
        /// 12.5, returned as 12. A null Area counts as 0; text that is not a number throws to the
        /// caller.
        /// </summary>
        public Double GetTemporarilyChargedArea()
        {
            Double Areaa = 0;
            if (this.HasTemporarilyCharged == true)
            {
                foreach (var part in this.TemporarilyCharged)
                {
                    Areaa = Areaa + Convert.ToDouble(part.Area, CultureInfo.InvariantCulture);
                }

            }
            return Math.Round(Areaa);
        }

        public Double GetpermanentlyChargedArea()
        {
            Double Areaa = 0;
            if (this.HasPermanentlyCharged == true)
            {
                foreach (var part in this.PermanentlyCharged)
                {
                    Areaa = Areaa + Convert.ToDouble(part.Area, CultureInfo.InvariantCulture);
                }

            }
            return Math.Round(Areaa);
        }
        /// <summary>
        /// Adds residual and backward parts to the permanently charged ones, each group only when
        /// its own flag is set, and rounds once on the total: two groups of 10.5 give 21, whereas
        /// GetpermanentlyChargedArea plus GetResidualLandAcquisitionArea gives 10 + 10 = 20.
        /// </summary>
        public Double GetpermanentlyChargedAreaWithResidualandBackwar()
        {
            Double Areaa = 0;
            if (this.HasPermanentlyCharged == true)
            {
                foreach (var part in this.PermanentlyCharged)
                {
                    Areaa = Areaa + Convert.ToDouble(part.Area, CultureInfo.InvariantCulture);
                }

            }
            if (this.HasResidualLandAcquisition == true)
            {
                foreach (var part in this.ResidualLandAcquisition)
                {
                    Areaa = Areaa + Convert.ToDouble(part.Area, CultureInfo.InvariantCulture);
                }

            }

            if (this.HasBackwardLandAcquisition == true)
            {
                foreach (var part in this.BackwardLandAcquisition)
                {
                    Areaa = Areaa + Convert.ToDouble(part.Area, CultureInfo.InvariantCulture);
                }

            }
            return Math.Round(Areaa);
        }
        /// <summary>
        /// Mirror of the method above with to-be-acquired parts; the same residual and backward
        /// parts enter both totals, so adding the two counts them twice.
        /// </summary>
        public Double GetToBeAcquiredAreaWithResidualandBackwar()
        {
            Double Areaa = 0;
            if (this.HasToBeAcquired == true)
            {
                foreach (var part in this.ToBeAcquired)
                {
                    Areaa = Areaa + Convert.ToDouble(part.Area, CultureInfo.InvariantCulture);
                }

            }
            if (this.HasResidualLandAcquisition == true)
            {
                foreach (var part in this.ResidualLandAcquisition)
                {
                    Areaa = Areaa + Convert.ToDouble(part.Area, CultureInfo.InvariantCulture);
                }

            }

            if (this.HasBackwardLandAcquisition == true)
            {
                foreach (var part in this.BackwardLandAcquisition)
                {
                    Areaa = Areaa + Convert.ToDouble(part.Area, CultureInfo.InvariantCulture);
                }

            }
            return Math.Round(Areaa);
        }

        public Double GetToBeAcquiredArea()
        {
            Double Areaa = 0;
            if (this.HasToBeAcquired == true)
            {
                foreach (var part in this.ToBeAcquired)
                {
                    Areaa = Areaa + Convert.ToDouble(part.Area, CultureInfo.InvariantCulture);
                }

            }
            return Math.Round(Areaa);
        }
        public Double GetUnknowArea()
        {
            Double Areaa = 0;
            if (this.HasUnknownArea == true)
            {
                foreach (var part in this.UnknownArea)
                {
                    Areaa = Areaa + Convert.ToDouble(part.Area, CultureInfo.InvariantCulture);
                }

            }
            return Math.Round(Areaa);
        }
        public Double GetResidualLandAcquisitionArea()
        {
            Double Areaa = 0;
            if (this.HasResidualLandAcquisition == true)
            {
                foreach (var part in this.ResidualLandAcquisition)
                {
                    Areaa = Areaa + Convert.ToDouble(part.Area, CultureInfo.InvariantCulture);
                }

            }
            return Math.Round(Areaa);
        }
        /// <summary>
        /// Whole-number total of backward parts alone, which both combined getters also include.
        /// </summary>
        public Double GetBackwardLandAcquisitionArea()
        {
            Double Areaa = 0;
            if (this.HasBackwardLandAcquisition == true)
            {
                foreach (var part in this.BackwardLandAcquisition)
                {
                    Areaa = Areaa + Convert.ToDouble(part.Area, CultureInfo.InvariantCulture);
                }

            }
            return Math.Round(Areaa);
        }

        public override string ToString()
        {
            return FLURSTUECKSKENNZEICHEN;
        }

         /// <summary>
         /// Projects Centroid onto the alignment and stores the station as Baumeter and, divided by
         /// 1000, as Baukilometer, each with a Station-formatted string. Nothing changes when the
         /// alignment id is null, or when IsPart is false and the parcel has no permanently
         /// charged, temporarily charged or to-be-acquired part; unknown, residual or backward
         /// parts alone do not trigger it.
         /// </summary>
         public void SetBauKm(ObjectId<Autodesk.Civil.DatabaseServices.Alignment> alignmentId,Boolean IsPart)
        {
            if (alignmentId.IsNull==true) { return; }

            if (this.HasPermanentlyCharged==true|| this.HasTemporarilyCharged == true || this.HasToBeAcquired == true| IsPart==true)
            {
                using (var transaction = Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
                {
                    var align = alignmentId.GetObject(Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead);

                    double val1 = 0;
                    double val2 = 0;
                    // If StationOffset throws, the station stays 0, so Baumeter and Baukilometer
                    // are set to 0 rather than keeping an older value.
                    try
                    {
                        align.StationOffset(Centroid.X, Centroid.Y, ref val1, ref val2);
                    }
                    catch
                    {
                    }


                    // Strings are built from unrounded values before rounding: a station of
                    // 1234.567 gives Baumeter 1234.57 and Baukilometer 1.234567, rounded to 1.23.
                    Baumeterstring = ((AutoCAD.Extensions.Civil.DatabaseServices.Station)val1).ToString();
                    Baumeter = Math.Round(val1, 2);


                    Baukilometer = val1 / 1000;
                    BauKilometerstring = ((AutoCAD.Extensions.Civil.DatabaseServices.Station)(Double)Baukilometer).ToString();
                    Baukilometer = Math.Round(Baukilometer, 2);
                }
            }
        }

        /// <summary>
        /// Reads uppercase column names when IsSAGis is false and lowercase names otherwise; in the
        /// second scheme the centroid comes from swpx and swpy, FID_ISTGEBUCHT from id_bs, and
        /// ZAEHLER and NENNER from the flurstuecksnummer columns.
        /// </summary>
        public void SetParcelProperties(MgFeatureReader featureReader, bool IsSAGis,List<string> AllProperties)
        {
            if (IsSAGis==false)
            {

                // One try covers every read: if one throws, fields before it are already set and
                // fields after it keep their previous values.
                try
                {
                    FID = Layers.ReadProperty(featureReader, Layers.GetPropertyName(AllProperties, "FID"));
                    AREA = Layers.ReadProperty(featureReader, Layers.GetPropertyName(AllProperties, "AREA"));
                    AMTLICHEFLAECHE = Layers.ReadProperty(featureReader, Layers.GetPropertyName(AllProperties, "AMTLICHEFLAECHE"));
                    EASTING_CENTROID = Layers.ReadProperty(featureReader, Layers.GetPropertyName(AllProperties, "EASTING_CENTROID"));
                    FID_GEMARKUNG = Layers.ReadProperty(featureReader, Layers.GetPropertyName(AllProperties, "FID_GEMARKUNG"));
                    FID_GEMEINDEZUGEHOERIGKEIT = Layers.ReadProperty(featureReader, Layers.GetPropertyName(AllProperties, "FID_GEMEINDEZUGEHOERIGKEIT"));
                    FID_ISTGEBUCHT = Layers.ReadProperty(featureReader, Layers.GetPropertyName(AllProperties, "FID_ISTGEBUCHT"));
                    FLURNUMMER = Layers.ReadProperty(featureReader, Layers.GetPropertyName(AllProperties, "FLURNUMMER"));
                    // Overwrites the identifier read in the constructor; the kind queries use the
                    // new value on their next enumeration, but the Has flags and part numbers do
                    // not change.
                    FLURSTUECKSKENNZEICHEN = Layers.ReadProperty(featureReader, Layers.GetPropertyName(AllProperties, "FLURSTUECKSKENNZEICHEN"));
                    ID_ANLASS_1 = Layers.ReadProperty(featureReader, Layers.GetPropertyName(AllProperties, "ID_ANLASS_1"));
                    ID_ANLASS_2 = Layers.ReadProperty(featureReader, Layers.GetPropertyName(AllProperties, "ID_ANLASS_2"));
                    NENNER = Layers.ReadProperty(featureReader, Layers.GetPropertyName(AllProperties, "NENNER"));
                    ZAEHLER = Layers.ReadProperty(featureReader, Layers.GetPropertyName(AllProperties, "ZAEHLER"));
                    ZEITPUNKTDERENTSTEHUNG = Layers.ReadProperty(featureReader, Layers.GetPropertyName(AllProperties, "ZEITPUNKTDERENTSTEHUNG"));
                }
                catch
                {
                }
            }
            else
            {
                try
                {
                    FID = Layers.ReadProperty(featureReader, Layers.GetPropertyName(AllProperties, "id"));
                    AREA = Layers.ReadProperty(featureReader, Layers.GetPropertyName(AllProperties, "area"));
                    AMTLICHEFLAECHE = Layers.ReadProperty(featureReader, Layers.GetPropertyName(AllProperties, "amtlicheflaeche"));
                    EASTING_CENTROID = Layers.ReadProperty(featureReader, Layers.GetPropertyName(AllProperties, "swpx"));
                    Northing_CENTROID  = Layers.ReadProperty(featureReader, Layers.GetPropertyName(AllProperties, "swpy"));
                    FID_GEMARKUNG = Layers.ReadProperty(featureReader, Layers.GetPropertyName(AllProperties, "gemarkung"));
                    FID_GEMEINDEZUGEHOERIGKEIT = Layers.ReadProperty(featureReader, Layers.GetPropertyName(AllProperties, "gemeindezugehoerigkeit"));
                    FID_ISTGEBUCHT = Layers.ReadProperty(featureReader, Layers.GetPropertyName(AllProperties, "id_bs"));
                    FLURNUMMER = Layers.ReadProperty(featureReader, Layers.GetPropertyName(AllProperties, "flurnummer"));
                    FLURSTUECKSKENNZEICHEN = Layers.ReadProperty(featureReader, Layers.GetPropertyName(AllProperties, "flurstueckskennzeichen"));
                    NENNER = Layers.ReadProperty(featureReader, Layers.GetPropertyName(AllProperties, "flurstuecksnummer_nenner"));
                    ZAEHLER = Layers.ReadProperty(featureReader, Layers.GetPropertyName(AllProperties, "flurstuecksnummer_zaehler"));
                    ZEITPUNKTDERENTSTEHUNG = Layers.ReadProperty(featureReader, Layers.GetPropertyName(AllProperties, "zeitpunktderentstehung"));
                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// Chains lookups: FID_ISTGEBUCHT finds a Buchungsstelle, its FID_ISTBESTANDTEILVON selects
        /// each Namensnummer with that value, each FID_BENENNT finds an Owner, and the owner's FID
        /// finds a relation whose FID_ANSCHRIFT picks the address. Both IsSAGis branches follow the
        /// same chain.
        /// </summary>
        public void SetOwners(List<Buchungsstelle> Buchungsstelles, List<Namensnummer> Namensnummers, List<Owner> AllOwners, List<AddressInfo> AllAddresses, List<PersonAddressRelation> Relations, bool IsSAGis)
        {

            if (IsSAGis==false)
            { try
                {



                    // With no matching Buchungsstelle this is null, the dereference below throws
                    // and the outer catch ends the method with no owners added.
                    var Buchungsstelle = Buchungsstelles.Where(b => b.FID == this.FID_ISTGEBUCHT).FirstOrDefault();
                    var BuchungsblattID = Buchungsstelle.FID_ISTBESTANDTEILVON;
                    foreach (var ownersnumber in Namensnummers.Where(n => n.FID_ISTBESTANDTEILVON == Buchungsstelle.FID_ISTBESTANDTEILVON))
                    {
                        // A missing owner throws on owner.FID; this inner catch skips just that
                        // entry and the loop goes on.
                        try
                        {
                            string AddressID = "";
                            var owner = AllOwners.Where(ow => ow.FID == ownersnumber.FID_BENENNT).FirstOrDefault();
                            // Only the first relation per owner is used; with none, AddressID
                            // stays empty.
                            AddressID = Relations.Where(r => r.FID_PARENT == owner.FID).FirstOrDefault()?.FID_ANSCHRIFT ?? "";
                            owner.Address = AllAddresses.Where(a => a.FID == AddressID).FirstOrDefault();
                            // The Owner object from AllOwners itself is added, so parcels sharing
                            // an owner share one instance and its Address; the list is appended
                            // to, so a second call adds the owners again.
                            this.Owners.Add(owner);
                        }
                        catch
                        {

                        }

                    }
                }
                catch { }
            }
            else
            {try
            {



            var Buchungsstelle = Buchungsstelles.Where(b => b.FID == this.FID_ISTGEBUCHT).FirstOrDefault();
           
            foreach (var ownersnumber in Namensnummers.Where(n => n.FID_ISTBESTANDTEILVON == Buchungsstelle.FID_ISTBESTANDTEILVON))
            {
                try
                {
                    var owner = AllOwners.Where(ow => ow.FID == ownersnumber.FID_BENENNT).FirstOrDefault();
                    string AddressID = Relations.Where(r => r.FID_PARENT == owner.FID).FirstOrDefault()?.FID_ANSCHRIFT ?? "";
                    owner.Address = AllAddresses.Where(a => a.FID == AddressID).FirstOrDefault();
                    this.Owners.Add(owner);
                }
                catch
                {

                }

            }
            }
            catch { }
            }

        }

        public void SetfSTNUTZUNGs(List<FSTNUTZUNG> fSTNUTZUNGs)
        {
            // Keeps usages matching both FID and the parcel identifier and replaces any earlier
            // list; ToList fixes the result, so later changes to either field do not alter it.
            this.FSTNUTZUNGs =  fSTNUTZUNGs.Where(f => f.Fst_ID == this.FID && f.Flurstueckskennzeichen == this.FLURSTUECKSKENNZEICHEN).ToList();
        }
        
    }
}
