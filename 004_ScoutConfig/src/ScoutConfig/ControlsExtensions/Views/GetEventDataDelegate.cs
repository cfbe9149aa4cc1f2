using ScoutConfig.Terminal;
using System.Collections.Generic;

namespace ScoutConfig.ControlsExtensions.Views
{
    /// <summary>
    /// Represents a method that handles the <see cref="GetEventDataEvent"/> event.
    /// </summary>
    /// <param name="eventInfos">Provider that list of event (of type <see cref="EventInfoEx"/>) for giving into <see cref="EventsDataView"/>.</param>
    public delegate void GetEventDataDelegate(List<EventInfoEx> eventInfos);
}
