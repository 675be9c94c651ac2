/*
 * Builds an OKSTRA database from land-acquisition parcels and writes it to a file, all within the
 * constructor. The constructor creates the database for the given state's version. AddData then
 * groups the parcels under the Gemarkung objects read from the parcel layer, and AddFlurstueck
 * turns each parcel into a Flurstueck with its acquisition part areas, owner links and land-use
 * part areas. Owners and land-use kinds are kept in the two public lists, so only one object is
 * added per distinct owner or kind across the whole export. The export service is created only
 * after all objects are in the database.
 */
using Autodesk.Gis.Map.Platform;
using Grunderwerb.Geospatial;
using Grunderwerb.Geospatial.Data;
using OkstraExport.Helper;
using Oklabi_NET;
using Oklabi.NET.Wrapper;
using AcApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace OkstraExport
{
	public class Create
	{
		/// <summary>
		/// Every Person added to the database during this export; AddPersonFlurstueck searches it
		/// to reuse an owner who appears on several parcels.
		/// </summary>
		public List<Person> ALLAddedOwners { get; set; }

		/// <summary>
		/// Every Nutzungsart added so far, looked up by its ALK key in AddNutzungART.
		/// </summary>
		public List<Nutzungsart> ALLAddedNutzung { get; set; }

		public Create(BundesLand State, FileInfo filePath, IEnumerable<Parcel> Parcels, AcMapLayer FlurstueckLayer, bool IsSAGis)
		{
			ALLAddedOwners = new List<Person>();
			ALLAddedNutzung = new List<Nutzungsart>();

			// The state's two version numbers and its name select the feature list version used
			// for the database.
			var DB = new Database(OkstraVersion.Parse("2.021"), FblVersion.Erzeuge(State.VersionHigh, State.VersionLow, State.StateName));
			AddData(DB, Parcels, FlurstueckLayer, IsSAGis);

			var Inhalt = new Dictionary<eMetadaten, string>();
			Inhalt.Add(eMetadaten.Software, "Autodesk CIVIL 3D - Grunderwerb App");

			// This runs after AddData, so the written data holds every object added above.
			var exportService = new ExportService(DB.Datenbestand);
			exportService.Write(filePath, Inhalt);
		}

		private void AddData(Database DB, IEnumerable<Parcel> Parcels, AcMapLayer FlurstueckLayer, bool IsSAGis)
		{
			var All = Layers.GetOkstraGemarkung(FlurstueckLayer, IsSAGis);

			// With no Gemarkung entries, all parcels are exported, and each gets a fresh empty
			// Gemarkung in AddFlurstueck.
			if (All.Count == 0)
			{
				AddFlurstueck(Parcels.ToList(), DB, null);
				return;
			}
			foreach (var Gemarkung in All)
			{
				var OkstraObjekt = new Oklabi.NET.Wrapper.Gemarkung
				{
					Schluessel = Gemarkung.SCHLUESSELGESAMT
				};

				DB.Add(OkstraObjekt);

				// Only parcels whose FID_GEMARKUNG equals this entry's FID_SCHLUESSEL go under it;
				// a parcel that matches no entry is not exported.
				var List = Parcels.Where(p => p.FID_GEMARKUNG == Gemarkung.FID_SCHLUESSEL).ToList();
				AddFlurstueck(List, DB, OkstraObjekt);
			}
		}

		private void AddFlurstueck(List<Parcel> Parcels, Database DB, Oklabi.NET.Wrapper.Gemarkung OklabiGemarkung)
		{
			// Separators for splitting the part-area IDs below.
			var rr = new char[2] { '.', ' ' };

			foreach (var flurstueck in Parcels)
			{
				// Any failure while building one parcel skips only the rest of that parcel and is
				// written to the command line; objects already added to the database for it, such
				// as the parcel itself, stay in the export.
				try
				{
					var FlurstueckartObject = new Flurstueck
					{
						in_Gemarkung = OklabiGemarkung != null ? OklabiGemarkung : new Oklabi.NET.Wrapper.Gemarkung(),
						Flurstueck_Zaehler = flurstueck.ZAEHLER.ToString(),
						Flurstueck_Nenner = flurstueck.NENNER.ToString(),
						Lage = "ohne Lage",
						Flaeche = Convert.ToDouble(flurstueck.AREA, System.Globalization.CultureInfo.InvariantCulture),
						Baukilometer = flurstueck.Baukilometer,
						Flaechengeometrie = OKLABIHelper.GetFlaechengeometrie(flurstueck.Boundary)
					};

					DB.Add(FlurstueckartObject);
					// Maximum number of pieces Split returns, so index 2 holds everything after
					// the second separator: "A.B C" gives "C", and "A.B C.D" gives "C.D". An ID
					// with fewer than three pieces throws, and the catch below reports it.
					System.Int32 Nummertest = 3;

					if (flurstueck.HasUnknownArea)
					{
						foreach (var Part in flurstueck.UnknownArea)
						{
							AddErFlaeche(DB, FlurstueckartObject, "?", "?", Part.Erwerbszweck, flurstueck.LabelID, Part);
						}
					}
					// Each acquisition kind passes its own code, from "1" to "5", as Erwerbsart,
					// and the part number comes from the third piece of an ID.
					if (flurstueck.HasToBeAcquired)
					{
						string Nummer = flurstueck.ToBeAcuriqedID.Split(rr, Nummertest)[2].ToString();
						foreach (var Part in flurstueck.ToBeAcquired)
						{
							AddErFlaeche(DB, FlurstueckartObject, "1", Part.Erwerbszweck, Nummer, flurstueck.LabelID, Part);
						}
					}
					if (flurstueck.HasTemporarilyCharged)
					{
						string Nummer = flurstueck.TemporarilyChargedID.Split(rr, Nummertest)[2].ToString();
						foreach (var Part in flurstueck.TemporarilyCharged)
						{
							AddErFlaeche(DB, FlurstueckartObject, "2", Part.Erwerbszweck, Nummer, flurstueck.LabelID, Part);
						}
					}
					if (flurstueck.HasPermanentlyCharged)
					{
						string Nummer = flurstueck.PermanentlyChargedID.Split(rr, Nummertest)[2].ToString();
						foreach (var Part in flurstueck.PermanentlyCharged)
						{
							AddErFlaeche(DB, FlurstueckartObject, "3", Part.Erwerbszweck, Nummer, flurstueck.LabelID, Part);
						}
					}
					if (flurstueck.HasResidualLandAcquisition)
					{
						// Residual parts, and backward parts below, take their number from the
						// to-be-acquired ID and fall back to "?" when that ID is empty.
						string Nummer = "?";
						if (!string.IsNullOrEmpty(flurstueck.ToBeAcuriqedID))
							Nummer = flurstueck.ToBeAcuriqedID.Split(rr, Nummertest)[2].ToString();

						foreach (var Part in flurstueck.ResidualLandAcquisition)
						{
							AddErFlaeche(DB, FlurstueckartObject, "4", Part.Erwerbszweck, Nummer, flurstueck.LabelID, Part);
						}
					}
					if (flurstueck.HasBackwardLandAcquisition)
					{
						string Nummer = "?";
						if (!string.IsNullOrEmpty(flurstueck.ToBeAcuriqedID))
							Nummer = flurstueck.ToBeAcuriqedID.Split(rr, Nummertest)[2].ToString();
						foreach (var Part in flurstueck.BackwardLandAcquisition)
						{
							AddErFlaeche(DB, FlurstueckartObject, "5", Part.Erwerbszweck, Nummer, flurstueck.LabelID, Part);
						}
					}
					foreach (var owner in flurstueck.Owners)
					{
						AddPersonFlurstueck(DB, FlurstueckartObject, owner);
					}
					foreach (var fst in flurstueck.FSTNUTZUNGs)
					{
						AddNutzungART(DB, FlurstueckartObject, fst);
					}
				}
				catch (Exception ex)
				{
					// Printing this message requires an active drawing document.
					AcApp.DocumentManager.MdiActiveDocument.Editor.WriteMessage($"\nParcel {flurstueck.ZAEHLER}/{flurstueck.NENNER} is incomplete: {ex.Message}\n");
				}
			}
		}

		private void AddErFlaeche(Database DB, Flurstueck flurstueck, string ErwerbsArt, string Erwerbszweck, string PartID, string LabelID, LaPart part)
		{
			// Every part area gets plan number "1" and is tied to its parcel through in_Flurstueck
			// and the parcel's LabelID.
			var ErwerbsteilflaecheArt = new Erwerbsteilflaeche
			{
				in_Flurstueck = flurstueck,
				laufende_Nummer_Flurstueck = LabelID,
				laufende_Nummer_Teilflaeche = PartID,
				GE_Plannummer = "1",
				Bedarfsflaeche = part.Area,
				Baukilometer = part.Baukilometer,
				Erwerbsart = ErwerbsArt,
				Erwerbszweck = Erwerbszweck,
				Flaechengeometrie = OKLABIHelper.GetFlaechengeometrie(part.Boundary)
			};

			DB.Add(ErwerbsteilflaecheArt);
		}

		private void AddPersonFlurstueck(Database DB, Flurstueck FlurstueckartObject, Owner owner)
		{
			if (owner == null)
				return;

			// An owner counts as already exported when last name or company, first name, birth
			// name and birth date all match; birth dates are compared after the same conversion
			// used when the Person was stored.
			var ListeAlleOwner = ALLAddedOwners
			                   .Where(p => p.Name.Equals(owner.NACHNAMEODERFIRMA) &&
			                               p.Vorname.Equals(owner.VORNAME) &&
			                               p.Geburtsname.Equals(owner.GEBURTSNAME) &&
			                               p.Geburtsdatum.IstGleich(OKLABIHelper.GetOkstraDate(owner.GEBURTSDATUM)))
			                   .FirstOrDefault();
			// Each parcel gets its own link object, even when the Person is reused.
			var personFlurstueckArt = new Person_Flurstueck { Flurstueck = FlurstueckartObject, Verhaeltnis = "V", Bemerkung = "Ohne Bemerkung" };
			if (ListeAlleOwner != null)
			{
				personFlurstueckArt.Person = ListeAlleOwner;
			}
			else
			{
				var Person = new Person()
				{
					Name = owner.NACHNAMEODERFIRMA,
					Vorname = owner.VORNAME,
					Firma = owner.NACHNAMEODERFIRMA,
					Titel = owner.AKADEMISCHERGRAD,
					Geburtsname = owner.GEBURTSNAME,
					Geburtsdatum = OKLABIHelper.GetOkstraDate(owner.GEBURTSDATUM)
				};

				// The Person is registered before its address is built, so later parcels find it
				// whether or not it has an address.
				ALLAddedOwners.Add(Person);

				if (owner.Address != null)
				{
					// A new Land and a new address are added for each new owner, and the country
					// value fills both the code and the name.
					var Land = new Land()
					{
						postalischer_Code = owner.Address.BESTIMMUNGSLAND,
						LandName = owner.Address.BESTIMMUNGSLAND
					};
					DB.Add(Land);
					var adress = new Adressdaten()
					{
						Land = Land,
						Postleitzahl = owner.Address.POSTLEITZAHLPOSTZUSTELLUNG,
						Strasse = owner.Address.STRASSE + " " + owner.Address.HAUSNUMMER,
						Ort = owner.Address.ORT_POST,
					};
					DB.Add(adress);
					Person.Anschrift = adress;
				}

				DB.Add(Person);
				personFlurstueckArt.Person = Person;
			}
			DB.Add(personFlurstueckArt);
		}

		private void AddNutzungART(Database DB, Flurstueck FlurstueckartObject, FSTNUTZUNG fsTNUTZUNG)
		{
			// Land-use kinds are shared by OKSTRAKEY, and the first matching entry is reused.
			var List = ALLAddedNutzung
			           .Where(n => n.Nutzungsartschluessel_ALK == fsTNUTZUNG.Nutzungart.OKSTRAKEY)
			           .FirstOrDefault();
			// The area string is parsed with the invariant culture, so "12.5" reads as 12.5
			// whatever the machine's locale.
			Nutzungsartteilflaeche nutzungartteilflaecheArt = new Nutzungsartteilflaeche
			{
				Bestandsstatus = "6",
				Flaechengeometrie = OKLABIHelper.GetFlaechengeometrie(fsTNUTZUNG.Boundary),
				Teilflaeche = Convert.ToDouble(fsTNUTZUNG.Area, System.Globalization.CultureInfo.InvariantCulture),
				von_Flurstueck = FlurstueckartObject
			};

			if (List != null)
			{
				nutzungartteilflaecheArt.hat_Nutzungsart = List;
			}
			else
			{
				var Nutzungsart = new Nutzungsart
				{
					Bezeichnung = fsTNUTZUNG.Nutzungart.Value,
					Nutzungsartschluessel_ALK = fsTNUTZUNG.Nutzungart.OKSTRAKEY
				};
				DB.Add(Nutzungsart);
				ALLAddedNutzung.Add(Nutzungsart);
				nutzungartteilflaecheArt.hat_Nutzungsart = Nutzungsart;
			}
			DB.Add(nutzungartteilflaecheArt);
		}
	}
}
