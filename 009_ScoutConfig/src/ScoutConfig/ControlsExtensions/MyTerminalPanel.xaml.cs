/*
 * Code-behind for a terminal panel that passes each button click on to a public event, so the
 * owner handles the action. It also exposes a status text and a bindable restore command, and
 * switches the work-mode button's tag, tooltip and image to match the current mode. Errors raised
 * while updating that button go to OnError and are not rethrown.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using ScoutConfig.Common.MVVM;
using ScoutConfig.SharedClasses;
using ScoutConfig.Terminal;
using System.Windows.Media.Imaging;
using Scout.MT600.Common;
using ScoutConfig.Main.Properties;

namespace ScoutConfig.ControlsExtensions
{
    public partial class MyTerminalPanel
    {
        /// <summary>
        /// Registered as a dependency property so XAML can bind the command. The registered name
        /// must match the wrapper property below.
        /// </summary>
        public static DependencyProperty RestoreDeviceProfileComandProperty =
            DependencyProperty.Register("RestoreDeviceProfileComand",
            typeof(RelayCommand), typeof(MyTerminalPanel));

        public string Status
        {
            get
            {
                // Reads the control directly, so this getter only works on the control's
                // dispatcher thread; the setter instead goes through
                // SharedStaticClass.ThreadSetText.
                return txtMainInfo.Text;
            }
            set
            {
                SharedStaticClass.ThreadSetText(txtMainInfo, value);
            }
        }

        public MyTerminalPanel()
        {
            InitializeComponent();
            // Setting the panel as its own data context lets its XAML bind to members such as
            // RestoreDeviceProfileComand.
            DataContext = this;
        }

        public delegate void ButtonClick(object sender, RoutedEventArgs e);

        public event ButtonClick SaveDeviceProfile;

        public event ButtonClick ChangeWorkMode;

        public event ButtonClick Calibration;

        public event ButtonClick SetID;

        public event ButtonClick SaveDocking;

        public event ButtonClick RestoreDocking;

        public event ButtonClick LogReport;
        public event ButtonClick OpenLogReport;

        public event Scout.MT600.Common.ErrorLog.ErrorDelegate OnError;

        public RelayCommand RestoreDeviceProfileComand
        {
            get
            {
                return (RelayCommand)GetValue(RestoreDeviceProfileComandProperty);
            }
            set
            {
                SetValue(RestoreDeviceProfileComandProperty, value);
            }
        }

        /// <summary>
        /// These click handlers raise their events with no null check, so each event needs a
        /// subscriber before its button is clicked.
        /// </summary>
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

        private void OnbtnSetID_Click(object sender, RoutedEventArgs e)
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

        private void OnbtnLogReport_Click(object sender, RoutedEventArgs e)
        {
            LogReport(sender, e);
        }

        /// <summary>
        /// Dispatcher.BeginInvoke needs a delegate that matches the method's parameters, so it can
        /// re-queue the update with its arguments.
        /// </summary>
        private delegate void UpdateButtonChangeWorkModeAsyncDelegate(Button btnWorkModeChange, object tag, string toolTip, Image img);

        private void UpdateButtonChangeWorkModeAsync(Button btnWorkModeChange, object tag, string toolTip, Image img)
        {
            try
            {
                // On the UI thread the button is updated at once. From any other thread the call
                // is queued back to the UI thread and returns before the button changes; the
                // queued call then passes this check.
                if (btnWorkModeChange.Dispatcher.Thread == System.Threading.Thread.CurrentThread)
                {
                    btnWorkModeChange.Tag = tag;
                    btnWorkModeChange.ToolTip = toolTip;
                    btnWorkModeChange.Content = img;
                }
                else
                    btnWorkModeChange.Dispatcher.BeginInvoke(new UpdateButtonChangeWorkModeAsyncDelegate(UpdateButtonChangeWorkModeAsync), btnWorkModeChange, tag, toolTip, img);
            }
            catch (System.Exception ex)
            {
                // Exceptions thrown by the OnError subscriber are swallowed, so reporting an error
                // cannot itself escape this method.
                try
                {
                    if (OnError != null)
                        OnError(ex);
                }
                catch
                {
                }
                return;
            }
        }

        private void OnbtnOpenLogReport_Click(object sender, RoutedEventArgs e)
        {
            OpenLogReport(sender, e);
        }

        /// <summary>
        /// Shows the button for the other mode. Work or Slave gets the Calibration image with tag
        /// 4, Command or Calibration gets the Work image with tag 2, and any other mode leaves
        /// imageUri null so the button is not touched.
        /// </summary>
        public void UpdateButtonChangeWorkMode(VirtualWorkMode workMode)
        {       
            try
            {
                Uri imageUri = null;
                object tag = null;
                string toolTip = "";
                switch (workMode)
                {
                    case VirtualWorkMode.Work:
                    case VirtualWorkMode.Slave:
                        tag = (byte)4/*0x04*/;
                        toolTip = Main.Properties.Resources.MyTerminalPanel_SetWorkModeCalibration;
                        imageUri = SharedStaticClass.GetImagePathByWorkMode(VirtualWorkMode.Calibration);
                        break;
                    case VirtualWorkMode.Command:
                    case VirtualWorkMode.Calibration:
                        tag = (byte)2/*0x02*/;
                        toolTip = Main.Properties.Resources.MyTerminalPanel_SetWorkModeWork;
                        imageUri = SharedStaticClass.GetImagePathByWorkMode(VirtualWorkMode.Work);
                        break;
                }

                if (imageUri != null)
                {
                    BitmapImage bitmap = new BitmapImage(imageUri);
                    Image img = new Image() { Source = bitmap };

                    UpdateButtonChangeWorkModeAsync(btnChangeWorkMode, tag, toolTip, img);
                }
            }
            catch (System.Exception ex)
            {
                try
                {
                    if (OnError != null)
                        OnError(ex);
                }
                catch
                {
                }
                return;
            }
        }
    }
}
