/*
 * Holds the state of the bus bay dialog and raises PropertyChanged on each change so bound
 * controls refresh. The first constructor prepares creation: it reads style names from the working
 * database's Civil document, applies the saved defaults and loads bay types from a CSV folder. The
 * second prepares editing: it copies style, layer, alignments, side, direction, station and link
 * setting from an existing bay and preselects the matching bay type. Setting MainAlignment also
 * refreshes the alignment name and the allowed station range.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.ApplicationServices;

using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.UI.Utilities;

using BusBay.Model.Common;
using BusBay.Model.Properties;

using static BusBay.Model.Common.CivilHelper;


namespace BusBay.Model.Model
{
    public class Settings : INotifyPropertyChanged
    {
        public ObjectId<Autodesk.Civil.DatabaseServices.Alignment> MainAlignment
        {
            get => _MainAlignment;
            // Assigning an alignment also recomputes MainAlignmentName and the station range,
            // overwriting any MinValue and MaxValue set before.
            set
            {
                _MainAlignment = value;
                NotifyPropertyChanged(nameof(MainAlignment));
                MainAlignmentName = GetAlignmentName(_MainAlignment);
                NotifyPropertyChanged(nameof(MainAlignmentName));
                // Item1 becomes the lower station limit and Item2 the upper.
                var LMValues = GetMinAndMaxValues(_MainAlignment);
                MinValue = LMValues.Item1;
                NotifyPropertyChanged(nameof(MinValue));
                MaxValue = LMValues.Item2;
                NotifyPropertyChanged(nameof(MaxValue));
            }
        }
        ObjectId<Autodesk.Civil.DatabaseServices.Alignment> _MainAlignment;

        public string MainAlignmentName
        {
            get => _mainAlignmentName;
            set
            {
                _mainAlignmentName = value;
                NotifyPropertyChanged(nameof(MainAlignmentName));
            }
        }
        string _mainAlignmentName;

        public Side SelectedSide
        {
            get => _selectedSide;
            set
            {
                _selectedSide = value;
                NotifyPropertyChanged(nameof(SelectedSide));
            }
        }
        Side _selectedSide { get; set; }

        public Direction SelectedDirection
        {
            get => _selectedDirection;
            set
            {
                _selectedDirection = value;
                NotifyPropertyChanged(nameof(SelectedDirection));
                // Any direction other than Inward shows the opposite-direction picture. Both
                // constructors set ImageSource to the main picture after the direction, so a
                // direction picture only appears once the direction is changed later.
                if (_selectedDirection == Direction.Inward)
                {
                    ImageSource = Resources._in.ToImageSource();
                }
                else
                {
                    ImageSource = Resources.op.ToImageSource();
                }
                NotifyPropertyChanged(nameof(ImageSource));
            }
        }
        Direction _selectedDirection { get; set; }

        public YesNO DynamicLink
        {
            get => _dynamicLink;
            set
            {
                _dynamicLink = value;
                NotifyPropertyChanged(nameof(DynamicLink));
            }
        }
        YesNO _dynamicLink { get; set; }

        public string AlignmentName
        {
            get => _alignmentName;
            set
            {
                _alignmentName = value;
                NotifyPropertyChanged(nameof(AlignmentName));
            }
        }
        string _alignmentName { get; set; }

        public double MinValue
        {
            get => _minValue;
            set
            {
                _minValue = value;
                NotifyPropertyChanged(nameof(MinValue));
            }
        }
        double _minValue { get; set; }

        public double MaxValue
        {
            get => _maxValue;
            set
            {
                _maxValue = value;
                NotifyPropertyChanged(nameof(MaxValue));
            }
        }
        double _maxValue { get; set; }

        public bool IsEnable
        {
            get => _isEnable;
            set
            {
                _isEnable = value;
                NotifyPropertyChanged(nameof(IsEnable));
            }
        }
        bool _isEnable { get; set; }

        public string OkContent
        {
            get => _okConten;
            set
            {
                _okConten = value;
                NotifyPropertyChanged(nameof(OkContent));
            }
        }
        string _okConten { get; set; }

        public string Title
        {
            get => _title;
            set
            {
                _title = value;
                NotifyPropertyChanged(nameof(Title));
            }
        }
        string _title { get; set; }

        public string FolderDirectory
        {
            get => _folderDirectory;
            set
            {
                _folderDirectory = value;
                NotifyPropertyChanged(nameof(FolderDirectory));
            }
        }
        string _folderDirectory { get; set; }

        public Visibility IsVisible
        {
            get => _isVisible;
            set
            {
                _isVisible = value;
                NotifyPropertyChanged(nameof(IsVisible));
            }
        }
        Visibility _isVisible { get; set; }

        public ObjectId<Autodesk.AutoCAD.DatabaseServices.LayerTableRecord> layerID
        {
            get => _layerID;
            set
            {
                _layerID = value;
                NotifyPropertyChanged(nameof(layerID));
            }
        }
        ObjectId<Autodesk.AutoCAD.DatabaseServices.LayerTableRecord> _layerID;

        /// <summary>
        /// Holds the bay types as read from the CSV folder. BusBayTypes is a separate observable
        /// copy, so adding to or removing from one does not change the other.
        /// </summary>
        public List<BayDefination> BusBayFromCSV { get; set; }

        public ObservableCollection<BayDefination> BusBayTypes
        {
            get => _busBayTypes;
            set
            {
                _busBayTypes = value;
                NotifyPropertyChanged(nameof(BusBayTypes));
            }
        }
        ObservableCollection<BayDefination> _busBayTypes;

        public List<string> AlignmentStyles { get; }
        string _alignmentStyle { get; set; }
        public string AlignmentStyle
        {
            get => _alignmentStyle;
            set
            {
                _alignmentStyle = value;
                NotifyPropertyChanged(nameof(AlignmentStyle));
            }
        }

        public List<string> AlignmentLabelStyles { get; }
        string _alignmentLabelStyle { get; set; }
        public string AlignmentLabelStyle
        {
            get => _alignmentLabelStyle;
            set
            {
                _alignmentLabelStyle = value;
                NotifyPropertyChanged(nameof(AlignmentLabelStyle));
            }
        }

        public BayDefination SelectedBusBay
        {
            get => _SelectedBusBay;
            set
            {
                _SelectedBusBay = value;
                NotifyPropertyChanged(nameof(SelectedBusBay));
            }
        }
        BayDefination _SelectedBusBay;

        public ImageSource ImageSource
        {
            get => _ImageSource;
            set
            {
                _ImageSource = value;
                NotifyPropertyChanged(nameof(ImageSource));
            }
        }
        ImageSource _ImageSource;

        public double PickedStation
        {
            get => _pickedStation;
            set
            {
                _pickedStation = value;
                NotifyPropertyChanged(nameof(PickedStation));
            }
        }
        double _pickedStation;

        /// <summary>
        /// Create mode: an empty style or label style falls back to the first name in the
        /// document's list, which throws if that list is empty.
        /// </summary>
        public Settings(string InitailAlignmentStyle, string InitialAlignmentLabelStyle, string InitialLayer, int initialSide, int InitialDirection, string InitialDirectory, int dynamicLink)
        {
            var civilDocument = CivilDocument.GetCivilDocument(Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase);
            AlignmentName = Resources.BusBay;
            PickedStation = 0.0;
            AlignmentStyles = GetAlignmentStyleNames(civilDocument);
            AlignmentLabelStyles = GetAlignmentlabelSetNames(civilDocument);
            var layers = GetLayerName();
            if (string.IsNullOrEmpty(InitailAlignmentStyle))
            {
                AlignmentStyle = AlignmentStyles[0];
            }
            else
            {
                AlignmentStyle = InitailAlignmentStyle;
            }
            if (string.IsNullOrEmpty(InitialAlignmentLabelStyle))
            {
                AlignmentLabelStyle = AlignmentLabelStyles[0];
            }
            else
            {
                AlignmentLabelStyle = InitialAlignmentLabelStyle;
            }
            // When no layer carries InitialLayer's name, selectedLayer is null and
            // GetLayerIdByName receives that null.
            var selectedLayer = layers.Where(l => l == InitialLayer).FirstOrDefault();
            layerID = GetLayerIdByName(selectedLayer);
            MinValue = 0;
            // With no main alignment chosen yet, the range spans 0 to 1e10. Setting MainAlignment
            // later replaces both limits.
            MaxValue = 10000000000;
            // The saved integers are cast straight to the enums without a range check, so a number
            // outside an enum's members is kept as is.
            SelectedSide = (Side)initialSide;
            SelectedDirection = (Direction)InitialDirection;
            DynamicLink = (YesNO)dynamicLink;
            ImageSource = Resources.Main.ToImageSource();
            IsEnable = true;
            IsVisible = Visibility.Visible;
            OkContent = Resources.Create;
            Title = Resources.CreateBusBays;
            // The folder is resolved before reading, so a missing saved folder falls back to the
            // Resources folder found next to the assembly's folder.
            FolderDirectory = GetCSVDirectory(InitialDirectory);
            BusBayFromCSV = CSV.GetBusBays(FolderDirectory);
            BusBayTypes = new ObservableCollection<BayDefination>(BusBayFromCSV);
        }

        /// <summary>
        /// Edit mode: BusBay supplies the style, layer and name, while ReferencedAlignment supplies
        /// the main alignment and the station range.
        /// </summary>
        public Settings(BusBayMain busBay, Autodesk.Civil.DatabaseServices.Alignment BusBay, Autodesk.Civil.DatabaseServices.Alignment ReferencedAlignment, string InitialDirectory)
        {
            var civilDocument = CivilDocument.GetCivilDocument(Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase);
            AlignmentName = Resources.BusBay;
            PickedStation = 0.0;
            AlignmentStyles = GetAlignmentStyleNames(civilDocument);
            AlignmentStyle = BusBay.StyleName;
            layerID = BusBay.LayerId;
            MainAlignment = ReferencedAlignment.ObjectId;
            // These overwrite the range the MainAlignment setter just computed with the referenced
            // alignment's own start and end stations.
            MinValue = ReferencedAlignment.StartingStation;
            MaxValue = ReferencedAlignment.EndingStation;
            SelectedSide = busBay.Side;
            SelectedDirection = busBay.Direction;
            // Replaces the default name set at the start of this constructor with the edited
            // alignment's name.
            AlignmentName = BusBay.Name;
            PickedStation = busBay.PickedStation;
            DynamicLink = busBay.DynamicLink;
            ImageSource = Resources.Main.ToImageSource();
            // Edit mode sets IsEnable to false and IsVisible to Hidden, where create mode uses
            // true and Visible.
            IsEnable = false;
            IsVisible = Visibility.Hidden;
            OkContent = Resources.Update;
            Title = Resources.EditBusBays;
            FolderDirectory = GetCSVDirectory(InitialDirectory);
            // This overload receives the bay being edited along with the folder.
            BusBayFromCSV = CSV.GetBusBays(busBay.Bay, FolderDirectory);
            BusBayTypes = new ObservableCollection<BayDefination>(BusBayFromCSV);
            // Matching relies on BayDefination.Equals, so all nine fields must agree exactly. With
            // no match, SelectedBusBay stays null.
            SelectedBusBay = BusBayTypes.Where(b => b.Equals(busBay.Bay)).FirstOrDefault();
        }

        /// <summary>
        /// Returns InitialDirectory when it names an existing folder. Otherwise it goes from the
        /// folder holding the CSV type's assembly up to that folder's parent and takes the single
        /// subfolder named Resources. For example, an assembly in X\bin gives X\Resources, and
        /// Single throws when there is no such subfolder.
        /// </summary>
        private string GetCSVDirectory(string InitialDirectory)
        {
            if (string.IsNullOrWhiteSpace(InitialDirectory) ||
                Directory.Exists(InitialDirectory) == false)
            {
                string Assemblypath = typeof(CSV).Assembly.Location;
                return new FileInfo(Assemblypath).Directory.Parent.GetDirectories("Resources").Single().FullName;
            }
            else
            {
                return InitialDirectory;
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Every call in this class passes the name explicitly, so the CallerMemberName default is
        /// not used. With no subscribers the event is null and nothing is raised.
        /// </summary>
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
