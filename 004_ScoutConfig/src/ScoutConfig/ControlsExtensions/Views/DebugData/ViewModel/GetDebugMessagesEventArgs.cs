/*
 * Event data holding a start and end DateTime that together describe a date range.
 */
using System;

namespace ScoutConfig.ControlsExtensions.Views.DebugData.ViewModel
{
    public class GetDebugMessagesEventArgs : EventArgs
    {
        public DateTime DateFrom { get; set; }
        public DateTime DateTo { get; set; }
    }
}
