/*
 * Extension methods for Telerik docking: a layout round-trips through a string via SaveLayout and
 * LoadLayout on an in-memory stream, and a pane can be brought to the front.
 */
using System.Text;
using Telerik.Windows.Controls;
using System.IO;
using Telerik.Windows.Controls.Docking;
using System.Xaml;
using System.Windows;
using System.Windows.Controls;
using System.Runtime.CompilerServices;

namespace ScoutConfig.ControlsExtensions
{
    public static class TelericDockingHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string SaveLayoutAsString(this RadDocking docking)
        {
            var output = new MemoryStream();
            docking.SaveLayout(output);
            // Writing leaves the stream position at the end, so it is rewound before the reader
            // starts.
            output.Seek(0, SeekOrigin.Begin);
            StreamReader reader = new StreamReader(output);
            return reader.ReadToEnd();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void LoadLayoutFromString(this RadDocking docking, string xml)
        {
            // Encodes as UTF-8, matching the StreamReader's default decoding on the save side.
            using (var stream = new MemoryStream(UTF8Encoding.UTF8.GetBytes(xml)))
            {
                stream.Seek(0, SeekOrigin.Begin);
                docking.LoadLayout(stream);
            }
        }
       
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ActivatePane(this RadPane pane)
        {
            if (pane.IsHidden)
            {
                pane.IsHidden = false;
            }
            // Unpinned panes are focused directly; a pinned pane is a tab of its parent
            // RadPaneGroup, so that group selects it and takes focus.
            if (!pane.IsPinned)
            {
                pane.Focus();
            }
            else
            {
                var container = (RadPaneGroup)pane.Parent;
                container.SelectedItem = pane;
                container.Focus();
            }
        }
    }
}
