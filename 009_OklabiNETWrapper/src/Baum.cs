/*
 * Data class with a Multigeometrie, measurements as doubles, Datum values, a gefaellt flag and
 * string codes bound to key tables; every property has a bare OkstraVersion attribute, so
 * GetOkstraProperties returns all of them for any version.
 */
using Oklabi_NET;

namespace Oklabi.NET.Wrapper
{
    public  class Baum :OkstraObject
    {
        [OkstraVersion]
        public Multigeometrie Multigeometrie { get; set; }
        /// <summary>
        /// A KeyTable property holds a code whose meaning lies in the named key table, found
        /// through IsKeyTable; the string itself is not checked here.
        /// </summary>
        [OkstraVersion]
        [KeyTable("Lage")]
        public string Lage { get; set; }
        [OkstraVersion]
        [KeyTable("Baumgattung")]
        public string Baumgattung { get; set; }
        [OkstraVersion]
        [KeyTable("Baumart")]
        public string Baumart { get; set; }
        /// <summary>
        /// Unset doubles stay 0, so this class cannot tell a zero measurement from a missing one.
        /// </summary>
        [OkstraVersion]
        public double Stammumfang { get; set; }
        [OkstraVersion]
        public double Stammdurchmesser { get; set; }
        /// <summary>
        /// The DQ_ properties share the Datenqualitaet_Q_3_1 key table and each pairs with the
        /// measurement just above it.
        /// </summary>
        [OkstraVersion]
        [KeyTable("Datenqualitaet_Q_3_1")]
        public string DQ_Stammdurchmesser { get; set; }
        [OkstraVersion]
        public double Kronendurchmesser { get; set; }
        [OkstraVersion]
        [KeyTable("Datenqualitaet_Q_3_1")]
        public string DQ_Kronendurchmesser { get; set; }
        [OkstraVersion]
        public double Wurzelhalsdurchmesser { get; set; }
        [OkstraVersion]
        public double Stammhoehe { get; set; }
        [OkstraVersion]
        public double Baumhoehe { get; set; }
        [OkstraVersion]
        [KeyTable("Datenqualitaet_Q_3_1")]
        public string DQ_Baumhoehe { get; set; }
        [OkstraVersion]
        public double Baumscheibe { get; set; }
        [OkstraVersion]
        public Datum Pflanzjahr { get; set; }
        /// <summary>
        /// gefaellt defaults to false, and nothing here ties it to Datum_der_Faellung.
        /// </summary>
        [OkstraVersion]
        public bool gefaellt { get; set; }
        [OkstraVersion]
        public Datum Datum_der_Faellung { get; set; }
        [OkstraVersion]
        public Datum letzte_Baumschau { get; set; }
        [OkstraVersion]
        [KeyTable("Schiefstand_Baum")]
        public string Schiefstand { get; set; }
        [OkstraVersion]
        [KeyTable("Zustandsbeurteilung_Baum")]
        public string Zustandsbeurteilung { get; set; }
        [OkstraVersion]
        [KeyTable("Lagebeschreibung_Baum")]
        public string Lagebeschreibung { get; set; }
        [OkstraVersion]
        [KeyTable("Detaillierungsgrad_ASB")]
        public string Detaillierungsgrad { get; set; }

    }
}
