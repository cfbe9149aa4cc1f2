/*
 * Attached property that removes the icon from a window's title bar. It adds the
 * dialog-modal-frame extended style through Win32 calls once the window has a native handle. XAML
 * sets ShowIcon on a Window, and the property's change callback runs RemoveIcon, which puts off
 * the style change until SourceInitialized.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace ScoutConfig.Common
{
    public class WindowEx
    {
        /// <summary>
        /// These are the values of the Win32 GWL_EXSTYLE, SWP_* and WS_EX_DLGMODALFRAME constants
        /// that RemoveIcon uses.
        /// </summary>
        private const int GwlExstyle = -20;
        private const int SwpFramechanged = 32;
        private const int SwpNomove = 2;
        private const int SwpNosize = 1;
        private const int SwpNozorder = 4;
        private const int WsExDlgmodalframe = 1;
        /// <summary>
        /// The callback runs only when the effective value changes, so with the default of true it
        /// is setting false that triggers RemoveIcon. The cast means the property must be attached
        /// to a Window.
        /// </summary>
        public static readonly DependencyProperty ShowIconProperty = DependencyProperty.RegisterAttached("ShowIcon", typeof(bool), typeof(WindowEx),
                                                                                                          new FrameworkPropertyMetadata(true, (d, e) => RemoveIcon((Window)d)));
        public static bool GetShowIcon(UIElement element)
        {
            return (bool)element.GetValue(ShowIconProperty);
        }
        public static void RemoveIcon(Window window)
        {
            // SourceInitialized is raised once, when the HWND exists, so this must be hooked
            // before the window's source is created.
            window.SourceInitialized += (d, e) =>
                                            {
                                                var hwnd = new WindowInteropHelper(window).Handle;
                                                var extendedStyle = GetWindowLong(hwnd, GwlExstyle);
                                                SetWindowLong(hwnd, GwlExstyle, extendedStyle | WsExDlgmodalframe);
                                                // SWP_FRAMECHANGED makes Windows recompute the frame
                                                // with the new style. NOMOVE, NOSIZE and NOZORDER
                                                // keep the position, size and z-order.
                                                SetWindowPos(hwnd, IntPtr.Zero, 0, 0, 0, 0, SwpNomove | SwpNosize | SwpNozorder | SwpFramechanged);
                                            };
        }
        public static void SetShowIcon(UIElement element, bool value)
        {
            element.SetValue(ShowIconProperty, value);
        }
        [DllImport("user32.dll", EntryPoint = "GetWindowLong")]
        private static extern int GetWindowLong(IntPtr hwnd, int index);
        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        private static extern IntPtr SendMessage(IntPtr hwnd, uint msg, IntPtr wParam, IntPtr lParam);
        [DllImport("user32.dll", EntryPoint = "SetWindowLong")]
        private static extern int SetWindowLong(IntPtr hwnd, int index, int newStyle);
        [DllImport("user32.dll", EntryPoint = "SetWindowPos")]
        private static extern bool SetWindowPos(IntPtr hwnd, IntPtr hwndInsertAfter, int x, int y, int width, int height, uint flags);
    }
}
