/*
 * Describes every value of the DataType enum with a display caption, a unit string, a value range,
 * a scale factor, a precision and a short text name. It also holds a fixed table of byte lengths
 * indexed by the enum's numeric value. The static members build a shared list with one instance
 * per enum value on first use, and resolve a short name back to an instance through that list. The
 * constructor's switch fills every per-type setting at once, so an instance is complete as soon as
 * it is created. Each property setter raises PropertyChanged. The conversion operators and the
 * equality overrides let an instance stand in for, or be compared with, a bare DataType.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using Scout.Common.Properties;

namespace Scout.Common.Enums
{
    /// <summary>
    /// Each instance carries the settings of one DataType. It can be converted implicitly back to
    /// that enum value. Its ToString gives the caption.
    /// </summary>
    public class DataTypesWithCaption : INotifyPropertyChanged
    {
        #region static members

        /// <summary>
        /// Shared by the DataTypes getter and GetDataTypeByShortUniqueName. C# lock is reentrant,
        /// so the lookup can hold it while the list getter takes it again on the same thread.
        /// </summary>
        private static readonly object _syncLock = new object();
        /// <summary>
        /// Filled once by the DataLengths getter and kept for the life of the process. Slots that
        /// are never assigned keep the default 0.
        /// </summary>
        private static byte[] _dataLen;

        /// <summary>
        /// The table is indexed by the DataType's numeric value cast to ushort. It is built with 66
        /// slots, so only enum values from 0 to 65 can be looked up.
        /// </summary>
        public static byte[] DataLengths
        {
            get
            {
                // The table is built only on the first read; later reads return the same array.
                if (_dataLen == null)
                {
                    // A new byte array starts all zero. Every DataType not listed below, and Off,
                    // which is set explicitly, reports a length of 0.
                    _dataLen = new byte[66];

                    // Each assignment stores the byte count for one type. For example, Navigation
                    // gets 12, FuelRate gets 34, Alarm gets 6 and Multi gets 3. The timer types
                    // EngineMoveTime, EngineStopTime and ParkTime each get 4.
                    _dataLen[(ushort)DataType.Off] = 0;
                    _dataLen[(ushort)DataType.DiscreteState] = 1;
                    _dataLen[(ushort)DataType.MovingState] = 2;
                    _dataLen[(ushort)DataType.Frequency] = 2;
                    _dataLen[(ushort)DataType.TripState] = 1;
                    _dataLen[(ushort)DataType.Voltage] = 2;
                    _dataLen[(ushort)DataType.Count] = 2;
                    _dataLen[(ushort)DataType.Navigation] = 12;
                    _dataLen[(ushort)DataType.PulseWithModulation] = 1;
                    _dataLen[(ushort)DataType.FuelLevel] = 2;
                    _dataLen[(ushort)DataType.EngineSpeed] = 1;
                    _dataLen[(ushort)DataType.Temperature] = 1;
                    _dataLen[(ushort)DataType.FuelRate] = 34;
                    _dataLen[(ushort)DataType.Multi] = 3;
                    _dataLen[(ushort)DataType.TyreState] = 1;
                    _dataLen[(ushort)DataType.Pressure] = 1;
                    _dataLen[(ushort)DataType.EngineMoveTime] = 4;
                    _dataLen[(ushort)DataType.EngineStopTime] = 4;
                    _dataLen[(ushort)DataType.ParkTime] = 4;
                    _dataLen[(ushort)DataType.OpenCase] = 1;
                    _dataLen[(ushort)DataType.ModemState] = 1;
                    _dataLen[(ushort)DataType.Ignition] = 1;
                    _dataLen[(ushort)DataType.Alarm] = 6;
                    _dataLen[(ushort)DataType.Acceleration] = 1;
                    _dataLen[(ushort)DataType.MechanismPositionState] = 1;

                    // VibrationLevel is the last entry filled. Any type after it in the enum that
                    // is not listed here reads back as 0.
                    _dataLen[(ushort)DataType.VibrationLevel] = 1;
                }
                return _dataLen;
            }
        }

        /// <summary>
        /// Returns the byte count from DataLengths, so the first call also builds the table. For
        /// example, GetLength(DataType.Navigation) returns 12. A DataType whose numeric value is 66
        /// or more throws IndexOutOfRangeException, because the array has only 66 slots.
        /// </summary>
        public static byte GetLength(DataType dataType)
        {
            return DataLengths[(ushort)dataType];
        }

        /// <summary>
        /// Backing list for DataTypes. It is created once and then handed out as the same List
        /// object to every caller, so changes a caller makes to it are seen by all.
        /// </summary>
        private static List<DataTypesWithCaption> _dataTypesList;
        /// <summary>
        /// Builds the list lazily, with one freshly constructed instance per DataType value. The
        /// entries follow the order Enum.GetValues returns, which is sorted by numeric value, not
        /// by declaration order.
        /// </summary>
        public static List<DataTypesWithCaption> DataTypes
        {
            get
            {
                // The null test runs before the lock is taken, and the field is assigned before
                // the loop fills it.
                if (_dataTypesList == null)
                {
                    _dataTypesList = new List<DataTypesWithCaption>();

                    // Filling happens under _syncLock, the same lock that
                    // GetDataTypeByShortUniqueName holds while it searches the list.
                    lock (_syncLock)
                    {
                        // GetValues already yields DataType values, so Cast only gives the loop a
                        // typed sequence. Each value runs the constructor's switch once.
                        foreach (DataType val in Enum.GetValues(typeof(DataType)).Cast<DataType>())
                        {
                            _dataTypesList.Add(new DataTypesWithCaption(val));
                        }
                    }
                }
                return _dataTypesList;
            }
        }

        /// <summary>
        /// Finds the entry in DataTypes whose ShortUniqueName matches the argument, ignoring case,
        /// by lower-casing both sides. For example, "vlt" returns the Voltage entry and "vltex"
        /// returns the VoltageEx entry. When nothing matches, it returns a new, uncached Off
        /// instance rather than null, and that instance compares == DataType.Off. A null argument
        /// throws at ToLower.
        /// </summary>
        public static DataTypesWithCaption GetDataTypeByShortUniqueName(string shortUniqueName)
        {
            // The lock is held for both the Exists scan and the First scan, so both read the same
            // list.
            lock (_syncLock)
            {
                // Exists and First use the same predicate, so First never throws here. If two
                // entries share a name, the earlier one in enum order is returned. ToLower uses
                // the current culture's casing rules.
                return DataTypes.Exists(x => x.ShortUniqueName.ToLower() == shortUniqueName.ToLower())
                    ? DataTypes.First(x => x.ShortUniqueName.ToLower() == shortUniqueName.ToLower())
                    : new DataTypesWithCaption(DataType.Off);
            }
        }

        #endregion

        #region events

        /// <summary>
        /// Raised by every property setter through OnPropertyChanged. During construction no
        /// handler can be attached yet, so the constructor's assignments notify nobody.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region device params

        #region properties

        /// <summary>
        /// A read-only view of the same field as ShortUniqueName, with no setter and no change
        /// notification.
        /// </summary>
        public string ShortDataType
        {
            get { return _shortUniqueName; }
        }

        /// <summary>
        /// Backing field shared by ShortDataType and ShortUniqueName. The constructor writes it
        /// directly, so setting it there raises no ShortUniqueName notification.
        /// </summary>
        private string _shortUniqueName;

        private DataType _dataType;
        /// <summary>
        /// Chosen once by the constructor to drive its switch. Setting it later raises
        /// PropertyChanged but does not refresh the caption, the unit or the limits.
        /// </summary>
        public DataType DataType
        {
            get { return _dataType; }
            set
            {
                _dataType = value;
                OnPropertyChanged("DataType");
            }
        }

        private string _caption;
        public string Caption
        {
            get { return _caption; }
            set
            {
                _caption = value;
                OnPropertyChanged("Caption");
            }
        }

        private string _measureString;
        public string MeasureString
        {
            get { return _measureString; }
            set
            {
                _measureString = value;
                OnPropertyChanged("MeasureString");
            }
        }

        /// <summary>
        /// Upper bound stored per type. It stays 0 for every case in the switch that does not set
        /// it, such as ModemState, Sms or VehicleSpeed.
        /// </summary>
        private int _maxValue;
        public int MaxValue
        {
            get { return _maxValue; }
            set
            {
                _maxValue = value;
                OnPropertyChanged("MaxValue");
            }
        }

        /// <summary>
        /// Lower bound. It is 0 for every type except Temperature (-300) and Hit (-32768).
        /// </summary>
        private int _minValue;
        public int MinValue
        {
            get { return _minValue; }
            set
            {
                _minValue = value;
                OnPropertyChanged("MinValue");
            }
        }

        /// <summary>
        /// Scale value stored per type. It defaults to 1; for example, Voltage sets 0.001,
        /// PulseWithModulation 0.1, TotalFuelRate 0.5 and AccelBrake 10. The class only stores it
        /// and never applies it.
        /// </summary>
        private double _factor;
        public double Factor
        {
            get { return _factor; }
            set
            {
                _factor = value;
                OnPropertyChanged("Factor");
            }
        }

        /// <summary>
        /// Number of decimal places stored per type. It is 0 by default and, for example, 3 for
        /// Voltage and TemperatureExt, 2 for FuelRate and 1 for PulseWithModulation.
        /// </summary>
        private double _precision;
        public double Precision
        {
            get { return _precision; }
            set
            {
                _precision = value;
                OnPropertyChanged("Precision");
            }
        }

        /// <summary>
        /// Text key that GetDataTypeByShortUniqueName matches against, ignoring case. Unlike
        /// ShortDataType, setting it raises PropertyChanged.
        /// </summary>
        public string ShortUniqueName
        {
            get { return _shortUniqueName; }
            set
            {
                _shortUniqueName = value;
                OnPropertyChanged("ShortUniqueName");
            }
        }
        #endregion

        /// <summary>
        /// Sets the shared defaults first and then lets the switch override them for the given
        /// type. A case therefore only writes what differs: MinValue 0, Factor 1, Precision 0 and
        /// an empty short name. MaxValue and MeasureString are not defaulted, so they stay 0 and
        /// null unless a case sets them.
        /// </summary>
        public DataTypesWithCaption(DataType dataType)
        {
            // Assigned first because the switch below reads the property rather than the
            // parameter.
            DataType = dataType;
            MinValue = 0;
            Factor = 1;
            Precision = 0;
            // Written straight to the field. A type that falls to the default branch therefore
            // keeps an empty short name.
            _shortUniqueName = "";

            // Each case sets the resource caption and the short name, plus whatever unit, range,
            // factor or precision applies. Cases that omit MeasureString leave it null, not empty.
            switch (DataType)
            {
                // Multi has no fixed upper limit, so its maximum is Int32.MaxValue.
                case DataType.Multi:
                    Caption = Resources.DataType_MLT;
                    MeasureString = Resources.MeasureString_MLT;
                    MaxValue = Int32.MaxValue;
                    _shortUniqueName = "MLT";

                    break;

                case DataType.DiscreteState:
                    Caption = Resources.DataType_DST;
                    MeasureString = "";
                    MaxValue = 1;
                    _shortUniqueName = "DST";

                    break;

                case DataType.Frequency:
                    Caption = Resources.DataType_FRQ;
                    MeasureString = Resources.MeasureString_Hertz;
                    MaxValue = 65535;
                    _shortUniqueName = "FRQ";
                    break;

                // Voltage pairs Factor 0.001 with Precision 3. MaxValue 65535 equals the largest
                // unsigned 16-bit number.
                case DataType.Voltage:
                    Caption = Resources.DataType_VLT;
                    MeasureString = Resources.MeasureString_VLT;
                    Factor = 0.001;
                    _shortUniqueName = "VLT";
                    Precision = 3;
                    MaxValue = 65535;
                    break;

                case DataType.Count:
                    Caption = Resources.DataType_CNT;
                    MeasureString = Resources.MeasureString_PC;
                    MaxValue = 255;
                    _shortUniqueName = "CNT";
                    break;

                // The range is 0 to 100, with Factor 0.1 and one decimal place. The short name is
                // "PDF", not a form of the enum name.
                case DataType.PulseWithModulation:
                    Caption = Resources.DataType_PDF;
                    MeasureString = Resources.MeasureString_Proc;
                    Factor = 0.1;
                    MaxValue = 100;
                    Precision = 1;
                    _shortUniqueName = "PDF";
                    break;

                case DataType.FuelLevel:
                    Caption = Resources.DataType_FLV;
                    MeasureString = Resources.MeasureString_CU;
                    MaxValue = Int32.MaxValue;
                    _shortUniqueName = "FLV";
                    break;

                // Navigation keeps MaxValue at 0 and has a coordinates unit string.
                case DataType.Navigation:
                    Caption = Resources.DataType_NVD;
                    MeasureString = Resources.MeasureString_Coordinates;
                    MaxValue = 0;
                    _shortUniqueName = "NVD";
                    break;

                case DataType.FuelRate:
                    Caption = Resources.DataType_FRT;
                    MeasureString = Resources.MeasureString_Litr;
                    MaxValue = 255;
                    Factor = 0.001;
                    Precision = 2;
                    _shortUniqueName = "FRT";
                    break;

                case DataType.EngineSpeed:
                    Caption = Resources.DataType_ESP;
                    MeasureString = Resources.MeasureString_RPM;
                    MaxValue = 20000;
                    _shortUniqueName = "ESP";
                    break;

                // This is the only case with a negative lower bound apart from Hit, giving a range
                // of -300 to 300. Its short name is the full word "Temperature" rather than a
                // three-letter code.
                case DataType.Temperature:
                    Caption = Resources.DataType_TMP;
                    MeasureString = Resources.MeasureString_Celsius;
                    MinValue = -300;
                    MaxValue = 300;
                    _shortUniqueName = "Temperature";
                    break;

                case DataType.MovingState:
                    Caption = Resources.DataType_MVS;
                    MeasureString = "";
                    MaxValue = 0;
                    _shortUniqueName = "MVS";
                    break;

                // Off is also what GetDataTypeByShortUniqueName builds for an unknown name. It
                // gets a caption but no MeasureString, which stays null.
                case DataType.Off:
                    Caption = Resources.DataType_Off;
                    MaxValue = 0;
                    _shortUniqueName = "OFF";
                    break;

                case DataType.TripState:
                    Caption = Resources.DataType_TRS;
                    MaxValue = 1;
                    _shortUniqueName = "TRS";
                    break;

                case DataType.TyreState:
                    Caption = Resources.DataType_TST;
                    MaxValue = 0;
                    _shortUniqueName = "TST";
                    break;

                case DataType.Pressure:
                    Caption = Resources.DataType_PRS;
                    MaxValue = 255;
                    MeasureString = Resources.MeasureString_PSI;
                    _shortUniqueName = "PRS";
                    break;

                case DataType.Alarm:
                    Caption = Resources.DataType_ALR;
                    MaxValue = 1;
                    MeasureString = "";
                    _shortUniqueName = "ALR";
                    break;

                case DataType.EngineMoveTime:
                    Caption = Resources.DataType_EMT;
                    MaxValue = Int32.MaxValue;
                    MeasureString = Resources.MeasureString_Second;
                    _shortUniqueName = "EMT";
                    break;

                case DataType.EngineStopTime:
                    Caption = Resources.DataType_EST;
                    MaxValue = Int32.MaxValue;
                    MeasureString = Resources.MeasureString_Second;
                    _shortUniqueName = "EST";
                    break;

                case DataType.ParkTime:
                    Caption = Resources.DataType_PRT;
                    MaxValue = Int32.MaxValue;
                    MeasureString = Resources.MeasureString_Second;
                    _shortUniqueName = "PRT";
                    break;

                case DataType.OpenCase:
                    Caption = Resources.DataType_OCS;
                    MaxValue = 1;
                    MeasureString = "";
                    _shortUniqueName = "OCS";
                    break;

                // ModemState sets only a caption and a short name, so MaxValue stays 0 and
                // MeasureString stays null.
                case DataType.ModemState:
                    Caption = Resources.DataType_Modem_State;
                    _shortUniqueName = "MST";
                    break;

                case DataType.Ignition:
                    Caption = Resources.DataType_IGN;
                    MaxValue = Int32.MaxValue;
                    MeasureString = Resources.MeasureString_Second;
                    _shortUniqueName = "IGN";
                    break;

                case DataType.Acceleration:
                    Caption = Resources.DataType_Acceleration;
                    MaxValue = Int32.MaxValue;
                    MeasureString = "";
                    _shortUniqueName = "ACL";
                    break;

                case DataType.MechanismPositionState:
                    Caption = Resources.DataType_Mechanism_position_state;
                    MaxValue = 1;
                    MeasureString = "";
                    _shortUniqueName = "MPS";
                    break;

                case DataType.MechanismMoveState:
                    Caption = Resources.DataType_Mechanism_move_state;
                    MaxValue = Int32.MaxValue;
                    MeasureString = "";
                    _shortUniqueName = "MMV";
                    break;

                // This case and the next few use literal unit strings instead of Resources
                // entries, so their units do not follow the resource culture. TotalFuelRate also
                // sets Factor 0.5.
                case DataType.TotalFuelRate:
                    Caption = Resources.DataType_TotalFuelRate;
                    MaxValue = Int32.MaxValue;
                    MeasureString = "л.";
                    Factor = 0.5;
                    _shortUniqueName = "FLR";
                    break;

                case DataType.TotalEngineTime:
                    Caption = Resources.DataType_TotalEngineTime;
                    MaxValue = Int32.MaxValue;
                    MeasureString = "мин";
                    _shortUniqueName = "ETM";
                    break;

                case DataType.AxelWeight:
                    Caption = Resources.DataType_AxelWeight;
                    MaxValue = 65535;
                    MeasureString = "кг";
                    _shortUniqueName = "AXW";
                    break;

                case DataType.TrailerWeight:
                    Caption = Resources.DataType_TrailerWeight;
                    MaxValue = 65535;
                    MeasureString = "кг";
                    _shortUniqueName = "TRW";
                    break;

                case DataType.CargoWeight:
                    Caption = Resources.DataType_CargoWeight;
                    MaxValue = 65535;
                    MeasureString = "кг";
                    _shortUniqueName = "CRW";
                    break;

                case DataType.TotalRun:
                    Caption = Resources.DataType_TotalRun;
                    MaxValue = Int32.MaxValue;
                    MeasureString = "км.";
                    _shortUniqueName = "RTL";
                    break;

                case DataType.DiscreteSensors:
                    Caption = Resources.DataType_DiscreteSensors;
                    MaxValue = 255;
                    _shortUniqueName = "DSS";
                    break;

                case DataType.CreationReasone:
                    Caption = Resources.DataType_CreationReasone;
                    MaxValue = 255;
                    _shortUniqueName = "CRS";
                    break;

                case DataType.PowerState:
                    Caption = Resources.DataType_PowerState;
                    MaxValue = 255;
                    _shortUniqueName = "PWR";
                    break;

                // FrequencyEx reuses the Frequency caption and unit. It differs only in its
                // Int32.MaxValue limit and its "FRQEx" short name, so the two cannot be told apart
                // by ToString alone.
                case DataType.FrequencyEx:
                    Caption = Resources.DataType_FRQ;
                    MeasureString = Resources.MeasureString_Hertz;
                    MaxValue = Int32.MaxValue;
                    _shortUniqueName = "FRQEx";
                    break;

                case DataType.VoltageEx:
                    Caption = Resources.DataType_VLT;
                    MeasureString = Resources.MeasureString_VLT;
                    Factor = 0.001;
                    _shortUniqueName = "VLTEx";
                    Precision = 3;
                    MaxValue = Int32.MaxValue;
                    break;

                case DataType.CountEx:
                    Caption = Resources.DataType_CNT;
                    MeasureString = Resources.MeasureString_PC;
                    MaxValue = Int32.MaxValue;
                    _shortUniqueName = "CNTEx";
                    break;

                case DataType.FuelRateEx:
                    Caption = Resources.DataType_FRT;
                    MeasureString = Resources.MeasureString_Litr;
                    MaxValue = 65535;
                    Factor = 0.001;
                    Precision = 2;
                    _shortUniqueName = "FrtEx";
                    break;

                // Factor and Precision are set here to the same values the constructor already
                // gave them, so the result is unchanged. MaxValue 0xFFFF equals 65535.
                case DataType.StateFlags:
                    Caption = Resources.DataType_SFlags;
                    MeasureString = "";
                    MaxValue = 0xFFFF;
                    Factor = 1;
                    Precision = 0;
                    _shortUniqueName = "SFlags";
                    break;

                case DataType.DiscreteOutputState:
                    Caption = Resources.DataType_DSTfb;
                    MeasureString = "";
                    MaxValue = 1;
                    Factor = 1;
                    Precision = 0;
                    _shortUniqueName = "DSTfb";
                    break;

                // VoltageOutputState sets no MaxValue, so it stays 0.
                case DataType.VoltageOutputState:
                    Caption = Resources.DataType_VLTfb;
                    MeasureString = "";
                    Factor = 1;
                    Precision = 0;
                    _shortUniqueName = "VLTfb";
                    break;

                case DataType.DateTime:
                    Caption = Resources.DataType_DAT;
                    MeasureString = "";
                    Factor = 1;
                    Precision = 0;
                    _shortUniqueName = "DAT";
                    break;

                case DataType.Current:
                    Caption = Resources.DataType_CUR;
                    MeasureString = "";
                    MaxValue = 0xFFFF;
                    Factor = 1;
                    Precision = 0;
                    _shortUniqueName = "CUR";
                    break;

                case DataType.RetransmitData:
                    Caption = Resources.DataType_RData;
                    MeasureString = "";
                    _shortUniqueName = "RData";
                    break;

                case DataType.Sms:
                    Caption = Resources.DataType_Sms;
                    MeasureString = "";
                    _shortUniqueName = "Sms";
                    break;

                case DataType.VoiceCallData:
                    Caption = Resources.DataType_Vcd;
                    MeasureString = "";
                    _shortUniqueName = "Vcd";
                    break;

                case DataType.NoData:
                    Caption = Resources.DataType_Ndt; 
                    MeasureString = "";
                    _shortUniqueName = "Ndt";
                    break;

                case DataType.ErrorState:
                    Caption = Resources.DataType_ErrorState; 
                    MeasureString = "";
                    _shortUniqueName = "Err";
                    break;

                case DataType.IdData:
                    Caption = Resources.DataType_IdData; 
                    MeasureString = "";
                    _shortUniqueName = "IdData";
                    break;

                case DataType.Status:
                    Caption = Resources.DataType_Status; 
                    MeasureString = "";
                    _shortUniqueName = "Status";
                    break;

                case DataType.TextMessage:
                    Caption = Resources.DataType_TextMessage;
                    MeasureString = "";
                    _shortUniqueName = "TMessage";
                    break;

                // AccelBrake is the only case with a Factor above 1.
                case DataType.AccelBrake:
                    Caption = Resources.DataType_AccelBrake;
                    MeasureString = "0.001g";
                    _shortUniqueName = "AccelBrake";
                    Factor = 10;
                    break;

                case DataType.VibrationLevel:
                    Caption = Resources.DataType_VibrationLevel;
                    MeasureString = "у.е.";
                    _shortUniqueName = "VibrationLevel";
                    break;

                case DataType.PowerStatus:
                    Caption = Resources.DataType_PowerStatus;
                    MeasureString = "";
                    _shortUniqueName = "PowerStatus";
                    break;

                case DataType.Density:
                    Caption = Resources.DataType_Density;
                    MeasureString = "";
                    _shortUniqueName = "Density";
                    break;

                case DataType.GapWeight:
                    Caption = Resources.DataType_Bgs;
                    MeasureString = "у.е.";
                    _shortUniqueName = "BGS";
                    break;

                case DataType.TahoState:
                    Caption = Resources.DataType_Tgst;
                    MeasureString = "";
                    _shortUniqueName = "TGST";
                    break;

                case DataType.EgtsCreateReason:
                    Caption = Resources.DataType_Egtscr;
                    MeasureString = "у.е.";
                    _shortUniqueName = "EGTSCR";
                    break;

                case DataType.EgtsAccelData:
                    Caption = Resources.DataType_Egtsacc;
                    MeasureString = "у.е.";
                    _shortUniqueName = "EGTSACC";
                    break;

                case DataType.DimmerState:
                    Caption = Resources.DataType_Dimst;
                    MeasureString = "у.е.";
                    _shortUniqueName = "DIMST";
                    break;

                case DataType.BeamHeadlightsState:
                    Caption = Resources.DataType_Bhst;
                    MeasureString = "у.е.";
                    _shortUniqueName = "BHST";
                    break;

                case DataType.SeatBeltState:
                    Caption = Resources.DataType_Sbst;
                    MeasureString = "у.е.";
                    _shortUniqueName = "SBST";
                    break;

                case DataType.CrashSensor:
                    Caption = Resources.DataType_Cst;
                    MeasureString = "у.е.";
                    _shortUniqueName = "CST";
                    break;

                case DataType.CrashSensorData:
                    Caption = Resources.DataType_Csdata;
                    MeasureString = "";
                    _shortUniqueName = "CDT";
                    break;

                case DataType.OpenAdditionalCase:
                    Caption = Resources.DataType_OCSEx;
                    MaxValue = 1;
                    MeasureString = "";
                    _shortUniqueName = "OCSEx";
                    break;
                case DataType.IdFueler:
                    Caption = Resources.DataType_IdFueler;
                    MeasureString = "";
                    _shortUniqueName = "IdFueler";
                    break;
                case DataType.AccelToSide:
                    Caption = Resources.DataType_AccelToSide;
                    MeasureString = "";
                    _shortUniqueName = "AccelToSide";
                    break;
                case DataType.CrashSensorState:
                    Caption = Resources.DataType_CrashSensorState;
                    MeasureString = "";
                    _shortUniqueName = "CrashSensorState";
                    break;
                case DataType.EmergencyCallButton:
                    Caption = Resources.DataType_EmergencyCallButton;
                    MeasureString = "";
                    _shortUniqueName = "EmergencyCallButton";
                    break;
                case DataType.ExternalAudioSwitch:
                    Caption = Resources.DataType_ExternalAudioSwitch;
                    MeasureString = "";
                    _shortUniqueName = "ExternalAudioSwitch";
                    break;
                case DataType.VLT_ACC:
                    Caption = Resources.DataType_VLT_ACC;
                    MeasureString = "мВ";
                    _shortUniqueName = "VLT_ACC";
                    break;
                case DataType.VLT_SUP:
                    Caption = Resources.DataType_VLT_SUP;
                    MeasureString = "мВ";
                    _shortUniqueName = "VLT_SUP";
                    break;
                case DataType.LevelGauge:
                    Caption = Resources.DataType_LevelGage;
                    MeasureString = "у.е.";
                    _shortUniqueName = "LevelGauge";
                    break;
                case DataType.AccidentGost:
                    Caption = Resources.DataType_AccidentGost;
                    MeasureString = "";
                    _shortUniqueName = "AccidentGost";
                    break;
                case DataType.SmartCardState:
                    Caption = Resources.DataTypes_SmartCardState;
                    MeasureString = "у.е.";
                    _shortUniqueName = "SmartCardState";
                    break;
                case DataType.NavigationMileage:
                    Caption = Resources.DataType_NavigationMileage;
                    MeasureString = "м";
                    _shortUniqueName = "NavigationMileage";
                    break;
                case DataType.VehicleSpeed:
                    Caption = Resources.DataType_VehicleSpeed;
                    MeasureString = "км/ч";
                    _shortUniqueName = "VSP";
                    break;
                case DataType.FCW:
                    Caption = Resources.DataType_FCW;
                    MeasureString = "";
                    _shortUniqueName = "FCW";
                    break;
                case DataType.PCW:
                    Caption = Resources.DataType_PCW;
                    MeasureString = "";
                    _shortUniqueName = "PCW";
                    break;
                case DataType.UFCW:
                    Caption = Resources.DataType_UFCW;
                    MeasureString = "";
                    _shortUniqueName = "UFCW";
                    break;
                case DataType.LDW:
                    Caption = Resources.DataTypes_LDW;
                    MeasureString = "";
                    _shortUniqueName = "LDW";
                    break;
                case DataType.HMW:
                    Caption = Resources.DataTypes_HMW;
                    MeasureString = "";
                    _shortUniqueName = "HMW";
                    break;
                case DataType.Brakes:
                    Caption = Resources.DataType_Brakes;
                    MeasureString = "";
                    _shortUniqueName = "Brakes";
                    break;
                case DataType.LeftSignal:
                    Caption = Resources.DataType_LeftSignal;
                    MeasureString = "";
                    _shortUniqueName = "LeftSignal";
                    break;
                case DataType.RightSignal:
                    Caption = Resources.DataType_RightSignal;
                    MeasureString = "";
                    _shortUniqueName = "RightSignal";
                    break;
                case DataType.Wipers:
                    Caption = Resources.DataType_Wipers;
                    MeasureString = "";
                    _shortUniqueName = "Wipers";
                    break;
                case DataType.CheckEngine:
                    Caption = Resources.DataType_CheckEngine;
                    MeasureString = "";
                    _shortUniqueName = "CheckEngine";
                    break;
                case DataType.AccelZ:
                    Caption = Resources.DataType_AccelZ;
                    MeasureString = "g";
                    _shortUniqueName = "AccelZ";
                    break;
                case DataType.CellState:
                    Caption = Resources.DataType_CellState;
                    MeasureString = "";
                    _shortUniqueName = "CellState";
                    break;
                case DataType.BeaconState:
                    Caption = Resources.DataType_BeaconState;
                    MeasureString = "";
                    _shortUniqueName = "BeaconState";
                    break;
                case DataType.VibrationLevelEx:
                    Caption = Resources.DataType_VibrationLevelEx;
                    MeasureString = "у.е.";
                    _shortUniqueName = "VibrationLevelEx";
                    break;
                // The short name "Impact3D" does not follow the enum name Strike3D. A lookup must
                // use "impact3d", in any case.
                case DataType.Strike3D:
                    Caption = Resources.DataType_Strike3DSensor;
                    MeasureString = "у.е.";
                    _shortUniqueName = "Impact3D";
                    break;
                // Factor 0.1 is set here with no Precision, so Precision stays 0.
                case DataType.HeadwayMeasurement:
                    Caption = Resources.DataType_HeadwayMeasurement;
                    MeasureString = "c.";
                    Factor = 0.1;
                    _shortUniqueName = "HeadwayMeasurement";
                    break;
                case DataType.ElectronicSealState:
                    Caption = Resources.DataType_ElectronicSealState;
                    MeasureString = "";
                    _shortUniqueName = "ElectronicSealState";
                    break;
                case DataType.OpeningAngle:
                    Caption = Resources.DataType_OpeningAngle;
                    MeasureString = "";
                    _shortUniqueName = "OpeningAngle";
                    break;
                case DataType.BattaryPercentage:
                    Caption = Resources.DataType_BattaryPercentage;
                    MeasureString = "%";
                    _shortUniqueName = "BattaryPercentage";
                    break;
                case DataType.InductionValue:
                    Caption = Resources.DataType_InductionValue;
                    MeasureString = "Гс";
                    _shortUniqueName = "InductionValue";
                    break;
                case DataType.DvrModuleState:
                    Caption = Resources.DataType_DvrModuleState;
                    MeasureString = "у.е.";
                    _shortUniqueName = "DvrModuleState";
                    break;
                case DataType.CamState:
                    Caption = Resources.DataType_CamState;
                    MeasureString = "у.е.";
                    _shortUniqueName = "CamState";
                    break;
                case DataType.CamTamper:
                    Caption = Resources.DataType_CamTamper;
                    MeasureString = "у.е.";
                    _shortUniqueName = "CamTamper";
                    break;
                case DataType.IQFreezeError:
                    Caption = Resources.DataType_IQFreezeError;
                    MeasureString = "у.е.";
                    _shortUniqueName = "IQFreezeError";
                    break;
                case DataType.IQFreezeState:
                    Caption = Resources.DataType_IQFreezeState;
                    MeasureString = "у.е.";
                    _shortUniqueName = "IQFreezeState";
                    break;
                case DataType.CurExt:
                    Caption = Resources.DataType_CurExt;
                    MeasureString = "";
                    _shortUniqueName = "CurExt";
                    break;
                case DataType.OBD2Errors:
                    Caption = Resources.DataType_OBD2Errors;
                    MeasureString = "";
                    _shortUniqueName = "OBD2Errors";
                    break;
                case DataType.PTO:
                    Caption = Resources.DataType_PTO;
                    MeasureString = "";
                    _shortUniqueName = "PTO";
                    break;
                case DataType.VIN:
                    Caption = Resources.DataType_VIN;
                    MeasureString = "";
                    _shortUniqueName = "VIN";
                    break;
                case DataType.IdAttachments:
                    Caption = Resources.DataType_IdAttachments;
                    MeasureString = "";
                    _shortUniqueName = "IdAttachments";
                    break;
                case DataType.CraneLoadRadius:
                    Caption = Resources.DataType_CraneLoadRadius;
                    MeasureString = "";
                    _shortUniqueName = "CraneLoadRadius";
                    break;
                case DataType.CraneBoomAngle:
                    Caption = Resources.DataType_CraneBoomAngle;
                    MeasureString = "";
                    _shortUniqueName = "CraneBoomAngle";
                    break;
                case DataType.GeofenceLocation:
                    Caption = Resources.DataType_GeofenceLocation;
                    MeasureString = "";
                    _shortUniqueName = "GeofenceLocation";
                    break;
                case DataType.XDop:
                    Caption = Resources.DataType_XDop;
                    MeasureString = "";
                    _shortUniqueName = "XDop";
                    break;
                case DataType.SpeedViolation:
                    Caption = Resources.DataType_SpeedViolation;
                    MeasureString = "";
                    _shortUniqueName = "SpeedViolation";
                    break;
                case DataType.SpeedViolationDebug:
                    Caption = Resources.DataType_SpeedViolationDebug;
                    MeasureString = "";
                    _shortUniqueName = "SpeedViolationDebug";
                    break;
                // TemperatureExt sets Precision 3 but, unlike Temperature, sets no range, so
                // MinValue and MaxValue both stay 0.
                case DataType.TemperatureExt:
                    Caption = Resources.DataType_TemperatureExt;
                    Precision = 3;
                    MeasureString = Resources.MeasureString_Celsius;
                    _shortUniqueName = "TemperatureExt";
                    break;
                case DataType.DoorState:
                    Caption = Resources.DataType_DoorState;
                    MeasureString = "";
                    _shortUniqueName = "DoorState";
                    break;
                case DataType.IqFreezeSysState:
                    Caption = Resources.DataType_IqFreezeSysState;
                    MeasureString = "";
                    _shortUniqueName = "IQFreezeSysState";
                    break;
                case DataType.IqFreezeCompressor:
                    Caption = Resources.DataType_IqFreezeCompressor;
                    MeasureString = "";
                    _shortUniqueName = "IQFreezeCompressor";
                    break;
                // The range -32768 to 32767 equals the signed 16-bit range, with Factor 0.001.
                case DataType.Hit:
                    Caption = Resources.DataType_Hit;
                    MeasureString = "g";
                    _shortUniqueName = "Hit";
                    MaxValue = 32767;
                    MinValue = -32768;
                    Factor = 0.001;
                    break;
                // Any enum value without a case ends with an empty caption, an empty short name, a
                // null MeasureString, MaxValue 0 and the constructor's defaults.
                default:
                    Caption = "";
                    break;
            }

        }
        #endregion
        
        /// <summary>
        /// Lets an instance be passed wherever a DataType is expected, without a cast. A null
        /// instance throws NullReferenceException here.
        /// </summary>
        public static implicit operator DataType(DataTypesWithCaption dataTypewithCaption)
        {
            return dataTypewithCaption.DataType;
        }

        /// <summary>
        /// Returns the enum's numeric value, which is the same index that GetLength uses into
        /// DataLengths. A null instance throws.
        /// </summary>
        public static explicit operator UInt16(DataTypesWithCaption dataTypewithCaption)
        {
            return (UInt16)dataTypewithCaption.DataType;
        }

        #region overrides

        /// <summary>
        /// Any code that formats the object as text gets the caption. For types that reach the
        /// default branch, this is "".
        /// </summary>
        public override string ToString()
        {
            return Caption;
        }

        /// <summary>
        /// Compares only the stored DataType and ignores captions and limits, so a fresh Off from
        /// the lookup fallback == DataType.Off. A null left side is never equal.
        /// </summary>
        public static bool operator ==(DataTypesWithCaption a, DataType b)
        {
            if (ReferenceEquals(a, null))
            {
                return false;
            }
            return a.DataType == b;
        }

        /// <summary>
        /// The mirror of ==: a null left side always counts as different.
        /// </summary>
        public static bool operator !=(DataTypesWithCaption a, DataType b)
        {
            if (ReferenceEquals(a, null))
            {
                return true;
            }
            return a.DataType != b;
        }

        /// <summary>
        /// Compares every setting except the short name: caption, unit, range, factor, precision
        /// and type. Two instances built for the same DataType under the same resource culture are
        /// therefore equal, even when they are different objects.
        /// </summary>
        public bool Equals(DataTypesWithCaption other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            // The static Equals(object, object) handles the null MeasureString that many cases
            // leave, so two nulls count as equal.
            return Equals(other._caption, _caption) && Equals(other._measureString, _measureString) && other._maxValue == _maxValue && other._minValue == _minValue && other._factor.Equals(_factor) && other._precision.Equals(_precision) && Equals(other._dataType, _dataType);
        }

        /// <summary>
        /// Requires the exact runtime type, so an instance of a subclass is never equal to a plain
        /// instance.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            return obj.GetType() == typeof(DataTypesWithCaption) && Equals((DataTypesWithCaption)obj);
        }

        /// <summary>
        /// Mixes exactly the fields that Equals compares, so equal instances always produce equal
        /// hashes. ShortUniqueName can change without affecting the hash.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                // Null caption and unit strings contribute 0. Each later field multiplies the
                // running value by 397 and XORs in its own hash. The unchecked block lets that
                // multiplication wrap on overflow instead of throwing.
                int result = (_caption != null ? _caption.GetHashCode() : 0);
                result = (result * 397) ^ (_measureString != null ? _measureString.GetHashCode() : 0);
                result = (result * 397) ^ _maxValue;
                result = (result * 397) ^ _minValue;
                result = (result * 397) ^ _factor.GetHashCode();
                result = (result * 397) ^ _precision.GetHashCode();
                result = (result * 397) ^ _dataType.GetHashCode();
                return result;
            }
        }

        #endregion

        #region mvvm

        /// <summary>
        /// Called by every setter after the backing field is written, so a handler that reads the
        /// property sees the new value.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate to a local first means a handler removed between the null test
            // and the call cannot make the call throw.
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

    }
}
