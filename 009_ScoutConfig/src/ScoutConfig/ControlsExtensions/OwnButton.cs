/*
 * Adds a Button subclass whose SelectedContent property reads and writes the ordinary Content
 * dependency property under a second name.
 */
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;

namespace ScoutConfig.ControlsExtensions
{
    public class OwnButton : Button
    {
        public object SelectedContent
        {
            get { return GetValue(Button.ContentProperty); }
            set { SetValue(Button.ContentProperty, value); }
        }
    }
}
