/*
 * Exposes the mapping settings and the web API settings as properties a settings dialog can bind
 * to. The properties read and write the shared Settings.Default instances directly. Changes stay
 * in memory until Save writes both stores, and Reload reads both back, which discards unsaved
 * edits. Only a ServiceType change raises PropertyChanged.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using ZENRETIA.ForAutoCAD.Mappings.DinSpec.Properties;
using ZENRETIA.ForAutoCAD.WebApi;

namespace ZENRETIA.ForAutoCAD.UI.ViewModels;

public class SettingsViewModel : INotifyPropertyChanged
{
    private readonly Settings _dinbimcloudSettings = Settings.Default;

    private readonly WebApi.Properties.Settings _webapiSettings = WebApi.Properties.Settings.Default;

    public string DinBimCloudUserMappingFilePath
    {
        get => _dinbimcloudSettings.UserMappingFilePath;
        set => _dinbimcloudSettings.UserMappingFilePath = value;
    }

    public bool IsLocalService => _webapiSettings.ServiceType == ZENRETIAServiceType.Local;

    public string Password
    {
        // The password is stored encrypted. It is decrypted on every read and encrypted on every
        // write, so the settings never hold the plain text.
        get => _webapiSettings.Password.Decrypt();
        set => _webapiSettings.Password = value.Encrypt();
    }

    public ZENRETIAServiceType ServiceType
    {
        get => _webapiSettings.ServiceType;
        set
        {
            _webapiSettings.ServiceType = value;
            // Only IsLocalService is announced, because it is derived from ServiceType and
            // bindings to it would not refresh otherwise.
            NotifyPropertyChanged(nameof(IsLocalService));
        }
    }

    public string Username
    {
        get => _webapiSettings.Username;
        set => _webapiSettings.Username = value;
    }

    public void Reload()
    {
        _dinbimcloudSettings.Reload();
        _webapiSettings.Reload();
    }

    public void Save()
    {
        _dinbimcloudSettings.Save();
        _webapiSettings.Save();
    }

    #region Implementation of INotifyPropertyChanged

    public event PropertyChangedEventHandler PropertyChanged;

    protected void NotifyPropertyChanged([CallerMemberName] string propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    #endregion
}
