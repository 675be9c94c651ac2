/*
 * Writes an HTML table of the parcels that are to be acquired or charged. CreateReport puts the
 * output of toReport into a body, adds a head with a style block and writes the page to the path.
 * toReport builds four header rows, then one row for each parcel that has at least one of five
 * flags set, with one get* helper per cell. Within a row the ID, Bau-Km and area cells stack one
 * line per applicable kind in a fixed order: acquisition, then temporary, then permanent. Missing
 * values are padded with <br/> so that lines in neighbouring cells stay level.
 */
using Grunderwerb.Geospatial.Data;
using Grunderwerb.Reports.Utilities;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc.Rendering;
using System.Globalization;
using System.Net;
using System.Text.Encodings.Web;

namespace Grunderwerb.Reports
{
    internal class HtmlReporter : AbstractReporter
    {
        /// <summary>
        /// Holds the same value as ReportPath; CreateReport writes the file here.
        /// </summary>
        private string path { get; }

        public HtmlReporter(string reportPath, IEnumerable<Parcel> parcelsFromDrawing, string beschreibung1, string beschreibung2, string blattNr) : base(reportPath, parcelsFromDrawing, beschreibung1, beschreibung2, blattNr) 
        {
            path = reportPath;
        }

        /// <summary>
        /// The body is filled before the head, but the head is appended to the html element first,
        /// so the written page still reads head, then body.
        /// </summary>
        public override void CreateReport()
        {
            var html = new TagBuilder("html");
            var head = new TagBuilder("head");
            var body = new TagBuilder("body");
            body.InnerHtml.AppendHtml(toReport());
            // The align-right class is the one that Td and Div produce for the alignment "right",
            // which the area cells use; other alignments get classes with no rule here.
            head.InnerHtml.AppendHtml(
               "<style>\r\n    table {\r\n        width: 100%;\r\n        border-collapse: collapse;\r\n    }\r\n    .align-right {\r\n        text-align: right;\r\n    }\r\n</style>");
            html.InnerHtml.AppendHtml(head);
            html.InnerHtml.AppendHtml(body);
            // StreamWriter creates or overwrites the file, and the using declaration flushes and
            // closes it when the method returns.
            using var writer = new StreamWriter(path);
            // The encoder applies only to text added through Append; everything added through
            // AppendHtml, which covers most cell content, is written unchanged.
            html.WriteTo(writer, HtmlEncoder.Default);
        }

        /// <summary>
        /// Builds a centred level-1 title and a two-row table with an empty sheet-number cell and
        /// the current date in day.month.four-digit-year form. The builder capacity of 2 matches
        /// the two appended items.
        /// </summary>
        private IHtmlContent GetHeader()
        {
            HtmlContentBuilder contentBuilder = new HtmlContentBuilder(2);
            contentBuilder.AppendHtml(Html.H(1, "Grunderwerbsverzeichnis"));
            contentBuilder.AppendHtml(Html.Div(Html.Table(new[]{
                Html.Tr(
                    Html.Td("zu Unterlage / Blatt-Nr.:"),
                    Html.Td("")),
                Html.Tr(
                    Html.Td("Datum:"),
                    Html.Td(DateTime.Now.ToString("dd.MM.yyyy")))
            }), ""));
            return contentBuilder;
        }

