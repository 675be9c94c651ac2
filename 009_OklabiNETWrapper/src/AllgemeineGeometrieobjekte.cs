/*
 * Groups the nested general geometry kinds: area, line and point objects, labels, DGM, triangles,
 * break lines and symbols. Each nested class derives directly from OkstraObject, so Database finds
 * it and matches it to a store object kind by its short name. Null geometries are skipped,
 * key-table texts go through entry lookup, and references are written only to objects already
 * added. Dreieck and Bruchkante keep their DGM link two-way in their setters, so reading either
 * side of that link fills the same DGM set.
 */
using Oklabi_NET;

namespace Oklabi.NET.Wrapper
{
	/// <summary>
	/// The outer class holds no data and is no OkstraObject; only its nested classes are matched to
	/// store kinds.
	/// </summary>
	public class AllgemeineGeometrieobjekte
	{


		public class allgemeines_Flaechenobjekt : OkstraObject
		{
			[OkstraVersion(OklabiVersion.V2022_0)]
			public GeoFlaeche Flaechengeometrie { get; set; }

			[OkstraVersion(OklabiVersion.V2022_0)]
			public string fachliche_Bedeutung { get; set; }

			[OkstraVersion(OklabiVersion.V2022_0)]
			public HashSet<Kommunikationsobjekt> zu_Kommunikationsobjekt { get; set; } = new();
		}
		public class allgemeines_Linienobjekt : OkstraObject
		{
			[OkstraVersion(OklabiVersion.V2022_0)]
			public GeoLinie Liniengeometrie { get; set; }

			[OkstraVersion(OklabiVersion.V2022_0)]
			public string fachliche_Bedeutung { get; set; }

			[OkstraVersion(OklabiVersion.V2022_0)]
			public HashSet<Kommunikationsobjekt> zu_Kommunikationsobjekt { get; set; } = new();
		}
		public class allgemeines_Punktobjekt : OkstraObject
		{
			[OkstraVersion(OklabiVersion.V2022_0)]
			public GeoPunkt Punktgeometrie { get; set; }

			[OkstraVersion(OklabiVersion.V2022_0)]
			public string Punktnummer { get; set; }

			[OkstraVersion(OklabiVersion.V2022_0)]
			public string fachliche_Bedeutung { get; set; }

			/// <summary>
			/// These sets and Dreieck.hat_Punkte or Bruchkante.hat_Punkt point at each other; Add
			/// writes each side only for members already added, so the add order decides which
			/// direction reaches the store.
			/// </summary>
			[OkstraVersion(OklabiVersion.V2022_0)]
			public HashSet<Dreieck> in_Dreieck { get; set; } = new();

			[OkstraVersion(OklabiVersion.V2022_0)]
			public HashSet<Bruchkante> in_Bruchkante { get; set; } = new();

			[OkstraVersion(OklabiVersion.V2022_0)]
			public HashSet<Kommunikationsobjekt> zu_Kommunikationsobjekt { get; set; } = new();

			[OkstraVersion(OklabiVersion.V2022_0)]
			public HashSet<Symbol> hat_Symbol { get; set; } = new(); 

		}
		public class Beschriftung : OkstraObject
		{
			[OkstraVersion(OklabiVersion.V2022_0)]
			public GeoPunkt Punktgeometrie { get; set; }

			[OkstraVersion(OklabiVersion.V2022_0)]
			public GeoPunkt Bezugsposition { get; set; }

			[OkstraVersion(OklabiVersion.V2022_0)]
			public string Text { get; set; }

			[OkstraVersion(OklabiVersion.V2022_0)]
			public string Textbedeutung { get; set; }

			[OkstraVersion(OklabiVersion.V2022_0)]
			public double Drehwinkel { get; set; }

			[OkstraVersion(OklabiVersion.V2022_0)]
			public Textausgestaltung Textausgestaltung { get; set; }

			[OkstraVersion(OklabiVersion.V2022_0)]
			public HashSet<Kommunikationsobjekt> zu_Kommunikationsobjekt { get; set; } = new();
		}
		/// <summary>
		/// Owner of triangles and break lines; a Dreieck or Bruchkante adds itself to these sets
		/// when its in_DGM is assigned.
		/// </summary>
		public class DGM : OkstraObject
		{
			[OkstraVersion(OklabiVersion.V2022_0)]
			public string Bezeichnung { get; set; }

			[OkstraVersion(OklabiVersion.V2022_0)]
			[KeyTable("Art_DGM")]
			public string Art_DGM { get; set; }

