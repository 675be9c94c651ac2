// Stand-in for Oklabi_NET.AnyType: a property value (number, text, truth value, date, object, geometry), single or multi-valued.
namespace Oklabi_NET
{
    public partial class AnyType
    {
        internal readonly List<object> Werte = new();
        internal bool Mehrwertig { get; set; }

        public static AnyType Erzeuge(object wert) => Erzeuge(wert, false);

        public static AnyType Erzeuge(object wert, bool mehrwertig)
        {
            var any = new AnyType { Mehrwertig = mehrwertig };
            any.FuegeHinzu(wert);
            return any;
        }

        public void FuegeHinzu(object wert)
        {
            TypVon(wert ?? throw new ArgumentNullException(nameof(wert)));
            Werte.Add(wert);
        }

        /// <summary>Replaces whatever the value held by this one.</summary>
        public void Setze(object wert)
        {
            TypVon(wert ?? throw new ArgumentNullException(nameof(wert)));
            Werte.Clear();
            Werte.Add(wert);
        }

        public eTyp GibTyp() => TypVon(Werte.FirstOrDefault() ?? throw new InvalidOperationException("The value is empty."));

        internal static eTyp TypVon(object wert) => wert switch
        {
            int => eTyp.INT,
            double => eTyp.DOUBLE,
            float => eTyp.FLOAT,
            bool => eTyp.BOOL,
            string => eTyp.TEXT,
            Fachobjekt => eTyp.OBJEKT,
            Geometrie => eTyp.GEOMETRIE,
            Datum => eTyp.DATUM,
            _ => throw new ArgumentException($"A value of type {wert.GetType().Name} cannot be held."),
        };

        public bool IstMehrwertig() => Mehrwertig || Werte.Count > 1;
        public int GibAnzahl() => Werte.Count;

        public int Gib_Int() => Einzel<int>();
        public double Gib_Double() => Einzel<double>();
        public float Gib_Float() => Einzel<float>();
        public bool Gib_Bool() => Einzel<bool>();
        public string Gib_Text() => Einzel<string>();
        public Geometrie Gib_Geometrie() => Einzel<Geometrie>();
        public Fachobjekt Gib_Fachobjekt() => Einzel<Fachobjekt>();

        /// <summary>The first value, which must be of the asked type (else InvalidCastException).</summary>
        private T Einzel<T>() => Werte.Count > 0 ? (T)Werte[0] : throw new InvalidOperationException("The value is empty.");

        public Aufzaehler GibEnumerator() => new(Werte.ToList(), false);
    }
}
