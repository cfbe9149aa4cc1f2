/*
 * An observable list of ScoutDevice with List-style Exists and Find that take a Predicate.
 * DeviceInformationList uses them in its node lookups.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace ScoutConfig.Terminal {
    public class ScoutDeviceList : ObservableCollection<ScoutDevice> {
        public bool Exists(Predicate<ScoutDevice> match) {
            // Relies on FirstOrDefault, so a null element that matches still counts as not found.
            return this.FirstOrDefault(device => match(device)) != null;
        }
        public ScoutDevice Find(Predicate<ScoutDevice> match) {
            return this.FirstOrDefault(device => match(device));
        }
    }
}
