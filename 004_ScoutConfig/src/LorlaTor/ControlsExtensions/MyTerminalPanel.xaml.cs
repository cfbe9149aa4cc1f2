/*
 * A WPF user control whose button click handlers each forward to a public event, so the hosting
 * window supplies the behavior. It sets itself as its own DataContext, exposes a status text and a
 * restore-profile command for binding, and can redraw the work-mode button.
 * UpdateButtonChangeWorkMode moves itself onto the UI thread, picks the tag, tooltip and image of
 * the mode to switch to, and hands them to UpdateButton. Exceptions in both methods are passed to
 * OnError instead of being thrown.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using LorlaTor.MVVM;
using System.Windows.Media.Imaging;
using LorlaTor.SharedClasses;
using Primitives;
using Stimulsoft.Base;
using System.IO.Compression;
using System.Threading;
using LorlaTor.Terminal;
using LorlaTor.ControlsExtensions;

namespace LorlaTor.ControlsExtensions
{
    /// <summary>
    /// Interaction logic for MyTerminalPanel.xaml
    /// </summary>
    public partial class MyTerminalPanel : UserControl
    {
        public delegate void ButtonClick(object sender, RoutedEventArgs e);

        /// <summary>
        /// Backing store for RestoreDeviceProfileComand; it is registered without metadata, so its
        /// value is null until something assigns or binds it.
        /// </summary>
        public static DependencyProperty RestoreDeviceProfileComandProperty =
DependencyProperty.Register("RestoreDeviceProfileComand", typeof(RelayCommand), typeof(MyTerminalPanel));


        #region Public functions

        public string Status
        {
            get
            {
                // The getter reads the element directly, so unlike the setter it must be called on
                // the control's thread or WPF throws.
                return this.txtMainInfo.Text;
            }
            set
            {
                SharedStaticClass.ThreadSetText(this.txtMainInfo, value);
            }
        }

        public MyTerminalPanel()
        {
            this.InitializeComponent();
            // Pointing DataContext at the control lets XAML bindings resolve against its own
            // properties, such as RestoreDeviceProfileComand.
            this.DataContext = this;
        }

        public event ButtonClick SaveDeviceProfile;
        public event ButtonClick ChangeWorkMode;
        public event ButtonClick Calibration;
        public event ButtonClick SetID;
        public event ButtonClick SaveDocking;
        public event ButtonClick RestoreDocking;
        public event ButtonClick LogReport;
        public event ButtonClick OpenLogReport;
        /// <summary>
        /// Receives exceptions caught while updating the work-mode button.
        /// </summary>
        public event ErrorDelegate OnError;


        public RelayCommand RestoreDeviceProfileComand
        {
            get { return (RelayCommand)GetValue(RestoreDeviceProfileComandProperty); }
            set { SetValue(RestoreDeviceProfileComandProperty, value); }
        }

        #endregion

        #region Private Functions

        private void OnbtnSaveDeviceProfile_Click(object sender, RoutedEventArgs e)
        {
            SaveDeviceProfile(sender, e);
        }


        private void OnbtnChangeWorkMode_Click(object sender, RoutedEventArgs e)
        {
            ChangeWorkMode(sender, e);
        }

        private void OnbtnCalibration_Click(object sender, RoutedEventArgs e)
        {
            Calibration(sender, e);
        }

        private void btnSetID_Click(object sender, RoutedEventArgs e)
        {
            SetID(sender, e);
        }

        private void OnbtnSaveDocking_Click(object sender, RoutedEventArgs e)
        {
            SaveDocking(sender, e);
        }


        private void OnbtnRestoreDocking_Click(object sender, RoutedEventArgs e)
        {
            RestoreDocking(sender, e);
        }

        private void btnLogReport_Click(object sender, RoutedEventArgs e)
        {
            LogReport(sender, e);
        }

        private void UpdateButton(Button btnWorkModeChange, object tag, string toolTip, System.Windows.Controls.Image img)
        {
            try
            {
                // Button properties can only be set on the thread owning its dispatcher. From any
                // other thread the same call is queued there, where this check passes. BeginInvoke
                // does not wait, so the caller returns before the button changes.
                if (btnWorkModeChange.Dispatcher.Thread == Thread.CurrentThread)
                {
                    btnWorkModeChange.Tag = tag;
                    btnWorkModeChange.ToolTip = toolTip;
                    btnWorkModeChange.Content = img;
                }
                else
                {
                    btnWorkModeChange.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        UpdateButton(btnWorkModeChange, tag, toolTip, img);
                    }));
                }
            }
            catch (Exception exc)
            {
                // The inner try keeps an exception thrown by the OnError handler itself from
                // escaping.
                try
                {
                    if (OnError != null)
                        OnError(exc);
                }
                catch { }
            }
        }

        private void OnbtnOpenLogReport_Click(object sender, RoutedEventArgs e) =>
            OpenLogReport.Invoke(sender, e);

        public void UpdateButtonChangeWorkMode(VirtualWorkMode workMode)
        {
            try
            {
                if (this.Dispatcher.Thread != Thread.CurrentThread)
                {
                    // Returning after queuing makes the body run once, on the UI thread.
                    this.Dispatcher.BeginInvoke(new Action(() => UpdateButtonChangeWorkMode(workMode)));
                    return;
                }
                Uri uri = null;
                object tag = null;
                string tooltip = "";
                // The button offers the opposite mode. Work or Slave gives tag 4 with the
                // calibration tooltip and image. Command or Calibration gives tag 2 with the work
                // tooltip and image. Any other value leaves uri null, so the button is left as it
                // was.
                switch (workMode)
                {
                    case VirtualWorkMode.Work:
                    case VirtualWorkMode.Slave:
                        tag = (byte)4;
                        tooltip = LorlaTor.Properties.Resources.MyTerminalPanel_SetWorkModeCalibration;
                        uri = SharedStaticClass.GetImagePathByWorkMode(VirtualWorkMode.Calibration);
                        break;
                    case VirtualWorkMode.Command:
                    case VirtualWorkMode.Calibration:
                        tag = (byte)2;
                        tooltip = LorlaTor.Properties.Resources.MyTerminalPanel_SetWorkModeWork;
                        uri = SharedStaticClass.GetImagePathByWorkMode(VirtualWorkMode.Work);
                        break;
                }
                if (uri != null)
                {
                    // The image is created and assigned on the UI thread.
                    BitmapImage bmp = new BitmapImage(uri);

                    // A new Image element is built per update, since a WPF element can be the
                    // content of only one parent at a time.
                    var img = new System.Windows.Controls.Image
                    {
                        Source = bmp
                    };
                    // Already on the UI thread here, so UpdateButton assigns at once rather than
                    // queuing.
                    UpdateButton(this.btnChangeWorkMode, tag, tooltip, img);
                }
            }
            catch (Exception e)
            {
                try
                {
                    if (OnError != null)
                        OnError(e);
                }
                catch { }
            }
        }
        #endregion


    }
}
