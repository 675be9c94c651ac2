/*
 * Holds one node of a checkable, expandable tree of corridor-related objects. It keeps a display
 * name, a CorridorPropertyType, a checked flag and the drawing Handle of the object it stands for.
 * Name, PropertyType, IsChecked, ObjectHandle and IsExpanded raise PropertyChanged so a bound tree
 * view updates. Children live in ChildObjects, and the optional parent link allows walking back
 * up.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;

namespace GaebImport.Model.ViewModels
{
    public class CorridorObject : INotifyPropertyChanged
    {

        /// <summary>
        /// Public field set only by the parent-taking constructor. Nodes made with the
        /// parameterless constructor keep null here, which marks them as roots.
        /// </summary>
        public CorridorObject _parentObject;
        /// <summary>
        /// Both constructors start the node expanded with an empty child list; callers fill
        /// ChildObjects themselves.
        /// </summary>
        public CorridorObject()
        {
            IsExpanded = true;
            ChildObjects = new ObservableCollection<CorridorObject>();
        }

        public CorridorObject(CorridorObject parent)
        {
            IsExpanded = true;
            ChildObjects = new ObservableCollection<CorridorObject>();
            _parentObject = parent;
        }

        private string _name;
        private CorridorPropertyType _propertyType;
        private bool _isChecked;
        /// <summary>
        /// Stores a Handle rather than an ObjectId. A Handle stays the same across sessions of a
        /// drawing, while an ObjectId is only valid while the drawing is open.
        /// </summary>
        private Handle _ObjectID;
        private bool isExpanded;
        private Visibility visibility1;

        public ObservableCollection<CorridorObject> ChildObjects { get; set; }
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                NotifyPropertyChanged("Name");
            }
        }
        public CorridorPropertyType PropertyType
        {
            get { return _propertyType; }
            set
            {
                _propertyType = value;
                NotifyPropertyChanged("PropertyType");
            }
        }
        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                _isChecked = value;
                NotifyPropertyChanged("IsChecked");
            }
        }

        public Handle ObjectHandle
        {
            get { return _ObjectID; }
            set
            {
                _ObjectID = value;
                NotifyPropertyChanged("ObjectHandle");
            }
        }

        public bool IsExpanded
        {
            get { return isExpanded; }
            set { isExpanded = value; NotifyPropertyChanged("IsExpanded"); }
        }

        /// <summary>
        /// Unlike the other properties, setting this raises no PropertyChanged, so bindings do not
        /// see later changes.
        /// </summary>
        public Visibility Visibility1
        {
            get { return visibility1; }
            set { visibility1 = value; }
        }

        /// <summary>
        /// Returns null when Name was never set.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }


        public event PropertyChangedEventHandler PropertyChanged;
        [NotifyPropertyChangedInvocator]
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
