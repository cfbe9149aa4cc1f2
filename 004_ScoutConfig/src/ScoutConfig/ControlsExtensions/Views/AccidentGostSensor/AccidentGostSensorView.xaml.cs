/*
 * Plots the latest accident-state packs of one sensor as two line graphs over a shared time axis;
 * the sensor's values are chosen from a dictionary keyed by sensor number. A change to the Sensor
 * or SensorValues dependency properties, or a new dictionary entry, resolves SensorValue. Its
 * setter detaches from the previous value, clears both axes and graphs, and subscribes to the new
 * value. Each graph needs a data type whose vertical axis scales raw values by its Factor, and
 * setting a data type rebuilds the graph that depends on it. New points redraw only while the
 * control is visible, and becoming visible again forces a redraw.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Microsoft.Research.DynamicDataDisplay;
using Microsoft.Research.DynamicDataDisplay.Charts;
using Microsoft.Research.DynamicDataDisplay.Charts.Navigation;
using Microsoft.Research.DynamicDataDisplay.DataSources;
using Microsoft.Research.DynamicDataDisplay.PointMarkers;
using ScoutConfig.SharedClasses;
using ScoutConfig.Terminal;
using ScoutConfig.Properties;
using Scout.Common.Enums;
using Scout.MT600.Configuration;
using Scout.MT600.Packs.DataPacks;
using System.Windows;
using System.Windows.Media;

namespace ScoutConfig.ControlsExtensions.Views.AccidentGostSensor
{
    /// <summary>
    /// Interaction logic for AccidentGostSensorView.xaml
    /// </summary>
    public partial class AccidentGostSensorView : INotifyPropertyChanged
    {
        /// <summary>
        /// Created in the constructor; the control itself, not this view model, is the data
        /// context.
        /// </summary>
        public AccidentGostSensorViewModel ViewModel;
        private DataTypesWithCaption activeFilterDataType;
        private DataTypesWithCaption activeSourceDataType;
        /// <summary>
        /// Keys of the lines dictionary, telling which of the two graphs an operation applies to.
        /// </summary>
        private enum DataTypes : byte
        {
            Filtered = 0,
            Source   = 1
        }
        /// <summary>
        /// Axes currently added to the plotter; kept so the data type setters can remove them
        /// before adding a replacement.
        /// </summary>
        private VerticalAxis activeFilterAxis;
        private VerticalAxis activeSourceAxis;

        /// <summary>
        /// Graphs currently on the plotter per data type; UpdateGraphics clears a list before
        /// adding, so each list holds at most one line-and-marker pair.
        /// </summary>
        private readonly Dictionary<DataTypes, List<LineAndMarker<ElementMarkerPointsGraph>>> lines;

        /// <summary>
        /// Data sources of the current graphs, kept so the data-change and visibility handlers can
        /// ask them to redraw.
        /// </summary>
        private EnumerableDataSource<DataPackExtension> bindingSourceFilter;
        private EnumerableDataSource<DataPackExtension> bindingSourceSource;
        /// <summary>
        /// Shared time axis; its double conversion places each pack's Time on X and maps cursor
        /// positions back to clock time.
        /// </summary>
        private readonly HorizontalDateTimeAxis extTime;

        /// <summary>
        /// Backing field returned by the SensorValue getter.
        /// </summary>
        private SensorValues sensorValue;

        #region Constructors

        public AccidentGostSensorView()
        {
            ViewModel = new AccidentGostSensorViewModel();
            // The data context is the control itself, so bindings in the control resolve against
            // its own properties.
            DataContext = this;
            InitializeComponent();
            // Both keys must exist before any UpdateGraphics call, which indexes lines without
            // checking.
            lines = new Dictionary<DataTypes, List<LineAndMarker<ElementMarkerPointsGraph>>>
            {
                {DataTypes.Filtered, new List<LineAndMarker<ElementMarkerPointsGraph>>()},
                {DataTypes.Source, new List<LineAndMarker<ElementMarkerPointsGraph>>()}
            };

            extTime = new HorizontalDateTimeAxis {ShowMinorTicks = true};
            cplSensorValues.MainHorizontalAxis = extTime;
            // Shows the time under the cursor as HH:mm:ss by converting the plot X back through
            // the same time axis; the horizontal cursor line is hidden.
            var ttCSensorValues = new CursorCoordinateGraph {XTextMapping = c => extTime.ConvertFromDouble(c).ToString(@"HH:mm:ss"), ShowHorizontalLine = false};
            cplSensorValues.Children.Add(ttCSensorValues);
            cplSensorValues.LegendVisibility = Visibility.Collapsed;
        }

        #endregion

        #region Dependency Settings

        /// <summary>
        /// Bindings set the value without calling the CLR setter, so OnSensorValuesChanged, not the
        /// wrapper, keeps the dictionary subscription and SensorValue current.
        /// </summary>
        public static DependencyProperty SensorValuesProperty = DependencyProperty.Register("SensorValues", typeof(ObservableDictionary<byte, SensorValues>), typeof(AccidentGostSensorView), new FrameworkPropertyMetadata(null, OnSensorValuesChanged));
        public ObservableDictionary<byte, SensorValues> SensorValues
        {
            get { return (ObservableDictionary<byte, SensorValues>)GetValue(SensorValuesProperty); }
            set { SetValue(SensorValuesProperty, value); OnPropertyChanged("SensorValues"); }
        }

        /// <summary>
        /// As with SensorValues, the change callback re-resolves SensorValue whenever the sensor is
        /// replaced, whether through a binding or the wrapper.
        /// </summary>
        public static DependencyProperty SensorProperty = DependencyProperty.Register("Sensor", typeof(Sensor), typeof(AccidentGostSensorView), new FrameworkPropertyMetadata(null, OnSensorChanged));
        public Sensor Sensor
        {
            get { return (Sensor)GetValue(SensorProperty); }
            set { SetValue(SensorProperty, value); OnPropertyChanged("Sensor"); }
        }

        // Обработчик при изменении датчика
        private static void OnSensorChanged(DependencyObject dep, DependencyPropertyChangedEventArgs e)
        {
            // A new sensor may select a different dictionary entry, or none, so SensorValue is
            // looked up again.
            var obj = (AccidentGostSensorView)dep;
            obj.UpdateSensorValue();
        }

        // Обработчик при изменении словаря значений датчиков
        private static void OnSensorValuesChanged(DependencyObject dep, DependencyPropertyChangedEventArgs e)
        {
            var obj = (AccidentGostSensorView)dep;
            // Unsubscribes from the replaced dictionary so its later additions no longer change
            // this control's SensorValue.
            var oldValues = e.OldValue as ObservableDictionary<byte, SensorValues>;
            if (oldValues != null)
                oldValues.CollectionChanged -= obj.SensorValuesKeyAdded;
            obj.SensorValuesPropertyChanged();
        }
        
        /// <summary>
        /// Обработчик изменения словаря значений
        /// </summary>
        protected void SensorValuesPropertyChanged()
        {
            if (SensorValues != null)
            {
                // Removing before adding keeps a single subscription even if this runs again for
                // the same dictionary.
                SensorValues.CollectionChanged -= SensorValuesKeyAdded;
                SensorValues.CollectionChanged += SensorValuesKeyAdded;
            }

            UpdateSensorValue();
        }

        /// <summary>
        /// Обработчик добавления нового пакета
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SensorValuesKeyAdded(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Without a sensor there is no key to match, so the shown value is cleared.
            if (Sensor == null)
            {
                SensorValue = null;
                return;
            }

            // Only additions are handled; removals, replacements and resets leave SensorValue
            // unchanged.
            if (e.Action != System.Collections.Specialized.NotifyCollectionChangedAction.Add || e.NewItems == null) return;
            
            // Ищем добавленное значение
            foreach (var item in e.NewItems.Cast<KeyValuePair<byte, SensorValues>>().Where(item => item.Key == Sensor.Number))
            {
                // Takes the first added entry whose key equals the sensor number; for example,
                // sensor 3 picks the pair with key 3 and ignores the rest of the batch.
                SensorValue = item.Value;
                break;
            }            
        }

        /// <summary>
        /// Обновить значение датчика для отображения
        /// </summary>
        protected void UpdateSensorValue()
        {
            // A missing input leaves nothing to show, and a dictionary without the sensor's number
            // also yields null below.
            if (Sensor == null || SensorValues == null)
            {
                SensorValue = null;
                return;
            }

            SensorValue = SensorValues.ContainsKey(Sensor.Number) ? SensorValues[Sensor.Number] : null;
        }

        /// <summary>
        /// No change callback is registered; the setter below does all the work, and the getter
        /// reads sensorValue rather than this property.
        /// </summary>
        public static DependencyProperty SensorValueProperty = DependencyProperty.Register("SensorValue", typeof(SensorValues), typeof(AccidentGostSensorView));
        public SensorValues SensorValue
        {
            get { return sensorValue; }
            set
            {
                // Until sensorValue is assigned below, SensorValue still returns the previous
                // value, so the following block detaches the old value's handlers.
                SetValue(SensorValueProperty, value);
                
                if (SensorValue != null)
                {
                    SensorValue.LastDataPacks.FilterPoints.DataChanged -= FilterPoints_DataChanged;
                    SensorValue.LastDataPacks.SourcePoints.DataChanged -= SourcePoints_DataChanged;
                    SensorValue.PropertyChanged -= SensorValue_PropertyChanged;
                }

                // Clearing both types removes their axes. With both types null, UpdateGraphics
                // draws nothing, so the next two calls only remove the old graphs before FitToView
                // rescales the empty plot.
                FilterDataType = null;
                SourceDataType = null;
                UpdateGraphics(DataTypes.Filtered);
                UpdateGraphics(DataTypes.Source);
                cplSensorValues.FitToView();


                // Assigned before the data types are set, because their setters rebuild graphs
                // from SensorValue.LastDataPacks and must see the new value.
                sensorValue = value;

                OnPropertyChanged("SensorValue");
                if (value != null)
                {
                    // The filter axis takes its type from the last source pack and the source axis
                    // from the last filter pack; the property-change handler pairs them the same
                    // way.
                    if (sensorValue.LastSourcePack != null)
                        FilterDataType = sensorValue.LastSourcePack.Pack.DataType;
                    
                    if (sensorValue.LastFilterPack != null)
                        SourceDataType = sensorValue.LastFilterPack.Pack.DataType;

                    // Both point collections and the value's own property changes are watched, so
                    // new packs redraw the graphs and a new pack type replaces an axis.
                    value.LastDataPacks.SourcePoints.DataChanged += SourcePoints_DataChanged;
                    value.LastDataPacks.FilterPoints.DataChanged += FilterPoints_DataChanged;
                    value.PropertyChanged += SensorValue_PropertyChanged;
                }
                else
                {
                    FilterDataType = null;
                    SourceDataType = null;
                }
            }
        }

        /// <summary>
        /// Активная ось СК фильтрации
        /// </summary>
        private DataTypesWithCaption FilterDataType
        {
            get
            {
                return activeFilterDataType;
            }
            set
            {
                // Clearing does nothing when no type is set. Otherwise the green axis leaves the
                // plotter, and the Source graph, which needs this type, is rebuilt and therefore
                // removed.
                if (value == null)
                {
                    if (activeFilterDataType == null)
                        return;
                    
                    activeFilterDataType = value;
                    if (activeFilterAxis != null)
                        activeFilterAxis.RemoveFromPlotter();
                    UpdateGraphics(DataTypes.Source);
                }
                else
                {
                    // A value with the current data type keeps the existing axis and graph, so
                    // repeated packs of one type do not rebuild anything.
                    if (activeFilterDataType != null && activeFilterDataType.DataType == value.DataType)
                        return;

                    activeFilterDataType = value;

                    if (activeFilterAxis != null)
                        activeFilterAxis.RemoveFromPlotter();

                    activeFilterAxis = new VerticalAxis {LabelStringFormat = "0.;[Red]-0."};

                    activeFilterAxis.Placement = AxisPlacement.Right;
                    activeFilterAxis.Foreground = Brushes.Green;
                    
                    // The data range maps onto itself. The conversions below divide by Factor into
                    // plot units and multiply back for labels, so with Factor 0.1 a raw point at
                    // 120 is labelled 12.
                    activeFilterAxis.SetConversion(
                            activeFilterDataType.MinValue,
                            activeFilterDataType.MinValue,
                            activeFilterDataType.MaxValue,
                            activeFilterDataType.MaxValue);
                    activeFilterAxis.ConvertToDouble = d => d / value.Factor;
                    activeFilterAxis.ConvertFromDouble = d => d * value.Factor;
                    // The filter axis is added on the right, next to the main axis, instead of
                    // replacing it.
                    activeFilterAxis.AddToPlotter(cplSensorValues);

                    // Rebuilds the Source graph so its legend caption and tooltips use the new
                    // type.
                    UpdateGraphics(DataTypes.Source);
                }
            }
        }

        /// <summary>
        /// Активная ось СК источника
        /// </summary>
        private DataTypesWithCaption SourceDataType
        {
            get
            {
                return activeSourceDataType;
            }
            set
            {
                // Errors here go to the error log instead of propagating to the caller, such as
                // the SensorValue setter.
                try
                {
                    if (value == null)
                    {
                        if (activeSourceDataType == null)
                            return;

                        activeSourceDataType = null;

                        if (activeSourceAxis != null)
                            activeSourceAxis.RemoveFromPlotter();

                        // Rebuilding with no type removes the Filtered graph, which is drawn only
                        // while a source type is set.
                        UpdateGraphics(DataTypes.Filtered);
                    }
                    else
                    {
                        if (activeSourceDataType != null && activeSourceDataType.DataType == value.DataType)
                            return;

                        activeSourceDataType = value;

                        // The main vertical axis is detached before the old axis is removed; the
                        // new blue axis then becomes the main axis.
                        cplSensorValues.MainVerticalAxis = null;

                        if (activeSourceAxis != null)
                            activeSourceAxis.RemoveFromPlotter();

                        activeSourceAxis = new VerticalAxis { LabelStringFormat = "0.;[Red]-0.", Foreground = Brushes.Blue };

                        activeSourceAxis.SetConversion(
                            activeSourceDataType.MinValue,
                            activeSourceDataType.MinValue,
                            activeSourceDataType.MaxValue,
                            activeSourceDataType.MaxValue);
                        // Same scaling as the filter axis: plot units are raw values, and labels
                        // are raw values times Factor.
                        activeSourceAxis.ConvertToDouble = d => d / value.Factor;
                        activeSourceAxis.ConvertFromDouble = d => d * value.Factor;

                        cplSensorValues.MainVerticalAxis = activeSourceAxis;

                        // Обновим графики
                        UpdateGraphics(DataTypes.Filtered);
                    }
                }
                catch (Exception ex)
                {
                    ErrorLogClass.OnGetError(ex);
                }
            }
        }
        
        /// <summary>
        /// Обновить графики
        /// </summary>
        /// <param name="t"></param>
        private void UpdateGraphics(DataTypes t)
        {
            // Each stored graph is taken out of the plotter children, ignoring errors, and then
            // detached from the plotter before the list is cleared.
            foreach (var graphic in lines[t])
            {
                try
                {
                    if (cplSensorValues.Children.Contains(graphic.LineGraph))
                        cplSensorValues.Children.Remove(graphic.LineGraph);
                    if (cplSensorValues.Children.Contains(graphic.MarkerGraph))
                        cplSensorValues.Children.Remove(graphic.MarkerGraph);
                }
                catch { }
                graphic.MarkerGraph.RemoveFromPlotter();
                graphic.LineGraph.RemoveFromPlotter();
            }
            lines[t].Clear();

            // A graph is drawn only when its data type is set and the source type is not
            // AtmPressureSd20. Both graphs plot the Asi15Value of each pack in LastDataPacks.Packs
            // against its time.
            switch (t)
            {
                case DataTypes.Filtered:
                    {
                        // This reduces to: a source type is set and it is not AtmPressureSd20.
                        if ((SourceDataType == null || SourceDataType.DataType != DataType.AtmPressureSd20) && SourceDataType != null)
                        {
                            bindingSourceFilter = new EnumerableDataSource<DataPackExtension>(SensorValue.LastDataPacks.Packs);
                            bindingSourceFilter.SetXYMapping(c => new Point(extTime.ConvertToDouble(c.Time), ((AccidentGostStatePack)c.Pack).Asi15Value));

                            lines[DataTypes.Filtered].Add(cplSensorValues.AddLineGraph(bindingSourceFilter, new Pen(Brushes.Blue, 2), 
                                new CircleElementPointMarker
                                {
                                    Size = 10.0,
                                    Brush = Brushes.Blue,
                                    Fill = Brushes.BlueViolet
                                }, new PenDescription(ScoutConfig.Properties.Resources.ChartsWireValues_FilterData + " " + SourceDataType.Caption + ", ")));

                            // The tooltip scales the raw Y by Factor and formats it with Precision
                            // decimals. For example, Precision 2, Factor 0.1 and raw 123 give
                            // 12.30 followed by the unit, with the current culture's separator.
                            bindingSourceFilter.AddMapping(ShapeElementPointMarker.ToolTipTextProperty, ds =>
                            {
                                string tt = string.Empty;
                                if (SourceDataType != null)
                                    tt = String.Format(@"{0:N"+SourceDataType.Precision+@"} " + SourceDataType.MeasureString, (ds.Value * SourceDataType.Factor));
                                return tt;
                            });
                        }
                        break;
                    }
                case DataTypes.Source:
                    {
                        // Needs a filter type; a missing source type does not block this graph.
                        if ((SourceDataType == null || SourceDataType.DataType != DataType.AtmPressureSd20) && FilterDataType != null)
                        {
                            bindingSourceSource = new EnumerableDataSource<DataPackExtension>(SensorValue.LastDataPacks.Packs);
                            bindingSourceSource.SetXYMapping(c => new Point(extTime.ConvertToDouble(c.Time), ((AccidentGostStatePack)c.Pack).Asi15Value));

                            lines[DataTypes.Source].Add(cplSensorValues.AddLineGraph(bindingSourceSource, new Pen(Brushes.Green, 1){DashStyle = DashStyles.DashDot}, 
                                new CircleElementPointMarker
                                {
                                    Size = 7.0,
                                    Brush = Brushes.Green,
                                    Fill = Brushes.GreenYellow,
                                }, new PenDescription(ScoutConfig.Properties.Resources.ChartsWireValues_SourceData + " " + FilterDataType.Caption + ", ")));

                            // Same tooltip rule as the Filtered graph, using the filter type.
                            bindingSourceSource.AddMapping(ShapeElementPointMarker.ToolTipTextProperty, ds =>
                            {
                                string tt = string.Empty;
                                if (FilterDataType != null)
                                    tt = String.Format(@"{0:N" + FilterDataType.Precision + @"} " + FilterDataType.MeasureString, (ds.Value * FilterDataType.Factor));

                                return tt;
                            });
                        }
                        break;
                    }
            }
        }

        #endregion

        #region EventHandlers

        /// <summary>
        /// Обработчик изменения видимости
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Acts only on a change to visible. Data that arrived while the control was hidden was
            // not redrawn, so both sources are asked to redraw now.
            if (e.NewValue == e.OldValue || !(e.NewValue is bool) || !(bool)e.NewValue) return;
            if (bindingSourceSource != null) bindingSourceSource.RaiseDataChanged();
            if (bindingSourceFilter != null) bindingSourceFilter.RaiseDataChanged();
        }

        private void FilterPoints_DataChanged(object sender, EventArgs e)
        {
            // Redraws are skipped while hidden; the visibility handler catches up later.
            if (!IsVisible) return;
            if (bindingSourceFilter != null) bindingSourceFilter.RaiseDataChanged();
        }

        private void SourcePoints_DataChanged(object sender, EventArgs e)
        {
            if (!IsVisible) return;
            if (bindingSourceSource != null) bindingSourceSource.RaiseDataChanged();
        }

        /// <summary>
        /// A pack type equal to the current one returns early in its setter, so only a changed pack
        /// type rebuilds an axis and graph. The cast relies on sender being the SensorValues
        /// instance subscribed in the SensorValue setter.
        /// </summary>
        private void SensorValue_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "LastSourcePack":
                    FilterDataType = ((SensorValues)sender).LastSourcePack.Pack.DataType;
                    break;

                case "LastFilterPack":
                    SourceDataType = ((SensorValues)sender).LastFilterPack.Pack.DataType;
                    break;
            }
        }

        #endregion

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate first keeps the null check and the call on the same handler
            // list.
            var handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
