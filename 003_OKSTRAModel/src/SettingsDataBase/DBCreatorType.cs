/*
 * Chooses whether the settings database is created new, updated or reset.
 */
namespace OKSTRA.Model.SettingsDataBase;

public enum DBCreatorType
{
    New, Update, Reset,
}