			[OkstraVersion(OklabiVersion.V2022_0)]
			public string Informationstext { get; set; }

			[OkstraVersion(OklabiVersion.V2022_0)]
			public string Herkunft { get; set; }

			[OkstraVersion(OklabiVersion.V2022_0)]
			public HashSet<Dreieck> hat_Dreiecke { get; set; } = new ();

			[OkstraVersion(OklabiVersion.V2022_0)]
			public HashSet<Bruchkante> hat_Bruchkante { get; set; } = new();

			[OkstraVersion(OklabiVersion.V2022_0)]
			public HashSet<Kommunikationsobjekt> zu_Kommunikationsobjekt { get; set; } = new();
		}

        public class Dreieck : OkstraObject
        {
			/// <summary>
			/// Backing field, so the setter can also register this triangle in the DGM's
			/// hat_Dreiecke set.
			/// </summary>
			private AllgemeineGeometrieobjekte.DGM _in_DGM;

			[OkstraVersion(OklabiVersion.V2022_0)]
			public int Dreiecksnummer { get; set; }

			[OkstraVersion(OklabiVersion.V2022_0)]
			public string Dreiecksbedeutung { get; set; }

			[OkstraVersion(OklabiVersion.V2022_0)]
			public string Informationstext { get; set; }
			[OkstraVersion(OklabiVersion.V2022_0)]
			public AllgemeineGeometrieobjekte.DGM in_DGM { 
				get => _in_DGM; 
				// Assigning a DGM stores it and adds this triangle to its hat_Dreiecke HashSet, so
				// assigning twice or reading the link from both sides still leaves one entry;
				// assigning null stores null, then throws when hat_Dreiecke is read from it.
				set { _in_DGM = value; _in_DGM.hat_Dreiecke.Add(this); } }



			/// <summary>
			/// A list of key-table codes: Add looks up each text on its own in the
			/// Seiteneigenschaft table and drops any that fail.
			/// </summary>
			[OkstraVersion(OklabiVersion.V2022_0)]
			[KeyTable("Seiteneigenschaft")]
			public List<string> Seiteneigenschaft { get; set; } = new();

			[OkstraVersion(OklabiVersion.V2022_0)]
			public HashSet<allgemeines_Punktobjekt> hat_Punkte { get; set; } = new();
		}

		public class Bruchkante : OkstraObject
		{
			private AllgemeineGeometrieobjekte.DGM _in_DGM;

            [OkstraVersion(OklabiVersion.V2022_0)]
			public string fachliche_Bedeutung { get; set; }

			[OkstraVersion(OklabiVersion.V2022_0)]
			public AllgemeineGeometrieobjekte.DGM in_DGM { 
				get => _in_DGM;
				// Same two-way rule as Dreieck.in_DGM: the break line joins the DGM's
				// hat_Bruchkante set, and null throws after being stored.
				set { _in_DGM = value; _in_DGM.hat_Bruchkante.Add(this);}
			}

			[OkstraVersion(OklabiVersion.V2022_0)]
			public HashSet<AllgemeineGeometrieobjekte.allgemeines_Punktobjekt> hat_Punkt { get; set; } = new();

		}

		public class Symbol : OkstraObject
		{
			[OkstraVersion(OklabiVersion.V2022_0)]
			public GeoPunkt Punktgeometrie { get; set; }

			[OkstraVersion(OklabiVersion.V2022_0)]
			public string Symbolbedeutung { get; set; }

			[OkstraVersion(OklabiVersion.V2022_0)]
			public double Breite_links { get; set; }

			[OkstraVersion(OklabiVersion.V2022_0)]
			public double Breite_rechts { get; set; }

			[OkstraVersion(OklabiVersion.V2022_0)]
			public double Hoehe_oben { get; set; }

			[OkstraVersion(OklabiVersion.V2022_0)]
			public double Hoehe_unten { get; set; }

			/// <summary>
			/// Uses the same Einheit table as Textausgestaltung.Einheit.
			/// </summary>
			[OkstraVersion(OklabiVersion.V2022_0)]
			[KeyTable("Einheit")]
			public string Einheit { get; set; }

			[OkstraVersion(OklabiVersion.V2022_0)]
			public double Drehwinkel { get; set; }

			/// <summary>
			/// A single reference that, unlike the DGM links, is not mirrored into the point
			/// object's hat_Symbol set.
			/// </summary>
			[OkstraVersion(OklabiVersion.V2022_0)]
			public AllgemeineGeometrieobjekte.allgemeines_Punktobjekt mit_Bezug_auf_allg_Punktobjekt { get; set; } 
		}
	}
}
