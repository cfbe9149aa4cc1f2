/*
 * Chooses the data template for editing an output value from the data type of either a protocol's
 * wire settings or a sensor. A WireValues item uses its protocol's default data type, but only
 * when the protocol supports at least one output sensor; a Sensor item uses the data type of its
 * current capability when that capability is an output. Each data type maps to a named resource,
 * and both branches share the same mapping and fallback template.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using ScoutConfig.Terminal;
using Scout.Common.Enums;
using Scout.MT600.Configuration;
namespace ScoutConfig.ControlsExtensions.Converters
{
    public class OutputProtocolViewTemplateSelector : DataTemplateSelector
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public OutputProtocolViewTemplateSelector()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Templates are looked up from the container, so they must be defined in its resources
            // or an ancestor's; FindResource throws when a key is found nowhere.
            FrameworkElement frameworkElement = container as FrameworkElement;
            // A null item, a container that is not a FrameworkElement, or an item that is neither
            // WireValues nor Sensor all end in null, so no template is selected.
            if (frameworkElement != null && item != null)
            {
                if (item is WireValues)
                {
                    WireValues protocol = (WireValues)item;
                    // All three checks must pass: a capability must exist, at least one supported
                    // sensor must be marked as output, and there must be a default data type;
                    // otherwise the fallback template below is used.
                    if (protocol.ProtocolCapability != null && protocol.ProtocolCapability.SupportedSensors.Exists((SensorCapability x) => x.IsOutput) && protocol.ProtocolCapability.DefaultDataType != null)
                    {
                        switch (protocol.ProtocolCapability.DefaultDataType.DataType)
                        {
                            case DataType.Int:
                                return frameworkElement.FindResource(jwdeUOMX0Jl2rl7tdh1.i9WckMM7FJWX767u1ZW.pUAoq95LOX(5594)) as DataTemplate;
                            case DataType.Double:
                                return frameworkElement.FindResource(jwdeUOMX0Jl2rl7tdh1.i9WckMM7FJWX767u1ZW.pUAoq95LOX(5654)) as DataTemplate;
                            case DataType.Float:
                                return frameworkElement.FindResource(jwdeUOMX0Jl2rl7tdh1.i9WckMM7FJWX767u1ZW.pUAoq95LOX(5630)) as DataTemplate;
                            // Bool, Combo and Byte share one template, so a change to that
                            // template affects all three types.
                            case DataType.Bool:
                            case DataType.Combo:
                            case DataType.Byte:
                                return frameworkElement.FindResource(jwdeUOMX0Jl2rl7tdh1.i9WckMM7FJWX767u1ZW.pUAoq95LOX(5724)) as DataTemplate;
                            case DataType.Long:
                                return frameworkElement.FindResource(jwdeUOMX0Jl2rl7tdh1.i9WckMM7FJWX767u1ZW.pUAoq95LOX(5612)) as DataTemplate;
                            case DataType.String:
                                return frameworkElement.FindResource(jwdeUOMX0Jl2rl7tdh1.i9WckMM7FJWX767u1ZW.pUAoq95LOX(5672)) as DataTemplate;
                            case DataType.List:
                                return frameworkElement.FindResource(jwdeUOMX0Jl2rl7tdh1.i9WckMM7FJWX767u1ZW.pUAoq95LOX(5690)) as DataTemplate;
                            case DataType.Time:
                                return frameworkElement.FindResource(jwdeUOMX0Jl2rl7tdh1.i9WckMM7FJWX767u1ZW.pUAoq95LOX(5756)) as DataTemplate;
                        }
                    }
                    // This line is reached both when the checks above fail and when the data type
                    // is any DataType member not listed in the switch.
                    return frameworkElement.FindResource(jwdeUOMX0Jl2rl7tdh1.i9WckMM7FJWX767u1ZW.pUAoq95LOX(5778)) as DataTemplate;
                }
                else if (item is Sensor)
                {
                    Sensor sensor = (Sensor)item;
                    // Unlike the WireValues branch, this reads only the sensor's own current
                    // capability, so a sensor that is not an output always gets the fallback
                    // template, even if its protocol has output sensors.
                    if (sensor.CurrentCapability != null && sensor.CurrentCapability.IsOutput)
                    {
                        // This case list mirrors the WireValues switch above; keep the two in step
                        // so a protocol and its sensors show the same editor for a given data
                        // type.
                        switch (sensor.CurrentCapability.DataType.DataType)
                        {
                            case DataType.Int:
                                return frameworkElement.FindResource(jwdeUOMX0Jl2rl7tdh1.i9WckMM7FJWX767u1ZW.pUAoq95LOX(5594)) as DataTemplate;
                            case DataType.Double:
                                return frameworkElement.FindResource(jwdeUOMX0Jl2rl7tdh1.i9WckMM7FJWX767u1ZW.pUAoq95LOX(5654)) as DataTemplate;
                            case DataType.Float:
                                return frameworkElement.FindResource(jwdeUOMX0Jl2rl7tdh1.i9WckMM7FJWX767u1ZW.pUAoq95LOX(5630)) as DataTemplate;
                            case DataType.Bool:
                            case DataType.Combo:
                            case DataType.Byte:
                                return frameworkElement.FindResource(jwdeUOMX0Jl2rl7tdh1.i9WckMM7FJWX767u1ZW.pUAoq95LOX(5724)) as DataTemplate;
                            case DataType.Long:
                                return frameworkElement.FindResource(jwdeUOMX0Jl2rl7tdh1.i9WckMM7FJWX767u1ZW.pUAoq95LOX(5612)) as DataTemplate;
                            case DataType.String:
                                return frameworkElement.FindResource(jwdeUOMX0Jl2rl7tdh1.i9WckMM7FJWX767u1ZW.pUAoq95LOX(5672)) as DataTemplate;
                            case DataType.List:
                                return frameworkElement.FindResource(jwdeUOMX0Jl2rl7tdh1.i9WckMM7FJWX767u1ZW.pUAoq95LOX(5690)) as DataTemplate;
                            case DataType.Time:
                                return frameworkElement.FindResource(jwdeUOMX0Jl2rl7tdh1.i9WckMM7FJWX767u1ZW.pUAoq95LOX(5756)) as DataTemplate;
                        }
                    }
                    return frameworkElement.FindResource(jwdeUOMX0Jl2rl7tdh1.i9WckMM7FJWX767u1ZW.pUAoq95LOX(5778)) as DataTemplate;
                }
            }
            return null;
        }
    }
}
