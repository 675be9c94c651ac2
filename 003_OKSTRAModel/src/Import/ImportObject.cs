using Autodesk.AutoCAD.DatabaseServices;
using CsvHelper;
using OKSTRA.Model.CivilHelper;
using OKSTRA.Model.OklabiHelper;
using OKSTRA.Model.SettingsDataBase;
using Oklabi.NET.Wrapper;
using static Oklabi.NET.Wrapper.AllgemeineGeometrieobjekte;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace OKSTRA.Model.Import
{
    // This class takes care of the visualisation of the different OKSTRA geometry objects
    public class ImportObject : INotifyPropertyChanged
    {
        public ImportObject _parentObject;
        #region Properties

        /// <summary>
        /// List with all line geometry objects of the same fachliche Bedeutung
        /// </summary>
        public List<allgemeines_Linienobjekt> LinkedLineObjects { get; set; }

        /// <summary>
        /// List with all point geometry objects of the same fachliche Bedeutung
        /// </summary>
        public List<allgemeines_Punktobjekt> LinkedPointObjects { get; set; }

        /// <summary>
        /// List with all hatch geometry objects of the same fachliche Bedeutung
        /// </summary>
        public List<allgemeines_Flaechenobjekt> LinkedHacthObjects { get; set; }

        /// <summary>
        /// List with all embankment geometry objects of the same fachliche Bedeutung (same as line)
        /// </summary>
        public List<Boeschung> LinkedEmbankmentObjects { get; set; }

        /// <summary>
        /// List with all text geometry objects of the same fachliche Bedeutung
        /// </summary>
        public List<Beschriftung> LinkedTextObjects { get; set; }

        /// <summary>
        /// Initialize property margin
        /// </summary>
        public Thickness ItemMargin
        {
            // Each nesting level adds another -19 to the left edge, so a node two levels deep sits
            // at -57, one per ancestor plus its own.
            get
            {
                // A root node has no parent, so its margin is the fixed base offset rather than a
                // sum.
                if (_parentObject == null)
                {
                    return new Thickness(-19, 1, 0, 1);
                }
                else
                {
                    // Recurses up the parent chain through _parentObject; only nodes built with
                    // the parent constructor get the accumulated offset, others act as roots.
                    return OKSTRA.Model.Utilities.Utilities.Add(_parentObject.ItemMargin, new Thickness(-19, 1, 0, 1));
                }
            }
        }

        /// <summary>
        /// Initialize property margin
        /// </summary>
        public Thickness LabelMargin
        {
            // Mirrors ItemMargin with +19 per level, so a label two levels deep sits at 57 and
            // offsets the negative item margin.
            get
            {
                if (_parentObject == null)
                {
                    return new Thickness(19, 1, 0, 1);
                }
                else
                {
                    return OKSTRA.Model.Utilities.Utilities.Add(_parentObject.LabelMargin, new Thickness(19, 1, 0, 1));
                }
            }
        }

        /// <summary>
        /// OKSTRA type of the geometry object defined in the fachliche Bedeutung of the SE.oklb file
        /// </summary>
        private string _okstraType;
        /// <summary>
        /// Holds the display name from the Fachbedeutung lookup; ActualOKSTRAType keeps the raw key
        /// used for grouping.
        /// </summary>
        public string OkstraType
        {
            get { return _okstraType; }
            set
            {
                _okstraType = value;
                NotifyPropertyChanged("OkstraType");
            }
        }

        /// <summary>
        /// OKSTRA type of the geometry object defined in the fachliche Bedeutung of the SE.oklb file
        /// </summary>
        private string _ActualOKSTRAType;
        public string ActualOKSTRAType
        {
            get { return _ActualOKSTRAType; }
            set
            {
                _ActualOKSTRAType = value;
                NotifyPropertyChanged("ActualOKSTRAType");
            }
        }
        /// <summary>
        /// OKSTRA type of the geometry object defined in the fachliche Bedeutung of the SE.oklb file
        /// </summary>
        private string _okstraType1;
        /// <summary>
        /// Text, hatch and point constructors put the description here; ImportSE parses it with
        /// Convert.ToInt16 as a lane number, so lane nodes must hold digits.
        /// </summary>
        public string OkstraType1
        {
            get { return _okstraType1; }
            set
            {
                _okstraType1 = value;
                NotifyPropertyChanged("OkstraType1");
            }
        }

        /// <summary>
        /// OKSTRA type of the geometry object defined in the fachliche Bedeutung of the SE.oklb file
        /// </summary>
        private string _okstraType2;
        /// <summary>
        /// Only the point constructor sets this, from the lookup's Comparer value.
        /// </summary>
        public string OkstraType2
        {
            get { return _okstraType2; }
            set
            {
                _okstraType2 = value;
                NotifyPropertyChanged("OkstraType2");

            }
        }

        /// <summary>
        /// Selected Point Style
        /// </summary>
        private ObjectId _style1;
        public ObjectId Style1
        {
            get { return _style1; }
            set
            {
                _style1 = value;
                NotifyPropertyChanged("Style1");
            }
        }

        /// <summary>
        /// Dictionary with point styles. string: point style name and ObjectId: style object id
        /// </summary>
        private Dictionary<ObjectId, string> _Styles1;
        public Dictionary<ObjectId, string> Styles1
        {
            get { return _Styles1; }
            set
            {
                _Styles1 = value;
                NotifyPropertyChanged("Styles1");
            }
        }

        /// <summary>
        /// Selected Point Label Style
        /// </summary>
        private ObjectId _style2;
        public ObjectId Style2
        {
            get { return _style2; }
            set
            {
                _style2 = value;
                NotifyPropertyChanged("Style2");
            }
        }

        /// <summary>
        /// Dictionary with label styles. string: label style name and ObjectId: style object id
        /// </summary>
        private Dictionary<ObjectId, string> _Styles2;
        public Dictionary<ObjectId, string> Styles2
        {
            get { return _Styles2; }
            set
            {
                _Styles2 = value;
                NotifyPropertyChanged("Styles2");
            }
        }

        /// <summary>
        /// Selected Hatch pattren name
        /// </summary>
        private string _style;
        /// <summary>
        /// On lane nodes ImportSE uses this as a SuperElevationCSV property name through
        /// reflection, so it must match a property name exactly.
        /// </summary>
        public string Style
        {
            get { return _style; }
            set
            {
                _style = value;
                NotifyPropertyChanged("Style");
            }
        }

        /// <summary>
        ///  List with all hatch patterns
        /// </summary>
        private List<string> _Styles;
        public List<string> Styles
        {
            get { return _Styles; }
            set
            {
                _Styles = value;
                NotifyPropertyChanged("Styles");
            }
        }

        /// <summary>
        /// Gets or sets the ObjectId of the layer that should be assigned to the imported object
        /// </summary>
        private AutoCAD.Extensions.DatabaseServices.ObjectId<LayerTableRecord> _layerID;
        public AutoCAD.Extensions.DatabaseServices.ObjectId<LayerTableRecord> layerID
        {
            get { return _layerID; }
            set
            {
                _layerID = value;
                NotifyPropertyChanged("layerID");
            }
        }


        /// <summary>
        /// Icon
        /// </summary>
        private ImageSource _Icon;
        public ImageSource Icon
        {
            get { return _Icon; }
            set
            {
                _Icon = value;
                NotifyPropertyChanged("Icon");
            }
        }

        /// <summary>
        /// If the ImportObject is expanded in the treeview
        /// </summary>
        private bool _isExpanded;
        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                _isExpanded = value;
                NotifyPropertyChanged("IsExpanded");
            }
        }

        /// <summary>
        /// If the ImportObject is a Baum object
        /// </summary>
        private bool _isTree;
        public bool IsTree
        {
            get { return _isTree; }
            set
            {
                _isTree = value;
                NotifyPropertyChanged("IsTree");
            }
        }


        /// <summary>
        /// If the treenode is checked
        /// </summary>
        private bool _isChecked;
        /// <summary>
        /// Setting a value pushes it down to every child recursively, so checking a node checks its
        /// whole subtree; children never update the parent.
        /// </summary>
        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                _isChecked = value;
                // ChildObjects must be non-null before the first set, which every constructor
                // guarantees.
                foreach (var item in ChildObjects)
                {
                    item.IsChecked = _isChecked;
                }

                NotifyPropertyChanged("IsChecked");
            }
        }

        /// <summary>
        /// Visibility of the fachlicheBedeutung name combobox (TableBed) MainTreeView
        /// </summary>
        private Visibility _visibility1;
        public Visibility Visibility1
        {
            get { return _visibility1; }
            set
            {
                _visibility1 = value;
                NotifyPropertyChanged("Visibility1");
            }
        }

        /// <summary>
        /// Visibility of the fachlicheBedeutung name text blocks (Entries, Width, Height) in the MainTreeView
        /// </summary>
        private Visibility _visibility2;
        public Visibility Visibility2
        {
            get { return _visibility2; }
            set
            {
                _visibility2 = value;
                NotifyPropertyChanged("Visibility2");
            }
        }
        private Visibility _visibility3;

        public Visibility Visibility3
        {
            get { return _visibility3; }
            set
            {
                _visibility3 = value;
                NotifyPropertyChanged("Visibility3");

            }
        }
        #endregion

        #region Constructors
        public ObservableCollection<ImportObject> ChildObjects { get; set; }

        /// <summary>
        /// Every constructor creates ChildObjects first so IsChecked can iterate it without a null
        /// check.
        /// </summary>
        public ImportObject()
        {
            ChildObjects = new ObservableCollection<ImportObject>();
        }

        /// <summary>
        /// Builds one node per fachliche Bedeutung; all points sharing that meaning are gathered
        /// into LinkedPointObjects so one set of style choices applies to the group.
        /// </summary>
        public ImportObject(allgemeines_Punktobjekt punkObject, ImportModel importModel, ImageSource icon)
        {
            {
                ChildObjects = new ObservableCollection<ImportObject>();
                var pointfachlicheBedeutung = importModel.GetFachData(FachDataType.Point, punkObject.fachliche_Bedeutung);

                ActualOKSTRAType = punkObject.fachliche_Bedeutung;
                OkstraType = pointfachlicheBedeutung.Fachbedeutung;
                OkstraType1 = pointfachlicheBedeutung.Description;

                Styles1 = importModel.PointStyles;
                // Falls back to the first style when no name matches; First throws if PointStyles
                // is empty.
                Style1 = Styles1.Any(v => v.Value == pointfachlicheBedeutung.Value1) ?
                    Styles1.First(v => v.Value == pointfachlicheBedeutung.Value1).Key : Styles1.First().Key;

                Styles2 = importModel.PointLabelsStyles;
                Style2 = Styles2.Any(v => v.Value == pointfachlicheBedeutung.Value2) ?
                    Styles2.First(v => v.Value == pointfachlicheBedeutung.Value2).Key : Styles2.First().Key;

                Icon = icon;
                // The cast assumes GetLayerID returns a value convertible to the typed layer id.
                layerID = (AutoCAD.Extensions.DatabaseServices.ObjectId<LayerTableRecord>)DrawingHelper.GetLayerID(pointfachlicheBedeutung.Value3);
                OkstraType2 = pointfachlicheBedeutung.Comparer;

                // Grouping compares the raw key, not the display name in OkstraType.
                LinkedPointObjects = importModel.AllPointObjects.Where(p => p.fachliche_Bedeutung == punkObject.fachliche_Bedeutung).ToList();

            }
        }
      
        /// <summary>
        /// Lines get only a layer choice; no style dictionaries are filled, so Styles1 and Styles2
        /// stay null.
        /// </summary>
        public ImportObject(allgemeines_Linienobjekt linenObject, ImportModel importModel, ImageSource icon)
        {
            {
                ChildObjects = new ObservableCollection<ImportObject>();
                var lineFachlicheBedeutung = importModel.GetFachData(FachDataType.Line, linenObject.fachliche_Bedeutung);

                ActualOKSTRAType = linenObject.fachliche_Bedeutung;
                OkstraType = lineFachlicheBedeutung.Fachbedeutung;
                OkstraType1 = lineFachlicheBedeutung.Description;
                Icon = icon;
                layerID = (AutoCAD.Extensions.DatabaseServices.ObjectId<LayerTableRecord>)DrawingHelper.GetLayerID(lineFachlicheBedeutung.Comparer);
                LinkedLineObjects = importModel.AllLineObjects.Where(l => l.fachliche_Bedeutung == linenObject.fachliche_Bedeutung).ToList();
            }
        }

        /// <summary>
        /// Trees have no lookup entry, so the display name comes from the passed Baumgattungs map,
        /// falling back to the raw genus key.
        /// </summary>
        public ImportObject(Baum tree, ImportModel importModel, Dictionary<string, string> Baumgattungs, ImageSource icon)
        {
            {
                ChildObjects = new ObservableCollection<ImportObject>();
                IsTree = true;
                ActualOKSTRAType = tree.Baumgattung;
                OkstraType = Baumgattungs.ContainsKey(tree.Baumgattung) ? Baumgattungs[tree.Baumgattung] : tree.Baumgattung;
                OkstraType1 = "Baum";

                Styles1 = importModel.PointStyles;
                // FirstOrDefault yields a default ObjectId on an empty dictionary, while the label
                // style line below uses First and throws instead.
                Style1 = importModel.PointStyles.FirstOrDefault().Key;
                Styles2 = importModel.PointLabelsStyles;
                Style2 = importModel.PointLabelsStyles.First().Key;

                Icon = icon;
                // Tree nodes always get the layer for an empty name.
                layerID = (AutoCAD.Extensions.DatabaseServices.ObjectId<LayerTableRecord>)DrawingHelper.GetLayerID("");

                TreeObject = tree;
            }
        }

        /// <summary>
        /// The hatch pattern is taken as is from Value1, with no check that it exists in Styles.
        /// </summary>
        public ImportObject(allgemeines_Flaechenobjekt hatch, ImportModel _importModel, ImageSource icon)
        {
            {
                ChildObjects = new ObservableCollection<ImportObject>();

                var hatchFachlicheBedeutung = _importModel.GetFachData(FachDataType.Hatch, hatch.fachliche_Bedeutung);

                ActualOKSTRAType = hatch.fachliche_Bedeutung;
                OkstraType = hatchFachlicheBedeutung.Fachbedeutung;
                OkstraType1 = hatchFachlicheBedeutung.Description;
                Icon = icon;
                Styles = _importModel.HatchPatterns;
                Style = hatchFachlicheBedeutung.Value1;
                layerID = (AutoCAD.Extensions.DatabaseServices.ObjectId<LayerTableRecord>)DrawingHelper.GetLayerID(hatchFachlicheBedeutung.Comparer);
                LinkedHacthObjects = _importModel.AllHatcheObjects.Where(h => h.fachliche_Bedeutung == hatch.fachliche_Bedeutung).ToList();
            }
        }
        /// <summary>
        /// Text groups are keyed by Textbedeutung rather than fachliche_Bedeutung.
        /// </summary>
        public ImportObject(Beschriftung text, ImportModel _importModel, ImageSource icon)
        {
            {
                ChildObjects = new ObservableCollection<ImportObject>();
                var textFachlicheBedeutung = _importModel.GetFachData(FachDataType.Text, text.Textbedeutung);

                ActualOKSTRAType = text.Textbedeutung;
                OkstraType = textFachlicheBedeutung.Fachbedeutung;
                OkstraType1 = textFachlicheBedeutung.Description;
                Icon = icon;
                Styles1 = _importModel.TextStyles;
                // Same fallback as points: first text style when no name matches, throwing if the
                // list is empty.
                Style1 = Styles1.Any(v => v.Value == textFachlicheBedeutung.Value1) ?
                    Styles1.First(v => v.Value == textFachlicheBedeutung.Value1).Key : Styles1.First().Key;
                layerID = (AutoCAD.Extensions.DatabaseServices.ObjectId<LayerTableRecord>)DrawingHelper.GetLayerID(textFachlicheBedeutung.Comparer);
                LinkedTextObjects = _importModel.AllTextObjects.Where(t => t.Textbedeutung == text.Textbedeutung).ToList();
            }
        }

        /// <summary>
        /// Used for nested nodes so margins accumulate through _parentObject.
        /// </summary>
        public ImportObject(ImportObject parent)
        {
            ChildObjects = new ObservableCollection<ImportObject>();
            _parentObject = parent;
        }


        #endregion

        #region Methods

        /// <summary>
        /// Baum object from the Oklabi.Wrapper
        /// </summary>
        public Baum TreeObject { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        // This method is called by the Set accessor of each property.
        // The CallerMemberName attribute that is applied to the optional propertyName
        // parameter causes the property name of the caller to be substituted as an argument.
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

    }

}
