namespace OkstraExport.Helper
{
	/// <summary>
	/// Repräsentiert ein Bundesland mit seinem Namen und der Versionsnummer.
	/// </summary>
	public class BundesLand
	{
		/// <summary>
		/// Gibt den Namen des Bundeslandes und die Versionsnummer als Zeichenkette zurück.
		/// </summary>
		/// <returns>Eine Zeichenkette, die den Namen des Bundeslandes und die Versionsnummer enthält.</returns>
		public string Name { get; set; }

		/// <summary>
		/// Gibt den amtlichen Namen des Bundeslandes zurück.
		/// </summary>
		public string StateName { get; set; }

		/// <summary>
		/// Gibt die obere Versionsnummer des Bundeslandes zurück.
		/// </summary>
		public int VersionHigh { get; set; }

		/// <summary>
		/// Gibt die untere Versionsnummer des Bundeslandes zurück.
		/// </summary>
		public int VersionLow { get; set; }

		/// <summary>
		/// Konstruktor für BundesLand.
		/// </summary>
		/// <param name="stateName">Der Name des Bundeslandes.</param>
		/// <param name="VH">Die obere Versionsnummer des Bundeslandes.</param>
		/// <param name="VL">Die untere Versionsnummer des Bundeslandes.</param>
		public BundesLand(string stateName, int VH, int VL)
		{
			StateName = stateName;
			VersionLow = VL;
			VersionHigh = VH;

			// Name is set once here; changing the state or version properties later does not
			// update it, while ToString always reflects the current values.
			Name = $"{StateName} {VersionHigh}.{VersionLow}";
		}

		/// <summary>
		/// Gibt den Namen des Bundeslandes und die Versionsnummer als Zeichenkette zurück.
		/// </summary>
		/// <returns>Eine Zeichenkette, die den Namen des Bundeslandes und die Versionsnummer enthält.</returns>
		public override string ToString()
		{
			// Gives the same text as Name at construction, e.g. state "Bayern" with versions 2 and
			// 1 gives "Bayern 2.1".
			return $"{StateName} {VersionHigh}.{VersionLow}";
		}
	}
}
