/*
 * Backs a dialog for binding a wireless sensor by typing its id and an optional comment of up to
 * 32 characters. The indexer validates both fields, and validating SId also parses it into the
 * field behind SensorId. Because of that, SensorId only holds the typed value after the indexer or
 * IsValid has run for "SId"; the OK command's can-execute does this each time either field
 * changes. OK raises Finished, and Protocol reads the static protocol of LargePortView.
 */
using System;
using System.Windows;
using ScoutConfig.Common.MVVM;
using ScoutConfig.ControlsExtensions.Views;

namespace ScoutConfig.Main.StandManagerPanel.ViewModels
{
  public class ManualBindWirelessSensorViewModel : ViewModelBase
  {
    #region Events

    public event EventHandler Finished;

    #endregion

    #region Public Properties

    public DelegateCommand OkCommand { get; private set; }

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

    public string _comment;
    public string Comment
    {
      get { return _comment; }
      set
      {
        _comment = value;
        OnPropertyChanged("Comment");

        if (OkCommand != null)
          OkCommand.RaiseCanExecuteChanged();
      }
    }

    public string _sId;
    public string SId
    {
      get { return _sId; }
      set
      {
        _sId = value;
        OnPropertyChanged("SId");

        if (OkCommand != null)
          OkCommand.RaiseCanExecuteChanged();
      }
    }

    /// <summary>
    /// Written only by the indexer's TryParse for "SId"; a failed parse sets it to 0.
    /// </summary>
    private uint _sensorId;
    public uint SensorId
    {
      get { return _sensorId; }
    }

    public bool IsValid
    {
      // Evaluating "SId" here also refreshes SensorId as a side effect.
      get { return String.IsNullOrEmpty(this["Comment"]) && String.IsNullOrEmpty(this["SId"]); }
    }

    public byte Protocol
    {
      // Narrows the current protocol value to a byte.
      get { return (byte) LargePortView.CurrentProtocol; }
    }

    public bool _isBindingSensor;
    public bool IsBindingSensor
    {
      get { return _isBindingSensor; }
      set
      {
        _isBindingSensor = value;
        OnPropertyChanged("IsBindingSensor");
      }
    }

    #endregion

    #region Constructor

    public ManualBindWirelessSensorViewModel()
    {
      Caption = "Ручная привязка беспроводного датчика";
      OkCommand = new DelegateCommand(ExecuteOk, CanExecuteOk);
    }

    #endregion

    #region Private Methods

    private void ExecuteOk()
    {
      OnFinished(EventArgs.Empty);
    }

    public void OnFinished(EventArgs e)
    {
      if (Finished != null)
        Finished(this, e);
    }

    private bool CanExecuteOk()
    {
      return IsValid;
    }

    #endregion

    #region Implementation Of Interface

    public override string this[string columnName]
    {
      get
      {
        switch (columnName)
        {
          case "Comment":
            {
              if (Comment != null && Comment.Length > 32)
                return "не более 32 символов";

              return null;
            }
          case "SId":
            {
              // A null id is rejected with its own message; an empty string reaches TryParse and
              // gets the number message.
              if (SId == null)
                return "полен не должно быть пустым";

              // For example "42" gives 42, while "-1", "abc" or "4294967296" fail, since uint only
              // holds 0 to 4294967295.
              if (!uint.TryParse(SId.ToString(), out _sensorId))
                return "должно быть число uint";

              return null;
            }
          default: return null;
        }
      }
    }

    #endregion
  }
}
