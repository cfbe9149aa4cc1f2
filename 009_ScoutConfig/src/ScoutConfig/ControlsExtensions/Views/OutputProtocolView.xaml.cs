/*
 * Turns button clicks on a WPF view into simulated incoming packs for a Scout device and hands
 * them to whoever subscribes to OnCreatePack. The host sets Device, Wire and Sensor, and for some
 * buttons the text in Value and AddValue, as dependency properties. OnButtonClick reads these when
 * a button is pressed. Each branch asks PacksFactory for a pack of one type and stamps it with the
 * wire's network number, the device's network number and the sensor number. It then fills the
 * type-specific payload and raises the event through InvokeOnCreatePack.
 */
#region Using Directives

using System;
using System.CodeDom.Compiler;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using ScoutConfig.Terminal;
using Scout.MT600;
using Scout.MT600.Common.ErrorLog;
using Scout.MT600.Configuration;
using Scout.MT600.Packs;
using Scout.MT600.Packs.DataPacks;
using Scout.MT600.Packs.Enums;
using WireCapabilities = Scout.MT600.Configuration.WireCapabilities;

#endregion

namespace ScoutConfig.ControlsExtensions.Views
{
    /// <summary>
    /// Interaction logic for OutputProtocolView.xaml
    /// </summary>
    public partial class OutputProtocolView
    {
        /// <summary>
        /// Событие выполняется при нообходимости создания пакета
        /// </summary>
        public event CreatePackDataDelegate OnCreatePack;

        /// <summary>
        /// Выполнить событие создания пакета
        /// </summary>
        public void InvokeOnCreatePack(CreatePackDataEventArgs e)
        {
            // The delegate is copied to a local first so that a handler unsubscribing between the
            // null check and the call cannot turn the call into a null invocation; with no
            // subscribers the pack is silently dropped.
            CreatePackDataDelegate handler = OnCreatePack;
            if (handler != null) handler(this, e);
        }

        /// <summary>
        /// Устройство для которого определен вывод
        /// </summary>
        public static DependencyProperty DeviceProperty = DependencyProperty.Register("Device", typeof(ScoutDevice), typeof(OutputProtocolView), null);

        /// <summary>
        /// Устройство для которого определен вывод
        /// </summary>
        public ScoutDevice Device
        {
            // Only code that assigns through this wrapper runs it; WPF bindings and styles call
            // SetValue directly, so no extra logic should be placed here.
            set { SetValue(DeviceProperty, value); }
            get { return (ScoutDevice)GetValue(DeviceProperty); }
        }

        /// <summary>
        ///     Значение для вывода
        /// </summary>
        public static DependencyProperty ValueProperty =
            DependencyProperty.Register(
                "Value",
                typeof(String),
                typeof(OutputProtocolView),
                null);

        /// <summary>
        ///     Значение для вывода
        /// </summary>
        public String Value
        {
            set { SetValue(ValueProperty, value); }
            // The getter returns null until something sets the property, which the numeric
            // branches rely on: TryParse of null fails and no pack is sent.
            get { return (string)GetValue(ValueProperty); }
        }

        /// <summary>
        ///     Добавочное значение для вывода
        /// </summary>
        public static DependencyProperty AddValueProperty =
            DependencyProperty.Register(
                "AddValue",
                typeof(String),
                typeof(OutputProtocolView),
                null);

        /// <summary>
        ///     Добавочное значение для вывода
        /// </summary>
        public String AddValue
        {
            set { SetValue(AddValueProperty, value); }
            // AddValue carries the message text for the SMS, text message and retransmit buttons,
            // while Value carries the number or phone.
            get { return (string) GetValue(AddValueProperty); }
        }

        /// <summary>
        /// Провод по которому определен вывод
        /// </summary>
        public static DependencyProperty WireProperty = DependencyProperty.Register("Wire", typeof(WireValues), typeof(OutputProtocolView), null);

