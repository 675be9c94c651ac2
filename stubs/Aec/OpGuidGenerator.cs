// Stand-in for Autodesk.Aec.Ifc.Interop.OpGuidGenerator: an IFC GlobalId (22 characters of the IFC
// base-64 alphabet) for a drawing object, the same each time for the same object (made from its handle).
using System.Numerics;
using System.Security.Cryptography;
using System.Text;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.Aec.Ifc.Interop
{
    public static partial class OpGuidGenerator
    {
        private const string Alphabet = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz_$";

        public static string GenerateGUID(ObjectId id) => Compress(new Guid(MD5.HashData(Encoding.UTF8.GetBytes("AecIfc:" + id.Handle))));

        /// <summary>The GUID's 128 bits as 22 base-64 digits, most significant first (the first digit holds 2 bits).</summary>
        internal static string Compress(Guid guid)
        {
            var value = new BigInteger(guid.ToByteArray(bigEndian: true), isUnsigned: true, isBigEndian: true);
            var digits = new char[22];
            for (int i = 21; i >= 0; i--)
            {
                digits[i] = Alphabet[(int)(value % 64)];
                value /= 64;
            }
            return new string(digits);
        }
    }
}
