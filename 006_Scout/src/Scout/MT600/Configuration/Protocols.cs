using System;

namespace Scout.MT600.Configuration
{
    [Serializable]
    public enum Protocols : byte
    {
        /// <summary>
        /// Members without an explicit value take the previous value plus one. Inserting or moving
        /// a member therefore shifts every later code. For example, LIN is 15 and ScoutReport is
        /// 41.
        /// </summary>
        OFF = 0x00,
        DI,
        DO,
        FI,
        AI,
        CI,
        PI,
        NMEA,
        J1708,
        J1939,
        GreenRoad,
        PrivaDor,
        ScoutData,
        ScoutText,
        OneWire,
        LIN,
        ExtPwr,
        Modem,
        AccelGage,
        Agreggate,
        FO,
        Omnicomm,
        ScoutRx,
        AO,
        PeakDetector,
        StateIndication,
        Retranslator,
        DiffFlowMeter,
        ModemGsm,
        ModemTetra,
        SensModBus,
        DriveStyle,
        PowerControl,
        Interlock,
        LM75,
        ModemWiFi,
        CanLog,
        EngineLock,
        EraGlonass,
        KasbiDT20,
        RFID,
        ScoutReport,
        /// <summary>
        /// The explicit 45 leaves 42 to 44 unassigned. The following members count on from here, so
        /// Mobileye is 46 and DriveStyleGF is 53.
        /// </summary>
        KWP2000 = 45,
        Mobileye,
        OBD,
        T1,
        ScoutOpen2,
        ScoutDVR,
        IQFreeze,
        OBD2,
        DriveStyleGF,

        /// <summary>
        /// 255 is the largest byte value. New members appended after DriveStyleGF take 54 onward,
        /// not 256.
        /// </summary>
        UNKNOWN = 255
    }
}
