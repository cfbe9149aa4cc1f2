/*
 * Keeps the newest packs for one sensor in source, filter and overall slots, plus a queue of
 * recent packs created with a limit of 100. AddDataPack wraps each incoming DataPack, stores it in
 * the slot chosen by IsSourceData and in LastPack, and then enqueues it. The queue is cleared
 * first when the data type has changed.
 */
using System.ComponentModel;
using Scout.MT600.Packs.DataPacks;

namespace ScoutConfig.Terminal
{
    public class SensorValues : INotifyPropertyChanged
    {
        private DataPackExtension _lastPack;
        private DataPackExtension _lastSourcePack;
        private DataPackExtension _lastFilterPack;
        private readonly DataPackExtensionQueue _lastDataPacks;

        public event PropertyChangedEventHandler PropertyChanged;

        public DataPackExtensionQueue LastDataPacks
        {
            get { return _lastDataPacks; }
        }

        public DataPackExtension LastSourcePack
        {
            get { return _lastSourcePack;}
            set
            {
                _lastSourcePack = value;
                OnPropertyChanged("LastSourcePack");
            }
        }

        public DataPackExtension LastPack
        {
            get { return _lastPack;}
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

        /// <summary>
        /// The type check compares only with the previous pack of the same kind. Source packs of
        /// type X then Y clear the queue, leaving just the new Y pack. A filter pack clears the
        /// queue only when it differs from the last filter pack, whatever the last source pack was.
        /// </summary>
        public void AddDataPack(DataPack dataPack)
        {
            var item = new DataPackExtension(dataPack);

            bool clearQueue = false;

            if (item.Pack.IsSourceData)
            {
                if (LastSourcePack != null && LastSourcePack.Pack.DataType.DataType != dataPack.DataType.DataType) clearQueue = true;
                LastSourcePack = item;
            }
            else
            {
                if (LastFilterPack != null && LastFilterPack.Pack.DataType.DataType != dataPack.DataType.DataType) clearQueue = true;
                LastFilterPack = item;
            }
            
            // The setters raise PropertyChanged before the queue is updated, so a handler reading
            // LastDataPacks at that moment still sees the old contents.
            LastPack=item;
            if (clearQueue) _lastDataPacks.Clear();
            _lastDataPacks.Enqueue(item);
        }

        protected void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public SensorValues()
        {
            _lastDataPacks = new DataPackExtensionQueue(100);

        }
    }
}
