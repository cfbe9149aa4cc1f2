/*
 * Backs a message box that closes in one of three ways: a button press, a countdown reaching zero,
 * or a call to Close. Each way ends in CloseView, which carries this instance's Id. StartTimer
 * counts TimeLeft down once a second from the value set through Timeout. At zero the tick runs
 * CloseViewCommand, which sets the status to Timeout unless a button already set it to Close.
 * Timers are collected in _stopTimers and stopped before CloseView is raised, while CloseWindow
 * neither stops them nor changes the status.
 */
using ScoutConfig.MVVM;
using System;
using System.Windows.Input;
using System.Windows.Threading;

namespace ScoutConfig.StandManagerPanel.ViewModels
{
    public class LuaOnlineCheckMessageBoxViewModel : ViewModelBase
    {
        #region Events

        public event Action<string> CloseView;

        /// <summary>
        /// Stops every timer added by StartTimer and then clears the chain, so a second close runs
        /// nothing and a later StartTimer starts a fresh chain; the countdown is halted before any
        /// handler runs.
        /// </summary>
        private void OnCloseView()
        {
            _stopTimers?.Invoke();
            _stopTimers = null;
            CloseView?.Invoke(Id);
        }

        public event Action<string> CloseWindow;

        /// <summary>
        /// Unlike OnCloseView, this leaves timers running and StatusDialogWindow unchanged.
        /// </summary>
        private void OnCloseWindow()
        {
            CloseWindow?.Invoke(Id);
        }

        #endregion

        #region Properties

        public bool IsCallCloseMethod { get; set; }

        /// <summary>
        /// The flag is set before CloseView is raised, so handlers already see it as true; this
        /// path leaves StatusDialogWindow and KeyNumber unchanged.
        /// </summary>
        public void Close()
        {
            IsCallCloseMethod = true;
            OnCloseView();
        }

        public string ImageId
        {
            get
            {
                return _imageId;
            }
            set
            {
                _imageId = value;
                OnPropertyChanged(nameof(ImageId));
            }
        }

        public byte CountButtons { get; set; }       
               
        /// <summary>
        /// A new GUID string for each instance, set in the constructor and passed with both close
        /// events.
        /// </summary>
        public string Id { get; private set; }

        public StatusDialogWindow StatusDialogWindow
        {
            get
            {
                return _statusDialogWindow;
            }
            set
            {
                _statusDialogWindow = value;
                OnPropertyChanged(nameof(StatusDialogWindow));
            }
        }

        public int _timeout { get; set; }

        public int Timeout
        {
            get
            {
                return _timeout;
            }
            // Setting Timeout also resets the countdown: Timeout = 30 sets TimeLeft to 30 and Time
            // to 00:00:30.
            set
            {
                _timeout = value;
                OnPropertyChanged(nameof(Timeout));
                TimeLeft = value;
            }
        }

        public int _timeLeft { get; set;  }

        public int TimeLeft
        {
            get
            {
                return _timeLeft;
            }
            // Time is computed from TimeLeft, so its change is raised here as well; TimeLeft 90
            // shows as 00:01:30.
            set
            {
                _timeLeft = value;
                OnPropertyChanged(nameof(TimeLeft));
                OnPropertyChanged(nameof(Time));
            }
        }

        public TimeSpan Time
        {
            get
            {
                return TimeSpan.FromSeconds(TimeLeft);
            }
        }

        public string TextHeader
        {
            get
            {
                return _textHeader;
            }
            set
            {
                _textHeader = value;
                OnPropertyChanged(nameof(TextHeader));
            }
        }

        public string Text
        {
            get
            {
                return _text;
            }
            set
            {
                _text = value;
                OnPropertyChanged(nameof(Text));
            }
        }

        public string Comment
        {
            get
            {
                return _comment;
            }
            set
            {
                _comment = value;
                OnPropertyChanged(nameof(Comment));
                OnPropertyChanged(nameof(IsVisibleComment));
            }
        }        

        /// <summary>
        /// True once Comment has at least one character; null or an empty string hides it. The
        /// Comment setter raises this change.
        /// </summary>
        public bool IsVisibleComment
        {
            get
            {
                return !string.IsNullOrEmpty(_comment);
            }
        }

