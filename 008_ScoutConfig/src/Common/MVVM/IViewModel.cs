using System;
using System.ComponentModel;

namespace ScoutConfig.Common.MVVM
{
    /// <summary>
    /// A view model: it tells the view of its changes and is disposed with it.
    /// </summary>
    public interface IViewModel : INotifyPropertyChanged, IDisposable
    {
    }
}
