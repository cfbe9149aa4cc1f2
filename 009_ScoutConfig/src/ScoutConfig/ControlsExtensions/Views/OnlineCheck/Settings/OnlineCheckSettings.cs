/*
 * Holds the installer and job details that OnlineCheckSettingsSerializer saves to and loads from
 * disk, so they can be reused between runs; every field is a string and may be null.
 */
namespace ScoutConfig.ControlsExtensions.Views.OnlineCheck.Settings
{
    public class OnlineCheckSettings
    {
        public string FullName { get; set; }
        public string PhoneNumber { get; set; }
        public string PerformingСompany { get; set; }
        public string SimNumber { get; set; }
        public string WorkNumber { get; set; }
        public string TerminalId { get; set; }
        public string Comment { get; set; }
    }
}
