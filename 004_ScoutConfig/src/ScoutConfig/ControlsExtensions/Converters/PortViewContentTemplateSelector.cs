/*
 * Chooses which XAML DataTemplate shows a port's configuration, looking each template up by key
 * through the container element's resources. Two kinds of item are handled: a WireValues is routed
 * first by its wire name and then by its sensor list, while a SensorAndItsWire is routed by its
 * wire name and then by its single sensor's DataType. Both paths end in a resource key such as
 * DigitalConfig or EmptyConfig, so each key named here has to be reachable from the container. Any
 * other item type, or a null item, gets a null template.
 */
using System.Windows;
using System.Windows.Controls;
using Scout.MT600.Configuration;
using Scout.Common.Enums;
using ScoutConfig.Terminal;
using System.Runtime.CompilerServices;

namespace ScoutConfig.ControlsExtensions.Converters
{
    public class PortViewContentTemplateSelector : DataTemplateSelector
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // FindResource is called on the container, so without a FrameworkElement there is
            // nowhere to resolve keys and no template is chosen.
            var element = container as FrameworkElement;
            if (element == null)
                return null;

            // A null item fails this test and the SensorAndItsWire test below, so it reaches the
            // final return null.
            if (item != null && item is WireValues)
            {
                var config = (WireValues)item;
                // Wire names are matched as exact, case-sensitive strings; these four wire kinds
                // get their own templates whatever sensors are attached.
                switch (config.Name)
                {                    
                    case "Digital Input/Output":
                        return element.FindResource("DigitalConfig") as DataTemplate;
                    case "Analog 0-5V/Temp/RTD":
                        return element.FindResource("AnalogConfig") as DataTemplate;
                    case "CAN Bus":
                        return element.FindResource("CanConfig") as DataTemplate;
                    case "RS-232 COM":
                        return element.FindResource("ComConfig") as DataTemplate;
                    // Other wires are decided by capability and sensors: no protocol capability or
                    // no sensor list gives EmptyConfig, exactly one sensor picks a template from
                    // its DataType, more than one gives the collection template, and an empty list
                    // gives EmptyConfig.
                    default:
                        if (config.ProtocolCapability == null)
                            return element.FindResource("EmptyConfig") as DataTemplate;
                        else
                            if (config.Sensors == null)
                                return element.FindResource("EmptyConfig") as DataTemplate;
                            else
                                if (config.Sensors.Count == 1)
                                {
                                    // A lone Temperature sensor reuses the CAN Bus template and a
                                    // SerialData sensor the RS-232 template, so those pairs share
                                    // one editor; EcoPanelLevel, Weight and Estimate all share
                                    // LevelConfig.
                                    switch (config.Sensors[0].DataType)
                                    {
                                        case DataType.DigitalVibration:
                                            return element.FindResource("VibrationConfig") as DataTemplate;
                                        case DataType.ThresholdAgainstMtd:
                                            return element.FindResource("ThresholdAgainstMtdConfig") as DataTemplate;
                                        case DataType.Temperature:
                                            return element.FindResource("CanConfig") as DataTemplate;
                                        case DataType.SerialData:
                                            return element.FindResource("ComConfig") as DataTemplate;
                                        case DataType.InstalledBoard:
                                            return element.FindResource("InstalledBoardConfig") as DataTemplate;
                                        case DataType.AnalogDigital:
                                            return element.FindResource("AnalogDigitalConfig") as DataTemplate;
                                        case DataType.RfidTag:
                                            return element.FindResource("RfidTagConfig") as DataTemplate;
                                        case DataType.EcoPanelLevel:
                                        case DataType.Weight:
                                        case DataType.Estimate:
                                            return element.FindResource("LevelConfig") as DataTemplate;
                                        case DataType.DefrostMode:
                                            return element.FindResource("DefrostModeConfig") as DataTemplate;
                                        case DataType.RfidReturnAddress:
                                            return element.FindResource("ReturnAddressConfig") as DataTemplate;
                                        case DataType.RfidSetTag:
                                            return element.FindResource("SetTagConfig") as DataTemplate;
                                        default:
                                            return element.FindResource("EmptyConfig") as DataTemplate;
                                    }
                                }
                                else
                                    if (config.Sensors.Count > 1)
                                    {
                                        // For example a wire with three sensors shows
                                        // CanConfigCollection whatever their types, since the
                                        // per-type switch runs only for a count of one.
                                        return element.FindResource("CanConfigCollection") as DataTemplate;
                                    }
                                    else
                                        return element.FindResource("EmptyConfig") as DataTemplate;

                }
            }
            else if(item is SensorAndItsWire)
            {
                // Only the Digital and Analog wire names short-circuit on this path; CAN Bus and
                // RS-232 COM fall through to the sensor's type, so a CAN Bus wire carrying a
                // Temperature sensor still lands on CanConfig through the DataType switch.
                var config = (SensorAndItsWire)item;
                switch (config.Wire.Name)
                {
                    case "Digital Input/Output":
                        return element.FindResource("DigitalConfig") as DataTemplate;
                    case "Analog 0-5V/Temp/RTD":
                        return element.FindResource("AnalogConfig") as DataTemplate;
                    default:
                        // Breaking out of the switch instead of returning lets every other wire
                        // name continue to the sensor-based choice below.
                        break;
                }

                if(config.Sensor==null)
                    return element.FindResource("EmptyConfig") as DataTemplate;
                else
                {
                    // Mirrors the WireValues sensor switch with two differences:
                    // ThresholdAgainstMtt is recognised here, and RfidTag maps to
                    // RfidTagListConfig instead of RfidTagConfig.
                    switch (config.Sensor.DataType)
                    {
                        case DataType.DigitalVibration:
                            return element.FindResource("VibrationConfig") as DataTemplate;
                        case DataType.ThresholdAgainstMtd:
                            return element.FindResource("ThresholdAgainstMtdConfig") as DataTemplate;
                        case DataType.Temperature:
                            return element.FindResource("CanConfig") as DataTemplate;
                        case DataType.SerialData:
                            return element.FindResource("ComConfig") as DataTemplate;
                        case DataType.InstalledBoard:
                            return element.FindResource("InstalledBoardConfig") as DataTemplate;
                        case DataType.AnalogDigital:
                            return element.FindResource("AnalogDigitalConfig") as DataTemplate;
                        case DataType.ThresholdAgainstMtt:
                            return element.FindResource("ThresholdAgainstMttConfig") as DataTemplate;
                        case DataType.RfidTag:
                            return element.FindResource("RfidTagListConfig") as DataTemplate;
                        case DataType.EcoPanelLevel:
                        case DataType.Weight:
                        case DataType.Estimate:
                            return element.FindResource("LevelConfig") as DataTemplate;
                        case DataType.DefrostMode:
                            return element.FindResource("DefrostModeConfig") as DataTemplate;
                        case DataType.RfidReturnAddress:
                            return element.FindResource("ReturnAddressConfig") as DataTemplate;                        
                        case DataType.RfidSetTag:
                            return element.FindResource("SetTagConfig") as DataTemplate;                        
                        default:
                            return element.FindResource("EmptyConfig") as DataTemplate;
                    }
                }
            }
            // Reached only when the item is neither a WireValues nor a SensorAndItsWire.
            return null;
           
        }
    }
}
