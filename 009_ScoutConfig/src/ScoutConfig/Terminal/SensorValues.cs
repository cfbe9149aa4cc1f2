/*
 * Keeps the latest data packs received for one sensor, plus a queue of recent packs. AddDataPack
 * wraps each incoming DataPack and files it as the latest source or latest filtered pack according
 * to IsSourceData. It always sets LastPack and appends the pack to LastDataPacks. Each setter
 * raises PropertyChanged under its own name, and SensorAndItsWire forwards these notifications.
 */
using Scout.MT600.Packs.DataPacks;
using ScoutConfig.SharedClasses;
using System.ComponentModel;

namespace ScoutConfig.Terminal
{
    public class SensorValues : INotifyPropertyChanged
    {
        private DataPackExtension _lastPack;
        private DataPackExtension _lastSourcePack;
        private DataPackExtension _lastFilterPack;
        private readonly DataPackExtensionQueue _lastDataPacks = new DataPackExtensionQueue(100);

        public DataPackExtensionQueue LastDataPacks { get { return _lastDataPacks; } }

        public DataPackExtension LastSourcePack
        {
            get { return _lastSourcePack; }
            set
            {
                _lastSourcePack = value;
                OnPropertyChanged("LastSourcePack");
            }
        }

        public DataPackExtension LastPack
        {
            get { return _lastPack; }
            set
            {
                _lastPack = value;
                OnPropertyChanged("LastPack");
            }
        }

        public DataPackExtension LastFilterPack
        {
            get { return _lastFilterPack; }
            set
            {
                _lastFilterPack = value;
                OnPropertyChanged("LastFilterPack");
            }
        }

        public void AddDataPack(DataPack dataPack)
        {
            var dataPackExtension = new DataPackExtension(dataPack);
            // A change of data type is checked only against the last pack of the same kind, source
            // or filtered; the first pack of a kind never triggers a clear.
            var needClear = false;
            if (dataPackExtension.Pack.IsSourceData)
            {
                // For example, if the last source pack has type A and a source pack of type B
                // arrives, the history is emptied and then holds only the B pack.
                if (LastSourcePack != null && LastSourcePack.Pack.DataType.DataType != dataPack.DataType.DataType) needClear = true;
                LastSourcePack = dataPackExtension;
            }
            else
            {
                if (LastFilterPack != null && LastFilterPack.Pack.DataType.DataType != dataPack.DataType.DataType) needClear = true;
                LastFilterPack = dataPackExtension;
            }
            LastPack = dataPackExtension;
            // Clearing happens before the enqueue, so the new pack is always kept in the history.
            if (needClear) LastDataPacks.Clear();
            LastDataPacks.Enqueue(dataPackExtension);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
