/*
 * Collects log entries for the log view only while logging is on. Writes made while it is off are
 * dropped, and switching it off clears the entries already collected.
 */
using System;
using System.Collections.Generic;
using ScoutConfig.Common.Log.ViewModel;
using ScoutConfig.SharedClasses;
using ScoutConfig.Transport.Transport;
using Scout.MT600.Packs;

namespace ScoutConfig.PetrolX.Views
{
    public class LoggerModel : ILogger
    {
        private bool _isLoggerOn;

        public bool IsLoggerOn
        {
            get { return _isLoggerOn; }
            set
            {
                // Turning logging off empties LogItems before the flag changes.
                if (value == false)
                {
                    LogItems.Clear();
                }
                _isLoggerOn = value;
            }
        }

        public void Write(string text)
        {
            if (!_isLoggerOn)
                return;

            try
            {
                // Exceptions from adding a text entry are swallowed, so logging never interrupts
                // the caller.
                LogItems.Add(new DataLogItem(text, Scout.MT600.LogTypes.Default));
            }
            catch (Exception)
            {
            }
        }

        public void Write(BasePack pack)
        {
            if (!_isLoggerOn)
                return;

            try
            {
                // The pack is converted into a list of entries and enqueued as one batch.
                var list = new List<DataLogItem>();
                list.DataLogPartAndAddToBuilder(pack);
                LogItems.Enqueue(list);
            }
            catch (Exception)
            {
            }
        }

        public void Write(BasePack[] packs)
        {
            if (!_isLoggerOn)
                return;

            // All packs are converted into one list and enqueued together as a single batch.
            var list = new List<DataLogItem>();
            foreach (var pack in packs)
                list.DataLogPartAndAddToBuilder(pack);

            LogItems.Enqueue(list);
        }

        public DataLogItems LogItems { get; } = new DataLogItems(2000);
    }
}