        /// <summary>
        /// The table has 11 columns. Header row 1 is 7 + 4 columns wide. Its first cell spans two
        /// rows, so header row 2 holds only the 4-column date cell. Header rows 3 and 4 and every
        /// parcel row have exactly 11 cells.
        /// </summary>
        private IHtmlContent toReport()
        {
            HtmlContentBuilder htmlContentBuilder = new HtmlContentBuilder();
            var colrows = new List<IHtmlContent>();

            // The captions and sheet number are HTML-encoded here because Th inserts its text as
            // raw HTML; Html.Br stays raw so that it still breaks the line.
            var colrow1 = Html.Tr("#D3D3D3", Html.Th("Grunderwerbsverzeichnis " + Html.Br + WebUtility.HtmlEncode(Beschreibung1) + Html.Br + WebUtility.HtmlEncode(Beschreibung2), "centre", "border:1px solid black", 7, 2),
                Html.Th("zu Unterlage / Blatt-Nr.: " + WebUtility.HtmlEncode(BlattNr), "left", "border:1px solid black", 4, 1));
            var colrow2 = Html.Tr("#D3D3D3",
                Html.Th("Datum: " + DateTime.Now.ToString("dd.MM.yyyy"), "left", "border:1px solid black", 4, 1));

            var colrow3 = Html.Tr("#D3D3D3",
                Html.Th("lfd." + Html.Br + "Nr.", "centre", "border:1px solid black"),
                Html.Th("Bau-Km", "centre", $"border:1px solid black"),
                Html.Th($"Eigent&uuml;mer:{Html.Br}Name, Vorname{Html.Br}Stra&szlig;e{Html.Br}Wohnort", "centre", $"border:1px solid black"),
                Html.Th($"Grundbuch{Html.Br}von{Html.Br}Band  Blatt ", "centre", $"border:1px solid black"),
                Html.Th($"Gemarkung" + Html.Br + "Flur &nbsp; &nbsp; Flurst&uuml;ck", "centre", $"border:1px solid black"),
                Html.Th("Nutzungsart", "", "border:1px solid black"),
                Html.Th($"Gr&ouml;&szlig;edes{Html.Br}Flurst&uuml;ckes{Html.Br}m<sup>2</sup>", "centre", $"border:1px solid black"),
                Html.Th($"Zu{Html.Br}erwerbende{Html.Br}Fl&auml;che {Html.Br}m<sup>2</sup>", "centre", $"border:1px solid black"),
                Html.Th($"Vor&uuml;bergeh.{Html.Br}in Anspruch{Html.Br}zu nehm. Fl.{Html.Br}m<sup>2</sup>", "centre", $"border:1px solid black"),
                Html.Th($"Dauernd zu{Html.Br}belastende{Html.Br}Fl&auml;che{Html.Br}m<sup>2</sup>", "centre", $"border:1px solid black"),
                Html.Th($"Bemerkungen", "centre", $"border:1px solid black")
                );
            var colrow4 = Html.Tr("#D3D3D3",
                Html.Th("1", "", $"border:1px solid black"),
                Html.Th("2", "", $"border:1px solid black"),
                Html.Th("3", "", $"border:1px solid black"),
                Html.Th("4", "", $"border:1px solid black"),
                Html.Th("5", "", $"border:1px solid black"),
                Html.Th("6", "", $"border:1px solid black"),
                Html.Th("7", "", $"border:1px solid black"),
                Html.Th("8", "", $"border:1px solid black"),
                Html.Th("9", "", $"border:1px solid black"),
                Html.Th("10", "", $"border:1px solid black"),
                Html.Th("11", "", $"border:1px solid black"));

            colrows.Add(colrow1);
            colrows.Add(colrow2);
            colrows.Add(colrow3);
            colrows.Add(colrow4);

            // Parcels with none of the five flags are left out completely, so the numbered rows
            // can be fewer than the parcels passed in.
            foreach (var p in ParcelsFromDrawing)
            {
                if (p.HasToBeAcquired || p.HasPermanentlyCharged || p.HasTemporarilyCharged || p.HasResidualLandAcquisition || p.HasBackwardLandAcquisition)
                {
                    // FLURSTUECKSKENNZEICHEN must be at least 18 characters long for this row and
                    // getGemarkung, otherwise Substring throws ArgumentOutOfRangeException and no
                    // file is written.
                    var row = Html.Tr("",
                        Html.Td(getid(p), "", 1, $"border:1px solid black", "centre"),
                        Html.Td(getbaukm(p), "", 1, $"border:1px solid black", "centre"),
                        Html.Td(getownerstring(p), "", 1, $"border:1px solid black", "left"),
                        Html.Td(p.FLURSTUECKSKENNZEICHEN.Substring(2, 4), "", 1, $"border:1px solid black", "centre"),
                        Html.Td(getGemarkung(p), "", 1, $"border:1px solid black", "centre"),
                        Html.Td(getNutzungart(p), "", 1, $"border:1px solid black", "centre"),
                        Html.Td(p.AMTLICHEFLAECHE, "", 1, $"border:1px solid black", "right"),
                        Html.Td(getToBeAuqiredArea(p), "", 1, $"border:1px solid black", "right"),
                        Html.Td(getTemporarilyChargedArea(p), "", 1, $"border:1px solid black", "right"),
                        Html.Td(getPermanentlyCharged(p), "", 1, $"border:1px solid black", "right"),
                        Html.Td("", "", 1, $"border:1px solid black", "right")
                        );
                    colrows.Add(row);
                }
            }
            // The table sits inside a p element, and that inside a div with no alignment class.
            htmlContentBuilder.AppendHtml(Html.P(Html.Table(colrows.ToArray())));

            return Html.Div(htmlContentBuilder, "");
        }

