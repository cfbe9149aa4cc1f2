/*
 * Two ICommand implementations that run a view model's delegates: the first ignores the parameter
 * the view passes, and the second casts it to T. Unlike RelayCommand, neither hooks
 * CommandManager.RequerySuggested, so CanExecuteChanged fires only when the view model calls
 * RaiseCanExecuteChanged after its state changes.
 */
using System;
using System.Windows.Input;

namespace ScoutConfig.Common.MVVM
{
    /// <summary>
    /// A command without a parameter: the view model's action and the test that allows it. The
    /// view asks again when RaiseCanExecuteChanged is called.
    /// </summary>
    public class DelegateCommand : ICommand
    {
        private readonly Action _execute;
        private readonly Func<bool> _canExecute;

        public DelegateCommand(Action execute, Func<bool> canExecute = null)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute()
        {
            // Without a test the command can always run.
            return _canExecute == null || _canExecute();
        }

        public void Execute()
        {
            _execute();
        }

        public void RaiseCanExecuteChanged()
        {
            // The event is copied to a local first, so a handler removed after the null check
            // still leaves a non-null delegate to call.
            var handler = CanExecuteChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        bool ICommand.CanExecute(object parameter)
        {
            // WPF calls this explicit implementation, and the parameter is dropped.
            return CanExecute();
        }

        void ICommand.Execute(object parameter)
        {
            Execute();
        }
    }

    /// <summary>
    /// A command whose action and test take the parameter the view gives.
    /// </summary>
    public class DelegateCommand<T> : ICommand
    {
        private readonly Action<T> _execute;
        private readonly Func<T, bool> _canExecute;

        public DelegateCommand(Action<T> execute, Func<T, bool> canExecute = null)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(T parameter)
        {
            return _canExecute == null || _canExecute(parameter);
        }

        public void Execute(T parameter)
        {
            _execute(parameter);
        }

        public void RaiseCanExecuteChanged()
        {
            var handler = CanExecuteChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        bool ICommand.CanExecute(object parameter)
        {
            // A null parameter becomes default(T), for example 0 when T is int, instead of failing
            // the unboxing cast. A non-null value that is not a T throws InvalidCastException.
            return CanExecute(parameter == null ? default(T) : (T)parameter);
        }

        void ICommand.Execute(object parameter)
        {
            Execute(parameter == null ? default(T) : (T)parameter);
        }
    }
}
