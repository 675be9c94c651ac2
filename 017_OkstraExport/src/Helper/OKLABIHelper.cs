namespace OkstraExport.Helper;

using Oklabi_NET;

/// <summary>
/// Helper-Klasse, welche Methoden zur Umwandlung von OKSTRA(OPT) Objekten in Oklabi.NET Objekte enthält.
/// </summary>
public class OKLABIHelper
{
	/// <summary>
	/// Gibt alle Bundesländer anhand der CSV-Dateien im fbliste-Ordner zurück.
	/// </summary>
	/// <returns>Liste von <see cref="BundesLand"/>-Objekten, die alle eingelesenen Bundesländer und ihre Versionen repräsentieren.</returns>
	public static List<BundesLand> GetAllStates()
	{
		var ALLStates = new List<BundesLand>();

		// Reads every CSV in the fbliste folder next to the running assembly; a missing folder
		// throws, and a badly named file stops the whole listing.
		foreach (var item in Directory.GetFiles(Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), "fbliste"), "*.csv"))
		{
			var state = ConvertTOBundesLand(item);
			ALLStates.Add(state);
		}

		return ALLStates;
	}

	/// <summary>
	/// Konvertiert einen Dateinamen in ein <see cref="BundesLand"/>-Objekt.
	/// </summary>
	/// <param name="FileName">Der Dateiname, aus dem das Bundesland und dessen Version extrahiert werden soll.</param>
	/// <returns>Ein <see cref="BundesLand"/>-Objekt, das das aus dem Dateinamen extrahierte Bundesland und dessen Version repräsentiert.</returns>
	private static BundesLand ConvertTOBundesLand(string FileName)
	{
		FileName = Path.GetFileNameWithoutExtension(FileName);

		// The file name must look like "prefix-State-VV": the state is the text between the first
		// and last dash, and the last segment gives the version digits, e.g. "x-Bayern-21" yields
		// Bayern, 2 and 1.
		var VollKurz = FileName.Substring(FileName.IndexOf('-') + 1);
		var Land = VollKurz.Remove(VollKurz.LastIndexOf('-'));
		var Version = VollKurz.Substring(VollKurz.LastIndexOf('-') + 1);
		// Only the first two characters of the version segment are read, each as one digit; a
		// shorter segment throws.
		var VersionTOP = Convert.ToInt32(Version.Substring(0, 1));
		var VersionOWN = Convert.ToInt32(Version.Substring(1, 1));

		return new BundesLand(Land, VersionTOP, VersionOWN);
	}

	/// <summary>
	/// Konvertiert eine Autodesk.AutoCAD.Geometry.Point3dCollection in ein GeoFlaeche-Objekt.
	/// </summary>
	/// <param name="Boundary">Eine Sammlung von 3D-Punkten, die die Begrenzung repräsentieren.</param>
	/// <returns>Ein GeoFlaeche-Objekt, das aus der Sammlung von 3D-Punkten erstellt wurde.</returns>
	public static GeoFlaeche GetFlaechengeometrie(Autodesk.AutoCAD.Geometry.Point3dCollection Boundary)
	{
		// Only X and Y are kept; heights are dropped. The ring is passed as given, without closing
		// it.
		var Geo = GeoLinie.Erzeuge();
		foreach (Autodesk.AutoCAD.Geometry.Point3d point in Boundary)
		{
			Geo.FuegeHinzu(GeoPunkt.Erzeuge(Koordinate.Erzeuge(point.X, point.Y)));
		}

		return GeoFlaeche.Erzeuge(Geo);
	}

	/// <summary>
	/// Konvertiert einen OKSTRA-Datumswert in ein Oklabi.NET.Datum-Objekt.
	/// </summary>
	/// <param name="Date">Der OKSTRA-Datumswert als Zeichenkette.</param>
	/// <returns>Ein Oklabi.NET.Datum-Objekt, das den angegebenen OKSTRA-Datumswert repräsentiert.</returns>
	public static Oklabi_NET.Datum GetOkstraDate(string Date)
	{
		if (!string.IsNullOrEmpty(Date))
		{
			// Strips a TIMESTAMP '...' wrapper before parsing; parsing uses the current culture.
			System.DateTime date = DateTime.Parse(Date.Replace("TIMESTAMP '", "").Replace("'", ""));
			return Datum.Erzeuge(date.Year, date.Month, date.Day);
		}
		// An empty or missing date becomes the all-zero date, which is also what owner matching
		// compares against.
		return Datum.Erzeuge(0, 0, 0);
	}
}
