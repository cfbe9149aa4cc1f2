using System.Diagnostics.Contracts;

namespace ScoutConfig.ControlsExtensions.Views
{
    /// <summary>
    /// Represents a method that handles the <see cref="SmartConfigurationDebugDataView.OnCreatePackData"/> event.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">Provides data for the <see cref="SmartConfigurationDebugDataView.OnCreatePackData"/> event.</param>
    public delegate void CreatePackDataDelegate(object sender, CreatePackDataEventArgs e);
}
