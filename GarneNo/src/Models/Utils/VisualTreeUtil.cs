/*
 * Extension and static helpers that search the WPF visual tree through VisualTreeHelper. The
 * upward searches follow GetParent recursively until it returns null. The downward searches go
 * depth-first through GetChild in index order, and the list variants pass one list through the
 * recursion and return it. ContainerFromItem looks through the generators of nested ItemsControls.
 */
using System.Windows;
using System.Windows.Media;

using System.Windows.Controls;
using System.Collections.Generic;
using System.Windows.Interop;

namespace GarneNo.Models.Utils
{
    public static class VisualTreeUtil
    {
        /// <summary>
        /// The handle of the window the visual is shown in; zero while it is not shown.
        /// </summary>
        public static System.IntPtr GetHwnd(this Visual v) => (PresentationSource.FromVisual(v) as HwndSource)?.Handle ?? System.IntPtr.Zero;

        /// <summary>
        /// The element itself is never tested, and the search starts at its parent. A null parent
        /// ends the recursion with null.
        /// </summary>
        public static T FindAncestorOfType<T>(this DependencyObject depObj) where T : DependencyObject
        {
            if (depObj == null) return null;

            DependencyObject go = VisualTreeHelper.GetParent(depObj);

            if (go is T) return (T)go;

            return FindAncestorOfType<T>(go);
        }

        public static T FindSelfOrAncestorOfType<T>(this DependencyObject depObj) where T : DependencyObject
        {
            if (depObj is T) return (T)depObj;

            return FindAncestorOfType<T>(depObj);
        }

        /// <summary>
        /// Results come nearest first. The list passed in, or the one created here, is the list
        /// that is returned.
        /// </summary>
        public static List<T> FindAncestorsOfType<T>(DependencyObject depObj, List<T> ts = null) where T : DependencyObject
        {
            if (ts == null) ts = new List<T>();

            if (depObj == null) return ts;

            DependencyObject go = VisualTreeHelper.GetParent(depObj);

            if (go is T) ts.Add((T)go);

            FindAncestorsOfType(go, ts);

            return ts;
        }

        public static List<T> FindAncestorsOfName<T>(DependencyObject depObj, string name, List<T> ts = null) where T : FrameworkElement
        {
            if (ts == null) ts = new List<T>();

            if (depObj == null) return ts;

            DependencyObject go = VisualTreeHelper.GetParent(depObj);

            T t1 = go as T;
            // string.Compare is case-sensitive, so "Box" does not match "box".
            if (t1 != null && string.Compare(t1.Name, name) == 0) ts.Add(t1);

            FindAncestorsOfName(go, name, ts);

            return ts;
        }

        public static List<T> FindSelfAndAncestorsOfName<T>(DependencyObject depObj, string name) where T : FrameworkElement
        {
            List<T> ts = FindAncestorsOfName<T>(depObj, name);

            T t1 = depObj as T;
            // The element itself, when it matches, is put in front of its matching ancestors.
            if (t1 != null && string.Compare(t1.Name, name) == 0) ts.Insert(0, t1);

            return ts;
        }

        public static List<DependencyObject> FindAncestors(DependencyObject depObj, List<DependencyObject> ts = null)
        {
            if (ts == null) ts = new List<DependencyObject>();

            if (depObj == null) return ts;

            DependencyObject go = VisualTreeHelper.GetParent(depObj);
            // The root is the last entry, and an element without a parent gives an empty list.
            if (go == null) return ts;

            ts.Add(go);

            FindAncestors(go, ts);

            return ts;
        }

        /// <summary>
        /// Depth-first: each child is tested before its own descendants, and the whole subtree of
        /// one child is searched before the next child. The element itself is excluded.
        /// </summary>
        public static T FindOffspringOfType<T>(DependencyObject depObj) where T : DependencyObject
        {
            if (depObj == null) return null;

            int childCount = VisualTreeHelper.GetChildrenCount(depObj);
            if (childCount < 1) return null;

            for (int i = 0; i < childCount; ++i)
            {
                DependencyObject go = VisualTreeHelper.GetChild(depObj, i);

                T t = go as T ?? FindOffspringOfType<T>(go);

                if (t != null) return t;
            }

            return null;
        }

        public static List<T> FindOffspringsOfType<T>(this DependencyObject depObj, List<T> ts = null) where T : DependencyObject
        {
            if (ts == null) ts = new List<T>();

            if (depObj == null) return ts;

            int childCount = VisualTreeHelper.GetChildrenCount(depObj);
            if (childCount < 1) return ts;

            for (int i = 0; i < childCount; ++i)
            {
                DependencyObject go = VisualTreeHelper.GetChild(depObj, i);

                T t = go as T;
                if (t != null) ts.Add(t);

                // Matches are searched further too, so nested matches are collected, in pre-order.
                FindOffspringsOfType(go, ts);
            }

            return ts;
        }

        public static List<T> FindOffspringsOfName<T>(DependencyObject depObj, string name, List<T> ts = null) where T : FrameworkElement
        {
            if (ts == null) ts = new List<T>();

            if (depObj == null) return ts;

            int childCount = VisualTreeHelper.GetChildrenCount(depObj);
            if (childCount < 1) return ts;

            for (int i = 0; i < childCount; ++i)
            {
                DependencyObject go = VisualTreeHelper.GetChild(depObj, i);

                T t1 = go as T;
                // A null or empty name matches every unnamed element. Otherwise an exact ordinal
                // match is needed.
                if (t1 != null && ((string.IsNullOrEmpty(t1.Name) && string.IsNullOrEmpty(name)) || (!string.IsNullOrEmpty(t1.Name) && !string.IsNullOrEmpty(name) && name.Equals(t1.Name)))) ts.Add(t1);

                FindOffspringsOfName(go, name, ts);
            }

            return ts;
        }

        public static List<DependencyObject> FindOffsprings(DependencyObject depObj, List<DependencyObject> ts = null)
        {
            if (ts == null) ts = new List<DependencyObject>();

            if (depObj == null) return ts;

            int childCount = VisualTreeHelper.GetChildrenCount(depObj);
            if (childCount < 1) return ts;

            for (int i = 0; i < childCount; ++i)
            {
                DependencyObject go = VisualTreeHelper.GetChild(depObj, i);

                ts.Add(go);

                FindOffsprings(go, ts);
            }

            return ts;
        }

        /// <summary>
        /// The generator is asked directly first. If that fails, each item whose container is of
        /// type T has its own generator searched recursively, which reaches items held in nested
        /// ItemsControls. Only containers the generators return are examined, so items without a
        /// container are never reached.
        /// </summary>
        public static T ContainerFromItem<T>(this ItemContainerGenerator containerGenerator, object item) where T : ItemsControl
        {
            T container = containerGenerator.ContainerFromItem(item) as T;
            if (container != null) return container;

            foreach (var x in containerGenerator.Items)
            {
                container = containerGenerator.ContainerFromItem(x) as T;
                if (container == null) continue;

                container = ContainerFromItem<T>(container.ItemContainerGenerator, item);
                if (container != null) return container;
            }

            return null;
        }
    }
}
