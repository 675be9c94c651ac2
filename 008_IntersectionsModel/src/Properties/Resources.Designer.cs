namespace Intersections.Model.Properties
{
    [global::System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCode]
    public class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources()
        {
        }

        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new global::System.Resources.ResourceManager("Intersections.Model.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        public static global::System.Drawing.Bitmap Big_Drop_Triangle => (global::System.Drawing.Bitmap)ResourceManager.GetObject("Big_Drop_Triangle", resourceCulture);

        public static string BigDrop => ResourceManager.GetString("BigDrop", resourceCulture);

        public static global::System.Drawing.Bitmap BigDrop_Offset => (global::System.Drawing.Bitmap)ResourceManager.GetObject("BigDrop_Offset", resourceCulture);

        public static global::System.Drawing.Bitmap BigDrop_WithoutOffset => (global::System.Drawing.Bitmap)ResourceManager.GetObject("BigDrop_WithoutOffset", resourceCulture);

        public static string Create => ResourceManager.GetString("Create", resourceCulture);

        public static string Edit => ResourceManager.GetString("Edit", resourceCulture);

        public static string FailToDraw => ResourceManager.GetString("FailToDraw", resourceCulture);

        public static string FailToDrawMessage => ResourceManager.GetString("FailToDrawMessage", resourceCulture);

        public static string Left => ResourceManager.GetString("Left", resourceCulture);

        public static string Linksabbieger => ResourceManager.GetString("Linksabbieger", resourceCulture);

        public static string Linkseinbieger => ResourceManager.GetString("Linkseinbieger", resourceCulture);

        public static string NoDropTriMessage => ResourceManager.GetString("NoDropTriMessage", resourceCulture);

        public static string OutOfRange => ResourceManager.GetString("OutOfRange", resourceCulture);

        public static string OutOfRangeMessage => ResourceManager.GetString("OutOfRangeMessage", resourceCulture);

        public static string PickDropMessage => ResourceManager.GetString("PickDropMessage", resourceCulture);

        public static string Right => ResourceManager.GetString("Right", resourceCulture);

        public static global::System.Drawing.Bitmap Selection_Main => (global::System.Drawing.Bitmap)ResourceManager.GetObject("Selection_Main", resourceCulture);

        public static global::System.Drawing.Bitmap Small_Drop_All_Parameters => (global::System.Drawing.Bitmap)ResourceManager.GetObject("Small_Drop_All_Parameters", resourceCulture);

        public static string SmallDrop => ResourceManager.GetString("SmallDrop", resourceCulture);

        public static string Triangle => ResourceManager.GetString("Triangle", resourceCulture);

        public static global::System.Drawing.Bitmap Triangle_Length => (global::System.Drawing.Bitmap)ResourceManager.GetObject("Triangle_Length", resourceCulture);

        public static global::System.Drawing.Bitmap Triangle_WithoutLength => (global::System.Drawing.Bitmap)ResourceManager.GetObject("Triangle_WithoutLength", resourceCulture);

        public static global::System.Drawing.Bitmap Widening => (global::System.Drawing.Bitmap)ResourceManager.GetObject("Widening", resourceCulture);
    }
}
