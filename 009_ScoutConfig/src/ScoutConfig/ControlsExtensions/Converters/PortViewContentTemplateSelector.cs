using Scout.Common.Enums;
using Scout.MT600.Configuration;
using System.Windows;
using System.Windows.Controls;

namespace ScoutConfig.ControlsExtensions.Converters
{
    /// <summary>
    /// Chooses the content panel for a port (WireValues) or for one sensor with its port
    /// (SensorAndItsWire).
    /// </summary>
    public class PortViewContentTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            FrameworkElement element = container as FrameworkElement;

            // FindResource needs a FrameworkElement, so there is nothing to resolve without one.
            if (element == null)
                return null;

            if (item != null)
            {

                if (item is ScoutConfig.Terminal.WireValues)
                {
                    ScoutConfig.Terminal.WireValues wObj = (ScoutConfig.Terminal.WireValues)item;
                    // Fixed port names override any choice by protocol or sensor. The match is
                    // case-sensitive. "Modem" shares MvsPortView with CONST_WORKING sensors.
                    switch (wObj.Name)
                    {
                        case "MP":
                            return element.FindResource("MPPortView") as DataTemplate;
                        case "BP":
                            return element.FindResource("BPPortView") as DataTemplate;
                        case "OS":
                            return element.FindResource("OscPortView") as DataTemplate;
                        case "Modem":
                            return element.FindResource("MvsPortView") as DataTemplate;
                    }

                    // A port without a protocol capability gets the generic view even when sensors
                    // are attached.
                    if (wObj.ProtocolCapability == null)
                        return element.FindResource("PortView") as DataTemplate;

                    // A null or empty sensor list gives PortView. Exactly one sensor is chosen by
                    // its data type. More than one gives SomeSensors.
                    if (wObj.Sensors == null)
                        return element.FindResource("PortView") as DataTemplate;
                    else if (wObj.Sensors.Count == 1)
                    {
                        // This mapping differs from the one for SensorAndItsWire. Here ErrorState
                        // maps to SFlagsPortView, and StateFlags has no case and falls to
                        // PortView.
                        // The data types of these cases but ErrorState and Status belong to
                        // another version of the protocol; here the data types of the same kinds
                        // (identifier, moving state, navigation, open case, ignition, gap weight,
                        // acceleration, park state, tachograph state) choose the views.
                        switch (wObj.Sensors[0].DataType)
                        {
#if OTHER_VERSION
                            case DataType.ID20:
                            case DataType.ID30:
                            case DataType.ID40:
                                return element.FindResource("IdDataPortView") as DataTemplate;

                            case DataType.CONST_WORKING:
                                return element.FindResource("MvsPortView") as DataTemplate;

                            case DataType.NVD:
                            case DataType.KTPL_STATE:
                            case DataType.MIFARE_ID:
                                return element.FindResource("NvdPortView") as DataTemplate;

                            case DataType.OCS:
                                return element.FindResource("OscPortView") as DataTemplate;

                            case DataType.IgnitionState:
                                return element.FindResource("IgnitionPortView") as DataTemplate;

                            case DataType.GapsWeightState:
                                return element.FindResource("GapWeightPortView") as DataTemplate;

                            case DataType.AccelerometerValue:
                                return element.FindResource("AccelPortView") as DataTemplate;

                            case DataType.MPSSignal:
                                return element.FindResource("MpsPortView") as DataTemplate;
#else
                            case DataType.IdData:
                                return element.FindResource("IdDataPortView") as DataTemplate;

                            case DataType.MovingState:
                                return element.FindResource("MvsPortView") as DataTemplate;

                            case DataType.Navigation:
                                return element.FindResource("NvdPortView") as DataTemplate;

                            case DataType.OpenCase:
                                return element.FindResource("OscPortView") as DataTemplate;

                            case DataType.Ignition:
                                return element.FindResource("IgnitionPortView") as DataTemplate;

                            case DataType.GapWeight:
                                return element.FindResource("GapWeightPortView") as DataTemplate;

                            case DataType.Acceleration:
                                return element.FindResource("AccelPortView") as DataTemplate;

                            case DataType.MechanismPositionState:
                                return element.FindResource("MpsPortView") as DataTemplate;
#endif

                            case DataType.ErrorState:
                                return element.FindResource("SFlagsPortView") as DataTemplate;

                            case DataType.Status:
                                return element.FindResource("StatusPortView") as DataTemplate;

#if OTHER_VERSION
                            case DataType.TahoStateErrors:
#else
                            case DataType.TahoState:
#endif
                                return element.FindResource("TahoStatePortView") as DataTemplate;

                            default:
                                return element.FindResource("PortView") as DataTemplate;
                        }
                    }
                    else if (wObj.Sensors.Count > 1)
                        return element.FindResource("SomeSensors") as DataTemplate;
                    else
                         return element.FindResource("PortView") as DataTemplate;
                }

                if (item is ScoutConfig.Terminal.SensorAndItsWire)
                {
                    ScoutConfig.Terminal.SensorAndItsWire sAiw = (ScoutConfig.Terminal.SensorAndItsWire)item;
                    // Only MP and BP are overridden here. OS and Modem are chosen by the sensor's
                    // data type.
                    switch (sAiw.Wire.Name)
                    {
                        case "MP":
                            return element.FindResource("MPPortView") as DataTemplate;
                        case "BP":
                            return element.FindResource("BPPortView") as DataTemplate;
                    }

                    // A port entry with no sensor attached shows the generic view.
                    if (sAiw.Sensor == null)
                        return element.FindResource("PortView") as DataTemplate;
                    else
                    {
                        // As above, the data types of another version of the protocol stay
                        // under OTHER_VERSION.
                        switch (sAiw.Sensor.DataType)
                        {
#if OTHER_VERSION
                            case DataType.ID20:
                            case DataType.ID30:
                            case DataType.ID40:
                                return element.FindResource("IdDataPortView") as DataTemplate;

                            case DataType.CONST_WORKING:
                                return element.FindResource("MvsPortView") as DataTemplate;

                            case DataType.NVD:
                            case DataType.KTPL_STATE:
                            case DataType.MIFARE_ID:
                                return element.FindResource("NvdPortView") as DataTemplate;

                            case DataType.OCS:
                                return element.FindResource("OscPortView") as DataTemplate;

                            case DataType.IgnitionState:
                                return element.FindResource("IgnitionPortView") as DataTemplate;

                            case DataType.GapsWeightState:
                                return element.FindResource("GapWeightPortView") as DataTemplate;

                            case DataType.AccelerometerValue:
                                return element.FindResource("AccelPortView") as DataTemplate;

                            case DataType.MPSSignal:
                                return element.FindResource("MpsPortView") as DataTemplate;
#else
                            case DataType.IdData:
                                return element.FindResource("IdDataPortView") as DataTemplate;

                            case DataType.MovingState:
                                return element.FindResource("MvsPortView") as DataTemplate;

                            case DataType.Navigation:
                                return element.FindResource("NvdPortView") as DataTemplate;

                            case DataType.OpenCase:
                                return element.FindResource("OscPortView") as DataTemplate;

                            case DataType.Ignition:
                                return element.FindResource("IgnitionPortView") as DataTemplate;

                            case DataType.GapWeight:
                                return element.FindResource("GapWeightPortView") as DataTemplate;

                            case DataType.Acceleration:
                                return element.FindResource("AccelPortView") as DataTemplate;

                            case DataType.MechanismPositionState:
                                return element.FindResource("MpsPortView") as DataTemplate;
#endif

                            case DataType.StateFlags:
                                return element.FindResource("StateFlagsPortView") as DataTemplate;

                            case DataType.ErrorState:
                                return element.FindResource("ErrorStatePortView") as DataTemplate;
                        
                            case DataType.Status:
                                return element.FindResource("StatusPortView") as DataTemplate;

#if OTHER_VERSION
                            case DataType.TahoStateErrors:
#else
                            case DataType.TahoState:
#endif
                                return element.FindResource("TahoStatePortView") as DataTemplate;

                            default:
                                return element.FindResource("PortView") as DataTemplate;
                        }
                    }
                }
            }
            // Reached for a null item and for item types not handled above.
            return null;
        }
    }
}
