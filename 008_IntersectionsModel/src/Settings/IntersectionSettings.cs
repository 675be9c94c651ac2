/*
 * Holds the values a WPF dialog binds to when it creates or edits drops, widenings and triangles
 * at a Civil 3D intersection, and every property setter raises PropertyChanged so bound controls
 * refresh. The parameterless constructor fills the values from Settings1 defaults. The other
 * constructor reads values stored in an ExtensionDictionary and then calls UpdateSettings and
 * UpdateAlpha with the caller's transaction, which resolve the intersection's road alignments,
 * location and curb angle. Choosing an intersection by name looks up its id and refills the curb
 * alignment names. CloneAlignments swaps the main and offset alignment ids for copies in model
 * space, and DeleteClonedAlignments erases whichever ids those properties hold when it runs.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.UI.Utilities;
using Intersections.Model.Common;
using Intersections.Model.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using Alignment = Autodesk.Civil.DatabaseServices.Alignment;
using ObjectId = Autodesk.AutoCAD.DatabaseServices.ObjectId;
using Surface = Autodesk.Civil.DatabaseServices.Surface;

namespace Intersections.Model.Settings
{
    /// <summary>
    /// Clone uses MemberwiseClone, so a copy shares the same List instances and the same
    /// PropertyChanged delegate as the source object.
    /// </summary>
    public class IntersectionSettings : INotifyPropertyChanged , ICloneable
    {
        #region Private members

        /// <summary>
        /// Read from the "DropProp" key only by the editing constructor; the parameterless
        /// constructor leaves it as the default ObjectId.
        /// </summary>
        private ObjectId _OldDropID;
        /// <summary>
        /// Read from the "TriangleProp" key only when the editing constructor takes its big-drop
        /// branch.
        /// </summary>
        private ObjectId _OldTriDropID;

        private string _okButton;

        private List<string> _intersections;
        private ObjectId<Intersection> _IntersectionID;
        private string _selectedIntersection;

        private string _SelectedCurbAlignment;
        private List<string> _CurbAlignments;
        private ObjectId<Alignment> _CurbAlignmentID;

        /// <summary>
        /// Set from the stored "MainAlignment" key and then replaced by road 0's centerline in
        /// UpdateSettings, and replaced again by a copy in CloneAlignments.
        /// </summary>
        private ObjectId<Alignment> _MainAlignment;
        private string _MainAlignmentName;
        private ObjectId<Alignment> _SecondaryAlignment;
        private string _SecondaryAlignmentName;
        private string _LeftOffsetAlignmentName;
        private ObjectId<Alignment> _rightOffsetAlignment;
        private ObjectId<Alignment> _leftOffsetAlignment;
        private string _RightOffsetAlignmentName;

        /// <summary>
        /// Holds the curb-return region angle after UpdateAlpha has converted it with ConvertToGon.
        /// </summary>
        private double _alpha;

        private Point3d _Location;


        private bool _IsAddWidening;
        private bool _IsAddSmallDrop;
        private bool _IsAddBigDrop;
        private bool _IsAddTriangle;
        private double _laneWidth;
        private System.Windows.Media.ImageSource _ImageSourceSelection;
        private bool _IsDynamicLink;
        private double _IA;
        private double _IV;
        private double _IZ;
        private double _StopingDistanceRight;
        private double _StopingDistanceLeft;
        private double _TransitionRadius;
        private System.Windows.Media.ImageSource _ImageSourceWidening;
        private double _r1Small;
        private double _r2Small;
        private double _dropWidth;
        private System.Windows.Media.ImageSource _ImageSourceSmallDrop;
        private double _r1Big;
        private double _r2Big;
        private double _rightOffset;
        private bool _isRightOffset;
        private Visibility _showRightOffset;
        private System.Windows.Media.ImageSource _ImageSourceBigDrop;
        private bool _isWithoutEdge;
        private Visibility _showEdge;
        private double _triangleLength;
        private System.Windows.Media.ImageSource _ImageSourceTriangle;
        private ObjectId<LayerTableRecord> _layerID;
        private ObjectId<Surface> _SurfaceID;
        #endregion

        #region Public Properties

        public ObjectId OldDropID { get => _OldDropID; set { _OldDropID = value; NotifyPropertyChanged(); } }
        public ObjectId OldTriDropID { get => _OldTriDropID; set { _OldTriDropID = value; NotifyPropertyChanged(); } }

        public string OkButton { get => _okButton; set { _okButton = value; NotifyPropertyChanged(); } }
        
        public List<string> Intersections { get => _intersections; set { _intersections = value; NotifyPropertyChanged(); } }
        public ObjectId<Intersection> IntersectionID { get => _IntersectionID; set { _IntersectionID = value; NotifyPropertyChanged(); } }
        /// <summary>
        /// Setting a name starts two lookups. IntersectionID is resolved by name without a
        /// transaction, and CurbAlignments is then rebuilt from the same name, so both follow the
        /// new selection. A name that matches no intersection is passed to both lookups unchanged.
        /// </summary>
        public string SelectedIntersection
        {
            get { return _selectedIntersection; }
            set
            {
                _selectedIntersection = value;
                IntersectionID = CivilHelper.GetIntersectionIdByName(_selectedIntersection);
                NotifyPropertyChanged(nameof(IntersectionID));
                NotifyPropertyChanged(nameof(SelectedIntersection));

                // CurbAlignments receives the names of the curb alignments for this intersection.
                // SelectedCurbAlignment is not reset here, so it can keep a name from the previous
                // intersection.
                CurbAlignments = CivilHelper.GetCurbAlignmentNames(SelectedIntersection);
                NotifyPropertyChanged(nameof(CurbAlignments));
            }

        }


        /// <summary>
        /// This stores only the display name. CurbAlignmentID, which UpdateAlpha uses, is not
        /// derived from it anywhere in this class.
        /// </summary>
        public string SelectedCurbAlignment { get => _SelectedCurbAlignment; set { _SelectedCurbAlignment = value; NotifyPropertyChanged(); } }
        
        public List<string> CurbAlignments { get => _CurbAlignments; set { _CurbAlignments = value; NotifyPropertyChanged(); } }
        public ObjectId<Alignment> CurbAlignmentID { get => _CurbAlignmentID; set { _CurbAlignmentID = value; NotifyPropertyChanged(); } }

        public ObjectId<Alignment> MainAlignment { get => _MainAlignment; set { _MainAlignment = value; NotifyPropertyChanged(); } }
        public string MainAlignmentName { get => _MainAlignmentName; set { _MainAlignmentName = value; NotifyPropertyChanged(); } }
        public ObjectId<Alignment> SecondaryAlignment { get => _SecondaryAlignment; set { _SecondaryAlignment = value; NotifyPropertyChanged(); } }
        public string SecondaryAlignmentName { get => _SecondaryAlignmentName; set { _SecondaryAlignmentName = value; NotifyPropertyChanged(); } }
        public string LeftOffsetAlignmentName { get => _LeftOffsetAlignmentName; set { _LeftOffsetAlignmentName = value; NotifyPropertyChanged(); } }
        public ObjectId<Alignment> RightOffsetAlignment { get => _rightOffsetAlignment; set { _rightOffsetAlignment = value; NotifyPropertyChanged(); } }
        public ObjectId<Alignment> LeftOffsetAlignment { get => _leftOffsetAlignment; set { _leftOffsetAlignment = value; NotifyPropertyChanged(); } }
        public string RightOffsetAlignmentName { get => _RightOffsetAlignmentName; set { _RightOffsetAlignmentName = value; NotifyPropertyChanged(); } }

        public double Alpha { get => _alpha; set { _alpha = value; NotifyPropertyChanged(); } }

        public Point3d Location { get => _Location; set { _Location = value; NotifyPropertyChanged(); } }

        public bool IsAddWidening { get => _IsAddWidening; set { _IsAddWidening = value; NotifyPropertyChanged(); } }
        public bool IsAddSmallDrop { get => _IsAddSmallDrop; set { _IsAddSmallDrop = value; NotifyPropertyChanged(); } }
        public bool IsAddBigDrop { get => _IsAddBigDrop; set { 
                _IsAddBigDrop = value; 
                NotifyPropertyChanged(); 
            } }
        public bool IsAddTriangle { get => _IsAddTriangle; set { _IsAddTriangle = value; NotifyPropertyChanged(); } }
        public double LaneWidth { get => _laneWidth; set { _laneWidth = value; NotifyPropertyChanged(); } }
        public System.Windows.Media.ImageSource ImageSourceSelection { get => _ImageSourceSelection; set { _ImageSourceSelection = value; NotifyPropertyChanged(); } }
        public bool IsDynamicLink { get => _IsDynamicLink; set { _IsDynamicLink = value;  NotifyPropertyChanged(); } }
        public double IA { get => _IA; set { _IA = value; NotifyPropertyChanged(); } }
        public double IV { get => _IV; set { _IV = value; NotifyPropertyChanged(); } }
        public double IZ { get => _IZ; set { _IZ = value; NotifyPropertyChanged(); } }
        public double StopingDistanceRight { get => _StopingDistanceRight; set { _StopingDistanceRight = value; NotifyPropertyChanged(); } }
        public double StopingDistanceLeft { get => _StopingDistanceLeft; set { _StopingDistanceLeft = value; NotifyPropertyChanged(); } }
        public double TransitionRadius { get => _TransitionRadius; set { _TransitionRadius = value; NotifyPropertyChanged(); } }
        public System.Windows.Media.ImageSource ImageSourceWidening { get => _ImageSourceWidening; set { _ImageSourceWidening = value; NotifyPropertyChanged(); } }
        public double R1Small { get => _r1Small; set { _r1Small = value; NotifyPropertyChanged(); } }
        public double R2Small { get => _r2Small; set { _r2Small = value; NotifyPropertyChanged(); } }
        public double DropWidth { get => _dropWidth; set { _dropWidth = value; NotifyPropertyChanged(); } }
        public System.Windows.Media.ImageSource ImageSourceSmallDrop { get => _ImageSourceSmallDrop; set { _ImageSourceSmallDrop = value; NotifyPropertyChanged(); } }
        public double R1Big { get => _r1Big; set { _r1Big = value; NotifyPropertyChanged(); } }
        public double R2Big { get => _r2Big; set { _r2Big = value; NotifyPropertyChanged(); } }
        public double RightOffset { get => _rightOffset; set { _rightOffset = value; NotifyPropertyChanged(); } }
        /// <summary>
        /// The flag also drives the dialog: true shows the offset input and the offset image, false
        /// hides both. Hidden, unlike Collapsed, keeps the control's layout space.
        /// </summary>
        public bool IsRightOffset {
            get => _isRightOffset; 
            set 
            { 
                _isRightOffset = value;
                NotifyPropertyChanged();

                if (_isRightOffset)
                {
                    ShowRightOffset = Visibility.Visible;
                    ImageSourceBigDrop = Properties.Resources.BigDrop_Offset.ToImageSource();
                }                    
                else
                {
                    ShowRightOffset = Visibility.Hidden;
                    ImageSourceBigDrop = Properties.Resources.BigDrop_WithoutOffset.ToImageSource();
                }
                    
                NotifyPropertyChanged(nameof(ShowRightOffset));
                NotifyPropertyChanged(nameof(ImageSourceBigDrop));
            } 
        }
        public Visibility ShowRightOffset { get => _showRightOffset; set { _showRightOffset = value; NotifyPropertyChanged(); } }
        public System.Windows.Media.ImageSource ImageSourceBigDrop { get => _ImageSourceBigDrop; set { _ImageSourceBigDrop = value; NotifyPropertyChanged(); } }
        /// <summary>
        /// The logic is inverted compared with IsRightOffset. False means an edge length is used,
        /// so the length input and the length image are shown, while true hides the input and shows
        /// the image without a length.
        /// </summary>
        public bool IsWithoutEdge { 
            get => _isWithoutEdge; 
            set
            {
                _isWithoutEdge = value;
                NotifyPropertyChanged();                
                if (!_isWithoutEdge)
                {
                    ShowEdge = Visibility.Visible;
                    ImageSourceTriangle = Properties.Resources.Triangle_Length.ToImageSource();
                }                    
                else
                {
                    ShowEdge = Visibility.Hidden;
                    ImageSourceTriangle = Properties.Resources.Triangle_WithoutLength.ToImageSource();
                }        
                NotifyPropertyChanged(nameof(ShowEdge));
                NotifyPropertyChanged(nameof(ImageSourceTriangle));
            } 
        }
        public Visibility ShowEdge { get => _showEdge; set { _showEdge = value; NotifyPropertyChanged(); } }
        public double TriangleLength { get => _triangleLength; set { _triangleLength = value; NotifyPropertyChanged(); } }
        public System.Windows.Media.ImageSource ImageSourceTriangle { get => _ImageSourceTriangle; set { _ImageSourceTriangle = value; NotifyPropertyChanged(); } }
        public ObjectId<LayerTableRecord> layerID { get => _layerID; set { _layerID = value; NotifyPropertyChanged(); } }
        public ObjectId<Surface> SurfaceID { get => _SurfaceID; set { _SurfaceID = value; NotifyPropertyChanged(); } }
        #endregion

        #region Constructors

        /// <summary>
        /// Builds the settings used to create new features. Every value comes from
        /// Settings1.Default or from embedded resources, except Location, which starts at the
        /// default point.
        /// </summary>
        public IntersectionSettings()
        {

            //General
            OkButton = Resources.Create;
            Intersections = CivilHelper.GetListOfAllIntersections();
            Location = default;
            IsAddSmallDrop = Settings1.Default.IsAddSmallDrop;
            IsAddBigDrop = Settings1.Default.IsAddBigDrop;
            IsAddWidening = Settings1.Default.IsAddWidening;
            IsAddTriangle = Settings1.Default.IsAddTriangle;
            LaneWidth = Settings1.Default.LaneWidth;
            ImageSourceSelection = Properties.Resources.Selection_Main.ToImageSource();
            IsDynamicLink = Settings1.Default.IsDynamicLink;

            //Widening
            ImageSourceWidening = Properties.Resources.Widening.ToImageSource();
            IA = Settings1.Default.IA;
            IV = Settings1.Default.IV;
            IZ = Settings1.Default.IZ;
            StopingDistanceLeft = Settings1.Default.IL;
            StopingDistanceRight = Settings1.Default.IR;
            TransitionRadius = Settings1.Default.TransitionRadius;

            //Small Drop 
            R1Small = Settings1.Default.R1small;
            R2Small = Settings1.Default.R2small;
            DropWidth = Settings1.Default.DropWidthSmall;

            //Big Drop 
            R1Big = Settings1.Default.R1Big;
            R2Big = Settings1.Default.R2Big;
            RightOffset = Settings1.Default.RightOffset;
            // This comes after RightOffset because its setter also picks ImageSourceBigDrop. That
            // image is set nowhere else in this constructor.
            IsRightOffset = Settings1.Default.IsRightOffset;

            //Triangle Drop 
            TriangleLength = Settings1.Default.TriangleEdgeLength;
            // The IsWithoutEdge setter on the next line assigns ImageSourceTriangle again based on
            // its flag, so this value is overwritten right away.
            ImageSourceTriangle = Properties.Resources.Triangle_Length.ToImageSource();
            IsWithoutEdge = Settings1.Default.IsWithoutEdge;

            //Shared
            layerID = CivilHelper.GetLayerIdByName(Settings1.Default.LayerSmall);
        }

        /// <summary>
        /// Rebuilds the settings from data stored with an existing drop, for the edit dialog.
        /// IsSmallDrop picks which group of keys is read. The transaction must stay open for the
        /// whole call, because UpdateSettings and UpdateAlpha open objects through it at the end.
        /// </summary>
        public IntersectionSettings(ExtensionDictionary extData, Transaction ta, bool IsSmallDrop = true)
        {
            OkButton = Resources.Edit;
            Intersections = CivilHelper.GetListOfAllIntersections();

            //General
            SelectedIntersection = (string)extData.Get<string>("SelectedIntersection");


            MainAlignment = (ObjectId)extData.Get<ObjectId>("MainAlignment");
            CurbAlignmentID = (ObjectId)extData.Get<ObjectId>("CurbAlignmentID");
            // Opening the stored curb alignment to read its name means the stored id must refer to
            // an Alignment that still exists. Otherwise the cast or GetObject throws and
            // construction fails.
            SelectedCurbAlignment = ((Alignment)ta.GetObject(CurbAlignmentID, OpenMode.ForRead)).Name;

            layerID = (ObjectId)extData.Get<ObjectId>("layerID");

            // If reading "SurfaceID" throws for any reason, SurfaceID becomes the default ObjectId
            // and loading continues. The other keys have no such fallback.
            try
            {
                SurfaceID = (ObjectId)extData.Get<ObjectId>("SurfaceID");
            }
            catch
            {
                SurfaceID = default;
            }


            LaneWidth = (double)extData.Get<double>("LaneWidth");
            OldDropID = (ObjectId)extData.Get<ObjectId>("DropProp");
            IsDynamicLink = (bool)extData.Get<bool>("IsDynamicLink");




            // Only the keys for one drop kind are read. The flags are then forced so that exactly
            // one of IsAddSmallDrop and IsAddBigDrop is true and IsAddWidening is false. The
            // values of the other kind keep their C# defaults, such as 0.
            if (IsSmallDrop)
            {
                
                //Small Drop 
                R1Small = (double)extData.Get<double>("R1Small");
                R2Small = (double)extData.Get<double>("R2Small");
                DropWidth = (double)extData.Get<double>("DropWidth");

                IsAddWidening = false;
                IsAddBigDrop = false;
                IsAddSmallDrop = true;
            }
            else
            {
                //Big Drop 
                R1Big = (double)extData.Get<double>("R1Big");
                R2Big = (double)extData.Get<double>("R2Big");

                OldTriDropID= (ObjectId)extData.Get<ObjectId>("TriangleProp");

                // IsAddTriangle is read from storage only here. In the small-drop branch it stays
                // false.
                IsAddTriangle = (bool)extData.Get<bool>("IsAddTriangle");
                // Reading IsRightOffset and IsWithoutEdge through their setters also sets the
                // matching visibility and image, which the parameterless constructor would
                // otherwise get from Settings1.
                IsRightOffset = (bool)extData.Get<bool>("IsRightOffset");
                IsWithoutEdge = (bool)extData.Get<bool>("IsWithoutEdge");

                TriangleLength = (double)extData.Get<double>("TriangleLength");
                RightOffset = (double)extData.Get<double>("RightOffset");

                IsAddBigDrop = true;
                IsAddWidening = false;
                IsAddSmallDrop=false;
            }



            // UpdateSettings replaces the MainAlignment read above with road 0's centerline.
            // UpdateAlpha relies on CurbAlignmentID, set earlier, and on IntersectionID, which
            // UpdateSettings has just resolved again.
            UpdateSettings(ta);
            UpdateAlpha(ta);
        }

        #endregion

        /// <summary>
        /// These reset values are fixed constants, not the Settings1 defaults the parameterless
        /// constructor uses, so they can differ from what the dialog first showed.
        /// </summary>
        public void ResetWideningValues()
        {
            IA = 12;
            IV = 40;
            IZ = 70;
            StopingDistanceLeft = 20;
            StopingDistanceRight = 20;
            TransitionRadius = 25;
        }

        public void ResetSmallDropValues()
        {
            R1Small = 12;
            R2Small = 12;
            DropWidth = 3;
        }

        /// <summary>
        /// Only the numbers are reset. IsRightOffset keeps its value, so the offset input stays
        /// visible or hidden as before.
        /// </summary>
        public void ResetBigDropValues()
        {
            R1Big = 12;
            R2Big = 12;
            RightOffset = 0;
        }

        /// <summary>
        /// Only the edge length is reset. IsWithoutEdge and the triangle image keep their current
        /// values.
        /// </summary>
        public void RestTriangleValues()
        {
            TriangleLength = 5;
        }

        /// <summary>
        /// Reads the intersection named by SelectedIntersection through the given transaction. Road
        /// 0 supplies the main centerline and both offset alignments, and road 1 supplies the
        /// secondary centerline. An intersection with fewer than two roads causes an index
        /// exception here.
        /// </summary>
        public void UpdateSettings(Transaction ta)
        {

            IntersectionID = CivilHelper.GetIntersectionIdByName(ta, SelectedIntersection);
            var intersection = (Intersection)ta.GetObject(IntersectionID, OpenMode.ForRead);

            //Main Alignment
            var mainAlignment = (Alignment)ta.GetObject(intersection.IntersectionRoads[0].CenterlineAlignmentId, OpenMode.ForRead);
            MainAlignment = mainAlignment.ObjectId;
            MainAlignmentName = mainAlignment.Name;

            //Secondary Alignment
            var secondaryAlignment = (Alignment)ta.GetObject(intersection.IntersectionRoads[1].CenterlineAlignmentId, OpenMode.ForRead);
            SecondaryAlignment = secondaryAlignment.ObjectId;
            SecondaryAlignmentName = secondaryAlignment.Name;

            //Right and Left alignments
            var air = (Alignment)ta.GetObject(intersection.IntersectionRoads[0].OffsetLeftAlignmentId, OpenMode.ForRead);
            var ir = (Alignment)ta.GetObject(intersection.IntersectionRoads[0].OffsetRightAlignmentId, OpenMode.ForRead);

            //Assign
            LeftOffsetAlignmentName = air.Name;
            LeftOffsetAlignment = air.ObjectId;
            RightOffsetAlignment = ir.ObjectId;
            RightOffsetAlignmentName = ir.Name;

            //Location
            Location = intersection.Location;
        }

        /// <summary>
        /// Sets Alpha from the angle of the intersection region whose curb return is
        /// CurbAlignmentID. The method returns without changing Alpha when no intersection is
        /// selected or the curb alignment is not of the CurbReturn type.
        /// </summary>
        public void UpdateAlpha(Transaction ta)
        {
            if (string.IsNullOrEmpty(SelectedIntersection)) return;


            var curbAlignment = (Alignment)ta.GetObject(CurbAlignmentID, OpenMode.ForRead);


            // Unlike the previous check, an invalid CurbAlignmentID is not guarded. GetObject or
            // the cast throws before the type check is reached.
            if (curbAlignment.AlignmentType != AlignmentType.CurbReturn) return;

            var intersection = (Intersection)ta.GetObject(IntersectionID, OpenMode.ForRead);

            // FirstOrDefault yields null when no region of this junction uses CurbAlignmentID as
            // its curb return, and Alpha is then left as it is.
            var region = intersection.IntersectionRegions
            .Where(r => r.CurbReturnAlignmentId == CurbAlignmentID)
            .FirstOrDefault();
            if (region == null) return;

            // Alpha is assigned twice, first the raw region angle and then the converted value, so
            // subscribers briefly see the unconverted number.
            Alpha = region.Angle;
            Alpha = Alpha.ConvertToGon();
        }

        /// <summary>
        /// Runs in its own transaction through TransactionHelper.Wrap. It copies the main, left and
        /// right offset alignments into model space and points each property at its copy, so later
        /// steps work on the copies. The secondary alignment is not copied.
        /// </summary>
        public void CloneAlignments()
        {
            TransactionHelper.Wrap(ta =>
            {
                var db = HostApplicationServices.WorkingDatabase;
                var bt = ta.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                var btr = ta.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

                try
                {
                    //Main
                    var o1 = ((Alignment)ta.GetObject(MainAlignment, OpenMode.ForWrite)).Clone() as Alignment;
                    btr.AppendEntity(o1);
                    ta.AddNewlyCreatedDBObject(o1, true);
                    MainAlignment = o1.ObjectId;
                    //OLA
                    var o2 = ((Alignment)ta.GetObject(LeftOffsetAlignment, OpenMode.ForWrite)).Clone() as Alignment;
                    btr.AppendEntity(o2);
                    ta.AddNewlyCreatedDBObject(o2, true);
                    LeftOffsetAlignment = o2.ObjectId;
                    //ORA
                    var o3 = ((Alignment)ta.GetObject(RightOffsetAlignment, OpenMode.ForWrite)).Clone() as Alignment;
                    btr.AppendEntity(o3);
                    ta.AddNewlyCreatedDBObject(o3, true);
                    RightOffsetAlignment = o3.ObjectId;
                }
                catch
                {

                }
            }
            , false, false, false);

        }

        /// <summary>
        /// Erases the three ids as they stand. Run before CloneAlignments, or after it failed, this
        /// erases the original alignments rather than copies.
        /// </summary>
        public void DeleteClonedAlignments()
        {
            CivilHelper.EraseEntites(new List<ObjectId>() { MainAlignment, LeftOffsetAlignment,RightOffsetAlignment });
        }

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the property's name when a setter calls this without an
        /// argument. Setters that pass nameof(...) raise the event for another property. When
        /// nothing is subscribed, the null check skips the call.
        /// </summary>
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
        /// <summary>
        /// This is a shallow copy. Lists and the event handlers are shared with the source, while
        /// ObjectIds, doubles and other value-type fields are copied.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
