namespace ZENRETIA.ForAutoCAD.Mappings.UI.ViewModels
{
  /// <summary>
  /// Holds a value for a template to show, e.g. the mapped type of a group header.
  /// </summary>
  public class Wrapper<T>
  {
    public Wrapper(T value)
    {
      Value = value;
    }

    public T Value { get; }
  }
}