        /// <summary>
        /// Adds one ID line per applicable kind. Acquisition, residual and backward acquisition
        /// share a single line. Example: a parcel with acquisition and a permanent charge gives
        /// "A&lt;br/&gt;P&lt;br/&gt;&lt;br/&gt;" (A and P being the two IDs), so the first line
        /// lines up with the acquired area and the second with the permanent area.
        /// </summary>
        private string getid(Parcel p)
        {
            var res = "";
            if (p.HasToBeAcquired || p.HasResidualLandAcquisition || p.HasBackwardLandAcquisition)
            {
                res += p.ToBeAcuriqedID + Html.Br;
            }

            if (p.HasTemporarilyCharged)
            {
                res += p.TemporarilyChargedID + Html.Br;
            }

            if (p.HasPermanentlyCharged)
            {
                res += p.PermanentlyChargedID + Html.Br;
            }
            return res + Html.Br;
        }
        /// <summary>
        /// Repeats the same Baumeterstring once per applicable kind, so the line count matches
        /// getid.
        /// </summary>
        private string getbaukm(Parcel p)
        {
            var res = "";
            if (p.HasToBeAcquired || p.HasResidualLandAcquisition || p.HasBackwardLandAcquisition)
            {
                res += p.Baumeterstring + Html.Br;
            }

            if (p.HasTemporarilyCharged)
            {
                res += p.Baumeterstring + Html.Br;
            }

            if (p.HasPermanentlyCharged)
            {
                res += p.Baumeterstring + Html.Br;
            }
            return res;
        }
        /// <summary>
        /// For each owner it writes the surname or company, then ", first name", then a street line
        /// with house number and postcode, then the town line, each included only when present. Two
        /// &lt;br/&gt; close each owner's entry. Example: an owner with only a surname and no
        /// address gives "Surname&lt;br/&gt;&lt;br/&gt;".
        /// </summary>
        private string getownerstring(Parcel p)
        {
            var res = "";

            foreach (var o in p.Owners)
            {
                if (!string.IsNullOrWhiteSpace(o.NACHNAMEODERFIRMA))
                {
                    res += WebUtility.HtmlEncode(o.NACHNAMEODERFIRMA);
                }
                if (!string.IsNullOrWhiteSpace(o.VORNAME))
                {
                    res += ", " + WebUtility.HtmlEncode(o.VORNAME);
                }
                if (o.Address != null && !string.IsNullOrEmpty(o.Address.STRASSE))
                {
                    // Street, house number and postcode are encoded together as one string; the
                    // street line appears only when the street is non-empty, even if the number or
                    // postcode are set.
                    res += Html.Br + WebUtility.HtmlEncode(o.Address.STRASSE + ", " + o.Address.HAUSNUMMER + ", " + o.Address.POSTLEITZAHLPOSTZUSTELLUNG);
                }

                if (o.Address != null && !string.IsNullOrEmpty(o.Address.ORT_POST))
                {
                    res += Html.Br + WebUtility.HtmlEncode(o.Address.ORT_POST);
                }
                res += Html.Br + Html.Br;
            }
            return res;
        }
        /// <summary>
        /// Splits the key into slices by position: 2 to 5, 6 to 8, 9 to 13 and 14 to 17. An
        /// underscore in a slice marks it as absent.
        /// </summary>
        private string getGemarkung(Parcel p)
        {
            var flurstKZ = "";

            flurstKZ = p.FLURSTUECKSKENNZEICHEN.Substring(2, 4) + Html.Br; //GEMARKUNG
            // Leading zeros are dropped, so a slice "012" shows as "12". A slice containing "_"
            // shows as "000" instead.
            if (!p.FLURSTUECKSKENNZEICHEN.Substring(6, 3).Contains("_"))
            {
                flurstKZ += p.FLURSTUECKSKENNZEICHEN.Substring(6, 3).TrimStart('0') + "&nbsp;&nbsp;"; //FLUR
            }
            else
            {
                flurstKZ += "000" + "&nbsp;&nbsp;"; //FLUR
            }
            // Example: "00123" becomes "123"; a slice of all zeros would become empty.
            flurstKZ += p.FLURSTUECKSKENNZEICHEN.Substring(9, 5).TrimStart('0'); //ZÄHLER
            // When the last slice has no underscore, it is added after a slash, e.g. "0004"
            // becomes "/4", giving "123/4".
            if (!p.FLURSTUECKSKENNZEICHEN.Substring(14, 4).Contains("_"))
            {
                flurstKZ += "/" + p.FLURSTUECKSKENNZEICHEN.Substring(14, 4).TrimStart('0') + Html.Br; //NENNER
            }

            return flurstKZ;
        }
        /// <summary>
        /// Shows one line with the combined area of acquisition, residual and backward acquisition,
        /// or nothing when none of these flags is set.
        /// </summary>
        private string getToBeAuqiredArea(Parcel p)
        {
            string res = "";
            if (p.HasToBeAcquired || p.HasResidualLandAcquisition || p.HasBackwardLandAcquisition)
            {
                // InvariantCulture fixes the decimal point as ".", e.g. 12.5 rather than "12,5" on
                // a German-culture machine.
                res += p.GetToBeAcquiredAreaWithResidualandBackwar().ToString(CultureInfo.InvariantCulture) + Html.Br;
            }
            return res;
        }
        /// <summary>
        /// The leading &lt;br/&gt; occupies the acquisition line, so the temporary area lines up
        /// with the TemporarilyChargedID line from getid.
        /// </summary>
        private string getTemporarilyChargedArea(Parcel p)
        {
            string res = "";
            if (p.HasToBeAcquired || p.HasResidualLandAcquisition || p.HasBackwardLandAcquisition)
            {
                res += Html.Br;
            }

            if (p.HasTemporarilyCharged)
            {
                res += p.GetTemporarilyChargedArea().ToString(CultureInfo.InvariantCulture) + Html.Br;
            }
            return res;
        }

        /// <summary>
        /// Skips one line for acquisition and one for a temporary charge before the permanent area,
        /// which keeps it level with the PermanentlyChargedID line.
        /// </summary>
        private string getPermanentlyCharged(Parcel p)
        {
            string res = "";
            if (p.HasToBeAcquired || p.HasResidualLandAcquisition || p.HasBackwardLandAcquisition)
            {
                res += Html.Br;
            }

            if (p.HasTemporarilyCharged)
            {
                res += Html.Br;
            }

            if (p.HasPermanentlyCharged)
            {
                res += p.GetpermanentlyChargedArea().ToString(CultureInfo.InvariantCulture) + Html.Br;
            }

            return res;
        }
        /// <summary>
        /// A null FSTNUTZUNGs list gives an empty cell, and entries whose Nutzungart is null are
        /// skipped; each remaining entry adds one line.
        /// </summary>
        private string getNutzungart(Parcel p)
        {
            string res = "";
            if (p.FSTNUTZUNGs != null)
            {
                foreach (var n in p.FSTNUTZUNGs.Where(f => f.Nutzungart != null).ToList())
                {
                    res += n.Nutzungart.Value + Html.Br;
                }
            }
            return res;
        }
    }
}
