namespace Intersections.Model.Properties
{
    [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "17.5.0.0")]
    public sealed class Settings1 : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings1 defaultInstance = (Settings1)global::System.Configuration.SettingsBase.Synchronized(new Settings1());

        public static Settings1 Default => defaultInstance;

        [global::System.Configuration.UserScopedSetting]
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.Configuration.DefaultSettingValue("12")]
        public double R1small
        {
            get { return (double)this["R1small"]; }
            set { this["R1small"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.Configuration.DefaultSettingValue("12")]
        public double R2small
        {
            get { return (double)this["R2small"]; }
            set { this["R2small"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.Configuration.DefaultSettingValue("12")]
        public double R1Big
        {
            get { return (double)this["R1Big"]; }
            set { this["R1Big"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.Configuration.DefaultSettingValue("12")]
        public double R2Big
        {
            get { return (double)this["R2Big"]; }
            set { this["R2Big"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.Configuration.DefaultSettingValue("3")]
        public double LaneWidthSmall
        {
            get { return (double)this["LaneWidthSmall"]; }
            set { this["LaneWidthSmall"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.Configuration.DefaultSettingValue("3")]
        public double LaneWidthBig
        {
            get { return (double)this["LaneWidthBig"]; }
            set { this["LaneWidthBig"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.Configuration.DefaultSettingValue("5")]
        public double TriangleEdgeLength
        {
            get { return (double)this["TriangleEdgeLength"]; }
            set { this["TriangleEdgeLength"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.Configuration.DefaultSettingValue("0")]
        public string LayerBig
        {
            get { return (string)this["LayerBig"]; }
            set { this["LayerBig"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.Configuration.DefaultSettingValue("0")]
        public string LayerSmall
        {
            get { return (string)this["LayerSmall"]; }
            set { this["LayerSmall"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.Configuration.DefaultSettingValue("0")]
        public double RightOffset
        {
            get { return (double)this["RightOffset"]; }
            set { this["RightOffset"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.Configuration.DefaultSettingValue("3")]
        public double DropWidthSmall
        {
            get { return (double)this["DropWidthSmall"]; }
            set { this["DropWidthSmall"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.Configuration.DefaultSettingValue("20")]
        public double IA
        {
            get { return (double)this["IA"]; }
            set { this["IA"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.Configuration.DefaultSettingValue("40")]
        public double IV
        {
            get { return (double)this["IV"]; }
            set { this["IV"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.Configuration.DefaultSettingValue("70")]
        public double IZ
        {
            get { return (double)this["IZ"]; }
            set { this["IZ"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.Configuration.DefaultSettingValue("20")]
        public double IR
        {
            get { return (double)this["IR"]; }
            set { this["IR"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.Configuration.DefaultSettingValue("20")]
        public double IL
        {
            get { return (double)this["IL"]; }
            set { this["IL"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.Configuration.DefaultSettingValue("3.5")]
        public double LaneWidth
        {
            get { return (double)this["LaneWidth"]; }
            set { this["LaneWidth"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.Configuration.DefaultSettingValue("25")]
        public double TransitionRadius
        {
            get { return (double)this["TransitionRadius"]; }
            set { this["TransitionRadius"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.Configuration.DefaultSettingValue("True")]
        public bool IsAddWidening
        {
            get { return (bool)this["IsAddWidening"]; }
            set { this["IsAddWidening"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.Configuration.DefaultSettingValue("True")]
        public bool IsAddSmallDrop
        {
            get { return (bool)this["IsAddSmallDrop"]; }
            set { this["IsAddSmallDrop"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.Configuration.DefaultSettingValue("True")]
        public bool IsAddBigDrop
        {
            get { return (bool)this["IsAddBigDrop"]; }
            set { this["IsAddBigDrop"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.Configuration.DefaultSettingValue("True")]
        public bool IsAddTriangle
        {
            get { return (bool)this["IsAddTriangle"]; }
            set { this["IsAddTriangle"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.Configuration.DefaultSettingValue("False")]
        public bool IsRightOffset
        {
            get { return (bool)this["IsRightOffset"]; }
            set { this["IsRightOffset"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.Configuration.DefaultSettingValue("False")]
        public bool IsWithoutEdge
        {
            get { return (bool)this["IsWithoutEdge"]; }
            set { this["IsWithoutEdge"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.Configuration.DefaultSettingValue("True")]
        public bool IsDynamicLink
        {
            get { return (bool)this["IsDynamicLink"]; }
            set { this["IsDynamicLink"] = value; }
        }
    }
}
