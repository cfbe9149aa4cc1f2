using Scout.MT600.Packs;

namespace ScoutConfig.Transport.Transport
{
    /// <summary>
    /// Receiver of the sensor link's log: text lines and the packs that arrive from the port.
    /// </summary>
    public interface ILogger
    {
        void Write(string text);

        void Write(BasePack pack);

        void Write(BasePack[] packs);
    }
}
