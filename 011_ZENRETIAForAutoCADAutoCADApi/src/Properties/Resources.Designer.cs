using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;
using System.Runtime.CompilerServices;

namespace ZENRETIA.ForAutoCAD.AutoCADApi.Properties
{
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [DebuggerNonUserCode]
    [CompilerGenerated]
    public class Resources
    {
        private static ResourceManager resourceMan;

        internal Resources()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static ResourceManager ResourceManager => resourceMan ??= new ResourceManager("ZENRETIA.ForAutoCAD.AutoCADApi.Properties.Resources", typeof(Resources).Assembly);

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static CultureInfo Culture { get; set; }

        /// <summary>Getting the costs from the BIM service...</summary>
        public static string GetCostsFromZENRETIA => ResourceManager.GetString("GetCostsFromZENRETIA", Culture);

        /// <summary>No</summary>
        public static string No => ResourceManager.GetString("No", Culture);

        /// <summary>The object already has a BIM key. Overwrite it?</summary>
        public static string PromptOverwriteMessage => ResourceManager.GetString("PromptOverwriteMessage", Culture);

        /// <summary>Select destination object:</summary>
        public static string SelectDestinationObjects => ResourceManager.GetString("SelectDestinationObjects", Culture);

        /// <summary>The object must be of type {0}.</summary>
        public static string SelectEntityOfType => ResourceManager.GetString("SelectEntityOfType", Culture);

        /// <summary>Select source object with a BIM key:</summary>
        public static string SelectSourceObject => ResourceManager.GetString("SelectSourceObject", Culture);

        /// <summary>Yes</summary>
        public static string Yes => ResourceManager.GetString("Yes", Culture);
    }
}
