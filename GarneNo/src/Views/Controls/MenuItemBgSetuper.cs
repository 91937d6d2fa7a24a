/*
 * Paints the submenu popups of a whole menu tree with one brush. SetBg walks the items recursively
 * and tries to reach each submenu's popup. Where a popup cannot be reached yet, the item gets
 * MouseEnter and GotFocus handlers. Each handler removes itself, retries the popup and then walks
 * that item's children.
 */
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using GarneNo.Models.Utils;

namespace GarneNo.Views.Controls
{
    public sealed class MenuItemBgSetuper
    {
		private readonly Brush rBg;

		public MenuItemBgSetuper(Brush bg)
		{
			rBg = bg;
		}

		private Popup GetPopup(MenuItem mi)
		{
			return mi.Template.FindName("PART_Popup", mi) as Popup;
		}
		private bool TrySetPopupBorderBg(MenuItem mi)
		{
			if (null == mi || !mi.HasItems)
				return false;
			var popup = GetPopup(mi);
			if (null == popup)
				return false;
			// Two popup layouts are handled. A Border as the direct popup child gets its
			// Background set. A Decorator wrapping a Border and a ScrollViewer gets the Fill of
			// the first two Rectangles in the scroll content. Any other layout returns false.
			var ldBorderCtrl = popup.Child as Border;
			if (null == ldBorderCtrl)
			{
				var ldDecorator = popup.Child as Decorator;
				if (null == ldDecorator)
					return false;

				ldBorderCtrl = ldDecorator.Child as Border;
				if (null == ldBorderCtrl)
					return false;
				var scrollViewer =  ldBorderCtrl.Child as ScrollViewer;
				if (null == scrollViewer)
					return false;
				var rects = (scrollViewer.Content as System.Windows.DependencyObject).FindOffspringsOfType<System.Windows.Shapes.Rectangle>(null);
				if (0 < rects.Count)
					rects[0].Fill = rBg;
				if (1 < rects.Count)
					rects[1].Fill = rBg;

				return true;
			}
			
			ldBorderCtrl.Background = rBg;
			return true;
		}

		/// https://stackoverflow.com/questions/15791654/how-to-change-the-background-in-the-popup-of-a-wpf-menuitem-or-wpf-contextmenu
		public void OnMouseEnter(object sender, MouseEventArgs e)
		{
			var mi = sender as MenuItem;
			if (null == mi)
				return;
			mi.MouseEnter -= OnMouseEnter;
			TrySetPopupBorderBg(mi);
			SetBg(mi.Items, mi.ItemContainerGenerator);
		}

		public void OnGotFocus(object sender, System.Windows.RoutedEventArgs e)
		{
			var mi = sender as MenuItem;
			if (null == mi)
				return;
			mi.GotFocus -= OnGotFocus;
			TrySetPopupBorderBg(mi);
			SetBg(mi.Items, mi.ItemContainerGenerator);
		}

		public void SetBg(ItemCollection ic, ItemContainerGenerator icg)
		{
			MenuItem mi;
			foreach (var item in ic)
			{
				// Uses the generated container when one exists, and falls back to the item itself
				// when a MenuItem was added directly.
				mi = icg.ContainerFromItem<MenuItem>(item);
				if (null == mi)
					mi = item as MenuItem;
				if (null != mi && mi.HasItems)
				{
					if (!TrySetPopupBorderBg(mi))
					{
						mi.MouseEnter += OnMouseEnter;
						mi.GotFocus += OnGotFocus;
					}
					SetBg(mi.Items, mi.ItemContainerGenerator);
				}
			}
		}
	}
}
