namespace ScoutConfig.StandManagerPanel
{
    /// <summary>
    /// Device types the stand scripts ask about, by the DeviceType number a device reports.
    /// </summary>
    public enum DevicesTypes
    {
        /// <summary>
        /// 30, the number the 004 copy of LuaIsTachograph compares DeviceType with.
        /// </summary>
        Tachograph = 30
    }
}
