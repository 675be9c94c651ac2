/*
 * Describes one element of an Achse with its numeric values, two Achshauptpunkt links and the
 * owning Achse; doubles are never null, so Add's null check never skips an unset one and it is
 * written as 0.
 */
using Oklabi_NET;

namespace Oklabi.NET.Wrapper
{
	public class Achselement : OkstraObject
	{
		[OkstraVersion(OklabiVersion.V2022_0)]
		[KeyTable("Achselementtyp")]
		public string Elementtyp { get; set; }

		[OkstraVersion(OklabiVersion.V2022_0)]
		public double Anfangsstation_rechnerisch { get; set; }

		[OkstraVersion(OklabiVersion.V2022_0)]
		public double Laenge { get; set; }

		[OkstraVersion(OklabiVersion.V2022_0)]
		public double Richtung { get; set; }

		[OkstraVersion(OklabiVersion.V2022_0)]
		public double Parameter { get; set; }

		[OkstraVersion(OklabiVersion.V2022_0)]
		public double Radius_zu_Beginn { get; set; }

		[OkstraVersion(OklabiVersion.V2022_0)]
		public double Radius_am_Ende { get; set; }

		[OkstraVersion(OklabiVersion.V2022_0)]
		public Achshauptpunkt beginnt_bei_Achshauptpunkt { get; set; }

		[OkstraVersion(OklabiVersion.V2022_0)]
		public Achshauptpunkt endet_bei_Achshauptpunkt{ get; set; }

		/// <summary>
		/// Only this side of the link is set: the element is not put into the Achse's
		/// hat_Achselement set, and Add writes the link only if that Achse was added first.
		/// </summary>
		[OkstraVersion(OklabiVersion.V2022_0)]
		public Achse gehoert_zu_Achse { get; set; }
	}
}
