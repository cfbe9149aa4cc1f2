namespace ScoutConfig.StandManagerPanel.ViewModels
{
    /// <summary>
    /// Represents the status of <see cref="CaseDiagram"/>
    /// </summary>
    public enum StatusDialogWindow
    {
        /// <summary>
        /// Explicit values from 0x00 to 0x03; None is 0x00 and so is the default value.
        /// </summary>
        None = 0x00,
        Close = 0x01,
        Open = 0x02,
        Timeout = 0x03,
    }
}
