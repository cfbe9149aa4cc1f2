/*
 * Defines an AutoScroll attached property for RadGridView whose setter also creates or disposes an
 * AutoScrollHandler, kept in a second attached property on the same grid.
 */
using System.Windows;
using Telerik.Windows.Controls;

namespace ScoutConfig.ControlsExtensions
{
    /// <summary>
    /// Adds ability to automatically scroll the content of the grid so that the end of the content is always visible.
    /// </summary>
    public static class RadGridViewExtension
    {
        /// <summary>
        /// Attached with RadGridView as owner type and defaults to false.
        /// </summary>
        public static readonly DependencyProperty AutoScrollProperty = DependencyProperty.RegisterAttached(
            "AutoScroll", typeof(bool), typeof(RadGridView), new PropertyMetadata(false));

        public static readonly DependencyProperty AutoScrollHandlerProperty = DependencyProperty.RegisterAttached(
            "AutoScrollHandler", typeof(AutoScrollHandler), typeof(RadGridView));

        public static bool GetAutoScroll(RadGridView instance)
        {
            if (instance == null)
            {
                // A null grid reads as auto-scroll off.
                return false;
            }

            return (bool)instance.GetValue(AutoScrollProperty);
        }

        public static void SetAutoScroll(RadGridView instance, bool value)
        {
            if (instance == null)
            {
                return;
            }

            // Any existing handler is disposed first. Setting true twice therefore replaces the
            // handler instead of stacking a second one, and setting false leaves no handler at
            // all.
            AutoScrollHandler currentHandler = (AutoScrollHandler)instance.GetValue(AutoScrollHandlerProperty);
            if (currentHandler != null)
            {
                currentHandler.Dispose();
                instance.SetValue(AutoScrollHandlerProperty, null);
            }

            instance.SetValue(AutoScrollProperty, value);
            if (value)
            {
                instance.SetValue(AutoScrollHandlerProperty, new AutoScrollHandler(instance));
            }
        }
    }
}
