/*
 * Shows cost totals for a bindable collection of BIM elements. Whenever a new collection is
 * assigned to the Elements dependency property, the change callback moves the CollectionChanged
 * subscription from the old collection to the new one and builds a fresh TotalCostViewModel. Every
 * later add, remove or reset in the collection builds a new TotalCosts object. TotalCosts raises
 * PropertyChanged when it is replaced, so bindings read the new sums.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using ZENRETIA.ForAutoCAD.AutoCADApi.BIMElements;
using ZENRETIA.ForAutoCAD.UI.ViewModels;

namespace ZENRETIA.ForAutoCAD.UI.Views;

/// <summary>
///     TotalCostsView.xaml 的交互逻辑
/// </summary>
public partial class TotalCostsView : UserControl, INotifyPropertyChanged
{
    /// <summary>
    /// The default collection is created once together with the metadata, so every control that
    /// never sets Elements shares that instance. The callback does not run for a default value, so
    /// in that case TotalCosts stays null.
    /// </summary>
    public static readonly DependencyProperty ElementsProperty =
        DependencyProperty.Register(nameof(Elements),
                                    typeof(ObservableCollection<BIMElement>),
                                    typeof(TotalCostsView),
                                    new FrameworkPropertyMetadata(
                                        new ObservableCollection<BIMElement>(),
                                        BimElementsChanged));

    private TotalCostViewModel _totalCosts;

    public ObservableCollection<BIMElement> Elements
    {
        get => (ObservableCollection<BIMElement>) GetValue(ElementsProperty);
        set => SetValue(ElementsProperty, value);
    }

    private static void BimElementsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is TotalCostsView control)
        {
            // The handler is removed from the old collection first, so changes to a replaced
            // collection no longer rebuild the totals.
            control.UnregisterElements(e.OldValue as INotifyCollectionChanged);
            control.RegisterElements(e.NewValue as INotifyCollectionChanged);
            // Assigning null removes the subscription but leaves the previous TotalCosts in place.
            if (e.NewValue is ObservableCollection<BIMElement> elements)
            {
                control.TotalCosts = new TotalCostViewModel(elements);
            }
        }
    }

    private void RegisterElements(INotifyCollectionChanged elements)
    {
        if (elements is not null)
        {
            elements.CollectionChanged += ElementsCollectionChanged;
        }
    }

    private void UnregisterElements(INotifyCollectionChanged elements)
    {
        if (elements is not null)
        {
            elements.CollectionChanged -= ElementsCollectionChanged;
        }
    }

    private void ElementsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        // A new view model is built each time because TotalCostViewModel raises no change
        // notifications of its own. Replacing the object is what makes bindings read the sums
        // again.
        TotalCosts = new TotalCostViewModel(Elements);
    }

    /// <summary>
    /// This is set on collection changes and when a new Elements collection is assigned.
    /// </summary>
    public TotalCostViewModel TotalCosts
    {
        get => _totalCosts;
        set
        {
            _totalCosts = value;
            // Raised on every assignment, even when the same instance is assigned again.
            NotifyPropertyChanged();
        }
    }

    #region Constructor

    public TotalCostsView()
    {
        InitializeComponent();
    }

    #endregion

    #region Interface INotifyPropertyChanged

    public event PropertyChangedEventHandler PropertyChanged;

    private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    #endregion
}
