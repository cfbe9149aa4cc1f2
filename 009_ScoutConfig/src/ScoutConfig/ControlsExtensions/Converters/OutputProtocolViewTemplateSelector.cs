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
                            switch (wObj.ProtocolCapability.DefaultDataType.DataType)
                            {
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

                                case DataType.TextMessage:
                                    return element.FindResource("TextMessageView") as DataTemplate;

                                case DataType.D_OUT:
                                case DataType.DriveStyle:
                                case DataType.SAE_J1939:
                                    return element.FindResource("DriveStyleView") as DataTemplate;

                                case DataType.ID20:
                                    return element.FindResource("RDataView") as DataTemplate;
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
                            switch (sObj.CurrentCapability.DataType.DataType)
                            {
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

                                case DataType.TextMessage:
                                    return element.FindResource("TextMessageView") as DataTemplate;

                                case DataType.D_OUT:
                                case DataType.DriveStyle:
                                case DataType.SAE_J1939:
                                    return element.FindResource("DriveStyleView") as DataTemplate;

                                case DataType.ID20:
                                    return element.FindResource("RDataView") as DataTemplate;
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
