/*
 * Event data that pairs a pack with the device it belongs to; both properties are plain get/set
 * wrappers with no checks.
 */
using System;
using Scout.MT600.Packs;
using ScoutConfig.Terminal;

namespace ScoutConfig.ControlsExtensions.Views
{
    

    public class CreatePackDataEventArgs : EventArgs
    {
        private BasePack _pack;
        private ScoutDevice _terminal;
        
        public BasePack Pack
        {
            get => _pack;
            set => _pack = value;
        }

        public ScoutDevice Device
        {
            get => _terminal;
            set => _terminal = value;
        }

    }
}
