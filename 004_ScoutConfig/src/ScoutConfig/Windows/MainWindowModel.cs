/*
 * Backs the main window with bindable state and restores a saved device profile from a file onto
 * the selected device. Every property setter stores its value and then raises a change
 * notification under the property's name. The restore command runs RestoreDeviceProfile, which
 * checks the selected device, asks for a file and reads its bytes. It then hands them to
 * RestoreProfile together with the current CtrlIsPressed value. RestoreProfile parses the header,
 * compares it with the device's capability and asks before applying a mismatched profile. It then
 * decodes the parameter blocks and calibration table, fills the device and re-announces
 * CurrentDevice so bound views refresh.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Text;
using System.Windows;
using GMap.NET;
using GMap.NET.WindowsPresentation;
using Microsoft.Win32;
using NLua;
using ScoutConfig.MVVM;
using ScoutConfig.Properties;
using Scout.MT600.Configuration;
using ScoutConfig.SharedClasses;
using ScoutConfig.Terminal;
using ScoutConfig.Transport;
using ScoutConfig.Transport.ConfigurationService;
using ScoutConfig.Transport.Helpers;
using Scout.Common.Converting.Bytes;

namespace ScoutConfig.Windows
{
    /// <summary>
    /// Setters here never compare the old and new value, so assigning the same value still raises a
    /// notification; RestoreProfile relies on this at its end.
    /// </summary>
    public class MainWindowModel : ViewModelBase
    {
        #region Fields

        #endregion

        #region Properties

        #region Main window state

        private string status;
        /// <summary>
        /// главная строка состояния приложения
        /// </summary>
        public string Status
        {
            get { return status; }
            set { status = value; OnPropertyChanged("Status"); }
        }

        private Visibility mainStatusProgressBarVisibility;
        /// <summary>
        /// главный ProgressBar состояния приложения
        /// </summary>
        public Visibility MainStatusProgressBarVisibility
        {
            get { return mainStatusProgressBarVisibility; }
            set { mainStatusProgressBarVisibility = value; OnPropertyChanged("MainStatusProgressBarVisibility"); }
        }

        private double mainStatusProgressBarValue;
        /// <summary>
        /// главный ProgressBar состояния приложения
        /// </summary>
        public double MainStatusProgressBarValue
        {
            get { return mainStatusProgressBarValue; }
            set { mainStatusProgressBarValue = value; OnPropertyChanged("MainStatusProgressBarValue"); }
        }

        private string title;
        public string Title
        {
            get { return title; }
            set { title = value; OnPropertyChanged("Title"); }
        }

        private string errorText;
        public string ErrorText
        {
            get { return errorText; }
            set { errorText = value; OnPropertyChanged("ErrorText"); }
        }

        private Visibility showErrorBorder;
        public Visibility ShowErrorBorder
        {
            get { return showErrorBorder; }
            set { showErrorBorder = value; OnPropertyChanged("ShowErrorBorder"); }
        }
        private MainAppPreferences appPreferences;
        public MainAppPreferences AppPreferences
        {
            get { return appPreferences; }
            set { appPreferences = value; OnPropertyChanged("AppPreferences"); }
        }

        public RelayCommand RestoreDeviceProfileCommand { get; set; }
        

     
        #endregion

        private DeviceInformationList _devicesInformation;
        public DeviceInformationList DevicesInformation
        {
            get { return _devicesInformation; }
            set { _devicesInformation = value; OnPropertyChanged("DevicesInformation"); }
        }

        private ConfigurationTerminalInfo[] _terminalsWeGetLastTime;
        public ConfigurationTerminalInfo[] TerminalsWeGetLastTime
        {
            get { return _terminalsWeGetLastTime; }
            set { _terminalsWeGetLastTime = value; OnPropertyChanged("TerminalsWeGetLastTime"); }
        }

        private ScoutDevice _currentDevice = null;
        /// <summary>
        /// выбранное устройство
        /// </summary>
        public ScoutDevice CurrentDevice
        {
            get { return _currentDevice; }
            set { _currentDevice = value; OnPropertyChanged("CurrentDevice"); }
        }

        /// <summary>
        /// Whatever this holds when a restore starts is passed as the second argument of
        /// RestoreProfile.
        /// </summary>
        private bool _ctrlIsPressed = false;
        public bool CtrlIsPressed
        {
            get { return _ctrlIsPressed; }
            set { _ctrlIsPressed = value; OnPropertyChanged(nameof(CtrlIsPressed)); }
        }

        private ObservableCollection<TaskInformation> _terminalTasks;
        /// <summary>
        /// Задачи
        /// </summary>
        public ObservableCollection<TaskInformation> TerminalTasks
        {
            get { return _terminalTasks; }
            set { _terminalTasks = value; OnPropertyChanged("TerminalTasks"); }
        }

        private bool _isRefreshStateVisible = false;
        public bool IsRefreshStateVisible
        {
            get { return _isRefreshStateVisible; }
            set { _isRefreshStateVisible = value; OnPropertyChanged(nameof(IsRefreshStateVisible)); }
        }

        #endregion


        #region Constructors

        /// <summary>
        /// Text properties start as empty strings, not null, and DevicesInformation starts as an
        /// empty list. CurrentDevice, TerminalTasks and the other references stay null until
        /// assigned. The command's can-execute delegate always returns true, so every precondition
        /// is checked inside RestoreDeviceProfile instead.
        /// </summary>
        public MainWindowModel()
        {
            this.status = String.Empty;
            this.title = String.Empty;
            this.errorText = String.Empty;
            this._devicesInformation =  new DeviceInformationList();
            RestoreDeviceProfileCommand = new RelayCommand((o) => RestoreDeviceProfile(), (o) => true);
        }

       
      
        #endregion

        #region methods

        /// <summary>
        /// The guards run in this order because each one dereferences what the one before checked:
        /// CurrentDevice, then its Capability, then its permission flag. RestoreProfile reads
        /// CurrentDevice.Capability without checking it, so on this path these guards are its
        /// preconditions. Each failed guard shows a warning and returns before any file dialog
        /// opens.
        /// </summary>
        public void RestoreDeviceProfile()
        {
            if (CurrentDevice == null)
            {
                MessageBox.Show(Resources.MainWindow_OnbtnRestoreDeviceProfile_Click_UnknownProfileDevice,
                    Resources.MainWindow_ProfileSave, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            if (CurrentDevice.Capability == null)
            {
                MessageBox.Show(Resources.MainWindow_OnbtnRestoreDeviceProfile_Click_UnknownCapabilities,
                    Resources.MainWindow_ProfileSave, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            if (!CurrentDevice.CanChangeMainPreferences)
            {
                MessageBox.Show(Resources.MainWindow_OnbtnRestoreDeviceProfile_Click_Forbidden, Resources.MainWindow_ProfileSave,
                    MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            OpenFileDialog openDialob = new OpenFileDialog
            {
                Title = Resources.MainWindow_RestoreDeviceProfile,
                Filter = Resources.MainWindow_DeviceProfileFile,
                FileName = null,
            };
            var result = openDialob.ShowDialog();
            // ShowDialog returns a nullable bool; GetValueOrDefault yields false both for a
            // cancelled dialog and for a null result, so either one ends the method quietly.
            if (!result.GetValueOrDefault() || !result.HasValue) return;
            // The chosen file can vanish between picking it and reading it, so existence is
            // checked again and reported as an information message rather than an error.
            if (!File.Exists(openDialob.FileName))
            {
                MessageBox.Show(Resources.MainWindow_FileNotFound, Resources.MainWindow_RestoreDeviceProfile, MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }

            // Any exception thrown while reading the file or parsing and applying it in
            // RestoreProfile is logged and reported as a file read error. Changes already applied
            // to the device before the exception stays in place.
            try
            {
                byte[] result1 = File.ReadAllBytes(openDialob.FileName);
                RestoreProfile(result1, CtrlIsPressed);
            }
            catch (Exception exception)
            {
                ErrorLogClass.OnGetError(exception);
                MessageBox.Show(Resources.MainWindow_FileReadError, Resources.MainWindow_RestoreDeviceProfile, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        //MT600
        public void RestoreProfile(byte[] profileData, bool ignoreDeviceType)
        {
            // Files of four bytes or fewer are rejected so that reading a four-byte file version
            // at offset 0 cannot run past the end. A five-byte file still passes this check.
            if (profileData.Length <= 4)
            {
                MessageBox.Show(Resources.MainWindow_OnbtnRestoreDeviceProfile_Click_WrongDeviceType, Resources.MainWindow_RestoreDeviceProfile,
                    MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            // The reader is disposed when parsing finishes, and every read below advances the same
            // position, so the order of reads must match the file layout exactly.
            using (BytesReader mb = new BytesReader(profileData))
            {
                //прочитать версию файла
                byte deviceType;
                byte hwVersion = 1;
                byte fwVersion;
                // This peeks at the first four bytes without moving the reader. Only the value 1
                // selects the versioned header: a 4-byte version, then device type, hardware and
                // firmware bytes, 7 bytes in all. Any other value means the older header, which is
                // just device type and one version byte, read as the firmware, 2 bytes. In that case
                // hwVersion stays at 1.
                int fileVersion = BitConverter.ToInt32(profileData, 0);
                if (fileVersion == 1)
                {
                    mb.ReadInt32();
                    deviceType = mb.ReadByte();
                    hwVersion = mb.ReadByte();
                    fwVersion = mb.ReadByte();
                }
                else
                {
                    deviceType = mb.ReadByte();
                    fwVersion = mb.ReadByte();
                }

                // The capability is looked up for the device type and versions stored in the file,
                // not for the connected device. It describes how the saved data was laid out and
                // is used both to decode it and as the source side of any conversion.
                DeviceCapability capability =
                    CapabilityDevicesList.Instance.GetDevice(deviceType, fwVersion, hwVersion);

                // Each of the three values is compared with the selected device's capability, and
                // every mismatch adds one line to the message. For example, if only the firmware
                // differs, the file saying 3 and the device 4, the message has that line plus the
                // closing question.
                bool capabilityNotFit = false;
                StringBuilder answer = new StringBuilder();
                if (hwVersion != CurrentDevice.Capability.HardwareVersion)
                {
                    answer.AppendLine(Resources.MainWindow_OnbtnRestoreDeviceProfile_Click_WrongFirmareVersion);
                    capabilityNotFit = true;
                }
                if (deviceType != CurrentDevice.Capability.DeviceType)
                {
                    answer.AppendLine(Resources.MainWindow_OnbtnRestoreDeviceProfile_Click_WrongDeviceType);
                    capabilityNotFit = true;
                }
                if (fwVersion != CurrentDevice.Capability.FirmwareVersion)
                {
                    answer.AppendLine(Resources.MainWindow_OnbtnRestoreDeviceProfile_Click_WrongFirmareVersion);
                    capabilityNotFit = true;
                }

                if (capabilityNotFit)
                {
                    answer.AppendLine(Resources.MainWindow_OnbtnRestoreDeviceProfile_Click_DontMatch_Save_Anyway);

                    // Any answer other than Yes returns here, before any device state has been
                    // changed.
                    if (MessageBox.Show(answer.ToString(), Resources.MainWindow_RestoreDeviceProfile,
                            MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
                    {
                        return;
                    }
                }

                // After the header, the body is a UInt16 length followed by that many bytes of
                // common parameters, then the same length-plus-bytes pattern for the wire
                // parameters. The calibration table follows and reads from the same reader.
                ushort commonParametersCount = mb.ReadUInt16();
                byte[] commonParametersData = mb.ReadBytes(commonParametersCount);
                ushort wireParametersCount = mb.ReadUInt16();
                byte[] wireParametersData = mb.ReadBytes(wireParametersCount);

                // A decoding failure is only logged; the restore continues with whatever list the
                // decoder returned.
                List<MainPreference> mainPref = DeviceSettings.ReadMainPreferences(commonParametersData, capability, out var exception);
                if (exception != null)
                    ErrorLogClass.OnGetError(exception);

                List<Wire> wiresValue = DeviceSettings.ReadDeviceWireParameters(wireParametersData, capability, out exception);
                if (exception != null)
                    ErrorLogClass.OnGetError(exception);

                var calibrationData = new CalibrationTable();
                calibrationData.ReadFromStream(mb);


                // This branch is reached only after the user agreed to a mismatch, so values are
                // converted from the file's capability to the device's capability before filling.
                // A conversion error is logged and does not stop the restore.
                if (capabilityNotFit)
                {
                    CurrentDevice.FillMainPreferences(DeviceSettings.ConvertMainPreferences(mainPref, capability, CurrentDevice.Capability, out exception));
                    if (exception != null)
                        ErrorLogClass.OnGetError(exception);

                    CurrentDevice.FillWiresValues(DeviceSettings.ConvertWireParameters(wiresValue, capability, CurrentDevice.Capability, out exception));
                    if (exception != null)
                        ErrorLogClass.OnGetError(exception);
                }
                else
                {
                    // When all three values match, the decoded lists already fit the device and
                    // are applied without conversion.
                    CurrentDevice.FillMainPreferences(mainPref);
                    CurrentDevice.FillWiresValues(wiresValue);
                }
                // The calibration table is applied as read in both branches and is never
                // converted.
                CurrentDevice.SetCalibrationTableToDevice(calibrationData);
            }
            // Assigning the property to itself changes nothing, but it raises the CurrentDevice
            // notification so that views bound to the device's contents refresh after the fill.
            CurrentDevice = CurrentDevice;
        }

        #endregion

        
    }
}
