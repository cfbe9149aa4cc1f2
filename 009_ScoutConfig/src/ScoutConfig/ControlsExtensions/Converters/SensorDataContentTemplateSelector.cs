using System.Windows.Controls;
using System.Windows;
using Scout.Common.Enums;

namespace ScoutConfig.ControlsExtensions.Converters
{
    /// <summary>
    /// Picks the view for a sensor data kind by looking up a resource key from the container's
    /// resource scope.
    /// </summary>
    public class SensorDataContentTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // FindResource needs a FrameworkElement to search from. Any other container gets no
            // template.
            FrameworkElement element = container as FrameworkElement;
            if (element == null)
            {
                return null;
            }
            DataTemplate template = null;
            if (item != null)
            {
                // The item is unboxed as DataType, so a non-null item of an unrelated type throws
                // here.
                // Most data types of these cases belong to another version of the protocol; they
                // stay under OTHER_VERSION, and the data types here of the same kinds choose.
                switch ((DataType)item)
                {
                    // These numeric kinds all share the chart view. A new numeric DataType must be
                    // added to this list, or it falls through to ClearTemplate.
#if OTHER_VERSION
                    case DataType.ArqueToSensor:
                    case DataType.CanSensor:
                    case DataType.RelateMMSensor:
                    case DataType.RelateSensor:
                    case DataType.TemperatureSensor:
                    case DataType.TensoSensor:
                    case DataType.Pulse1:
                    case DataType.Pulse2:
                    case DataType.Pulse3:
                    case DataType.Pulse4:
                    case DataType.TrailerSensorValue:
                    case DataType.SoLir:
                    case DataType.ReefLevelSensor:
                    case DataType.AlmazSensor:
                    case DataType.ArqueToSensorSmall:
                    case DataType.SensorAdc1:
                    case DataType.SensorAdc2:
                    case DataType.SensorAdc3:
                    case DataType.SensorAdc4:
                    case DataType.SensorAdc5:
                    case DataType.SensorAdc6:
                    case DataType.SensorAdc7:
                    case DataType.CngCatanSensor:
                    case DataType.IncoterSensor:
                    case DataType.TrailerPressureSensor:
                    case DataType.MotorMachineHoursSensor1:
                    case DataType.MotorMachineHoursSensor2:
                    case DataType.MotorMachineHoursSensor3:
                    case DataType.MotorMachineHoursSensor4:
                    case DataType.MotorMachineHoursSensor5:
                    case DataType.TopliviTekoVoltVnutriSensor:
                    case DataType.TopliviTekoRashodSensor:
                    case DataType.CngSkayttankSensor:
                    case DataType.Debug1:
                    case DataType.Debug2:
                    case DataType.Debug3:
                    case DataType.Debug4:
                    case DataType.VD6000Sensor:
                    case DataType.InclinometerSensor:
                    case DataType.InclinometerPositionSensor:
                    case DataType.TopliviTekoErrorSensor:
                    case DataType.TopliviTekoConsumptionSensor:
                    case DataType.TopliviTekoVersionSensor:
                    case DataType.MetanShpalernayaSensor:
                    case DataType.VibrationConditionSensor:
                    case DataType.AslHumiditySensor:
                    case DataType.AslPressureSensor:
                    case DataType.AslTemperatureSensor:
                    case DataType.CuttingSensor:
                    case DataType.RSLAddValue1:
                    case DataType.RSLAddValue2:
                    case DataType.RSLAddValue3:
                    case DataType.RSLAddValue4:
                    case DataType.RSLAddValue5:
                    case DataType.RSLAddValue6:
                    case DataType.RSLAddValue7:
                    case DataType.RSLAddValue8:
                    case DataType.RSLAddValue9:
                    case DataType.RSLAddValue10:
                    case DataType.RSLAddValue11:
                    case DataType.RSLAddValue12:
                    case DataType.RSLAddValue13:
                    case DataType.RSLAddValue14:
                    case DataType.RSLAddValue15:
                    case DataType.RSLAddValue16:
                    case DataType.RSLAddValue17:
                    case DataType.RSLAddValue18:
                    case DataType.RSLAddValue19:
                    case DataType.RSLAddValue20:
                    case DataType.BarVdopTensoValuesSensor:
                    case DataType.AslE328PositionSensor:
                    case DataType.Frequency:
                    case DataType.VoltPet4:
                    case DataType.Qrs2ClientReadValue1:
                    case DataType.Qrs2ClientReadValue2:
                    case DataType.Qrs2ClientReadValue3:
                    case DataType.Qrs2ClientReadValue4:
                    case DataType.Qrs2ClientReadValue5:
                    case DataType.ResourceEquipmentSensor:
                    case DataType.ShelterCondition1:
                    case DataType.ShelterCondition2:
                    case DataType.ShelterCondition3:
                    case DataType.LiqoMaster:
#else
                    case DataType.Frequency:
                    case DataType.Voltage:
                    case DataType.Count:
                    case DataType.PulseWithModulation:
                    case DataType.FuelLevel:
                    case DataType.FuelRate:
                    case DataType.EngineSpeed:
                    case DataType.Temperature:
                    case DataType.Pressure:
                    case DataType.EngineMoveTime:
                    case DataType.EngineStopTime:
                    case DataType.ParkTime:
                    case DataType.TotalFuelRate:
                    case DataType.TotalEngineTime:
                    case DataType.AxelWeight:
                    case DataType.TrailerWeight:
                    case DataType.CargoWeight:
                    case DataType.TotalRun:
                    case DataType.VoltageEx:
                    case DataType.FrequencyEx:
                    case DataType.CountEx:
                    case DataType.FuelRateEx:
                    case DataType.Current:
                    case DataType.VibrationLevel:
                    case DataType.Density:
                    case DataType.AccelToSide:
                    case DataType.VLT_ACC:
                    case DataType.VLT_SUP:
                    case DataType.LevelGauge:
                    case DataType.NavigationMileage:
                    case DataType.VehicleSpeed:
                    case DataType.AccelZ:
                    case DataType.VibrationLevelEx:
                    case DataType.HeadwayMeasurement:
                    case DataType.OpeningAngle:
                    case DataType.BattaryPercentage:
                    case DataType.InductionValue:
                    case DataType.CurExt:
                    case DataType.CraneLoadRadius:
                    case DataType.CraneBoomAngle:
                    case DataType.TemperatureExt:
                    case DataType.Hit:
#endif
                        // FindResource throws if the key is not found in scope. The as-cast gives
                        // null if the resource under that key is not a DataTemplate.
                        template = element.FindResource("ChartViewTemplate") as DataTemplate;
                        break;
                    // Coordinates, course angle and passive mode info are all shown on the map.
#if OTHER_VERSION
                    case DataType.Coodinates:
                    case DataType.Navigation83CourseAngle:
                    case DataType.NavigationPassiveModeInfo:
#else
                    case DataType.Navigation:
#endif
                        template = element.FindResource("MapTemplate") as DataTemplate;
                        break;
#if OTHER_VERSION
                    case DataType.Retransmit:
#else
                    case DataType.RetransmitData:
#endif
                        template = element.FindResource("RetransmitTemplate") as DataTemplate;
                        break;
#if OTHER_VERSION
                    case DataType.SMS:
#else
                    case DataType.Sms:
#endif
                        template = element.FindResource("SmsTemplate") as DataTemplate;
                        break;
#if OTHER_VERSION
                    case DataType.Errors:
#else
                    case DataType.ErrorState:
#endif
                        template = element.FindResource("ErrorFlagsTemplate") as DataTemplate;
                        break;
                    // AllState shares StateFlagsTemplate with DutState below.
#if OTHER_VERSION
                    case DataType.AllState:
#else
                    case DataType.StateFlags:
#endif
                        template = element.FindResource("StateFlagsTemplate") as DataTemplate;
                        break;
                    case DataType.Status:
                        template = element.FindResource("StatusTemplate") as DataTemplate;
                        break;
                    case DataType.TextMessage:
                        template = element.FindResource("TextMessageTemplate") as DataTemplate;
                        break;
#if OTHER_VERSION
                    // Same template as AllState.
                    case DataType.DutState:
                        template = element.FindResource("StateFlagsTemplate") as DataTemplate;
                        break;
#endif
                    // Protocol information, Debug and Tire share the identifier view.
#if OTHER_VERSION
                    case DataType.ProtocolInformation:
                    case DataType.Debug:
                    case DataType.Tire:
#else
                    case DataType.IdData:
                    case DataType.IdFueler:
                    case DataType.IdAttachments:
#endif
                        template = element.FindResource("IdTemplate") as DataTemplate;
                        break;
                    // Each remaining kind maps to its own dedicated resource key. The key names
                    // must match the resources defined for the container.
                    case DataType.CrashSensor:
                        template = element.FindResource("CrashSensorTemplate") as DataTemplate;
                        break;
                    case DataType.TahoState:
                        template = element.FindResource("TahoStateTemplate") as DataTemplate;
                        break;
                    case DataType.AccidentGost:
                        template = element.FindResource("AccidentGostTemplate") as DataTemplate;
                        break;
#if OTHER_VERSION
                    case DataType.DutStateError:
                        template = element.FindResource("DutErrorStateTemplate") as DataTemplate;
                        break;
                    case DataType.SignalPower:
#else
                    case DataType.ModemState:
#endif
                        template = element.FindResource("SignalPowerTemplate") as DataTemplate;
                        break;
                    // Unlisted kinds get ClearTemplate, so no view from an earlier item is left
                    // showing.
                    default:
                        template = element.FindResource("ClearTemplate") as DataTemplate;
                        break;
                }
            }

            else
            {
                // A null item also gets ClearTemplate rather than null, which clears the content
                // area.
                template = element.FindResource("ClearTemplate") as DataTemplate;
            }
            
            return template;
        }
    }
}
