using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;

namespace ZENRETIA.ForAutoCAD.WebApi
{
    public static class RegistryExtensions
    {
        /// <summary>
        /// Walks the subtree depth first and returns each key that holds the entry, without
        /// descending below a match; null when the key is missing.
        /// </summary>
        public static IEnumerable<RegistryKey> FindSubKey(this RegistryKey key, string entryName)
        {
            if (key == null) {
                return null;
            }
            if (key.GetValue(entryName) != null) {
                return new[] {key};
            }
            return key.GetSubKeyNames().SelectMany(subKeyName => key.OpenSubKey(subKeyName).FindSubKey(entryName));
        }

        /// <summary>
        /// Searches below HKEY_LOCAL_MACHINE\<paramref name="baseKey"/> for the key holding the entry <paramref name="keyName"/>
        /// of a client or a non-client setup and returns the value of that entry.
        /// </summary>
        /// <param name="baseKey"></param>
        /// <param name="keyName"></param>
        /// <param name="isClient"></param>
        public static string GetKey(string baseKey, string keyName, bool isClient)
        {
            // A missing base key makes FindSubKey return null, which is treated like no match.
            var subKeyNames = Registry.LocalMachine.OpenSubKey(baseKey).FindSubKey(keyName);
            if (subKeyNames == null || !subKeyNames.Any()) {
                return null;
            }
            // First throws when no key matches the client flag, so the ?. only guards against a
            // missing entry value.
            var transparentApiKey = isClient
                                        ? subKeyNames.First(k => k.GetValue(Properties.Settings.Default.KeyClientSetup) != null && k.GetValue(Properties.Settings.Default.KeyClientSetup).ToString() == "1")
                                        : subKeyNames.First(k => k.GetValue(Properties.Settings.Default.KeyClientSetup) == null);

            return transparentApiKey?.GetValue(keyName).ToString();
        }

        public static string GetOfflineServiceAddress(bool isLocal)
        {
            // Local uses the non-client setup and Server the client setup, hence the inverted
            // flag.
            return GetKey(Properties.Settings.Default.BaseKey, Properties.Settings.Default.KeyName, !isLocal);
        }
    }
}
