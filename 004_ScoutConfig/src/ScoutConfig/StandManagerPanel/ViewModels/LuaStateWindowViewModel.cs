/*
 * Backs a status window that shows Text and Info, a progress bar that can be hidden, and ten
 * button captions. The view binds these properties, and a button press sends its number through
 * MessageButtonCommand. The command stores that number in KeyNumber before raising CloseView, so a
 * handler can read which button closed the window.
 */
using ScoutConfig.MVVM;
using System;
using System.Windows;
using System.Windows.Input;

namespace ScoutConfig.StandManagerPanel.ViewModels
{
    public class LuaStateWindowViewModel : ViewModelBase
    {
        #region Events

        public event Action CloseView;

        private void OnCloseView()
        {
            CloseView?.Invoke();
        }

        #endregion

        #region Properties
        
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
        /// Info is stored in the _stepCaption field and raises its change under the name Info.
        /// </summary>
        public string Info
        {
            get
            {
                return _stepCaption;
            }
            set
            {
                _stepCaption = value;
                OnPropertyChanged(nameof(Info));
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

        public double ProgressBarValue
        {
            get
            {
                return _progressBarValue;
            }
            set
            {
                _progressBarValue = value;
                OnPropertyChanged(nameof(ProgressBarValue));
            }
        }

        /// <summary>
        /// The backing field starts at Visibility.Visible, the enum's zero value, so the bar shows
        /// until the setter hides it.
        /// </summary>
        public Visibility ProgressBarVisibility
        {
            get
            {
                return _progressBarVisibility;
            }
            set
            {
                _progressBarVisibility = value;
                OnPropertyChanged(nameof(ProgressBarVisibility));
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
                    // Parsing "2" gives KeyNumber 2. Text that is not a number, or a number above
                    // 255, makes Byte.Parse throw before CloseView is raised, and a null parameter
                    // fails on ToString.
                    KeyNumber = Byte.Parse(param.ToString());
                    OnCloseView();
                }));
            }
        }

        #endregion

        #region Constructors

        public LuaStateWindowViewModel()
        {
            // Ten null captions; changing one element does not notify the view, only assigning a
            // new array does.
            ButtonTitle = new string[10];
        }

        #endregion

        #region Private fields

        private ICommand _messageButtonCommand;

        private byte _keyNumber;

        private string _text;

        private string _stepCaption;

        private string[] _button;

        private double _progressBarValue;

        private Visibility _progressBarVisibility;

        #endregion
    }
}
