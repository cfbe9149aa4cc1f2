namespace Scout.MT600.EventLog
{
    /// <summary>
    /// Codes 0 to 15 are consecutive and 255 stands apart, so 16 to 254 are free for new events.
    /// The leading number in most member comments repeats the member's value and must change with
    /// it. A renumbered event would no longer match records that carry the old code.
    /// </summary>
    public enum EventType : byte
    {
        /// <summary>
        /// 0-empty event, used to empty the growth rate is not in the erase memory
        /// </summary>
        EvEmpty = 0,
        /// <summary>
        /// 1-System Startup
        /// </summary>
        EvSysstart = 1,
        /// <summary>
        /// 2-absence of main voltage supply / power emergency battery
        /// </summary>
        EvLowBackupPower = 2,
        /// <summary>
        /// 3-Append fault log. Additional pieces of error "firmware" without reboot
        /// </summary>
        EvErrorRegistration = 3,
        /// <summary>
        /// 4 SMS management
        /// </summary>
        EvSmsreceive = 4,
        /// <summary>
        /// 5-program reset / restart the device, reloading the manager for the SD card firmware
        /// </summary>
        EvResetRequest = 5,
        /// <summary>
        /// 6 on-power mode
        /// </summary>
        EvAccPwrMode = 6,
        /// <summary>
        /// 7 power mode on when power is supplied to 15 pin wires (VIN)
        /// </summary>
        EvVccPwrMode = 7,
        /// <summary>
        /// 8 Removal of failure
        /// </summary>
        EvErrorClear = 8,
        /// <summary>
        /// 9 generated if the internal system firmware failure
        /// </summary>
        EvInternalError = 9,
        /// <summary>
        /// 10 changed the serial number of the device
        /// </summary>
        EvSetId = 10,
        /// <summary>
        /// Restoration of factory settings
        /// </summary>
        EvDefaultSettings = 11,
        /// <summary>
        /// Restore factory settings for protocols and wires them to the device
        /// </summary>
        EvDefaultWires = 12,
        /// <summary>
        /// 13 entry settings on the device
        /// </summary>
        EvWriteSettings = 13,
        /// <summary>
        /// 14 entry settings on the device settings
        /// </summary>
        EvWriteportConfig = 14,
        /// <summary>
        /// 15 Installing new firmware was running on the device
        /// </summary>
        EvUpdateFw = 15,
        /// <summary>
        /// 255-online data
        /// </summary>
        EvOnlinedata = 255
    }
}
