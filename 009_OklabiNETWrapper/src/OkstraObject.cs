/*
 * Holds the metadata that drives reflection over the wrapper classes. OkstraVersionAttribute gives
 * a property or class an optional max and min version. GetOkstraProperties keeps the public
 * properties whose attribute admits a given version. KeyTableAttribute and OkstraName attach a
 * key-table name and an alternative property name, read by IsKeyTable and GetOkstraName.
 * OkstraVersion parses "major.minor" strings into library versions and lists the supported ones.
 */
using System.Reflection;
using Oklabi_NET;

namespace Oklabi.NET.Wrapper
{
    public static class OkstraAttributeExtensions
    {
        /// <summary>
        /// Properties without OkstraVersionAttribute are dropped, so only attributed properties
        /// pass; a bare attribute admits every version.
        /// </summary>
        public static IEnumerable<PropertyInfo> GetOkstraProperties(this Type okstraType, Oklabi_NET.Version okstraVersion)
        {
            return okstraType.GetProperties().Where(p =>
            {
                var attribute = p.GetCustomAttribute<OkstraVersionAttribute>();
                return attribute is not null && attribute.IsAllowedVersion(okstraVersion);
            });
        }

        /// <summary>
        /// Returns the key-table name through out, or null with false when the property has no
        /// KeyTable attribute.
        /// </summary>
        public static bool IsKeyTable(this PropertyInfo property, out string? name)
        {
            var keyTable = property.GetCustomAttribute<KeyTableAttribute>();
            if (keyTable is not null)
            {
                name = keyTable.Name;
                return true;
            }
            else
            {
                name = null;
                return false;
            }
        }

        /// <summary>
        /// Falls back to the C# property name when no OkstraName attribute is present; only the
        /// property-level attribute is read here.
        /// </summary>
        public static string GetOkstraName(this PropertyInfo property)
        {
            var customName = property.GetCustomAttribute<OkstraName>();
            if (customName is not null)
            {
                return customName.Name;
            }
            return property.Name;
        }
    }

    [AttributeUsage(AttributeTargets.Property, Inherited = true, AllowMultiple = false)]
    internal sealed class KeyTableAttribute : Attribute
    {
        public KeyTableAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property, Inherited = true, AllowMultiple = false)]
    internal sealed class OkstraName : Attribute
    {
        public OkstraName(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property, Inherited = true, AllowMultiple = false)]
    public sealed class OkstraVersionAttribute : Attribute
    {
        /// <summary>
        /// The first argument is max and the second is min, so [OkstraVersion("2.017")] sets only
        /// an upper bound and [OkstraVersion(null, "2.018")] only a lower one.
        /// </summary>
        public OkstraVersionAttribute(string? max = null, string? min = null)
        {
            Max = max is not null ? OkstraVersion.Parse(max) : null;
            Min = min is not null ? OkstraVersion.Parse(min) : null;
        }

        public Oklabi_NET.Version Max { get; }
        public Oklabi_NET.Version Min { get; }

        /// <summary>
        /// A version fails only if IstGroesser reports it above Max or IstKleiner below Min; a null
        /// bound skips its check, so with both null every version passes.
        /// </summary>
        public bool IsAllowedVersion(Oklabi_NET.Version versionToCheck)
        {
            if (Max is not null && versionToCheck.IstGroesser(Max)) return false;
            if (Min is not null && versionToCheck.IstKleiner(Min)) return false;
            return true;
        }
    }

    public abstract class OkstraObject
    {
        /// <summary>
        /// ID has no OkstraVersion attribute, so GetOkstraProperties never returns it.
        /// </summary>
        public ulong ID { get; set; }
    }

    public class OkstraVersion
    {
        public const string Two017 = "2.017";
        public const string Two018 = "2.018";
        public const string Two019 = "2.019";
        public const string Two020 = "2.020";
        public const string Two021 = "2.021";
        /// <exception cref="FormatException" />
        /// <exception cref="OverflowException" />
        public static Oklabi_NET.Version Parse(string version)
        {
            // "2.017" splits into "2" and "017", giving major 2 and minor 17; parts after the
            // second are ignored, and a string without a dot fails at component[1] with
            // IndexOutOfRangeException.
            var component = version.Split('.');
            return Oklabi_NET.Version.Erzeuge(int.Parse(component[0]), int.Parse(component[1]));
        }

        public static List<string> GetAllSupportedVersions()
        {
            // Returns a new list on each call, from 2.017 through 2.021 in ascending order.
            return new List<string>() { Two017, Two018, Two019, Two020, Two021 }; 
        }
    }
}
