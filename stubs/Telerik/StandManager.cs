// Stand-in for Telerik UI for WPF: the visual-tree helper the stand manager uses to find the
// panes and buttons of the main window.
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace Telerik.Windows.Controls
{
    public static partial class ChildrenOfTypeExtensions
    {
        /// <summary>
        /// Every descendant of the element in the visual tree that is a T, depth first; the
        /// element itself is not included.
        /// </summary>
        public static IEnumerable<T> ChildrenOfType<T>(this DependencyObject element) where T : DependencyObject
        {
            if (element == null)
            {
                yield break;
            }

            int count = VisualTreeHelper.GetChildrenCount(element);
            for (int i = 0; i < count; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(element, i);
                if (child is T)
                {
                    yield return (T)child;
                }

                foreach (T descendant in child.ChildrenOfType<T>())
                {
                    yield return descendant;
                }
            }
        }
    }
}
