/*
 * Drives a dialog that closes in one of three ways: a button press, a countdown reaching zero, or
 * an outside call to Close. Each instance gets a GUID Id in its constructor and passes it to
 * CloseView and CloseWindow handlers, so a host holding several dialogs can tell which one
 * finished. StartTimer counts TimeLeft down once a second on the dispatcher; at zero the close
 * command marks StatusDialogWindow as Timeout unless a button has already marked it Close. Every
 * path to CloseView stops the timers first, and Timeout should be assigned before StartTimer,
 * because assigning it resets TimeLeft.
 */
using System;
using System.Windows.Input;
using System.Windows.Threading;
using ScoutConfig.Common.MVVM;

namespace ScoutConfig.StandManagerPanel.ViewModels
{
    /// <summary>
    /// Класс-модель отображения диалогового окна с указанными кнопками
    /// </summary>
    public class LuaOnlineCheckMessageBoxViewModel : ViewModelBase
    {
        public event Action<string> CloseView;
        private void InvokeCloseView()
        {
            // Runs every stop action collected by StartTimer before handlers are called, then
            // drops them so a later close does not repeat them.
            if (_stopTimers != null) _stopTimers();
            _stopTimers = null;
            var handler = CloseView;
            if (handler != null)
            {
                handler(this.Id);
            }
        }

        /// <summary>
        /// Unlike CloseView, this only reports the Id; it leaves timers running and
        /// StatusDialogWindow unchanged.
        /// </summary>
        public event Action<string> CloseWindow;
        private void InvokeCloseWindow()
        {
            var handler = CloseWindow;
            if (handler != null)
            {
                handler(this.Id);
            }
        }

        RelayCommand _messageButtonCommand;
        byte _keyNumber;
        string _caption;
        string _stepCaption;
        string _textHeader;
        string _text;
        string _comment;
        bool _isPressButton;
        string _imageId;
        /// <summary>
        /// Multicast delegate that gains one stop-and-unsubscribe action per StartTimer call; null
        /// when no timer has been started since the last close.
        /// </summary>
        Action _stopTimers;

        /// <summary>
        /// Признак того, что был вызван метод Close
        /// </summary>
        public bool IsCallCloseMethod { get; set; }

        /// <summary>
        /// The flag is set before CloseView fires so handlers can tell an explicit Close from a
        /// button or a timeout; StatusDialogWindow is left as it is.
        /// </summary>
        public void Close()
        {
            IsCallCloseMethod = true;
            InvokeCloseView();
        }

        public string ImageId
        {
            get { return _imageId; }
            set
            {
                _imageId = value;
                OnPropertyChanged("ImageId");
            }
        }

        /// <summary>
        /// Used to turn the pressed button's parameter into KeyNumber by subtraction.
        /// </summary>
        public byte CountButtons { get; set; }

        public string Id { get; private set; }

        private StatusDialogWindow _statusDialogWindow;
        public StatusDialogWindow StatusDialogWindow
        {
            get { return _statusDialogWindow; }
            set
            {
                _statusDialogWindow = value;
                OnPropertyChanged("StatusDialogWindow");
            }
        }

        public int _timeout { get; set; }
        /// <summary>
        /// Assigning Timeout also restarts the visible countdown by copying the value into
        /// TimeLeft.
        /// </summary>
        public int Timeout
        {
            get { return _timeout; }
            set
            {
                _timeout = value;
                OnPropertyChanged("Timeout");
                TimeLeft = value;
            }
        }

        public int _timeLeft { get; set; }

        /// <summary>
        /// Time is derived from TimeLeft, so its change is announced here too.
        /// </summary>
        public int TimeLeft
        {
            get { return _timeLeft; }
            set
            {
                _timeLeft = value;
                OnPropertyChanged("TimeLeft");
                OnPropertyChanged("Time");
            }
        }

        public TimeSpan Time
        {
            get
            {
                // Seconds become a TimeSpan for display, e.g. TimeLeft 75 gives 00:01:15.
                return TimeSpan.FromSeconds(TimeLeft);
            }
        }

        public string TextHeader
        {
            get { return _textHeader; }
            set
            {
                _textHeader = value;
                OnPropertyChanged("TextHeader");
            }
        }

