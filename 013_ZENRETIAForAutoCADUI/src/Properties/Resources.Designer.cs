namespace ZENRETIA.ForAutoCAD.UI.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ??= new global::System.Resources.ResourceManager("ZENRETIA.ForAutoCAD.UI.Properties.Resources", typeof(Resources).Assembly);

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        /// <summary>Looks up a localized string similar to Bemusterung (the palette's tab with the catalogue).</summary>
        internal static string Sample => ResourceManager.GetString("Sample", Culture);

        /// <summary>Looks up a localized string similar to Baukosten (the palette's tab with the costs).</summary>
        internal static string ConstructionCosts => ResourceManager.GetString("ConstructionCosts", Culture);
    }
}
