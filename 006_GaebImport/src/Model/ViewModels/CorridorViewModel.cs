/*
 * Wraps the objects of one corridor, plus a heading, for a bound tree view. The constructor passes
 * the corridor's ObjectId to CorridorHelper.GetCorridorObjects and copies the returned sequence
 * into an ObservableCollection of CorridorObject. Replacing AllObjects later raises
 * PropertyChanged.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using GaebImport.Model.Common;
using Autodesk.AutoCAD.EditorInput;
using AcadApp = Autodesk.AutoCAD.ApplicationServices.Application;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;

namespace GaebImport.Model.ViewModels
{
    public class CorridorViewModel : INotifyPropertyChanged
    {
        private ObservableCollection<CorridorObject> allObjects;
        private string heading;

        public CorridorViewModel(ObjectId CorridorID,string heading)
        {
            AllObjects = new ObservableCollection<CorridorObject>(GaebImport.Model.Common.CorridorHelper.GetCorridorObjects(CorridorID));
            Heading = heading;
        }
        public ObservableCollection<CorridorObject> AllObjects
        {
            get { return allObjects; }
            set { allObjects = value; NotifyPropertyChanged("AllObjects"); }
        }

        /// <summary>
        /// Heading raises no PropertyChanged, so bindings only pick up changes made before they
        /// first read it.
        /// </summary>
        public string Heading
        {
            get { return heading; }
            set { heading = value; }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        [NotifyPropertyChangedInvocator]
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

    }
}
