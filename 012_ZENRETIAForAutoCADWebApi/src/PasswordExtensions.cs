using System;
using System.Security.Cryptography;
using System.Text;

namespace ZENRETIA.ForAutoCAD.WebApi
{
    public static class PasswordExtensions
    {
        /// <summary>
        /// Decrypts a string which is encrypted with <see cref="Encrypt"/>. 
        /// </summary>
        /// <returns>An empty string if the encrypted text cannot be decrypted.</returns>
        public static string Decrypt(this string password)
        {
            try {
                var passwordArray = Convert.FromBase64String(password);
                // DataProtectionScope.CurrentUser means only the same Windows user can decrypt;
                // another user or machine gets a CryptographicException.
                var resultArray = ProtectedData.Unprotect(passwordArray, null, DataProtectionScope.CurrentUser);
                return Encoding.Default.GetString(resultArray);
            }
            // data service v/s user secret
            catch (CryptographicException) {
                // Empty string signals failure, so a wrong account and a malformed stored value
                // both look like an empty password.
                return string.Empty;
            }
            // e.g. 'The format of the initialization string does not conform to specification starting at index 2.'
            catch (FormatException) {
                return string.Empty;
            }
        }

        /// <summary>
        /// Encrypts a string into a string which <see cref="Decrypt"/> later can use to recover the encrypted string.
        /// </summary>
        /// <returns>An string encrypted for the current user.</returns>
        public static string Encrypt(this string password)
        {
            // Encoding.Default must match the encoding in Decrypt, or the round trip changes
            // non-ASCII characters.
            var bytes = Encoding.Default.GetBytes(password);
            var encrypted = ProtectedData.Protect(bytes, null, DataProtectionScope.CurrentUser);
            return Convert.ToBase64String(encrypted);
        }
    }
}
