/*
 * Chooses the WPF data template for a sensor item from its data type, and fetches each template by
 * resource key through the container element. Each key must therefore be reachable from that
 * element's resource scope. Most data types share a generic parameter template, and a few get
 * their own templates. Items that are not sensors, and sensors whose type is not listed, fall back
 * to the default template.
 */
using System;
using System.Windows.Controls;
using Scout.MT600.Configuration;
using Scout.Common.Enums;
using System.Windows;

namespace ScoutConfig.ControlsExtensions.Converters
{
    public class SensorDataContentTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// FindResource throws ResourceReferenceKeyNotFoundException when a key cannot be found, so
        /// every key named here, the default included, must be reachable from the container.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            FrameworkElement element = container as FrameworkElement;

            // Without a FrameworkElement there is nowhere to look up resources, so no template is
            // returned.
            if (element == null)
                return null;

            if (item != null && item is Sensor)
            {
                Sensor s = (Sensor)item;
                // Fall-through cases share the template returned after their group, and C# rejects
                // duplicate case labels, so each data type leads to exactly one template.
                switch (s.DataType)
                {
                    // Every type in this group, down to the numeric casts at its end, uses the
                    // shared ParameterTemplate.
                    case DataType.GSMLevel:
                    case DataType.Collector:
                    case DataType.Contact:
                    case DataType.Pulse:
                    case DataType.Power:
                    case DataType.Voltage:
                    case DataType.Current:
                    case DataType.Indication:
                    case DataType.RS232:
                    case DataType.RS485:
                    case DataType.Fuel:
                    case DataType.InternalTemp:
                    case DataType.InternalPackTime:
                    case DataType.InternalVoltage:
                    case DataType.InternalRobinSatellitesCount:
                    case DataType.InternalRobinSatellitesPeriod:
                    case DataType.InternalBoringModeRegime:
                    case DataType.InternalPressure:
                    case DataType.InternalTAG:
                    case DataType.InternalGsensorFRD:
                    case DataType.InternalTiltFBAngle:
                    case DataType.InternalTiltLRAngle:
                    case DataType.InternalTiltMaxAngle:
                    case DataType.InternalOdometerImpulsesCount:
                    case DataType.InternalTAGRS485:
                    case DataType.InternalOdometr32bit:
                    case DataType.GLSValue:
                    case DataType.GLSPercentValue:
                    case DataType.FuelDUTValue:
                    case DataType.SolidFuel:
                    case DataType.InternalTemperature1Wire:
                    case DataType.FuelLLSParamValue:
                    case DataType.FuelLLSPercentValue:
                    case DataType.PortableRS485:
                    case DataType.PressureDD:
                    case DataType.InternalTAGBLE:
                    case DataType.TermohumidityDD:
                    case DataType.ImpulseChannelDD:
                    case DataType.SolidStateVibrationAndInclineSensorDD:
                    case DataType.AccelerationDD:
                    case DataType.BTLEMotohourImpulsesCount:
                    case DataType.BTLEMotohourTime:
                    case DataType.BTLEOdometerKilometersCount:
                    case DataType.BTLEOdometerImpulsesCount:
                    case DataType.BTLEFuelLevelValue9922:
                    case DataType.BTLEFuelLevelValue1922:
                    case DataType.BTLEFuelLevelPercent9922:
                    case DataType.BTLEFuelLevelPercent1922:
                    case DataType.BTLEFuelLevelCount1922:
                    case DataType.BTLEFuelLevelCount9922:
                    case DataType.BTLEFuelLevelTemperature9922:
                    case DataType.BTLEFuelLevelTemperature1922:
                    case DataType.BTLEAccelerationX:
                    case DataType.BTLEAccelerationY:
                    case DataType.BTLEAccelerationZ:
                    case DataType.BTLETemperature:
                    case DataType.BTLEImpulse:
                    case DataType.BTLERain:
                    case DataType.BTLEInclinometerX:
                    case DataType.BTLEInclinometerY:
                    case DataType.BTLEAnalog:
                    case DataType.BTLEOutput:
                    case DataType.BTLESolidFuel:
                    case DataType.IButton:
                    // Raw numbers are matched as enum values with no named member; adding a named
                    // member with one of these values would clash at compile time with these
                    // labels.
                    case (DataType)96:
                    case (DataType)97:
                    case (DataType)98:
                    case (DataType)110:
                    case (DataType)121:
                    case (DataType)123:
                    case (DataType)124:
                    case (DataType)129:
                        // The as-cast gives null rather than an exception if the resource under
                        // the key is not a DataTemplate.
                        return element.FindResource("ParameterTemplate") as
                                            DataTemplate;
                    // Odometer has its own template, separate from the odometer counter types in
                    // the shared group above.
                    case DataType.Odometer:
                        return element.FindResource("OdometerTemplate") as
                                            DataTemplate;
                    // The three CAN types each map to a different template key.
                    case DataType.CAN:
                        return element.FindResource("CANDataTemplate") as
                                            DataTemplate;
                    case DataType.CANLiquidLevel:
                        return element.FindResource("CANLiquidLevelTemplate") as
                                            DataTemplate;
                    case DataType.CANReteration:
                        return element.FindResource("CANFrequenceTemplate") as
                                            DataTemplate;
                    case DataType.FuelLLS:
                        return element.FindResource("FuelLLSTemplate") as
                                            DataTemplate;
                    // Frequence, PWM and InternalPackPeriod share one template.
                    case DataType.Frequence:
                    case DataType.PWM:
                    case DataType.InternalPackPeriod:
                        return element.FindResource("FrequenceTemplate") as
                                            DataTemplate;
                    case DataType.RFID:
                        return element.FindResource("RFIDTemplate") as
                                            DataTemplate;
                    case DataType.Flags:
                        return element.FindResource("FLAGSTemplate") as
                                            DataTemplate;
                    case DataType.Trigger:
                        return element.FindResource("TriggerTemplate") as
                                            DataTemplate;
                    case DataType.AIN:
                        return element.FindResource("AINTemplate") as
                                            DataTemplate;
                    // Value 76 is matched by number and gets a template whose key is named after
                    // that number.
                    case (DataType)76:
                        return element.FindResource("DataType76Template") as
                                            DataTemplate;
                }
            }
            // This is reached for a null or non-sensor item and for any data type that appears in
            // no case.
            return element.FindResource("DefaultTemplate") as
                                            DataTemplate;
        }
    }
}
