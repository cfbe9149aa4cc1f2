namespace ScoutConfig.ControlsExtensions.Views.PortsView.ViewModel
{
    /// <summary>
    /// An enum representing the container state.
    /// </summary>
    public enum ContentState
    {
        /// <summary>
        /// SmallContent is 1, NormalContent is 0 and LargeContent is 2, so NormalContent is the
        /// default value.
        /// </summary>
        SmallContent = 1,
        NormalContent = 0,
        LargeContent = 2
    }
}
