/*
 * Holds the seven text values of the online check settings, which OnlineCheckSettingsSerializer
 * saves to and loads from a binary file.
 */
namespace LorlaTor.ControlsExtensions.Views.OnlineCheck.Settings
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
