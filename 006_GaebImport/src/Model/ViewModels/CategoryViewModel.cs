/*
 * Builds the tree of view models behind an expandable WPF view of a GAEB bill of quantities. The
 * GX_BoQ constructor makes the root, and the per-category constructor makes inner nodes. Both
 * first run the private body constructor, which recursively creates one child CategoryViewModel
 * per category of the body and one ItemViewModel per item. It passes itself as parent, along with
 * the same GAEB document and phase list. The parent link then drives the indentation margins level
 * by level, and Children merges items and subcategories into one bindable sequence.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using GaebToolBox330;
using Gaeb.Toolbox;
using System.Windows;
using Autodesk.AutoCAD.DatabaseServices;
using AcadApp = Autodesk.AutoCAD.ApplicationServices.Application;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.Civil.DatabaseServices;
using GaebImport.Model.Common;

namespace GaebImport.Model.ViewModels
{
    public class CategoryViewModel : INotifyPropertyChanged
    {
        private readonly CategoryViewModel _parent;
        private bool _isExpanded;

        /// <summary>
        /// Root constructor. The chained body constructor runs before this body, so the whole
        /// subtree already exists when the label and ID are read from the BoQ. _parent stays null,
        /// which makes this node the base case for both margin properties.
        /// </summary>
        public CategoryViewModel(GX_BoQ boq, GX_GAEB gaeb, IEnumerable<string> phases) : this(boq.BoQBody, gaeb, phases)
        {
            LabelText = boq.BoQInfo.LblBoQ;
            ID = boq.att_ID;
            RNoPart = "";
            IsExpanded = true;
        }

        /// <summary>
        /// Called from a parent's body constructor for each category. _parent is assigned only
        /// after this node's own children were built; they hold a reference to this node rather
        /// than to _parent, so that order does not affect them.
        /// </summary>
        public CategoryViewModel(GX_BoQCtgy ctg, GX_GAEB gaeb, CategoryViewModel parent, IEnumerable<string> phases) : this(ctg.BoQBody, gaeb, phases)
        {
            LabelText = ctg.LblTx.gText;
            ID = ctg.att_ID;
            RNoPart = ctg.att_RNoPart;
            BoQCtgy = ctg;
            IsExpanded = true;
            _parent = parent;
        }

        /// <summary>
        /// Shared recursion step. GAEB is assigned before the Select calls because the
        /// ObservableCollection constructors enumerate them right away and every child receives
        /// GAEB.
        /// </summary>
        private CategoryViewModel(GX_BoQBody boqBody, GX_GAEB gaeb, IEnumerable<string> phases)
        {

            IsExpanded = true;
            GAEB = gaeb;
            Categories = new ObservableCollection<CategoryViewModel>(boqBody.GetCategories().Select(ctgy => new CategoryViewModel(ctgy, GAEB, this, phases)));
            ItemViewModels = new ObservableCollection<ItemViewModel>(boqBody.GetItems().Select(item => new ItemViewModel(item, GAEB, phases, this)));
        }

        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                _isExpanded = value;
                NotifyPropertyChanged("IsExpanded");
            }
        }

        public GX_GAEB GAEB { get; set; }
        public GX_BoQCtgy BoQCtgy { get; set; }

        public string LabelText { get; set; }
        public string ID { get; set; }
        public string RNoPart { get; set; }

        public string Qty { get; set; }
        public string Position { get; set; }

        /// <summary>
        /// Derived up the _parent chain. A root returns (-19,1,0,1), and each deeper level applies
        /// Add to its parent's margin with one more such step. The result depends on nesting depth
        /// and is recomputed on every get.
        /// </summary>
        public Thickness ItemMargin
        {
            get
            {
                if (_parent == null)
                {
                    return new Thickness(-19,1, 0, 1);
                }
                return _parent.ItemMargin.Add(new Thickness(-19, 1, 0, 1));
            }
        }

        /// <summary>
        /// Mirrors ItemMargin with a positive 19 left step, walking the same parent chain.
        /// </summary>
        public Thickness LabelMargin
        {
            get
            {
                if (_parent == null)
                {
                    return new Thickness(19, 1, 0, 1);
                }
                return _parent.LabelMargin.Add(new Thickness(19, 1, 0, 1));
            }
        }


        /// <summary>
        /// Items come first, then subcategories, and Union drops repeated entries by default
        /// equality. The sequence is rebuilt on each get, so changes to either collection raise no
        /// notification for Children.
        /// </summary>
        public IEnumerable<object> Children
        {
            get
            {
                return ItemViewModels.Select(i => (object)i).Union(Categories);
            }
        }

        public ObservableCollection<ItemViewModel> ItemViewModels { get; set; }

        public ObservableCollection<CategoryViewModel> Categories { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        [NotifyPropertyChangedInvocator]
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        public override string ToString()
        {
            return LabelText;
        }
    }
}
