/*
 * Works out where the OkstraSettings.sqlite settings file lives and stores the chosen folder in
 * the application's user settings. A null or empty directory selects an Autodesk\OKSTRA folder
 * under the roaming ApplicationData folder, which is created if missing. Any other directory is
 * used as given and is not created.
 */
using System;
using System.IO;

namespace OKSTRA.Model.SettingsDataBase
{
    public class DataBasePath
    {
        private const string dbName = "OkstraSettings.sqlite";
        public DirectoryInfo directoryDB { get; set; }
        public string DbPath { get; set; }
        public bool IsDBExist
        {
            // The file is checked on every read, so the result reflects the disk now rather than
            // at construction.
            get { return File.Exists(DbPath); }
        }

        public DataBasePath(string directory)
        {
            if (string.IsNullOrEmpty(directory))
            {
                AppDataPath();
            }
            else
            {
                NewAppData(directory);
            }

        }
        private void AppDataPath()
        {
            string appData = Path.Combine(
                     Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Autodesk\OKSTRA");

            if (!Directory.Exists(appData))
            {
                Directory.CreateDirectory(appData);
            }
            directoryDB = new DirectoryInfo(appData);
            DbPath = Path.Combine(appData, $"{dbName}");
            // Both paths overwrite the stored DirectoryDB with the full folder path and save the
            // settings at once.
            Properties.Settings.Default.DirectoryDB = directoryDB.FullName;
            Properties.Settings.Default.Save();
        }
        private void NewAppData(string directory)
        {
            directoryDB = new DirectoryInfo(directory);
            DbPath = Path.Combine(directory, $"{dbName}");
            Properties.Settings.Default.DirectoryDB = directoryDB.FullName;
            Properties.Settings.Default.Save();
        }
    }
}
