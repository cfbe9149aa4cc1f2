namespace Scout.MT600.Packs.DataPacks
{
    /// <summary>
    /// Тип навигационной системы
    /// </summary>
    public enum NaviType : byte
    {
        /// <summary>
        /// The byte codes 0x00 to 0x03 give every two-bit value a member.
        /// </summary>
        Gps = 0x00,
        Glonass = 0x01,
        Inertial = 0x02,
        Reserv = 0x03
    }
}
