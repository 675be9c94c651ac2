using System;
using System.CodeDom.Compiler;
using System.Configuration;
using System.Diagnostics;

namespace ZENRETIA.ForAutoCAD.WebApi.Properties
{
    [GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "17.1.0.0")]
    public sealed class Settings : ApplicationSettingsBase
    {
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default => defaultInstance;

        [UserScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("")]
        public string Username
        {
            get
            {
                return (string)this["Username"];
            }
            set
            {
                this["Username"] = value;
            }
        }

        [UserScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("")]
        public string Password
        {
            get
            {
                return (string)this["Password"];
            }
            set
            {
                this["Password"] = value;
            }
        }

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("https://service.example/Service/V2/BIMService.asmx")]
        public string ServiceAddressOnline => (string)this["ServiceAddressOnline"];

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("00000000-0000-0000-0000-000000000000")]
        public Guid ApplicationGuidOnline => (Guid)this["ApplicationGuidOnline"];

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("SOFTWARE\\BELNORO.API")]
        public string BaseKey => (string)this["BaseKey"];

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("Url")]
        public string KeyName => (string)this["KeyName"];

        [UserScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("Online")]
        public ZENRETIAServiceType ServiceType
        {
            get
            {
                return (ZENRETIAServiceType)this["ServiceType"];
            }
            set
            {
                this["ServiceType"] = value;
            }
        }

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("IsClientSetup")]
        public string KeyClientSetup => (string)this["KeyClientSetup"];
    }
}
