// Stand-in for Telerik UI for WPF: docking, tiles, menus and input controls, each on the nearest
// WPF control; they draw what their WPF base draws.
using System;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls.Docking;

namespace Telerik.Windows.Controls
{
    public partial class RadButton : Button
    {
    }

    public partial class RadProgressBar : ProgressBar
    {
    }

    public partial class RadTransitionControl : ContentControl
    {
    }

    public partial class RadTileView : ItemsControl
    {
    }

    public partial class RadMenuItem : MenuItem
    {
    }

    public partial class RadContextMenu : ContextMenu
    {
        public static readonly DependencyProperty ContextMenuProperty =
            DependencyProperty.RegisterAttached("ContextMenu", typeof(RadContextMenu), typeof(RadContextMenu));

        public static RadContextMenu GetContextMenu(DependencyObject element)
        {
            return (RadContextMenu)element.GetValue(ContextMenuProperty);
        }

        public static void SetContextMenu(DependencyObject element, RadContextMenu value)
        {
            element.SetValue(ContextMenuProperty, value);
        }
    }

    public partial class RadDateTimePicker : Control
    {
        public DateTime? SelectedValue { get; set; }
    }

    public enum MaskType
    {
        None,
        Standard,
        Numeric,
        DateTime
    }

    public partial class RadMaskedTextBox : TextBox
    {
        public MaskType MaskType { get; set; }
        public object Value { get; set; }
    }

    public partial class RadPane : HeaderedContentControl
    {
        public bool CanUserClose { get; set; } = true;
    }

    public partial class RadPaneGroup : TabControl
    {
    }

    public partial class RadSplitContainer : ItemsControl
    {
        public DockState InitialPosition { get; set; }
    }

    public partial class RadDocking : ItemsControl
    {
        public static readonly DependencyProperty SerializationTagProperty =
            DependencyProperty.RegisterAttached("SerializationTag", typeof(string), typeof(RadDocking));

        public event EventHandler<ActivePangeChangedEventArgs> ActivePaneChanged;

        public static string GetSerializationTag(DependencyObject element)
        {
            return (string)element.GetValue(SerializationTagProperty);
        }

        public static void SetSerializationTag(DependencyObject element, string value)
        {
            element.SetValue(SerializationTagProperty, value);
        }
    }
}

namespace Telerik.Windows.Controls.Docking
{
    public enum DockState
    {
        DockedLeft,
        DockedRight,
        DockedTop,
        DockedBottom,
        FloatingDockable,
        FloatingOnly
    }

    public partial class ActivePangeChangedEventArgs : RoutedEventArgs
    {
        public RadPane OldPane { get; set; }
        public RadPane NewPane { get; set; }
    }
}
