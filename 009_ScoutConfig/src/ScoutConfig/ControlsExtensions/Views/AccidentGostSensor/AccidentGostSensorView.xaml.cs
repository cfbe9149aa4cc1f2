using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ScoutConfig.SharedClasses;
using ScoutConfig.Terminal;
using Scout.Common.Enums;
using Scout.MT600.Configuration;
using Scout.MT600.Packs.DataPacks;
using Microsoft.Research.DynamicDataDisplay;
using Microsoft.Research.DynamicDataDisplay.Charts;
using Microsoft.Research.DynamicDataDisplay.Charts.Navigation;
using Microsoft.Research.DynamicDataDisplay.DataSources;
using Microsoft.Research.DynamicDataDisplay.PointMarkers;

namespace ScoutConfig.ControlsExtensions.Views.AccidentGostSensor {
    public partial class AccidentGostSensorView : System.ComponentModel.INotifyPropertyChanged {
        public static DependencyProperty SensorValuesProperty = DependencyProperty.Register("SensorValues", typeof(ObservableDictionary<byte, SensorValues>), typeof(AccidentGostSensorView), new FrameworkPropertyMetadata(null, OnSensorValuesPropertyChanged));
        public static DependencyProperty SensorProperty = DependencyProperty.Register("Sensor", typeof(Sensor), typeof(AccidentGostSensorView), new FrameworkPropertyMetadata(null, OnSensorPropertyChanged));
        public static DependencyProperty SensorValueProperty = DependencyProperty.Register("SensorValue", typeof(SensorValues), typeof(AccidentGostSensorView));
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        public AccidentGostSensorViewModel ViewModel;
        private DataTypesWithCaption _sourceDataType;
        private DataTypesWithCaption _filterDataType;
        private VerticalAxis _secVerAxis;
        private VerticalAxis _firstVerAxis;
        private readonly Dictionary<LineGraphType, List<LineAndMarker<ElementMarkerPointsGraph>>> _lines =
            new Dictionary<LineGraphType, List<LineAndMarker<ElementMarkerPointsGraph>>>();
        private EnumerableDataSource<DataPackExtension> _filterSource;
        private EnumerableDataSource<DataPackExtension> _sourceSource;

        public AccidentGostSensorView() {
            InitializeComponent();
            ViewModel = new AccidentGostSensorViewModel();
            // Bindings in the view resolve against the control itself, not against ViewModel.
            DataContext = this;
            InitializeComponent();
            _lines.Add(LineGraphType.Filter, new List<LineAndMarker<ElementMarkerPointsGraph>>());
            _lines.Add(LineGraphType.Source, new List<LineAndMarker<ElementMarkerPointsGraph>>());
            var dtAxis = new HorizontalDateTimeAxis { ShowMinorTicks = true };
            _dtAxis = dtAxis;
            cplSensorValues.MainHorizontalAxis = _dtAxis;
            // The cursor readout converts the plot X coordinate back to a time through the same
            // axis that positions the points.
            var navigationControl = new CursorCoordinateGraph() {
                XTextMapping = d => _dtAxis.ConvertFromDouble(d).ToString("dd.MM.yyyy HH:mm:ss"),
                ShowHorizontalLine = false,
            };
            cplSensorValues.Children.Add(navigationControl);
            cplSensorValues.LegendVisibility = Visibility.Collapsed;
        }

        public ObservableDictionary<byte, SensorValues> SensorValues {
            get { return (ObservableDictionary<byte, SensorValues>)GetValue(SensorValuesProperty); }
            set {
                SetValue(SensorValuesProperty, value);
                OnPropertyChanged("SensorValues");
            }
        }

        public Sensor Sensor {
            get { return (Sensor)GetValue(SensorProperty); }
            set {
                SetValue(SensorProperty, value);
                OnPropertyChanged("Sensor");
            }
        }

        private static void OnSensorPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            var view = (AccidentGostSensorView)d;
            view.UpdateSensorValue();
        }

