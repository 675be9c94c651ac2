/*
 * Stores one bus bay type as a name and eight numbers: R1 to R4, a, b, l and t.
 * ChangeToOppositeDirection mirrors these values in place for the other direction, and Equals
 * compares two types field by field.
 */
using CsvHelper.Configuration;

using System.Reflection.Metadata.Ecma335;

namespace BusBay.Model.Common
{
    public class BayDefination
    {

        public string Name { get; set; }
        public double R1 { get; set; }
        public double R2 { get; set; }
        public double R3 { get; set; }
        public double R4 { get; set; }
        public double a { get; set; }
        public double b { get; set; }
        public double l { get; set; }
        public double t { get; set; }


        /// <summary>
        /// The parameters come in the order A, L, B, T, so callers must pass l before b even though
        /// the properties list b first.
        /// </summary>
        public BayDefination(string name, double r1, double r2, double r3, double r4, double A, double L, double B, double T)
        {
            R1 = r1;
            R2 = r2;
            R3 = r3;
            R4 = r4;
            a = A;
            b = B;
            l = L;
            t = T;
            Name = name;
        }

        public BayDefination()
        {
            R1 = 0;
            R2 = 0;
            R3 = 0;
            R4 = 0;
            a = 0;
            b = 0;
            l = 0;
            t = 0;
        }

        /// <summary>
        /// Reverses R1 to R4 and swaps a with b, leaving l and t unchanged. For example, R1..R4 =
        /// 1,2,3,4 with a = 5 and b = 6 becomes 4,3,2,1 with a = 6 and b = 5, and a second call
        /// restores the first values.
        /// </summary>
        public void ChangeToOppositeDirection()
        {
            var r1 = R1;
            var r2 = R2;
            var r3 = R3;
            var r4 = R4;
            var AA = a;
            var BB = b;

            R1 = r4;
            R2 = r3;
            R3 = r2;
            R4 = r1;
            a = BB;
            b = AA;

        }

        public override bool Equals(object obj)
        {
            // The exact runtime types must match, so an object of a derived type never equals a
            // BayDefination.
            if (obj == null || this.GetType() != obj.GetType())
            {
                return false;
            }
            BayDefination m = (BayDefination)obj;


            // Doubles are compared exactly, so values that differ only by rounding count as
            // unequal.
            return m.Name == this.Name &&
                m.R1 == this.R1 &&
                m.R2 == this.R2 &&
                m.R3 == this.R3 &&
                m.R4 == this.R4 &&
                m.a == this.a &&
                m.b == this.b &&
                m.l == this.l &&
                m.t == this.t;

        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

}
