namespace ZENRETIA.ForAutoCAD.UI.Resources {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class BrowseDialogResources {
        private static global::System.Resources.ResourceManager resourceMan;

        public static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ??= new global::System.Resources.ResourceManager("ZENRETIA.ForAutoCAD.UI.Resources.BrowseDialogResources", typeof(BrowseDialogResources).Assembly);

        public static global::System.Globalization.CultureInfo Culture { get; set; }

        /// <summary>Looks up a localized string similar to Der BIM-Key wurde an {count} Element(en) gespeichert.</summary>
        public static string SuccessfullySavedBimKey => ResourceManager.GetString("SuccessfullySavedBimKey", Culture);
    }
}
