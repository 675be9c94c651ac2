/*
 * Fills or refreshes the settings database with one StateData row per entry of AllStates and the
 * catalogue rows read for it through CSVDATA. All the work happens in the constructor, where the
 * DBCreatorType picks building, updating or resetting. For update and reset, a Yes/No/Cancel
 * dialog chooses between all states (Yes) and only currentState (No). Each path finds or adds
 * states through AddStateData and commits with a single SaveChanges. Exceptions are shown in a
 * message box instead of propagating, and the cursor is set back to the arrow in every case.
 */
using Microsoft.EntityFrameworkCore;
using OKSTRA.Model.OklabiHelper;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows;

namespace OKSTRA.Model.SettingsDataBase
{
    public class DataBaseSeeder
    {
        private List<BundesLand> AllStates { get; set; }
        public DataBaseSeeder(SettingsContext db, DBCreatorType dBCreatorType, StateData currentState = null)
        {
            // The finally block resets this wait cursor to the arrow, even when seeding throws.
            System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
            try
            {
                AllStates = BundeslandHelper.GetAllStates();
                if (dBCreatorType == DBCreatorType.New)
                {
                    NewDB(db);
                }
                else if (dBCreatorType == DBCreatorType.Reset)
                {
                    // Cancel or closing the dialog leaves the database untouched. If currentState
                    // is null, No also resets every state, because ResetDB's filter lets all
                    // states through when currentState is null.
                    MessageBoxResult result = MessageBox.Show(string.Format(Properties.Resources.MessageReset, Environment.NewLine, Environment.NewLine, Environment.NewLine, Environment.NewLine), "Reset", MessageBoxButton.YesNoCancel);
                    switch (result)
                    {
                        case MessageBoxResult.Yes:
                            ResetDB(db);
                            break;
                        case MessageBoxResult.No:
                            ResetDB(db, currentState);
                            break;
                        default:
                            break;
                    }
                }
                else if (dBCreatorType == DBCreatorType.Update)
                {
                    // The choices work as for reset: Yes updates every state, No only
                    // currentState, and Cancel does nothing.
                    MessageBoxResult result = MessageBox.Show(string.Format(Properties.Resources.MessageUpdate, Environment.NewLine, Environment.NewLine, Environment.NewLine, Environment.NewLine), "Update", MessageBoxButton.YesNoCancel);
                    switch (result)
                    {
                        case MessageBoxResult.Yes:
                            UpdateDB(db);
                            break;
                        case MessageBoxResult.No:
                            UpdateDB(db, currentState);
                            break;
                        default:
                            break;
                    }
                }

            }
            catch (Exception ex)
            {
                // The exception is swallowed after it is displayed, so a caller cannot tell from
                // the constructor whether seeding succeeded.
                MessageBox.Show(ex.Message, "DataBase Seeder Error");
            }
            finally
            {
                System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Arrow;
            }
        }
        /// <summary>
        /// Adds every catalogue row of each state as a SettingData whose FachDataType comes from
        /// its source list. There is none of the duplicate check that UpdateDB makes.
        /// </summary>
        private void NewDB(SettingsContext db)
        {
            foreach (var state in AllStates)
            {
                var dbState = AddStateData(db, state);
                CSVDATA.ReadData(state);
                foreach (var item in state.PointsData)
                {
                    dbState.FachData.Add(new SettingData(item.Fachbedeutung, item.Bezeichnung, FachDataType.Point));
                }
                foreach (var item in state.LineData)
                {
                    dbState.FachData.Add(new SettingData(item.Fachbedeutung, item.Bezeichnung, FachDataType.Line));
                }
                foreach (var item in state.HatchData)
                {
                    dbState.FachData.Add(new SettingData(item.Fachbedeutung, item.Bezeichnung, FachDataType.Hatch));
                }
                foreach (var item in state.TextData)
                {
                    dbState.FachData.Add(new SettingData(item.Fachbedeutung, item.Bezeichnung, FachDataType.Text));
                }
            }
            // A single SaveChanges commits all states and rows together at the end.
            db.SaveChanges();
        }
        /// <summary>
        /// Adds only catalogue rows for which no stored row of that state satisfies IsSameFachData,
        /// so existing rows keep their saved Comparer and Value fields. With currentState null
        /// every state is processed; otherwise only the state whose Name matches.
        /// </summary>
        private void UpdateDB(SettingsContext db, StateData currentState = null)
        {

            foreach (var state in AllStates)
            {
                if (currentState == null || currentState.Name == state.Name)
                {
                    var dbState = AddStateData(db, state);
                    CSVDATA.ReadData(state);
                    foreach (var po in state.PointsData)
                    {
                        // Rows added earlier in this loop are already in the collection, so an
                        // entry repeated in the source lists is added only once.
                        if (!dbState.FachData.Any(f => f.IsSameFachData(po)))
                        {
                            dbState.FachData.Add(new SettingData(po.Fachbedeutung, po.Bezeichnung, FachDataType.Point));
                        }
                    }
                    foreach (var linedata in state.LineData)
                    {
                        if (!dbState.FachData.Any(f => f.IsSameFachData(linedata)))
                        {
                            dbState.FachData.Add(new SettingData(linedata.Fachbedeutung, linedata.Bezeichnung, FachDataType.Line));
                        }
                    }
                    foreach (var hatchdata in state.HatchData)
                    {
                        if (!dbState.FachData.Any(f => f.IsSameFachData(hatchdata)))
                        {
                            dbState.FachData.Add(new SettingData(hatchdata.Fachbedeutung, hatchdata.Bezeichnung, FachDataType.Hatch));
                        }
                    }
                    foreach (var tdata in state.TextData)
                    {
                        if (!dbState.FachData.Any(f => f.IsSameFachData(tdata)))
                        {
                            dbState.FachData.Add(new SettingData(tdata.Fachbedeutung, tdata.Bezeichnung, FachDataType.Text));
                        }
                    }
                }
            }
            db.SaveChanges();

        }
        /// <summary>
        /// Keeps every row but blanks its Comparer and Value1 to Value3, either for all states or
        /// only for the one matching currentState by Name.
        /// </summary>
        private void ResetDB(SettingsContext db, StateData currentState = null)
        {
            if (db.FachData != null)
            {
                // The Include loads each state's rows, so the loop below can change them before
                // they are saved.
                foreach (var state in db.StatesData.Include(s => s.FachData))
                {
                    if (currentState == null || currentState.Name == state.Name)
                    {
                        foreach (var item in state.FachData)
                        {
                            item.Comparer = "";
                            item.Value1 = "";
                            item.Value2 = "";
                            item.Value3 = "";
                        }
                    }
                    
                }
                db.SaveChanges();
            }
        }


        /// <summary>
        /// Returns the stored state with a matching Name, or a new StateData added to the context.
        /// The new state is written only by the caller's SaveChanges.
        /// </summary>
        private StateData AddStateData(SettingsContext db, BundesLand bundesLand)
        {
            // The state's catalogue is loaded with it, so that the rows it has are found.
            var dbState = db.StatesData.Include(s => s.FachData).FirstOrDefault(s => s.Name == bundesLand.Name);
            if (dbState == null)
            {
                // The two version numbers are stored as strings.
                var state = new StateData(bundesLand.StateName, Convert.ToString(bundesLand.VersionHigh), Convert.ToString(bundesLand.VersionLow));
                db.StatesData.Add(state);
                return state;
            }
            else
            {
                return dbState;
            }
        }

    }
}