        public byte KeyNumber
        {
            get
            {
                return _keyNumber;
            }
            set
            {
                _keyNumber = value;
                OnPropertyChanged(nameof(KeyNumber));
            }
        }

        /// <summary>
        /// Set only by MessageButtonCommand and never reset, so it stays true after a button press.
        /// </summary>
        public bool IsPressButton
        {
            get
            {
                return _isPressButton;
            }
        }

        public string StepCaption
        {
            get
            {
                return _stepCaption;
            }
            set
            {
                _stepCaption = value;
                OnPropertyChanged(nameof(StepCaption));
            }
        }

        public string Caption
        {
            get
            {
                return _caption;
            }
            set
            {
                _caption = value;
                OnPropertyChanged(nameof(Caption));
            }
        }

        public string[] ButtonTitle
        {
            get
            {
                return _button;
            }
            set
            {
                _button = value;
                OnPropertyChanged(nameof(ButtonTitle));
            }
        }

        #endregion

        #region Commands

        public ICommand MessageButtonCommand
        {
            get
            {
                return _messageButtonCommand ?? (_messageButtonCommand = new RelayCommand((param) =>
                {
                    byte index;
                    // Text that is not a byte is ignored and the box stays open, but a null
                    // parameter throws on ToString.
                    if (byte.TryParse(param.ToString(), out index))
                    {
                        // Buttons count from the end. With CountButtons 3, parameter 0 gives
                        // KeyNumber 3 and parameter 2 gives 1. In the default unchecked context,
                        // CountButtons 2 with parameter 3 gives 255.
                        KeyNumber = (byte)(CountButtons - index);
                        _isPressButton = true;
                        // Setting Close first keeps a later CloseViewCommand from overwriting the
                        // status with Timeout.
                        StatusDialogWindow = ViewModels.StatusDialogWindow.Close;
                        OnCloseView();
                    }
                }));
            }
        }

        public ICommand CloseViewCommand
        {
            get;
            private set;
        }

        public ICommand CloseWindowCommand
        {
            get;
            private set;
        }

        #endregion

        #region Constructors

        public LuaOnlineCheckMessageBoxViewModel()
        {
            ButtonTitle = new string[10];
            CloseViewCommand = new DelegateCommand(() =>
            {
                // Any status other than Close, including the field's default, becomes Timeout. So
                // both an expired countdown and the view invoking this command report Timeout
                // unless a button was pressed first.
                if (StatusDialogWindow != StatusDialogWindow.Close)
                {
                    StatusDialogWindow = ViewModels.StatusDialogWindow.Timeout;
                }
                OnCloseView();
            });
            CloseWindowCommand = new DelegateCommand(() =>
            {
                OnCloseWindow();
            });
            Id = Guid.NewGuid().ToString();
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Each call creates another timer and adds its stop action to _stopTimers, so two calls
        /// mean two timers each taking one from TimeLeft every second. DispatcherTimer ticks on the
        /// dispatcher of the thread that calls this method.
        /// </summary>
        public void StartTimer()
        {
            DispatcherTimer timer = new DispatcherTimer();
            timer.Interval = TimeSpan.FromSeconds(1);
            timer.Tick += OnTimerTick;
            _stopTimers += () =>
            {
                timer.Stop();
                timer.Tick -= OnTimerTick;
            };
            timer.Start();
        }

        #endregion

        #region Private methods

        private void OnTimerTick(object sender, EventArgs e)
        {
            TimeLeft -= 1;
            if (TimeLeft == 0)
            {
                // Only the expiring timer is stopped here. Its entry in _stopTimers still runs
                // when the view closes, and stopping it again or removing the handler again has no
                // effect.
                var dispatcherTimer = (DispatcherTimer)sender;
                dispatcherTimer.Stop();
                dispatcherTimer.Tick -= OnTimerTick;
                CloseViewCommand.Execute(this);
            }
        }

        #endregion

        #region Private fields

        private ICommand _messageButtonCommand;

        /// <summary>
        /// A multicast delegate built up by StartTimer; it is null before the first call and after
        /// each close.
        /// </summary>
        private Action _stopTimers;

        private byte _keyNumber;

        private string _caption;

        private string _stepCaption;

        private string _textHeader;

        private string _text;

        private string _comment;

        private string[] _button;

        private bool _isPressButton;

        private string _imageId;

        private StatusDialogWindow _statusDialogWindow;

        #endregion
    }
}
