namespace Scout.MT600.Packs
{
    /// <summary>
    /// The byte codes run without gaps from 0x00 to 0x14.
    /// </summary>
    public enum TransferFileType : byte
    {
        Firmware = 0x00,
        MainSettings = 0x01,
        WireSettings = 0x02,
        CalibrationTable = 0x03,
        IdList = 0x04,

        TahoView = 0x05,
        TahoDayInfo = 0x06,
        TahoEvent = 0x07,
        TahoSpeedInfo = 0x08,
        TahoTexData = 0x09,
        TahoCardInfo = 0x0A,
        MeasurementsLog = 0x0B,
        ImageCam = 0x0C,
        LogicScript = 0x0D,

        OnePortSettingsObsolete = 0x0E,
        OnePortSettings = 0x0F,

        // The kinds the program names besides: a white list is the identifier list, the others
        // take the codes from 0x10 on.
        WhiteList = IdList,
        BlackList = 0x10,
        UserCertificate = 0x11,
        FactorySettings = 0x12,
        LinuxPortConfig = 0x13,
        OneWirePreferenceItem = 0x14,
    }
}