        public string Text
        {
            get { return _text; }
            set
            {
                _text = value;
                OnPropertyChanged("Text");
            }
        }

        public string Comment
        {
            get { return _comment; }
            set
            {
                _comment = value;
                OnPropertyChanged("Comment");
                OnPropertyChanged("IsVisibleComment");
            }
        }

        public bool IsVisibleComment
        {
            get
            {
                // True for any comment other than null or empty; Comment's setter announces this
                // property together with itself.
                return !String.IsNullOrEmpty(_comment);
            }
        }

        public byte KeyNumber
        {
            get { return _keyNumber; }
            set
            {
                _keyNumber = value;
                OnPropertyChanged("KeyNumber");
            }
        }
        public bool IsPressButton
        {
            // Becomes true only when a button parameter parses as a byte, and nothing here resets
            // it.
            get { return _isPressButton; }
        }

        public string StepCaption
        {
            get { return _stepCaption; }
            set
            {
                _stepCaption = value;
                OnPropertyChanged("StepCaption");
            }
        }

        public string Caption
        {
            get { return _caption; }
            set
            {
                _caption = value;
                OnPropertyChanged("Caption");
            }
        }

        string[] _buttonTitle = new string[10];        

        /// <summary>
        /// Текст кнопок внизу окна с текстом
        /// </summary>
        public string[] ButtonTitle
        {
            get { return _buttonTitle; }
            set
            {
                _buttonTitle = value;
                OnPropertyChanged("ButtonTitle");
            }
        }

        /// <summary>
        /// Команда на нажатие кнопки в окне диалога
        /// </summary>
        public ICommand MessageButtonCommand
        {
            get
            {
                return _messageButtonCommand
                    ?? (_messageButtonCommand = new RelayCommand(MessageButtonClick));
            }
        }

        private void MessageButtonClick(object parameter)
        {
            byte result;
            // A parameter that does not parse as a byte is ignored and the dialog stays open.
            if (Byte.TryParse(parameter.ToString(), out result))
            {
                // Buttons are counted from the other end: with CountButtons 3, parameter "1" gives
                // KeyNumber 2 and "3" gives 0.
                KeyNumber = (byte)(this.CountButtons - result);
                _isPressButton = true;
                // Status is set to Close before closing so handlers see it, and so
                // ExecuteClosingView keeps it instead of switching to Timeout.
                this.StatusDialogWindow = StatusDialogWindow.Close;
                InvokeCloseView();
            }
        }

        public ICommand CloseViewCommand { get; private set;}
        public ICommand CloseWindowCommand { get; private set; }

        public LuaOnlineCheckMessageBoxViewModel()
        {
            CloseViewCommand = new DelegateCommand(ExecuteClosingView);
            CloseWindowCommand = new DelegateCommand(ExecuteClosingWindow);

            // A fresh GUID per dialog; the private setter keeps it fixed afterwards.
            this.Id = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Each call adds another independent timer that also decrements TimeLeft, and registers
        /// its stop action in _stopTimers so InvokeCloseView can stop it.
        /// </summary>
        public void StartTimer()
        {
            DispatcherTimer timer = new DispatcherTimer() { Interval = TimeSpan.FromSeconds(1) };
            timer.Tick += TimerTick;
            _stopTimers += () => { timer.Stop(); timer.Tick -= TimerTick; };
            timer.Start();
        }

        void TimerTick(object sender, EventArgs e)
        {
            // Only an exact hit on zero ends the countdown; the timer that reached it stops and
            // unsubscribes itself, then closing goes through CloseViewCommand so the status
            // becomes Timeout.
            TimeLeft--;
            if (TimeLeft == 0)
            {
                DispatcherTimer _sender = (DispatcherTimer)sender;
                _sender.Stop();
                _sender.Tick -= TimerTick;
                this.CloseViewCommand.Execute(this);
            }
        }

        private void ExecuteClosingView()
        {
            // A button press has already set Close; any other state, such as a countdown run-out,
            // is recorded as Timeout.
            if (this.StatusDialogWindow != StatusDialogWindow.Close)
                this.StatusDialogWindow = StatusDialogWindow.Timeout;

            InvokeCloseView();
        }
        private void ExecuteClosingWindow()
        {
            InvokeCloseWindow();
        }        
    }
}
