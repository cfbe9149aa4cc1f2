namespace ScoutConfig.Common.LoginWindow
{
    /// <summary>
    /// The port modes of a local connection, numbered as System.IO.Ports.Handshake: RS-485 without
    /// handshake, USB adapters with RTS/CTS.
    /// </summary>
    public enum ComPortHandShake : byte
    {
        Rs_485 = 0,
        USB = 2
    }
}
