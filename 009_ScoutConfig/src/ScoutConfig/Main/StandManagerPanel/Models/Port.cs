/*
 * Plain data holder pairing a port number with a flag for whether it is free.
 */
namespace ScoutConfig.Main.StandManagerPanel.Models
{
    public class Port
    {
        public int PortNumber { get; set; }
        public bool IsFreePort { get; set; }
    }
}
