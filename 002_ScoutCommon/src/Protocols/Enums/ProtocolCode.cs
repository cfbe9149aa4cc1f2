namespace Scout.Common.Protocols.Enums
{
    /// <summary>
    /// The protocol a terminal speaks; written as an Int32 in a terminal id.
    /// </summary>
    public enum ProtocolCode
    {
        Unknown = -1,
        Undefined = 0,
        SCOUT = 1,
        ScoutBinary = 2,
        Prot4 = 4,
        MT600 = 14,
        Privador = 15,
        ProtocolPetrolX = 16
    }
}
