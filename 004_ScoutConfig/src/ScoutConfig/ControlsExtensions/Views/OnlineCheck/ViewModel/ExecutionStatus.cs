namespace ScoutConfig.ControlsExtensions.Views.OnlineCheck.ViewModel
{
    /// <summary>
    /// Result of running a single test case. None is the default value, so a new entry reads as not
    /// run.
    /// </summary>
    public enum ExecutionStatus
    {
        /// <summary>
        /// A test case has not been run.
        /// </summary>
        None,
        /// <summary>
        /// A test case is being processed.
        /// </summary>
        Pending,
        /// <summary>
        /// A test case was run successfully.
        /// </summary>
        Passed,
        /// <summary>
        /// An error has occured while running a test case.
        /// </summary>
        Failed
    }
}
