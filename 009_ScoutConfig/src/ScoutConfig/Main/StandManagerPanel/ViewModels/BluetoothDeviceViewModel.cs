/*
 * Backs a dialog that scans for Bluetooth devices and lets the user pick one to bind. The Update
 * command empties the list, sets the scanning flag and starts a background task that clears
 * BluetoothDeviceCache and passes this view model to LuaAdapter.Instance.ScanDevices. A
 * continuation on the UI thread clears the flag, warns when two listed devices share a DeviceId,
 * and copies the list into the cache. The Bind command only raises Finished, so the caller reads
 * SelectedBluetoothDevice itself.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using ScoutConfig.Common.MVVM;
using ScoutConfig.Main.StandManagerPanel.Cache;
using ScoutConfig.Main.StandManagerPanel.Models;
using ScoutConfig.StandManagerPanel;

namespace ScoutConfig.Main.StandManagerPanel.ViewModels
{
  public class BluetoothDeviceViewModel : ViewModelBase
  {
    #region Events
    
    public event EventHandler Finished;

    #endregion

    #region Public Properties

    public string _caption;
    public string Caption
    {
      get { return _caption; }
      set
      {
        _caption = value;
        OnPropertyChanged("Caption");
      }
    }

    public bool _isScanningSensors;
    /// <summary>
    /// The setter refreshes Update and Cancel because their can-execute checks read this flag, so
    /// the buttons swap state as soon as a scan starts or ends.
    /// </summary>
    public bool IsScanningDevices
    {
      get { return _isScanningSensors; }
      set
      {
        _isScanningSensors = value;
        UpdateCommand.RaiseCanExecuteChanged();
        CancellCommand.RaiseCanExecuteChanged();
        OnPropertyChanged("IsScanningDevices");
      }
    }

    public ObservableCollection<BluetoothDevice> _bluetoothDevices;
    public ObservableCollection<BluetoothDevice> BluetoothDevices
    {
      get { return _bluetoothDevices; }
      set
      {
        _bluetoothDevices = value;
        OnPropertyChanged("BluetoothDevices");
      }
    }

    public BluetoothDevice _selectedBluetoothDevice;
    public BluetoothDevice SelectedBluetoothDevice
    {
      get { return _selectedBluetoothDevice; }
      set
      {
        _selectedBluetoothDevice = value;
        OnPropertyChanged("SelectedBluetoothDevice");

        // Guards the case where the setter runs before the constructor has created the command.
        if (BindDeviceCommand != null)
          BindDeviceCommand.RaiseCanExecuteChanged();
      }
    }

    public bool IsCancelled { get; set; }

    private CancellationTokenSource _cancellationToken;

    public CancellationTokenSource CancellationToken
    {
      get { return _cancellationToken; }
    }

    public DelegateCommand BindDeviceCommand { get; private set; }
    public DelegateCommand UpdateCommand { get; private set; }
    public DelegateCommand CancellCommand { get; private set; }

    #endregion

    #region Constructor
    
    public BluetoothDeviceViewModel()
    {
      BindDeviceCommand = new DelegateCommand(ExecuteBindDevice, CanExecuteBindSensor);
      UpdateCommand = new DelegateCommand(ExecuteUpdateCommand, () => !IsScanningDevices);
      CancellCommand = new DelegateCommand(ExecuteCancellCommand, () => IsScanningDevices);

      Caption = "Bluetooth устройства";
      // A source exists before any scan so Cancel always has something to cancel, and each Update
      // replaces it.
      _cancellationToken = new CancellationTokenSource();
      BluetoothDevices = new ObservableCollection<BluetoothDevice>();
    }

    #endregion

    #region Private Methods
    
    private void ExecuteCancellCommand()
    {
      // The token was given to StartNew, which only skips the body if it has not started yet. The
      // running scan can reach the source through CancellationToken on the view model it was
      // handed.
      _cancellationToken.Cancel();
    }

    private void ExecuteUpdateCommand()
    {
      BluetoothDevices.Clear();
      IsScanningDevices = true;
      // A cancelled source stays cancelled, so a new one is needed for each scan.
      _cancellationToken = new CancellationTokenSource();

      // ContinueWith has no options, so the continuation runs whether the scan completed, faulted
      // or was cancelled. FromCurrentSynchronizationContext requires this method to be called on
      // the UI thread.
      Task.Factory.StartNew(
        () =>
        {
          BluetoothDeviceCache.Clear();
          LuaAdapter.Instance.ScanDevices(this);
        }, _cancellationToken.Token).ContinueWith(
        t =>
        {
          IsScanningDevices = false;

          // For example, two devices with DeviceId 5 form a group of count 2, which shows the
          // warning.
          if (BluetoothDevices.GroupBy(w => w.DeviceId).Where(g => g.Count() > 1).Any())
            MessageBox.Show("Обнаружено дублирование серийных номеров! Для устранения проблемы обратитесь в техподдержку ГК Альфатрек");

          // The cache gets whatever the list holds, even after a duplicate warning or a cancelled
          // scan.
          BluetoothDeviceCache.AddRange(BluetoothDevices);
        }, TaskScheduler.FromCurrentSynchronizationContext());
    }

    private void ExecuteBindDevice()
    {
      OnFinished(EventArgs.Empty);
    }

    public void OnFinished(EventArgs e)
    {
      if (Finished != null)
        Finished(this, e);
    }

    private bool CanExecuteBindSensor()
    {
      return SelectedBluetoothDevice != null && !IsScanningDevices;
    }

    #endregion
  }
}
