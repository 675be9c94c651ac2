/*
 * Shows cost details for a set of BIM elements, grouped one of four ways chosen at runtime. Four
 * CollectionViewSource objects are built once in the constructor. Each is bound to a property of
 * this control: the raw Elements, or an ordered projection for DIN 276, OmniClass or STLB, grouped
 * through converters that share one ClassificationSystemService. When Elements or GroupDetailsBy
 * changes, UpdateGroupBySource raises a change notice for the matching projection so its binding
 * reads it again, then points GroupBySource at the matching view and announces that. Setting
 * SelectedElement zooms the active AutoCAD editor to the chosen element, or to every BIMElement
 * inside an aggregate.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using ZENRETIA.ForAutoCAD.AutoCADApi;
using ZENRETIA.ForAutoCAD.AutoCADApi.BIMElements;
using ZENRETIA.ForAutoCAD.UI.Converters;
using AutoCAD.Extensions.EditorInput;
using Fdata.Dbd.Classification;
using NTI.Toolkit.WPF.Converters;
using AcApplicationServices = Autodesk.AutoCAD.ApplicationServices;

#nullable enable
namespace ZENRETIA.ForAutoCAD.UI.Views
{
    public partial class ElementCostsView : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// The four views are created once and reused; switching the grouping only changes which
        /// one GroupBySource refers to.
        /// </summary>
        private readonly CollectionViewSource _groupByDinspecType;
        private readonly CollectionViewSource _groupByDIN276;
        private readonly CollectionViewSource _groupByOmniClass;
        private readonly CollectionViewSource _groupBySTLB;

        /// <summary>
        /// The default is an empty sequence, so the projections below run over nothing rather than
        /// null until a caller sets Elements; elementsChanged runs on each change of value.
        /// </summary>
        public static readonly DependencyProperty ElementsProperty = DependencyProperty.Register(
            nameof(Elements), typeof(IEnumerable<BIMElement>), typeof(ElementCostsView),
            new PropertyMetadata(Enumerable.Empty<BIMElement>(), elementsChanged));

        /// <summary>
        /// Starts at the enum's default value, but GroupBySource is not chosen from it until
        /// UpdateGroupBySource first runs.
        /// </summary>
        private GroupDetailsBy groupDetailsBy;

        private IBIMElementPricing? _selectedElement;

        public IEnumerable<BIMElement> Elements
        {
            get => (IEnumerable<BIMElement>)GetValue(ElementsProperty);
            set => SetValue(ElementsProperty, value);
        }

        /// <summary>
        /// The static callback required by the dependency property system forwards to the instance,
        /// so the active grouping is rebuilt from the new elements.
        /// </summary>
        private static void elementsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is ElementCostsView view)
                view.UpdateGroupBySource();
        }

        /// <summary>
        /// Recomputed on every read, so the aggregation runs again each time a binding fetches it;
        /// ordered by DIN 276 code, then by short description.
        /// </summary>
        public IOrderedEnumerable<AggregatedBIMElements> DIN276Elements => BIMElementAggregator.Aggregate(Elements)
            .OrderBy(bimElement => bimElement.Information.Taxonomy.DIN276)
            .ThenBy(bimElement => bimElement.Information.ShortDescription);

        public IOrderedEnumerable<AggregatedBIMElements> OmniClassElements => BIMElementAggregator.Aggregate(Elements)
            .OrderBy(bimElement => bimElement.Information.Taxonomy.OmniClass)
            .ThenBy(bimElement => bimElement.Information.ShortDescription);

        /// <summary>
        /// Flattens the STLB groups into their aggregated work items, ordered by the work category
        /// of each item's group, then by description; the STLB view groups them by Group again.
        /// </summary>
        public IOrderedEnumerable<BIMElementWorkItem> StlbGroups =>
            CostsService.GroupByStlb(Elements).SelectMany(group => group.WorkItemsAggregated)
                .OrderBy(item => item.Group.WorkCategory).ThenBy(item => item.ShortDescription);

        /// <summary>
        /// Null until UpdateGroupBySource first runs, and set to null for any GroupDetailsBy value
        /// outside the four handled cases.
        /// </summary>
        public CollectionViewSource GroupBySource { get; private set; }

        public GroupDetailsBy GroupDetailsBy
        {
            get => groupDetailsBy;
            set
            {
                // An equal value returns without a notice or a view swap.
                if (groupDetailsBy != value)
                {
                    groupDetailsBy = value;
                    NotifyPropertyChanged();
                    UpdateGroupBySource();
                }
            }
        }

        public IBIMElementPricing? SelectedElement
        {
            get => _selectedElement;

            set
            {
                // The operands are typed as an interface, so this compares references; selecting
                // the same object again does not zoom again.
                if (_selectedElement != value)
                {
                    _selectedElement = value;

                    // Uses the editor of the drawing active at the moment of selection; null, or a
                    // value that is neither a BIMElement nor an aggregate, is stored without
                    // zooming.
                    var editor = AcApplicationServices.Core.Application.DocumentManager.CurrentDocument.Editor;
                    if (_selectedElement is BIMElement element)
                        editor.ZoomTo(element.ObjectId);
                    else if (_selectedElement is AggregatedBIMElements aggregatedElements)
                        editor.ZoomTo(aggregatedElements.Elements.OfType<BIMElement>().Select(e => e.ObjectId)
                            .ToArray());
                }
            }
        }

        public static EnumVisibilityConverter EnumVisibilityConverter { get; } = new() { Reverse = true };

        public ElementCostsView()
        {
            InitializeComponent();
            // The out parameters let a helper assign the readonly fields, which only the
            // constructor may do.
            InitializeCollectionViewSources(out _groupByDinspecType, out _groupByDIN276, out _groupByOmniClass,
                out _groupBySTLB);
        }

        private void InitializeCollectionViewSources(out CollectionViewSource groupByDinspecType,
            out CollectionViewSource groupByDIN276,
            out CollectionViewSource groupByOmniClass,
            out CollectionViewSource groupBySTLB)
        {
            // One classification service is shared by all three converters below.
            var dataService = new ClassificationSystemService();
            groupByDinspecType = new CollectionViewSource();
            // Component grouping takes the raw elements and adds both grouping and sorting by
            // Information.Description, while the other three views receive sequences that are
            // already sorted and only add grouping.
            groupByDinspecType.GroupDescriptions.Add(new PropertyGroupDescription("Information.Description"));
            groupByDinspecType.SortDescriptions.Add(new SortDescription("Information.Description",
                ListSortDirection.Ascending));
            // Elements is a dependency property, so this view follows it on its own; the other
            // three sources are plain computed properties that refresh only when
            // UpdateGroupBySource raises PropertyChanged for them.
            BindingOperations.SetBinding(groupByDinspecType, CollectionViewSource.SourceProperty,
                new Binding("Elements") { Source = this });

            groupByDIN276 = new CollectionViewSource();
            groupByDIN276.GroupDescriptions.Add(new PropertyGroupDescription("Information",
                new DIN276Converter(dataService)));
            BindingOperations.SetBinding(groupByDIN276, CollectionViewSource.SourceProperty,
                new Binding("DIN276Elements") { Source = this });

            groupByOmniClass = new CollectionViewSource();
            groupByOmniClass.GroupDescriptions.Add(new PropertyGroupDescription("Information",
                new OmniClassConverter(dataService)));
            BindingOperations.SetBinding(groupByOmniClass, CollectionViewSource.SourceProperty,
                new Binding("OmniClassElements") { Source = this });

            groupBySTLB = new CollectionViewSource();
            groupBySTLB.GroupDescriptions.Add(new PropertyGroupDescription("Group", new StlbConverter(dataService)));
            BindingOperations.SetBinding(groupBySTLB, CollectionViewSource.SourceProperty,
                new Binding("StlbGroups") { Source = this });
        }

        private void UpdateGroupBySource()
        {
            switch (groupDetailsBy)
            {
                case GroupDetailsBy.ComponentGroups:
                    GroupBySource = _groupByDinspecType;
                    break;
                case GroupDetailsBy.DIN276:
                    // Raised before the swap, so the view already holds fresh data when
                    // GroupBySource changes.
                    NotifyPropertyChanged(nameof(DIN276Elements));
                    GroupBySource = _groupByDIN276;
                    break;
                case GroupDetailsBy.OmniClass:
                    NotifyPropertyChanged(nameof(OmniClassElements));
                    GroupBySource = _groupByOmniClass;
                    break;
                case GroupDetailsBy.STLB:
                    NotifyPropertyChanged(nameof(StlbGroups));
                    GroupBySource = _groupBySTLB;
                    break;
                default:
                    GroupBySource = null!;
                    break;
            }

            NotifyPropertyChanged(nameof(GroupBySource));
        }

        public event PropertyChangedEventHandler? PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the name of the calling property, so setters call this with no
        /// argument.
        /// </summary>
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
