using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using Scout.MT600.Properties;

namespace Scout.MT600.Packs.Enums
{
    // Another version of PackType, out of the build: the full one stands in
    // Packs/Enums/PackType.cs.
#if PACK_TYPE_SHORT_VERSION
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    
    public enum PackType
    {
        //Базовые пакеты
        Settings = 0x01,
        DebugData = 0x02,        
        CalibrateParameter = 0x03,
        Node = 0x10,
        EventsLog = 0x11,
        Auth = 0x12,
        SetPassword = 0x13,
        SetID = 0x14,
        SetWorkMode = 0x15,
        Ack = 0x16,
        NAck = 0x17,
        NodeEx = 0x18,
        ClearPassword = 0x19,
        Reset = 0x1A,
        WiresSettings = 0x20,
        FwUpdate = 0x21,
        ReconfigPrivaDor = 0x22,        
        StartTest = 0x50,
        FWBlock = 0x30,
        VehicleSpeed = 0x42
    }
#endif

    public static class PackTypeExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToLocalizationString(this PackType type)
        {
            switch (type)
            {
                case PackType.Ack:
                    return Resources.Type_Ack;
                case PackType.Auth:
                    return Resources.Type_Auth;
                case PackType.ClearPassword:
                    return Resources.Type_ClearPassword;
                case PackType.DebugData:
                    return Resources.Type_DebugData;
                case PackType.EventsLog:
                    return Resources.Type_EventsLog;
                case PackType.FWBlock:
                    return Resources.Type_FWBlock;
                case PackType.FwUpdate:
                    return Resources.Type_FwUpdate;
                case PackType.Node:
                    return Resources.Type_Node;
                case PackType.NodeEx:
                    return Resources.Type_NodeEx;
                case PackType.NAck:
                    return Resources.Type_NAck;
                case PackType.Reset:
                    return Resources.Type_Reset;
                case PackType.SetID:
                    return Resources.Type_SetID;
                case PackType.SetPassword:
                    return Resources.Type_SetPassword;
                case PackType.Settings:
                    return Resources.Type_Settings;
                case PackType.SetWorkMode:
                    return Resources.Type_SetWorkMode;
                case PackType.WiresSettings:
                    return Resources.Type_WiresSettings;
                case PackType.ReconfigPrivaDor:
                    return Resources.Type_ReconfigPrivaDor;
                case PackType.StartTest:
                    return Resources.Type_StartTest;
                case PackType.CalibrateParameter:
                    return Resources.Type_CalibrationParameter;
                case PackType.VehicleSpeed:
                    return Resources.Type_VehicleSpeed;
                default:
                    return type.ToString();
            }
        }
    }
}
