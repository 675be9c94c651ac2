// Stand-in for Autodesk.AutoCAD.ApplicationServices.UserConfigurationManager: the current profile as a
// tree of named sections holding properties, kept for the session.
namespace Autodesk.AutoCAD.ApplicationServices
{
    /// <summary>
    /// This interface lacks ReadProperty and other members of AutoCAD's IConfigurationSection, so
    /// written values can't be read back through it.
    /// </summary>
    public interface IConfigurationSection : IDisposable
    {
        bool ContainsSubsection(string name);
        IConfigurationSection OpenSubsection(string name);
        IConfigurationSection CreateSubsection(string name);
        void WriteProperty(string name, object value);
    }

    public partial class UserConfigurationManager
    {
        private readonly ConfigurationSection profile = new ConfigurationSection();

        /// <summary>A profile has its Preferences section from the start.</summary>
        public UserConfigurationManager() => profile.CreateSubsection("Preferences");

        public IConfigurationSection OpenCurrentProfile() => profile;

        private sealed class ConfigurationSection : IConfigurationSection
        {
            private readonly Dictionary<string, ConfigurationSection> sections = new Dictionary<string, ConfigurationSection>(StringComparer.OrdinalIgnoreCase);
            private readonly Dictionary<string, object> properties = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

            public bool ContainsSubsection(string name) => sections.ContainsKey(name);

            public IConfigurationSection OpenSubsection(string name) =>
                sections.TryGetValue(name, out var section) ? section : throw new Runtime.Exception(Runtime.ErrorStatus.KeyNotFound, name);

            public IConfigurationSection CreateSubsection(string name) => sections.TryGetValue(name, out var section) ? section : sections[name] = new ConfigurationSection();

            public void WriteProperty(string name, object value) => properties[name] = value;

            public void Dispose() { }
        }
    }
}

namespace Autodesk.AutoCAD.ApplicationServices.Core
{
    public static partial class Application
    {
        public static UserConfigurationManager UserConfigurationManager { get; } = new UserConfigurationManager();
    }
}
