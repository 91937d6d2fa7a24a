/*
 * Tree node contract: read-only parent and children and visibility, plus settable selection and
 * expansion flags.
 */
using System.Collections.Generic;

namespace GarneNo.Views.Controls
{
  public interface ITreeViewItem
  {
    ITreeViewItem Parent { get; }
    IEnumerable<ITreeViewItem> Items { get; }
    bool IsVisible { get; }
    bool IsSelected { get; set; }
    bool IsExpanded { get; set; }
  }
}