        /// <summary>
        /// Провод по которому определен вывод
        /// </summary>
        public WireValues Wire
        {
            set { SetValue(WireProperty, value); }
            // The stored value is converted to WireCapabilities in every button branch to obtain
            // the NetNumber written into NetPort, so Wire must be set before any button is
            // pressed.
            get { return (WireValues)GetValue(WireProperty); }
        }

        /// <summary>
        /// Датчик с которого определен вывод
        /// </summary>
        public static DependencyProperty SensorProperty = DependencyProperty.Register("Sensor", typeof(Scout.MT600.Configuration.Sensor), typeof(OutputProtocolView), null);

        /// <summary>
        /// Датчик с которого определен вывод
        /// </summary>
        public Scout.MT600.Configuration.Sensor Sensor
        {
            set
            {
                // The value is stored first so that anything reading Sensor during the content
                // change below already sees the new sensor.
                SetValue(SensorProperty, value);

                // Пересоздадим контрол
                OutputGroupBox.Content = null;
                // Setting the content to null and back forces the group box to drop its presenter
                // and build a new one for the sensor, even when the same instance is assigned
                // again; this runs only through the CLR setter, not when the property is set by
                // binding.
                OutputGroupBox.Content = value;
            }
            get { return (Scout.MT600.Configuration.Sensor)GetValue(SensorProperty); }
        }

        /// <summary>
        ///     Конструктор
        /// </summary>
        public OutputProtocolView()
        {
            // Must run before Sensor is assigned, because the Sensor setter touches
            // OutputGroupBox, which exists only after the XAML is loaded.
            InitializeComponent();
        }

