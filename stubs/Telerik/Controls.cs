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
        public int MaxColumns { get; set; }
    }

    public enum TileViewItemState
    {
        Restored,
        Maximized,
        Minimized
    }

    public partial class RadTileViewItem : HeaderedContentControl
    {
        public TileViewItemState TileState { get; set; }
        public int Position { get; set; }
    }

    public partial class Theme
    {
    }

    public partial class Office_BlueTheme : Theme
    {
    }

    public static partial class StyleManager
    {
        /// <summary>
        /// Does nothing in this stub, whereas Telerik applies the theme to the element.
        /// </summary>
        public static void SetTheme(DependencyObject element, Theme theme)
        {
        }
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
        public DateTime? SelectedDate { get; set; }
        public TimeSpan? SelectedTime { get; set; }

        public event SelectionChangedEventHandler SelectionChanged;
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
        public bool IsPinned { get; set; } = true;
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

        /// <summary>
        /// Nothing in this stub raises this event, whereas Telerik raises it when another pane
        /// becomes active.
        /// </summary>
        public event EventHandler<ActivePangeChangedEventArgs> ActivePaneChanged;

        /// <summary>
        /// The layout is the serialization tags of the panes, in order, as XML.
        /// </summary>
        public void SaveLayout(System.IO.Stream destination)
        {
            // Writes only each pane's tag and IsHidden, whereas Telerik's layout XML also records
            // split containers, pane groups, sizes and docking positions.
            var layout = new System.Xml.Linq.XElement("RadDocking");
            foreach (var pane in System.Linq.Enumerable.OfType<RadPane>(LogicalTreeHelperItems(this)))
            {
                layout.Add(new System.Xml.Linq.XElement("RadPane",
                    new System.Xml.Linq.XAttribute("SerializationTag", GetSerializationTag(pane) ?? string.Empty),
                    new System.Xml.Linq.XAttribute("IsHidden", pane.IsHidden)));
            }
            layout.Save(destination);
        }

        public void LoadLayout(System.IO.Stream source)
        {
            var layout = System.Xml.Linq.XElement.Load(source);
            // Restores only IsHidden, for panes whose tag matches a saved element. When tags
            // repeat, the last matching element wins. Telerik rebuilds the whole pane arrangement
            // instead.
            foreach (var pane in System.Linq.Enumerable.OfType<RadPane>(LogicalTreeHelperItems(this)))
            {
                foreach (var saved in layout.Elements("RadPane"))
                {
                    if ((string)saved.Attribute("SerializationTag") == GetSerializationTag(pane))
                    {
                        pane.IsHidden = (bool)saved.Attribute("IsHidden");
                    }
                }
            }
        }

        private static System.Collections.Generic.IEnumerable<object> LogicalTreeHelperItems(DependencyObject parent)
        {
            foreach (var child in LogicalTreeHelper.GetChildren(parent))
            {
                yield return child;
                var element = child as DependencyObject;
                if (element != null)
                {
                    foreach (var item in LogicalTreeHelperItems(element))
                    {
                        yield return item;
                    }
                }
            }
        }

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
        public RadPane NewPane { get; set; }
    }
}
