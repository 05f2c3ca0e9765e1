using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace Ixvoto.Utilities.View
{
    /// <summary>
    /// Walks the visual tree of an element.
    /// </summary>
    public static class VisualTreeHelperUtilities
    {
        /// <summary>
        /// The element's visual descendants of type T, depth first, parents before their children.
        /// </summary>
        public static IEnumerable<T> FindVisualChildren<T>(this DependencyObject parent) where T : DependencyObject
        {
            if (parent == null)
            {
                yield break;
            }

            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                if (child is T found)
                {
                    yield return found;
                }

                foreach (var descendant in FindVisualChildren<T>(child))
                {
                    yield return descendant;
                }
            }
        }

        /// <summary>
        /// The element's first visual descendant of type T (depth first); null when there is none.
        /// </summary>
        public static T FindVisualChild<T>(this DependencyObject parent) where T : DependencyObject
        {
            return FindVisualChildren<T>(parent).FirstOrDefault();
        }

        /// <summary>
        /// The element's first visual descendant of type T named <paramref name="childName"/>; null when there is none.
        /// </summary>
        public static T FindChild<T>(DependencyObject parent, string childName) where T : FrameworkElement
        {
            return FindVisualChildren<T>(parent).FirstOrDefault(child => child.Name == childName);
        }

        /// <summary>
        /// The element itself when it is a T, else its nearest visual (or, out of the visual tree,
        /// logical) ancestor of type T; null when there is none.
        /// </summary>
        public static T GetAncestorByType<T>(this DependencyObject element) where T : DependencyObject
        {
            while (element != null && !(element is T))
            {
                element = element is Visual || element is System.Windows.Media.Media3D.Visual3D
                    ? VisualTreeHelper.GetParent(element) ?? LogicalTreeHelper.GetParent(element)
                    : LogicalTreeHelper.GetParent(element);
            }

            return (T)element;
        }
    }
}