        private static void OnSensorValuesPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            var self = (AccidentGostSensorView)d;
            var oldValues = e.OldValue as ObservableDictionary<byte, SensorValues>;
            if (oldValues != null)
                oldValues.CollectionChanged -= self.SensorValuesCollectionChanged;
            self.SensorValuesPropertyChanged();
        }

        protected void SensorValuesPropertyChanged() {
            if (SensorValues != null) {
                // Detaching first keeps a single subscription when the same dictionary is assigned
                // again.
                SensorValues.CollectionChanged -= SensorValuesCollectionChanged;
                SensorValues.CollectionChanged += SensorValuesCollectionChanged;
            }
            UpdateSensorValue();
        }
        
        private void SensorValuesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            if (Sensor == null) {
                SensorValue = null;
                return;
            }

            // Additions and replacements are matched, and the first entry whose key matches the
            // sensor number wins. Removals and resets reselect SensorValue from the current
            // readings.
            if ((e.Action == NotifyCollectionChangedAction.Add || e.Action == NotifyCollectionChangedAction.Replace)
                && e.NewItems != null) {
                foreach (var item in e.NewItems.Cast<KeyValuePair<byte, SensorValues>>().Where(item => item.Key == Sensor.Number)) {
                    SensorValue = item.Value;
                    break;
                }
            } else {
                UpdateSensorValue();
            }
        }

        protected void UpdateSensorValue() {
            if (Sensor == null || SensorValues == null) {
                SensorValue = null;
                return;
            }

            // A sensor with no entry yet shows an empty chart until an Add for its number arrives.
            SensorValue = SensorValues.ContainsKey(Sensor.Number) ? SensorValues[Sensor.Number] : null;
        }

        /// <summary>
        /// The getter reads the backing field, not the dependency property. So during the setter it
        /// still returns the previous value until the field is assigned below. That lets the
        /// unsubscribe block detach handlers from the old readings, not the new ones.
        /// </summary>
        public SensorValues SensorValue {
            get {
                return _sensorValue;
            }
            set {
                SetValue(SensorValueProperty, value);

                if (SensorValue != null) {
                    SensorValue.LastDataPacks.FilterPoints.DataChanged -= FilterPoints_DataChanged;
                    SensorValue.LastDataPacks.SourcePoints.DataChanged -= SourcePoints_DataChanged;
                    SensorValue.PropertyChanged -= SensorValuePropertyChanged;
                }

                // Clearing both data types removes the old axes and lines first. With a null type,
                // UpdateLines returns before it reads SensorValue, so doing this while the field
                // still holds the old value is harmless.
                SourceDataType = null;
                FilterDataType = null;
                UpdateLines(LineGraphType.Filter);
                UpdateLines(LineGraphType.Source);
                cplSensorValues.FitToView();

                // This must be assigned before the data types are set below. Those setters call
                // UpdateLines, which builds its data sources from SensorValue.LastDataPacks.
                _sensorValue = value;
                OnPropertyChanged("SensorValue");

                // The axes and lines are built only once a last pack exists. Later packs set the
                // types through SensorValuePropertyChanged.
                if (value != null) {
                    if (_sensorValue.LastSourcePack != null) {
                        SourceDataType = _sensorValue.LastSourcePack.Pack.DataType;
                    }

                    if (_sensorValue.LastFilterPack != null) {
                        FilterDataType = _sensorValue.LastFilterPack.Pack.DataType;
                    }

                    value.LastDataPacks.SourcePoints.DataChanged += SourcePoints_DataChanged;
                    value.LastDataPacks.FilterPoints.DataChanged += FilterPoints_DataChanged;
                    value.PropertyChanged += SensorValuePropertyChanged;
                } else {
                    SourceDataType = null;
                    FilterDataType = null;
                }
            }
        }

        private DataTypesWithCaption SourceDataType {
            get { return _sourceDataType; }
            set {
                if (value == null) {
                    if (_sourceDataType == null) {
                        return;
                    }
                    _sourceDataType = value;
                    if (_secVerAxis != null) {
                        _secVerAxis.RemoveFromPlotter();
                    }
                    UpdateLines(LineGraphType.Source);
                    return;
                }

                // The axis and line are rebuilt only when the data type actually changes, not on
                // every pack that reports the same type.
                if ((_sourceDataType != null)
                    && (_sourceDataType.DataType == value.DataType)) {
                    return;
                }

                _sourceDataType = value;
                var factor = value.Factor;
                if (_secVerAxis != null) {
                    _secVerAxis.RemoveFromPlotter();
                }
                _secVerAxis = new VerticalAxis { LabelStringFormat = "{0}", Placement = AxisPlacement.Right, Foreground = Brushes.Green };
                // The range maps onto itself, so the factor lambdas below do all the scaling. With
                // factor 0.1, a plotted 250 is labelled 25.
                _secVerAxis.SetConversion(_sourceDataType.MinValue, _sourceDataType.MinValue, _sourceDataType.MaxValue, _sourceDataType.MaxValue);
                _secVerAxis.ConvertToDouble = d => d / factor;
                _secVerAxis.ConvertFromDouble = d => d * factor;
                _secVerAxis.AddToPlotter(cplSensorValues);
                UpdateLines(LineGraphType.Source);
            }
        }

        private DataTypesWithCaption FilterDataType {
            get { return _filterDataType; }
            set {
                try {
                    if (value == null) {
                        if (_filterDataType == null) {
                            return;
                        }

                        _filterDataType = null;
                        if (_firstVerAxis != null) {
                            _firstVerAxis.RemoveFromPlotter();
                        }
                        UpdateLines(LineGraphType.Filter);
                        return;
                    }

                    if (_filterDataType != null 
                        && _filterDataType.DataType == value.DataType) {
                        return;
                    }

                    _filterDataType = value;

                    var factor = value.Factor;

                    // The filter axis is the plotter's main (left) vertical axis. It is detached
                    // as main before the old one is removed, then the new one is made main. The
                    // source axis is an extra axis on the right.
                    cplSensorValues.MainVerticalAxis = null;
                    if (_firstVerAxis != null) {
                        _firstVerAxis.RemoveFromPlotter();
                    }

                    _firstVerAxis = new VerticalAxis { LabelStringFormat = "{0}", Foreground = Brushes.Blue };
                    _firstVerAxis.SetConversion(_filterDataType.MinValue, _filterDataType.MinValue, _filterDataType.MaxValue, _filterDataType.MaxValue);
                    _firstVerAxis.ConvertToDouble = d => d / factor;
                    _firstVerAxis.ConvertFromDouble = d => d * factor;
                    cplSensorValues.MainVerticalAxis = _firstVerAxis;
                    UpdateLines(LineGraphType.Filter);
#if OTHER_VERSION
                    UpdateLines(LineGraphType.Source);
#endif
                } catch (Exception er) {
                    Scout.MT600.Common.ErrorLog.ErrorLogClass.OnGetError(er);
                }
            }
        }

        private void UpdateLines(LineGraphType type) {
            foreach (var lg in _lines[type]) {
                try {
                    if (cplSensorValues.Children.Contains(lg.LineGraph)) {
                        cplSensorValues.Children.Remove(lg.LineGraph);
                    }
                    if (cplSensorValues.Children.Contains(lg.MarkerGraph)) {
                        cplSensorValues.Children.Remove(lg.MarkerGraph);
                    }
                } catch { }

                lg.MarkerGraph.RemoveFromPlotter();
                lg.LineGraph.RemoveFromPlotter();
            }
            // At most one line-and-marker pair per type exists after a rebuild. Both keys must
            // already be in _lines, because the index above does not check for them.
            _lines[type].Clear();
            switch (type) {
                case LineGraphType.Filter:
                    // An Accident filter type suppresses the filter line. The Source branch checks
                    // the same condition, so it hides both lines. Accident is a data type of
                    // another version of the protocol; here only a missing filter type does.
#if OTHER_VERSION
                    if (((FilterDataType != null) && (FilterDataType.DataType == DataType.Accident))
                        || FilterDataType == null) {
                        return;
                    }
#else
                    if (FilterDataType == null) {
                        return;
                    }
#endif

                    _filterSource = new EnumerableDataSource<DataPackExtension>(SensorValue.LastDataPacks.Packs);
                    _filterSource.SetXYMapping(dataPackExtension => new Point(_dtAxis.ConvertToDouble(dataPackExtension.Time), ((AccidentGostStatePack)dataPackExtension.Pack).Asi15Value));
                    _lines[type].Add(cplSensorValues.AddLineGraph(_filterSource, new Pen(Brushes.Blue, 2), new CircleElementPointMarker { Size = 10.0, Brush = Brushes.Blue, Fill = Brushes.BlueViolet }, new PenDescription(ScoutConfig.Main.Properties.Resources.ChartsWireValues_FilterData + " (" + FilterDataType.Caption + ")")));

                    // The tooltip is computed when it is shown, so the type may be null by then.
                    // Example: value 250, factor 0.1, precision 1 gives "25.0 " followed by the
                    // measure string.
                    _filterSource.AddMapping(ShapeElementPointMarker.ToolTipTextProperty, dp => FilterDataType == null
                                                                                                    ? ""
                                                                                                    : string.Format("{0:N" + FilterDataType.Precision + "} " + FilterDataType.MeasureString, dp.Value * FilterDataType.Factor));
                    break;

                case LineGraphType.Source:
#if OTHER_VERSION
                    if ((FilterDataType != null) && (FilterDataType.DataType == DataType.Accident)) {
                        return;
                    }
#endif

                    if (SourceDataType == null) {
                        return;
                    }

                    _sourceSource = new EnumerableDataSource<DataPackExtension>(
                        SensorValue.LastDataPacks.Packs);
                    _sourceSource.SetXYMapping(
                        dataPackExtension => new Point(_dtAxis.ConvertToDouble(dataPackExtension.Time),
                                                       ((AccidentGostStatePack)dataPackExtension.Pack).Asi15Value));
                    _lines[type].Add(cplSensorValues.AddLineGraph(_sourceSource,
                                                                  new Pen(Brushes.Green, 1) { DashStyle = DashStyles.DashDot },
                                                                  new CircleElementPointMarker { Size = 7.0, Brush = Brushes.Green, Fill = Brushes.GreenYellow },
                                                                  new PenDescription(ScoutConfig.Main.Properties.Resources.ChartsWireValues_SourceData + " (" + SourceDataType.Caption + ")")));

                    _sourceSource.AddMapping(ShapeElementPointMarker.ToolTipTextProperty,
                        dp => SourceDataType == null
                                  ? ""
                                  : string.Format("{0:N" + SourceDataType.Precision + "} " + SourceDataType.MeasureString, dp.Value * SourceDataType.Factor));
                    break;
            }
        }

        /// <summary>
        /// This reacts only to the change to visible. The DataChanged handlers skip redraws while
        /// the panel is hidden, so showing it again replays any readings that arrived in the
        /// meantime.
        /// </summary>
        private void ThisIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e) {
            if ((e.NewValue == e.OldValue)
                || !(e.NewValue is bool)
                || !((bool)e.NewValue)) {
                return;
            }

            if (_sourceSource != null) {
                _sourceSource.RaiseDataChanged();
            }

            if (_filterSource != null) {
                _filterSource.RaiseDataChanged();
            }
        }

        /// <summary>
        /// While hidden, new points are not redrawn. ThisIsVisibleChanged refreshes them on show.
        /// </summary>
        private void FilterPoints_DataChanged(object sender, EventArgs e) {
            if (!IsVisible) {
                return;
            }

            if (_filterSource != null) {
                _filterSource.RaiseDataChanged();
            }
        }

        private void SourcePoints_DataChanged(object sender, EventArgs e) {
            if (!IsVisible) {
                return;
            }

            if (_sourceSource != null) {
                _sourceSource.RaiseDataChanged();
            }
        }

        /// <summary>
        /// Each new pack may carry a different data type. The setters ignore a repeat of the
        /// current type, so this rebuilds only on a real change.
        /// </summary>
        private void SensorValuePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
            switch (e.PropertyName) {
                case "LastSourcePack":
                    SourceDataType = ((SensorValues)sender).LastSourcePack.Pack.DataType;
                    break;

                case "LastFilterPack":
                    FilterDataType = ((SensorValues)sender).LastFilterPack.Pack.DataType;
                    break;
            }
        }
        private SensorValues _sensorValue;
        private readonly HorizontalDateTimeAxis _dtAxis;

        protected void OnPropertyChanged(string propertyName) {
            var handler = PropertyChanged;
            if (handler != null) {
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        private enum LineGraphType : byte {
            Filter = 0,
            Source = 1,
        }
    }
}
