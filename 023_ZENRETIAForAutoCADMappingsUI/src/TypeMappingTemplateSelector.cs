/*
 * Picks the XAML template for a mapping item by its runtime class and falls back to the base
 * selector for anything else.
 */
using ZENRETIA.ForAutoCAD.Mappings.DinSpec.TypeMappings;
using ZENRETIA.ForAutoCAD.Mappings.UI.ViewModels;

using System.Windows;
using System.Windows.Controls;

namespace ZENRETIA.ForAutoCAD.Mappings.UI
{
  public class TypeMappingTemplateSelector:DataTemplateSelector
  {
    public DataTemplate MapByPropertyTemplate { get; set; }

    public DataTemplate MapByTypeTemplate { get; set; }

    public override DataTemplate SelectTemplate(object item, DependencyObject container)
    {
      if (item is TypeMapping typeMapping) return SelectElementMappingViewTemplate(typeMapping, container);

      return base.SelectTemplate(item, container);
    }

    private DataTemplate SelectElementMappingViewTemplate(TypeMapping item, DependencyObject container)
    {
      // MapByPropertyViewModel derives from MapByProperty, so it matches here. The second test
      // needs the view model class, so a plain MapByType falls through to the base selector.
      if (item is MapByProperty)
        return MapByPropertyTemplate;

      if (item is MapByTypeViewModel)
        return MapByTypeTemplate;

      return base.SelectTemplate(item, container);
    }
  }
}
