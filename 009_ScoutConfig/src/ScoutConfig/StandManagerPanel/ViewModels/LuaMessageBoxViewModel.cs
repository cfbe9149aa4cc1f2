/*
 * Backs a simple message dialog that shows Text, Info and up to ten button captions; each button
 * runs MessageButtonCommand with its own number as the parameter. The command stores that number
 * in KeyNumber before raising CloseView, so a handler that closes the window on that event can
 * already read which button was pressed.
 */
using System;
using System.Windows.Input;
using ScoutConfig.Common.MVVM;

namespace ScoutConfig.StandManagerPanel.ViewModels
{
    /// <summary>
    /// Класс-модель отображения диалогового окна с указанными кнопками
    /// </summary>
    public class LuaMessageBoxViewModel : ViewModelBase
    {
        public event Action CloseView;

        /// <summary>
        /// The delegate is copied to a local first so that a handler removed between the null check
        /// and the call cannot leave a null to invoke.
        /// </summary>
        private void InvokeCloseView()
        {
            Action handler = CloseView;
            if (handler != null)
            {
                handler();
            }
        }
        RelayCommand _messageButtonCommand;
        byte _keyNumber;
        string _text;
        string _info;
        /// <summary>
        /// Ten slots, all null until the caller fills them; writing single elements raises no
        /// change notification, only assigning a new array does.
        /// </summary>
        string[] _buttonTitle = new string[10];
        public LuaMessageBoxViewModel()
        {

        }

        /// <summary>
        /// Текст сообщения
        /// </summary>
        public string Text
        {
            get { return _text; }
            set
            {
                _text = value;
                OnPropertyChanged("Text");
            }
        }

        /// <summary>
        /// Номер кнопки, нажатой пользователем
        /// </summary>
        public byte KeyNumber
        {
            get { return _keyNumber; }
            set
            {
                _keyNumber = value;
                OnPropertyChanged("KeyNumber");
            }
        }

        /// <summary>
        /// Дополнительная информация
        /// </summary>
        public string Info
        {
            get { return _info; }
            set
            {
                _info = value;
                OnPropertyChanged("Info");
            }
        }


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
                // Created on first read and cached, so every binding shares one command instance.
                return _messageButtonCommand
                    ?? (_messageButtonCommand = new RelayCommand(MessageButtonClick));
            }
        }
        private void MessageButtonClick(object parametr)
        {
            // The parameter's text must be a whole number from 0 to 255, e.g. "2" gives KeyNumber
            // 2; anything else makes byte.Parse throw, and CloseView is not raised.
            KeyNumber = byte.Parse(parametr.ToString());
            InvokeCloseView();
        }
    }
}