        /// <summary>
        /// Произошло нажатие на кнопку на экране
        /// </summary>
        /// <param name="sender">Кнопка на экране отправившая событие</param>
        /// <param name="e">Параметры события</param>
        private void OnButtonClick(object sender, RoutedEventArgs e)
        {
            Button control = sender as Button;

            // Возможно нажатие кнопки неопределено
            if (control == null)
            {
                // A click routed from something that is not a Button is logged through
                // ErrorLogClass and ignored, so no pack is built.
                ErrorLogClass.OnGetError(new ArgumentNullException("Кнопка не определена!"));
                return;
            }

            // Устройство не определено
            if (Device == null)
            {
                // Every branch copies Device.NetNumber into the pack and passes Device in the
                // event arguments, so without a device nothing can be built and the click is only
                // logged.
                ErrorLogClass.OnGetError(new ArgumentNullException("Устройство не определено!"));
                return;
            }

            // The branch is chosen by the button's x:Name in the XAML, so a renamed button must be
            // renamed here too; a name with no matching case does nothing.
            switch (control.Name)
            {
                case "DstView_On":
                    // Создадим пакет
                    var pack = PacksFactory.Instance.CreatePack(PackType.DST) as StateBytePack;

                    // Проверим создался ли пакет
                    if (pack == null) return;

                    // Имитируем пришедший пакет
                    pack.DateTime = DateTime.Now.ToLocalTime();
                    // Each branch fills the same header fields in the same way: both flags false,
                    // NetPort from the wire, NetNumber from the device and SensorNumber from the
                    // sensor.
                    pack.IsClearPack = false;
                    pack.IsSourceData = false;
                    pack.NetPort = ((WireCapabilities)Wire).NetNumber;
                    pack.NetNumber = Device.NetNumber;
                    pack.SensorNumber = Sensor.Number;
                    // Inside this case the name is always "DstView_On", so the comparison yields
                    // true and State is 1.
                    pack.State = (control.Name == "DstView_On") ? (byte)1 : (byte)0;

                    // Создадим пакет
                    InvokeOnCreatePack(new CreatePackDataEventArgs
                    {
                        Pack = pack,
                        Device = Device
                    });
                        
                    break;
                case "DstView_Off":
                    // Создадим пакет
                    var pack1 = PacksFactory.Instance.CreatePack(PackType.DST) as StateBytePack;

                    // Проверим создался ли пакет
                    if (pack1 == null) return;

                    // Имитируем пришедший пакет
                    pack1.DateTime = DateTime.Now.ToLocalTime();
                    pack1.IsClearPack = false;
                    pack1.IsSourceData = false;
                    // Same header as the DstView_On branch; only the resulting State differs.
                    pack1.NetPort = ((WireCapabilities)Wire).NetNumber;
                    pack1.NetNumber = Device.NetNumber;
                    pack1.SensorNumber = Sensor.Number;
                    // Here the name is "DstView_Off", the comparison is false, and State becomes
                    // 0, so the two buttons produce the same pack type with opposite states.
                    pack1.State = (control.Name == "DstView_On") ? (byte)1 : (byte)0;

                    // Создадим пакет
                    InvokeOnCreatePack(new CreatePackDataEventArgs
                    {
                        Pack = pack1,
                        Device = Device
                    });
                        
                    break;
                case "Park_On":

                    // Создадим пакет
                    var pack2 = PacksFactory.Instance.CreatePack(PackType.MPS) as MechanizmParkState;

                    // Проверим создался ли пакет
                    if (pack2 == null) return;

                    // Имитируем пришедший пакет
                    pack2.DateTime = DateTime.Now.ToLocalTime();
                    pack2.IsClearPack = false;
                    pack2.IsSourceData = false;
                    // The park pack comes from PackType.MPS and is cast to MechanizmParkState; if
                    // the factory returns another type the cast gives null and the click is
                    // ignored.
                    pack2.NetPort = ((WireCapabilities)Wire).NetNumber;
                    pack2.NetNumber = Device.NetNumber;
                    pack2.SensorNumber = Sensor.Number;
                    // This button always reports the Park state. No other park state is produced
                    // from this view.
                    pack2.ParkState = MechanizmParkState.ParkStates.Park;

                    // Создадим пакет
                    InvokeOnCreatePack(new CreatePackDataEventArgs
                    {
                        Pack = pack2,
                        Device = Device
                    });

                    break;
                case "AnalogInput_On":

                    // Преобразуем в число напряжения
                    ushort v1;

                    // Вольтаж определен
                    if (UInt16.TryParse(Value, out v1))
                    {
                        // Создадим пакет
                        var pack3 = PacksFactory.Instance.CreatePack(PackType.VLT) as StateUShortPack;

                        // Проверим создался ли пакет
                        if (pack3 == null) return;

                        // Имитируем пришедший пакет
                        pack3.DateTime = DateTime.Now.ToLocalTime();
                        pack3.IsClearPack = false;
                        pack3.IsSourceData = false;
                        pack3.NetPort = ((WireCapabilities)Wire).NetNumber;
                        pack3.NetNumber = Device.NetNumber;
                        pack3.SensorNumber = Sensor.Number;
                        // The parsed number becomes the pack's State unchanged; no scaling is
                        // applied here.
                        pack3.State = v1;

                        // Создадим пакет
                        InvokeOnCreatePack(new CreatePackDataEventArgs
                        {
                            Pack = pack3,
                            Device = Device
                        });
                        // The field is cleared only after the pack has been handed to subscribers,
                        // so a failed parse never loses the input.
                        Value = "";
                        
                    }

                    break;
                case "FrqInput_On":

                    // Преобразуем в число частоты
                    ushort v2;

                    // Частота определена
                    if (UInt16.TryParse(Value, out v2))
                    {
                        // Создадим пакет
                        var pack4 = PacksFactory.Instance.CreatePack(PackType.FRQ) as StateUShortPack;

                        // Проверим создался ли пакет
                        if (pack4 == null) return;

                        // Имитируем пришедший пакет
                        pack4.DateTime = DateTime.Now.ToLocalTime();
                        pack4.IsClearPack = false;
                        pack4.IsSourceData = false;
                        pack4.NetPort = ((WireCapabilities)Wire).NetNumber;
                        pack4.NetNumber = Device.NetNumber;
                        pack4.SensorNumber = Sensor.Number;
                        pack4.State = v2;
                        
                        // Создадим пакет
                        InvokeOnCreatePack(new CreatePackDataEventArgs
                        {
                            Pack = pack4,
                            Device = Device
                        });
                        // Cleared only on success, mirroring the voltage branch.
                        Value = "";
                        
                    }

                    break;
                case "SendSms":
                    // Создадим пакет
                    var sms = PacksFactory.Instance.CreatePack(PackType.Sms) as SmsPack;

                    // Проверим создался ли пакет
                    if (sms == null) return;

                    // Имитируем пришедший пакет
                    sms.IsClearPack = false;
                    // Unlike the sensor packs, no DateTime is stamped here; the SMS carries its
                    // time in SendDate instead.
                    sms.IsSourceData = false;
                    sms.NetPort = ((WireCapabilities)Wire).NetNumber;
                    sms.NetNumber = Device.NetNumber;
                    sms.SensorNumber = Sensor.Number;
                    // Value holds the phone number and AddValue the message body; neither is
                    // validated, so empty or null text is passed on as is.
                    sms.PhoneNumber = Value;
                    sms.Text = AddValue;
                    // The SMS is marked ReadyToSend so it is treated as queued for sending rather
                    // than already sent.
                    sms.Status = SmsPack.SmsStatus.ReadyToSend;
                    sms.SendDate = DateTime.Now;

                    // Создадим пакет
                    InvokeOnCreatePack(new CreatePackDataEventArgs
                    {
                        Pack = sms,
                        Device = Device
                    });
                    // Both inputs are reset after the pack is handed over, so the next SMS starts
                    // from empty fields.
                    Value = "";
                    AddValue = "";
                        
                    break;
                case "SendTextMessage":
                    // Создадим пакет
                    var tmz = PacksFactory.Instance.CreatePack(PackType.TextMessage) as TextMessagePack;

                    // Проверим создался ли пакет
                    if (tmz == null) return;

                    // Имитируем пришедший пакет
                    tmz.IsClearPack = false;
                    tmz.IsSourceData = false;
                    tmz.NetPort = ((WireCapabilities)Wire).NetNumber;
                    tmz.NetNumber = Device.NetNumber;
                    tmz.SensorNumber = Sensor.Number;
                    tmz.Message = AddValue;
                    // DateTime.Now is already local time, so this stamp matches the ToLocalTime
                    // stamps used by the sensor branches.
                    tmz.DateTime = DateTime.Now;

                    // Создадим пакет
                    InvokeOnCreatePack(new CreatePackDataEventArgs
                    {
                        Pack = tmz,
                        Device = Device
                    });
                    // Value is cleared as well, although the text message uses only AddValue, so
                    // every message button leaves both fields empty.
                    Value = "";
                    AddValue = "";
                        
                    break;
                case "SendRData":
                    // Создадим пакет
                    var re = PacksFactory.Instance.CreatePack(PackType.RData) as RetransmitPack;

                    // Проверим создался ли пакет
                    if (re == null) return;

                    // Имитируем пришедший пакет
                    re.IsClearPack = false;
                    re.IsSourceData = false;
                    re.NetPort = ((WireCapabilities)Wire).NetNumber;
                    re.NetNumber = Device.NetNumber;
                    re.SensorNumber = Sensor.Number;
                    // The text is encoded with Windows code page 1251, one byte per character, so
                    // "AB" becomes two bytes; a null AddValue becomes an empty byte array instead
                    // of an exception.
                    re.Data = Encoding.GetEncoding(1251).GetBytes(AddValue ?? String.Empty);

                    // Создадим пакет
                    InvokeOnCreatePack(new CreatePackDataEventArgs
                    {
                        Pack = re,
                        Device = Device
                    });
                    // Both inputs are reset after the retransmit pack is handed over, in the same
                    // way as the other message buttons.
                    Value = "";
                    AddValue = "";
                        
                    break;
            }
        }
    }
}
