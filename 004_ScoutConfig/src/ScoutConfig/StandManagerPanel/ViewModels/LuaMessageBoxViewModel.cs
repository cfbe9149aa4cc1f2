/*
 * Backs a message box that offers buttons. The view binds Text, Info and the ButtonTitle array,
 * and each button sends its number through MessageButtonCommand. The command stores that number in
 * KeyNumber before raising CloseView, so a CloseView handler can read KeyNumber to learn which
 * button closed the box.
 */
using ScoutConfig.MVVM;
using System;
using System.Windows.Input;

namespace ScoutConfig.StandManagerPanel.ViewModels
{
    public class LuaMessageBoxViewModel : ViewModelBase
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
        /// Info is stored in the _stepCaption field, and its setter raises the change under the
        /// name Info only.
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

        #endregion

        #region Commands

        public ICommand MessageButtonCommand
        {
            get
            {
                return _messageButtonCommand ?? (_messageButtonCommand = new RelayCommand((param) =>
                {
                    // The parameter "3" gives KeyNumber 3; text that is not a number, or a number
                    // above 255, makes Byte.Parse throw, and CloseView is then not raised.
                    KeyNumber = Byte.Parse(param.ToString());
                    OnCloseView();
                }));
            }
        }

        #endregion

        #region Constructors

        public LuaMessageBoxViewModel()
        {
            // Ten slots, all null until filled; assigning one element does not notify the view,
            // only assigning a new array does.
            ButtonTitle = new string[10];
        }

        #endregion

        #region Private fields

        private ICommand _messageButtonCommand;

        private byte _keyNumber;

        private string _text;

        private string _stepCaption;

        private string[] _button;

        #endregion
    }
}
