namespace Scout.MT600.Packs
{
    /// <summary>
    /// The byte codes run without gaps from 0x00 to 0x0F, so the next file kind would take 0x10.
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
    }
}
