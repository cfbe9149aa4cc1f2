using Scout.Common.Enums;
using Scout.MT600.Configuration;
using System.Windows;
using System.Windows.Controls;

namespace ScoutConfig.ControlsExtensions.Converters
{
    /// <summary>
    /// Picks the output-protocol editor for a port (WireValues) or a single Sensor. It returns
    /// ClearView when no output data type is mapped. It returns null when the container is not a
    /// FrameworkElement, the item is null, or the item is neither type.
    /// </summary>
    public class OutputProtocolViewTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            FrameworkElement element = container as FrameworkElement;
            if (element != null && item != null)
            {
                if (item is ScoutConfig.Terminal.WireValues)
                {
                    ScoutConfig.Terminal.WireValues wObj = (ScoutConfig.Terminal.WireValues)item;
                    if (wObj.ProtocolCapability != null)
                    {
                        // A port gets a typed editor only when its protocol lists at least one
                        // output sensor and has a default data type. Otherwise it falls through to
                        // ClearView.
                        if (wObj.ProtocolCapability.SupportedSensors.Exists(delegate(SensorCapability x) { return x.IsOutput; })
                             && wObj.ProtocolCapability.DefaultDataType != null)
                        {
                            // This mapping is repeated in the Sensor branch below, so change both
                            // switches together. D_OUT, DriveStyle and SAE_J1939 share one view.
                            // The data types of these cases but TextMessage belong to another
                            // version of the protocol; here the data types of the same kinds
                            // (discrete, park, voltage, frequency, SMS, discrete output,
                            // retransmitted data) choose the views.
                            switch (wObj.ProtocolCapability.DefaultDataType.DataType)
                            {
#if OTHER_VERSION
                                case DataType.DST:
                                    // FindResource throws when the key cannot be found from the
                                    // container. Every key used here must therefore be defined in
                                    // reachable XAML resources.
                                    return element.FindResource("DstView") as DataTemplate;

                                case DataType.MPSSignal:
                                    return element.FindResource("MpsView") as DataTemplate;

                                case DataType.NVD:
                                    return element.FindResource("AnalogView") as DataTemplate;

                                case DataType.BP:
                                    return element.FindResource("FrqView") as DataTemplate;

                                case DataType.Modem_SMS:
                                    return element.FindResource("SmsView") as DataTemplate;
#else
                                case DataType.DiscreteState:
                                    return element.FindResource("DstView") as DataTemplate;

                                case DataType.MechanismPositionState:
                                    return element.FindResource("MpsView") as DataTemplate;

                                case DataType.Voltage:
                                    return element.FindResource("AnalogView") as DataTemplate;

                                case DataType.Frequency:
                                    return element.FindResource("FrqView") as DataTemplate;

                                case DataType.Sms:
                                    return element.FindResource("SmsView") as DataTemplate;
#endif

                                case DataType.TextMessage:
                                    return element.FindResource("TextMessageView") as DataTemplate;

#if OTHER_VERSION
                                case DataType.D_OUT:
                                case DataType.DriveStyle:
                                case DataType.SAE_J1939:
                                    return element.FindResource("DriveStyleView") as DataTemplate;

                                case DataType.ID20:
                                    return element.FindResource("RDataView") as DataTemplate;
#else
                                case DataType.DiscreteOutputState:
                                    return element.FindResource("DriveStyleView") as DataTemplate;

                                case DataType.RetransmitData:
                                    return element.FindResource("RDataView") as DataTemplate;
#endif
                            }
                        }
                    }

                    return element.FindResource("ClearView") as DataTemplate;
                }
                else
                {
                    if (item is Scout.MT600.Configuration.Sensor)
                    {
                        Scout.MT600.Configuration.Sensor sObj = (Scout.MT600.Configuration.Sensor)item;

                        // Only a sensor whose current capability is an output gets a typed editor.
                        if (sObj.CurrentCapability != null && sObj.CurrentCapability.IsOutput)
                        {
                            // As above, the data types of another version of the protocol stay
                            // under OTHER_VERSION.
                            switch (sObj.CurrentCapability.DataType.DataType)
                            {
#if OTHER_VERSION
                                case DataType.DST:
                                    return element.FindResource("DstView") as DataTemplate;

                                case DataType.MPSSignal:
                                    return element.FindResource("MpsView") as DataTemplate;

                                case DataType.NVD:
                                    return element.FindResource("AnalogView") as DataTemplate;

                                case DataType.BP:
                                    return element.FindResource("FrqView") as DataTemplate;

                                case DataType.Modem_SMS:
                                    return element.FindResource("SmsView") as DataTemplate;
#else
                                case DataType.DiscreteState:
                                    return element.FindResource("DstView") as DataTemplate;

                                case DataType.MechanismPositionState:
                                    return element.FindResource("MpsView") as DataTemplate;

                                case DataType.Voltage:
                                    return element.FindResource("AnalogView") as DataTemplate;

                                case DataType.Frequency:
                                    return element.FindResource("FrqView") as DataTemplate;

                                case DataType.Sms:
                                    return element.FindResource("SmsView") as DataTemplate;
#endif

                                case DataType.TextMessage:
                                    return element.FindResource("TextMessageView") as DataTemplate;

#if OTHER_VERSION
                                case DataType.D_OUT:
                                case DataType.DriveStyle:
                                case DataType.SAE_J1939:
                                    return element.FindResource("DriveStyleView") as DataTemplate;

                                case DataType.ID20:
                                    return element.FindResource("RDataView") as DataTemplate;
#else
                                case DataType.DiscreteOutputState:
                                    return element.FindResource("DriveStyleView") as DataTemplate;

                                case DataType.RetransmitData:
                                    return element.FindResource("RDataView") as DataTemplate;
#endif
                            }
                        }

                        // Used for non-output sensors, sensors without a capability, and data
                        // types with no case above.
                        return element.FindResource("ClearView") as DataTemplate;
                    }
                }
            }

            return null;
        }

    }
}
