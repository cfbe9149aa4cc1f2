namespace ScoutConfig.Transport.AppServer {
    using System.Runtime.Serialization;
    
    
    [System.Runtime.Serialization.DataContractAttribute(Name="ObsoleteDeviceProtocolCode", Namespace="http://schemas.datacontract.org/2004/07/Scout.Infrastructure.Devices")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum ObsoleteDeviceProtocolCode : uint {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ScoutMT500 = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ScoutMT501 = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Voyager = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TeltonikaFM4XXX = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Omega = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Autograph = 7,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ScoutRx = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Voyager2 = 9,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Tr102 = 10,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LineGuard = 11,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Gelix = 12,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        IgevskTM4 = 13,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ScoutMT600 = 14,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TeltonikaGH1201 = 15,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NaviTechUTP4 = 16,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ScoutMT500Series = 17,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Portman = 18,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Fort300 = 200,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FalcomStepp2 = 201,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TitanT10 = 202,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AutographWiFi = 203,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Autograph2 = 204,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ScoutMt600Test = 205,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Galileo = 206,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Hiton = 207,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SkyWave = 209,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TeltonikaGh3000 = 210,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Azimut = 211,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Aplicom = 212,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Granit7 = 213,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ArkanMt5 = 214,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Tr203 = 215,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Granit4 = 217,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NovacomGns = 218,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ScoutRxExtended = 219,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        IgevskST270 = 220,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Asc = 221,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Quectel = 222,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Meitrack = 223,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        M2M = 226,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ScoutNavigator = 230,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ReportSystems = 231,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Autoscan = 232,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Signal = 233,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ScoutNavigatorLite = 234,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ScoutMt700 = 245,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        ScoutMt700_285 = 246,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GelixLite = 301,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ScoutBeacon = 40,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ScoutAt100 = 500,
    }
}
