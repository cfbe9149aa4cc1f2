/*
 * Backs a dialog for a comment of at most 32 characters, exposing OK and Cancel commands that
 * raise Finished or Cancelled; the indexer's error text drives both validation display and command
 * availability.
 */
using System;
using ScoutConfig.Common.MVVM;

namespace ScoutConfig.Main.StandManagerPanel.ViewModels
{
  public class CommentViewModel : ViewModelBase
  {
    #region Events

    public event EventHandler Finished;
    public event EventHandler Cancelled;

    #endregion

    #region Public Properties

    public DelegateCommand OkCommand { get; private set; }
    public DelegateCommand CancellCommand { get; private set; }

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

    /// <summary>
    /// Valid when the indexer reports no error for Comment.
    /// </summary>
    public bool IsValid
    {
      get { return String.IsNullOrEmpty(this["Comment"]); }
    }

    #endregion

    #region Constructor

    public CommentViewModel()
    {
      Caption = "Комментарий";
      OkCommand = new DelegateCommand(ExecuteOk, CanExecute);
      // Cancel shares the OK check, so it is also disabled while the comment exceeds the limit.
      CancellCommand = new DelegateCommand(ExecuteCancell, CanExecute);
    }

    #endregion

    #region Private Methods

    private void ExecuteOk()
    {
      OnFinished(EventArgs.Empty);
    }

    private void ExecuteCancell()
    {
      OnCancelled(EventArgs.Empty);
    }

    public void OnFinished(EventArgs e)
    {
      if (Finished != null)
        Finished(this, e);
    }

    public void OnCancelled(EventArgs e)
    {
      if (Cancelled != null)
        Cancelled(this, e);
    }

    private bool CanExecute()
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
              // A 33-character comment returns the error; null and empty comments are accepted.
              if (Comment != null && Comment.Length > 32)
                return "не более 32 символов";

              return null;
            }
          default: return null;
        }
      }
    }

    #endregion
  }
}
