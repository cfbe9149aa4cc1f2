namespace ScoutConfig.ControlsExtensions.Views
{
    using System;
    using System.CodeDom.Compiler;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Automation.Peers;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Ink;
    using System.Windows.Markup;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Effects;
    using System.Windows.Media.Media3D;
    using System.Windows.Media.TextFormatting;
    using System.Windows.Shell;
    
    
    /// <summary>
    /// OutputProtocolView
    /// </summary>
    public class OutputProtocolView : System.Windows.Controls.Grid, System.Windows.Markup.IComponentConnector, System.Windows.Markup.IStyleConnector
    {
        
        #region Fields
        
        private CreatePackDataDelegate _OutputProtocolViewOnCreatePackDelegate;
        
        #endregion
        
        #region Events
        
        public event CreatePackDataDelegate OnCreatePack {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            add {
                CreatePackDataDelegate handler2;
                CreatePackDataDelegate _OutputProtocolViewOnCreatePackDelegate1 = this._OutputProtocolViewOnCreatePackDelegate;
                do {
                    handler2 = _OutputProtocolViewOnCreatePackDelegate1;
                    CreatePackDataDelegate handler3 = ((CreatePackDataDelegate)(System.Delegate.Combine(handler2, value)));
                    _OutputProtocolViewOnCreatePackDelegate1 = System.Threading.Interlocked.CompareExchange(ref this._OutputProtocolViewOnCreatePackDelegate, handler3, handler2);
                }
                    while ((_OutputProtocolViewOnCreatePackDelegate1 != handler2));
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            remove {
                CreatePackDataDelegate handler2;
                CreatePackDataDelegate _OutputProtocolViewOnCreatePackDelegate1 = this._OutputProtocolViewOnCreatePackDelegate;
                do {
                    handler2 = _OutputProtocolViewOnCreatePackDelegate1;
                    CreatePackDataDelegate handler3 = ((CreatePackDataDelegate)(System.Delegate.Remove(handler2, value)));
                    _OutputProtocolViewOnCreatePackDelegate1 = System.Threading.Interlocked.CompareExchange(ref this._OutputProtocolViewOnCreatePackDelegate, handler3, handler2);
                }
                    while ((_OutputProtocolViewOnCreatePackDelegate1 != handler2));
            }
        }
        #endregion

        #region Methods

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void InvokeOnCreatePack(CreatePackDataEventArgs e)
        {
            CreatePackDataDelegate handler = this._OutputProtocolViewOnCreatePackDelegate;
            if ((handler != null))
            {
                handler(this, e);
            }
        }

        #endregion
        
        #region Fields
        
        public static DependencyProperty DeviceProperty;
        
        public static DependencyProperty ValueProperty;
        
        public static DependencyProperty AddValueProperty;
        
        public static DependencyProperty WireProperty;
        
        public static DependencyProperty SensorProperty;
        
        #endregion

        #region Properties

        /// <summary>
        /// Device
        /// </summary>
        public ScoutConfig.Terminal.ScoutDevice Device {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ((ScoutConfig.Terminal.ScoutDevice)(this.GetValue(DeviceProperty)));
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.SetValue(DeviceProperty, value);
            }
        }
        
        /// <summary>
        /// Value
        /// </summary>
        public string Value {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ((string)(this.GetValue(ValueProperty)));
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.SetValue(ValueProperty, value);
            }
        }
        
        /// <summary>
        /// AddValue
        /// </summary>
        public string AddValue {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ((string)(this.GetValue(AddValueProperty)));
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.SetValue(AddValueProperty, value);
            }
        }
        
        /// <summary>
        /// Wire
        /// </summary>
        public ScoutConfig.Terminal.WireValues Wire {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ((ScoutConfig.Terminal.WireValues)(this.GetValue(WireProperty)));
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.SetValue(WireProperty, value);
            }
        }
        
        /// <summary>
        /// Sensor
        /// </summary>
        public Scout.MT600.Configuration.Sensor Sensor {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ((Scout.MT600.Configuration.Sensor)(this.GetValue(SensorProperty)));
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.SetValue(SensorProperty, value);
                this.OutputGroupBox.Content = null;
                this.OutputGroupBox.Content = value;
            }
        }
        #endregion

        #region Constructors
        
        /// <summary>
        /// OutputProtocolView
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public OutputProtocolView()
        {
            this.InitializeComponent();
        }
        #endregion

        #region Methods

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OutputGroupBoxOnClick(object sender, RoutedEventArgs e)
        {
            Button button = (sender as Button);
            if ((button == null))
            {
                ScoutConfig.SharedClasses.ErrorLogClass.OnGetError(new System.ArgumentNullException("Нажата неизвестная кнопка"));
                return;
            }
            if ((Device == null))
            {
                ScoutConfig.SharedClasses.ErrorLogClass.OnGetError(new System.ArgumentNullException("Нет выбранного трекера"));
                return;
            }
            Scout.MT600.Packs.DataPacks.StateBytePack statePack;
            Scout.MT600.Packs.DataPacks.MechanizmParkState packMechanizmParkState;
            Scout.MT600.Packs.DataPacks.StateUShortPack stateUShortPack;
            Scout.MT600.Packs.DataPacks.SmsPack smsPack;
            Scout.MT600.Packs.DataPacks.TextMessagePack txtPack;
            Scout.MT600.Packs.DataPacks.RetransmitPack txrPack;
            switch (button.Name)
            {
                case "OutputIOXButton":
                case "OutputIOYButton":
                    statePack = (Scout.MT600.PacksFactory.Instance.CreatePack(Scout.MT600.Packs.Enums.PackType.OutputIoPack) as Scout.MT600.Packs.DataPacks.StateBytePack);
                    if ((statePack == null))
                    {
                        return;
                    }
                    statePack.DateTime = System.DateTime.Now.ToLocalTime();
                    statePack.IsClearPack = false;
                    statePack.IsSourceData = false;
                    statePack.NetPort = this.Wire.NetNumber;
                    ((Scout.MT600.Packs.DataPacks.DataPack)(statePack)).NetNumber = this.Device.NetNumber;
                    ((Scout.MT600.Packs.DataPacks.DataPack)(statePack)).SensorNumber = this.Sensor.Number;
                    statePack.State = ((byte)(((button.Name == "OutputIOXButton") ? 1 : 0)));
                    this.InvokeOnCreatePack(new CreatePackDataEventArgs { Pack = statePack, Device = this.Device });
                    break;
                case "OutputMechanizmParkStateButton":
                    packMechanizmParkState = (Scout.MT600.PacksFactory.Instance.CreatePack(Scout.MT600.Packs.Enums.PackType.SourceMechanizmParkState) as Scout.MT600.Packs.DataPacks.MechanizmParkState);
                    if ((packMechanizmParkState == null))
                    {
                        return;
                    }
                    packMechanizmParkState.DateTime = System.DateTime.Now.ToLocalTime();
                    packMechanizmParkState.IsClearPack = false;
                    packMechanizmParkState.IsSourceData = false;
                    packMechanizmParkState.NetPort = this.Wire.NetNumber;
                    ((Scout.MT600.Packs.DataPacks.DataPack)(packMechanizmParkState)).NetNumber = this.Device.NetNumber;
                    ((Scout.MT600.Packs.DataPacks.DataPack)(packMechanizmParkState)).SensorNumber = this.Sensor.Number;
                    packMechanizmParkState.ParkState = Scout.MT600.Packs.DataPacks.MechanizmParkState.ParkStates.ConditionMechanismIsOpen;
                    this.InvokeOnCreatePack(new CreatePackDataEventArgs { Pack = packMechanizmParkState, Device = this.Device });
                    break;
                case "OutputAnalogButton":
                    ushort analogValue;
                    if (ushort.TryParse(this.Value, out analogValue))
                    {
                        stateUShortPack = (Scout.MT600.PacksFactory.Instance.CreatePack(Scout.MT600.Packs.Enums.PackType.OutputAnalogPack) as Scout.MT600.Packs.DataPacks.StateUShortPack);
                        if ((stateUShortPack == null))
                        {
                            return;
                        }
                        stateUShortPack.DateTime = System.DateTime.Now.ToLocalTime();
                        stateUShortPack.IsClearPack = false;
                        stateUShortPack.IsSourceData = false;
                        stateUShortPack.NetPort = this.Wire.NetNumber;
                        ((Scout.MT600.Packs.DataPacks.DataPack)(stateUShortPack)).NetNumber = this.Device.NetNumber;
                        ((Scout.MT600.Packs.DataPacks.DataPack)(stateUShortPack)).SensorNumber = this.Sensor.Number;
                        stateUShortPack.State = analogValue;
                        this.InvokeOnCreatePack(new CreatePackDataEventArgs { Pack = stateUShortPack, Device = this.Device });
                        this.Value = "";
                    }
                    break;
                case "OutputImpulsButton":
                    ushort impulsValue;
                    if (ushort.TryParse(this.Value, out impulsValue))
                    {
                        stateUShortPack = (Scout.MT600.PacksFactory.Instance.CreatePack(Scout.MT600.Packs.Enums.PackType.InputImpulsPack) as Scout.MT600.Packs.DataPacks.StateUShortPack);
                        if ((stateUShortPack == null))
                        {
                            return;
                        }
                        stateUShortPack.DateTime = System.DateTime.Now.ToLocalTime();
                        stateUShortPack.IsClearPack = false;
                        stateUShortPack.IsSourceData = false;
                        stateUShortPack.NetPort = this.Wire.NetNumber;
                        ((Scout.MT600.Packs.DataPacks.DataPack)(stateUShortPack)).NetNumber = this.Device.NetNumber;
                        ((Scout.MT600.Packs.DataPacks.DataPack)(stateUShortPack)).SensorNumber = this.Sensor.Number;
                        stateUShortPack.State = impulsValue;
                        this.InvokeOnCreatePack(new CreatePackDataEventArgs { Pack = stateUShortPack, Device = this.Device });
                        this.Value = "";
                    }
                    break;
                case "OutputSMSButton":
                    smsPack = (Scout.MT600.PacksFactory.Instance.CreatePack(Scout.MT600.Packs.Enums.PackType.OutputSmsPack) as Scout.MT600.Packs.DataPacks.SmsPack);
                    if ((smsPack == null))
                    {
                        return;
                    }
                    smsPack.IsClearPack = false;
                    smsPack.IsSourceData = false;
                    smsPack.NetPort = this.Wire.NetNumber;
                    ((Scout.MT600.Packs.DataPacks.DataPack)(smsPack)).NetNumber = this.Device.NetNumber;
                    ((Scout.MT600.Packs.DataPacks.DataPack)(smsPack)).SensorNumber = this.Sensor.Number;
                    smsPack.PhoneNumber = this.Value;
                    smsPack.Text = this.AddValue;
                    smsPack.Status = Scout.MT600.Packs.DataPacks.SmsPack.SmsStatus.StatusSend;
                    smsPack.SendDate = System.DateTime.Now;
                    this.InvokeOnCreatePack(new CreatePackDataEventArgs { Pack = smsPack, Device = this.Device });
                    this.Value = "";
                    this.AddValue = "";
                    break;
                case "OutputTXTButton":
                    txtPack = (Scout.MT600.PacksFactory.Instance.CreatePack(Scout.MT600.Packs.Enums.PackType.TextMessagePack) as Scout.MT600.Packs.DataPacks.TextMessagePack);
                    if ((txtPack == null))
                    {
                        return;
                    }
                    txtPack.IsClearPack = false;
                    txtPack.IsSourceData = false;
                    txtPack.NetPort = this.Wire.NetNumber;
                    ((Scout.MT600.Packs.DataPacks.DataPack)(txtPack)).NetNumber = this.Device.NetNumber;
                    ((Scout.MT600.Packs.DataPacks.DataPack)(txtPack)).SensorNumber = this.Sensor.Number;
                    txtPack.Message = this.AddValue;
                    txtPack.DateTime = System.DateTime.Now;
                    this.InvokeOnCreatePack(new CreatePackDataEventArgs { Pack = txtPack, Device = this.Device });
                    this.Value = "";
                    this.AddValue = "";
                    break;
                case "OutputTXROnButton":
                case "OutputTXROffButton":
                    txrPack = (Scout.MT600.PacksFactory.Instance.CreatePack(Scout.MT600.Packs.Enums.PackType.Retransmit) as Scout.MT600.Packs.DataPacks.RetransmitPack);
                    if ((txrPack == null))
                    {
                        return;
                    }
                    txrPack.IsClearPack = false;
                    txrPack.IsSourceData = false;
                    txrPack.NetPort = this.Wire.NetNumber;
                    ((Scout.MT600.Packs.DataPacks.DataPack)(txrPack)).NetNumber = this.Device.NetNumber;
                    ((Scout.MT600.Packs.DataPacks.DataPack)(txrPack)).SensorNumber = this.Sensor.Number;
                    txrPack.Data = System.Text.Encoding.GetEncoding(1251).GetBytes(this.AddValue ?? "");
                    this.InvokeOnCreatePack(new CreatePackDataEventArgs { Pack = txrPack, Device = this.Device });
                    this.Value = "";
                    this.AddValue = "";
                    break;
            }
        }
        
        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Diagnostics.DebuggerNonUserCode()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("ControlsExtensions/Views/OutputProtocolView.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\ControlsExtensions\Views\OutputProtocolView.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Diagnostics.DebuggerNonUserCode()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.outputProtocolView = ((ScoutConfig.ControlsExtensions.Views.OutputProtocolView)(target));
            return;
            case 2:
            this.OutputGroupBox = ((System.Windows.Controls.GroupBox)(target));
            return;
            }
            this._contentLoaded = true;
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Diagnostics.DebuggerNonUserCode()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IStyleConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 3:
            
            #line 31 "..\..\..\ControlsExtensions\Views\OutputProtocolView.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.OutputGroupBoxOnClick);
            
            #line default
            #line hidden
            break;
            case 4:
            
            #line 32 "..\..\..\ControlsExtensions\Views\OutputProtocolView.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.OutputGroupBoxOnClick);
            
            #line default
            #line hidden
            break;
            case 5:
            
            #line 34 "..\..\..\ControlsExtensions\Views\OutputProtocolView.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.OutputGroupBoxOnClick);
            
            #line default
            #line hidden
            break;
            case 6:
            
            #line 37 "..\..\..\ControlsExtensions\Views\OutputProtocolView.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.OutputGroupBoxOnClick);
            
            #line default
            #line hidden
            break;
            case 7:
            
            #line 40 "..\..\..\ControlsExtensions\Views\OutputProtocolView.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.OutputGroupBoxOnClick);
            
            #line default
            #line hidden
            break;
            case 8:
            
            #line 43 "..\..\..\ControlsExtensions\Views\OutputProtocolView.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.OutputGroupBoxOnClick);
            
            #line default
            #line hidden
            break;
            case 9:
            
            #line 46 "..\..\..\ControlsExtensions\Views\OutputProtocolView.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.OutputGroupBoxOnClick);
            
            #line default
            #line hidden
            break;
            case 10:
            
            #line 47 "..\..\..\ControlsExtensions\Views\OutputProtocolView.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.OutputGroupBoxOnClick);
            
            #line default
            #line hidden
            break;
            case 11:
            
            #line 48 "..\..\..\ControlsExtensions\Views\OutputProtocolView.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.OutputGroupBoxOnClick);
            
            #line default
            #line hidden
            break;
            }
        }
        #endregion

        #region Static Constructors
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static OutputProtocolView()
        {
            DeviceProperty = System.Windows.DependencyProperty.Register("Device", typeof(ScoutConfig.Terminal.ScoutDevice), typeof(ScoutConfig.ControlsExtensions.Views.OutputProtocolView));
            ValueProperty = System.Windows.DependencyProperty.Register("Value", typeof(string), typeof(ScoutConfig.ControlsExtensions.Views.OutputProtocolView));
            AddValueProperty = System.Windows.DependencyProperty.Register("AddValue", typeof(string), typeof(ScoutConfig.ControlsExtensions.Views.OutputProtocolView));
            WireProperty = System.Windows.DependencyProperty.Register("Wire", typeof(ScoutConfig.Terminal.WireValues), typeof(ScoutConfig.ControlsExtensions.Views.OutputProtocolView));
            SensorProperty = System.Windows.DependencyProperty.Register("Sensor", typeof(Scout.MT600.Configuration.Sensor), typeof(ScoutConfig.ControlsExtensions.Views.OutputProtocolView));
        }
        #endregion
        
        #region Fields
        
        internal OutputProtocolView outputProtocolView;
        
        internal System.Windows.Controls.GroupBox OutputGroupBox;
        
        private bool _contentLoaded;
        #endregion
    }
}
