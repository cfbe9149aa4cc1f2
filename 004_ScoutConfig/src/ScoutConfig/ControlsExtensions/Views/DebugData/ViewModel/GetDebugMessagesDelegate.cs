using System.Diagnostics.Contracts;

namespace ScoutConfig.ControlsExtensions.Views.DebugData.ViewModel
{
    /// <summary>
    /// Represents a method that handles the <see cref="GetDebugDataEvent"/>
    /// </summary>
    /// <param name="sender">
    /// The source of the event.
    /// </param>
    /// <param name="e">
    /// Provides data for the <see cref="GetDebugMessagesDelegate"/> event.
    /// </param>
    public delegate void GetDebugMessagesDelegate(object sender, GetDebugMessagesEventArgs e);
}
