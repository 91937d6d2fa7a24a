/*
 * Picks the separator template for MdiFKeyItem entries flagged IsSeparator and the data template
 * for all others. A null or any other item type makes the cast throw.
 */
using GarneNo.Models.Items;
using System.Windows;
using System.Windows.Controls;

namespace GarneNo.Models.Data {
  public class MdiFKeyDataTemplateSelector : DataTemplateSelector {
    public DataTemplate DataItemTemplate { get; set; }
    public DataTemplate SeparatorTemplate { get; set; }

    public override DataTemplate SelectTemplate(object item, DependencyObject container) => ((MdiFKeyItem)item).IsSeparator ? SeparatorTemplate : DataItemTemplate;
  }
}
