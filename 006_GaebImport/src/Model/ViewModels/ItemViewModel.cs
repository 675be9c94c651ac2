/*
 * Presents one GAEB item as a bindable row whose indentation comes from its parent category. Text
 * columns read straight from the wrapped item, while the object-type and phase lists raise
 * PropertyChanged so bindings refresh. The constructor sets the parent before anything can read
 * the margins and starts with every object type selected.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Gaeb.Toolbox;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;

namespace GaebImport.Model.ViewModels
{
  public class ItemViewModel : INotifyPropertyChanged
  {
    /// <summary>
    /// Must be non-null before ItemMargin or LabelMargin is read, since both dereference it.
    /// </summary>
    public CategoryViewModel _parentCategory;
    private IEnumerable<string> _ObjectTypes;
    private IList _selectedType;
    private IEnumerable<string> _phaseNames;
    private string _selectedPhase;

    public Thickness ItemMargin
    {
      // Each level shifts the item left by 19 and adds 1 above and below: a parent ItemMargin of
      // (0,0,0,0) gives (-19,1,0,1), and one level deeper gives (-38,2,0,2).
      get { return Utilities.Add(_parentCategory.ItemMargin, new Thickness(-19, 1, 0, 1)); }
    }
    public Thickness LabelMargin
    {
      // Moves the label right by 19 per level, the opposite of ItemMargin's horizontal offset.
      get { return Utilities.Add(_parentCategory.LabelMargin, new Thickness(19, 1, 0, 1)); }
    }
    public GaebToolBox330.GX_Item GaebItem { get; set; }
    public GaebToolBox330.GX_GAEB GAEB { get; set; }
    public AutoCAD.Extensions.DatabaseServices.ObjectId<LayerTableRecord> Layer { get; set; }
    public string Position { get; set; }


    public string LabelText { get { return GaebItem.GetOutlineTxt(); } }
    public string DetailText { get { return GaebItem.GetDetailTxt(); } }
    public string ID { get { return GaebItem.att_ID; } }
    public string RNoPart { get { return GaebItem.att_RNoPart; } }
    /// <summary>
    /// The null-conditional makes this and the two properties below return an empty string when
    /// GaebItem is null, where the other text properties would throw.
    /// </summary>
    public string Qty { get { return GaebItem?.Qty.ToString() ?? ""; } }
    public string QU { get { return GaebItem.QU; } }
    public string UP { get { return GaebItem?.UP.ToString() ?? ""; } }
    public string IT { get { return GaebItem?.IT.ToString() ?? ""; } }

    public IEnumerable<string> ObjectTypes
    {
      get { return _ObjectTypes; }
      set { _ObjectTypes = value; NotifyPropertyChanged("ObjectTypes"); }
    }

    public IList SelectedTypes
    {
      get { return _selectedType; }
      set { _selectedType = value; NotifyPropertyChanged("SelectedTypes"); }
    }

    public IEnumerable<string> PhaseNames
    {
      get { return _phaseNames; }
      set { _phaseNames = value; NotifyPropertyChanged("PhaseNames"); }
    }

    public string SelectedPhase
    {
      get { return _selectedPhase; }
      set { _selectedPhase = value; NotifyPropertyChanged("SelectedPhase"); }
    }

    public ItemViewModel(GaebToolBox330.GX_Item gaebItem, GaebToolBox330.GX_GAEB gAEB, IEnumerable<string> phases, CategoryViewModel parentCategory)
    {
      GaebItem = gaebItem;
      GAEB = gAEB;
      _parentCategory = parentCategory;
      SetObjectTypes();
      PhaseNames = phases;
    }

    private void SetObjectTypes()
    {
      var types = new List<string>()
      {
       "Druckleitungsnetze",
       "Flächen",
       "Kanalnetze",
       "Linien",
       "Punkte",
       "Volumenobjekte"
      };
      ObjectTypes = types;
      // Both properties hold the same list instance, so every type starts selected and changes to
      // that list show in both.
      SelectedTypes = types;
    }
    public event PropertyChangedEventHandler PropertyChanged;
    /// <summary>
    /// Callers pass names explicitly; CallerMemberName only fills in the name when the argument is
    /// omitted.
    /// </summary>
    private void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
    {
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
  }

  static class Utilities
  {
    /// <summary>
    /// Adds two Thickness values side by side; it is an extension method used for the margin
    /// offsets.
    /// </summary>
    public static Thickness Add(this Thickness first, Thickness second)
    {
      return new Thickness(first.Left + second.Left, first.Top + second.Top, first.Right + second.Right, first.Bottom + second.Bottom);
    }
  }
}
