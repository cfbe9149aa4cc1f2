/*
 * Pairs a key parameter with a value parameter and raises PropertyChanged with the property's name
 * each time either one is replaced.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace Scout.MT600.Configuration
{
    public class MainPreferenceKeyAndValue : INotifyPropertyChanged
    {
        private MainPreference _key;
        private MainPreference _value;

        /// <summary>
        /// Only the key carries a DataMember name; the value property has no such attribute.
        /// </summary>
        [DataMember(Name = "Ключ")]
        public MainPreference KeyParameter
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _key; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _key = value;
                OnPropertyChanged("KeyParameter");
            }
        }

        public MainPreference ValueParameter
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _value; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _value = value;
                OnPropertyChanged("ValueParameter");
            }
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void OnPropertyChanged(string propertyName)
        {
            // Copies the delegate into a local before the null check, as MainPreference does.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
