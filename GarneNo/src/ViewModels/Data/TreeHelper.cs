/*
 * Walks the visual tree upward. GetAncestors lazily yields the start element and then each visual
 * parent until null. FindParent returns the first of type T, possibly the start itself, or else
 * null.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace GarneNo.ViewModels.Data
{
	public static class TreeHelper
	{
		public static T FindParent<T>(this DependencyObject obj) where T : DependencyObject
		{
			return obj.GetAncestors().OfType<T>().FirstOrDefault();
		}

		public static IEnumerable<DependencyObject> GetAncestors(this DependencyObject element)
		{
			do
			{
				yield return element;
				element = VisualTreeHelper.GetParent(element);
			}
			while (element != null);
		}
	}
}
