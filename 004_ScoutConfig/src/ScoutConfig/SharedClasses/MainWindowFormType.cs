namespace ScoutConfig.SharedClasses
{
    /// <summary>
    /// An enum representing the type of the main form.
    /// </summary>
    public enum MainWindowFormType : byte
    {
        /// <summary>
        /// Backed by a byte with fixed values from 0 to 3.
        /// </summary>
        Local = 0,
        Server = 1,
        Emulator = 2,
        VirtualDevices = 3,
    }
}
