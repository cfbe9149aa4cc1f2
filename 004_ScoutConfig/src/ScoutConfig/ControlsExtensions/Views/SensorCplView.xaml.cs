/*
 * Plots the readings of one sensor in a WPF DynamicDataDisplay chart. The chart has a date-time
 * horizontal axis, a blue left axis for filter data and a green right axis for source data. The
 * view receives a dictionary of sensor values keyed by byte, plus a Sensor; when either changes,
 * or a matching pair is added to the dictionary, it looks up the entry for the sensor's Number and
 * makes it the shown SensorValue. Setting SensorValue detaches handlers from the previous entry,
 * clears both axes and all lines, then sets the filter and source data types from the entry's last
 * packs, which rebuild the axes and lines. Later point-collection changes only ask the existing
 * data sources to re-read their collections, are skipped while the control is hidden, and are
 * caught up by a repaint when it becomes visible.
 */
using Microsoft.Research.DynamicDataDisplay;
using Microsoft.Research.DynamicDataDisplay.Charts;
using Microsoft.Research.DynamicDataDisplay.Charts.Axes;
using Microsoft.Research.DynamicDataDisplay.Charts.Navigation;
using Microsoft.Research.DynamicDataDisplay.DataSources;
using Microsoft.Research.DynamicDataDisplay.PointMarkers;
using Scout.Common.Enums;
using Scout.MT600.Configuration;
using ScoutConfig.SharedClasses;
using ScoutConfig.Terminal;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ScoutConfig.ControlsExtensions.Views
{
    public partial class SensorCplView : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Selects which group in plotLines a rebuild touches: Filter lines belong to the left
        /// axis, Source lines to the right axis.
        /// </summary>
        enum LineType : byte
        {
            Filter = 0,
            Source = 1
        }

        /// <summary>
        /// Left axis for the filter data type. It is replaced whenever the filter type changes and
        /// is installed as the chart's main vertical axis.
        /// </summary>
        VerticalAxis leftAxis;
        /// <summary>
        /// Right-hand axis for the source data type. It is added to the plotter as an extra axis
        /// rather than set as the main one.
        /// </summary>
        VerticalAxis rightAxis;

        /// <summary>
        /// Line and marker graphs currently on the chart for each line type, kept so SetPointsLines
        /// can remove them before drawing new ones. The Filter list holds three entries for Pack144
        /// data and one otherwise; the Source list holds at most one.
        /// </summary>
        readonly Dictionary<LineType, List<LineAndMarker<ElementMarkerPointsGraph>>> plotLines = new Dictionary<LineType, List<LineAndMarker<ElementMarkerPointsGraph>>>();

        /// <summary>
        /// Data sources behind the filter lines: for Pack144 they hold points with Id 0, 1 and 2;
        /// otherwise only FilterSourceData is rebuilt, holding every filter point. They are kept so
        /// data-change events and repaints can make them re-read.
        /// </summary>
        EnumerableDataSource<DateTimePoint> FilterSourceData;
        EnumerableDataSource<DateTimePoint> FilterTargetData;
        EnumerableDataSource<DateTimePoint> FilterLimit2Data;

        /// <summary>
        /// Data source behind the source line, built over all source points of the shown entry.
        /// </summary>
        EnumerableDataSource<DateTimePoint> SourceData;

        /// <summary>
        /// Shared by every line's X mapping and by the cursor readout, so point positions and the
        /// displayed date use the same conversion.
        /// </summary>
        readonly HorizontalDateTimeAxis dateTimeAxis;

        #region SensorValues

        /// <summary>
        /// Backing field read by the SensorValue getter; it is assigned only partway through that
        /// property's setter.
        /// </summary>
        SensorValues sensorValue;

        /// <summary>
        /// Values for all sensors keyed by sensor number; only the entry whose key equals
        /// Sensor.Number is shown.
        /// </summary>
        public readonly static DependencyProperty SensorValuesProperty = DependencyProperty.Register("SensorValues", typeof
            (ObservableDictionary<byte, SensorValues>), typeof(SensorCplView), new FrameworkPropertyMetadata(null, OnSensorValuesChanged));

        public ObservableDictionary<byte, SensorValues> SensorValues
        {
            get { return (ObservableDictionary<byte, SensorValues>)GetValue(SensorValuesProperty); }
            set { SetValue(SensorValuesProperty, value); OnPropertyChanged("SensorValues"); }
        }

        /// <summary>
        /// Moves the CollectionChanged subscription from the old dictionary to the new one, then
        /// looks up the shown entry again.
        /// </summary>
        static void OnSensorValuesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var factView = (SensorCplView)d;
            var oldValues = e.OldValue as ObservableDictionary<byte, SensorValues>;
            if (oldValues != null)
                oldValues.CollectionChanged -= factView.SensorValues_CollectionChanged;
            factView.SensorValuesPropertyChanged();
        }

        #endregion

        #region Sensor

        /// <summary>
        /// Sensor whose Number picks the entry to show from SensorValues.
        /// </summary>
        public readonly static DependencyProperty SensorProperty = DependencyProperty.Register("Sensor", typeof
            (Sensor), typeof(SensorCplView), new FrameworkPropertyMetadata(null, OnSensorChanged));

        public Sensor Sensor
        {
            get { return (Sensor)GetValue(SensorProperty); }
            set { SetValue(SensorProperty, value); OnPropertyChanged("Sensor"); }
        }

        /// <summary>
        /// A different sensor means a different dictionary key, so the shown entry is resolved
        /// again.
        /// </summary>
        static void OnSensorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var factView = (SensorCplView)d;
            factView.UpdateSensorValue();
        }

        #endregion

        #region SensorValue

        /// <summary>
        /// Registered without a change callback; all chart work happens in the CLR setter below, so
        /// a value written directly through SetValue does not rebuild the chart.
        /// </summary>
        public readonly static DependencyProperty SensorValueProperty = DependencyProperty.Register("SensorValue", typeof
            (SensorValues), typeof(SensorCplView));

        /// <summary>
        /// The getter returns the sensorValue field, not the dependency property's value.
        /// </summary>
        public SensorValues SensorValue
        {
            get { return sensorValue; }
            set
            {
                SetValue(SensorValueProperty, value);

                // SensorValue still returns the previous entry here because the field is assigned
                // further down, so these lines detach the old entry's handlers.
                if (SensorValue != null)
                {
                    SensorValue.LastDataPacks.FilterPoints.DataChanged -= FilterPoints_DataChanged;
                    SensorValue.LastDataPacks.SourcePoints.DataChanged -= SourcePoints_DataChanged;
                    SensorValue.PropertyChanged -= sensorValue_PropertyChanged;
                }
                // Clearing both types removes both axes and their lines. It also makes the later
                // assignments count as changes even when the new entry has the same data types, so
                // the axes are always rebuilt for the new entry.
                SourceDataType = null;
                FilterDataType = null;

                // With both types now null, these calls only remove existing lines and draw
                // nothing new.
                SetPointsLines(LineType.Filter);
                SetPointsLines(LineType.Source);
                cplSensorValues.FitToView();
                // Must be assigned before the data types are set below, because SetPointsLines
                // reads SensorValue.LastDataPacks when it builds lines.
                sensorValue = value;
                OnPropertyChanged("SensorValue");

                if (value != null)
                {
                    // The source type is set before the filter type, so when the source line is
                    // built the filter type is still null and the Pack144 check in SetPointsLines
                    // does not apply yet.
                    if (sensorValue.LastSourcePack != null)
                        SourceDataType = sensorValue.LastSourcePack.Pack.DataType;

                    if (sensorValue.LastFilterPack != null)
                        FilterDataType = sensorValue.LastFilterPack.Pack.DataType;

                    // New points only refresh the existing sources; a pack with another data type
                    // arrives through PropertyChanged and may rebuild an axis.
                    value.LastDataPacks.SourcePoints.DataChanged += SourcePoints_DataChanged;
                    value.LastDataPacks.FilterPoints.DataChanged += FilterPoints_DataChanged;
                    value.PropertyChanged += sensorValue_PropertyChanged;

                }
                else
                {
                    // Both types are already null from the reset above, so these assignments
                    // return without doing anything.
                    SourceDataType = null;
                    FilterDataType = null;
                }
            }
        }

        #endregion

        /// <summary>
        /// Registers an empty list for each line type so SetPointsLines can index plotLines without
        /// a missing-key check.
        /// </summary>
        public SensorCplView()
        {
            InitializeComponent();

            plotLines.Add(LineType.Source, new List<LineAndMarker<ElementMarkerPointsGraph>>());
            plotLines.Add(LineType.Filter, new List<LineAndMarker<ElementMarkerPointsGraph>>());

            // Dates are plotted as doubles through this axis; the same instance converts them back
            // for the cursor text.
            dateTimeAxis = new HorizontalDateTimeAxis
            {
                ShowMinorTicks = true
            };
            this.cplSensorValues.MainHorizontalAxis = dateTimeAxis;

            // Cursor overlay that shows the date under the mouse pointer, converted from the X
            // coordinate with the shared date axis; only the vertical line is drawn.
            var cursor = new CursorCoordinateGraph
            {
                XTextMapping = x => dateTimeAxis.ConvertFromDouble(x).ToString("dd.MM.yyyy hh:mm:ss"),
                ShowHorizontalLine = false
            };

            cplSensorValues.Children.Add(cursor);
            cplSensorValues.LegendVisibility = Visibility.Collapsed;
        }

        #region IsVisibleChanged

        void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Repaints only when the control turns visible. Hiding it, repeated notifications with
            // the same value or non-bool values are ignored. This pairs with the data-change
            // handlers, which skip updates while the control is hidden.
            if (e.NewValue.Equals(e.OldValue) || !(e.NewValue is bool) || !((Boolean)(e.NewValue))) return;

            RepaintData();

        }

        /// <summary>
        /// Makes every existing data source re-enumerate its collection. The Pack144 sources wrap
        /// deferred Where queries, so points added since the last draw are picked up too.
        /// </summary>
        void RepaintData()
        {

            if (SourceData != null)
                SourceData.RaiseDataChanged();

            if (FilterSourceData != null)
                FilterSourceData.RaiseDataChanged();

            if (FilterTargetData != null)
                FilterTargetData.RaiseDataChanged();

            if (FilterLimit2Data != null)
                FilterLimit2Data.RaiseDataChanged();

        }

        #endregion

        protected void SensorValuesPropertyChanged()
        {
            if (SensorValues != null)
            {
                // Removing before adding leaves exactly one subscription even when the same
                // dictionary passes through here more than once.
                SensorValues.CollectionChanged -= SensorValues_CollectionChanged;
                SensorValues.CollectionChanged += SensorValues_CollectionChanged;
            }

            UpdateSensorValue();
        }

        #region FilterDataType

        DataTypesWithCaption sensorValueFilterDataType;


        /// <summary>
        /// Data type of the filter pack. Setting it rebuilds the left axis and the filter lines
        /// unless the new value has the same DataType as the current one; any exception is logged
        /// rather than thrown.
        /// </summary>
        DataTypesWithCaption FilterDataType
        {

            get
            {
                return sensorValueFilterDataType;
            }
            set
            {
                try
                {
                    // Null clears the axis and lines only when a type was set; a second null does
                    // nothing.
                    if (value == null)
                    {

                        if (sensorValueFilterDataType != null)
                        {
                            sensorValueFilterDataType = null;
                            if (leftAxis != null)
                            {

                                leftAxis.RemoveFromPlotter();
                            }

                            SetPointsLines(LineType.Filter);
                            return;
                        }

                        return;
                    }

                    // An equal DataType means the same axis and lines, so repeated packs of one
                    // type cause no redraw.
                    if (sensorValueFilterDataType != null && sensorValueFilterDataType.DataType == value.DataType) return;

                    sensorValueFilterDataType = value;
                    var factor = value.Factor;

                    // The main axis is detached before the old axis is removed and the new one
                    // installed.
                    cplSensorValues.MainVerticalAxis = null;
                    if (leftAxis != null)
                        leftAxis.RemoveFromPlotter();

                    leftAxis = new VerticalAxis
                    {
                        LabelStringFormat = "0",
                        Foreground = Brushes.Blue
                    };

                    // Min maps to min and max to max, so the axis range is the type's raw range.
                    // The lambdas below scale the labels: with Factor 0.1, a plotted raw 250 is
                    // labelled 25.
                    leftAxis.SetConversion(FilterDataType.MinValue, FilterDataType.MinValue, FilterDataType.MaxValue,
                        FilterDataType.MaxValue);
                    leftAxis.ConvertToDouble = d => d / factor;
                    leftAxis.ConvertFromDouble = d => d * factor;
                    cplSensorValues.MainVerticalAxis = leftAxis;

                    SetPointsLines(LineType.Filter);


                }
                catch (Exception e)
                {
                    ErrorLogClass.OnGetError(e);
                }

            }
        }

        #endregion

        #region SourceDataType



        DataTypesWithCaption sensorValueSourceDataType;

        /// <summary>
        /// Same pattern as FilterDataType, for the right axis and the source line, but without
        /// exception handling. The axis is added alongside the main one instead of replacing it.
        /// </summary>
        DataTypesWithCaption SourceDataType
        {
            get
            {
                return sensorValueSourceDataType;
            }
            set
            {

                // Null clears the right axis and the source line only if a type was set before.
                if (value == null)
                {
                    if (sensorValueSourceDataType != null)
                    {
                        sensorValueSourceDataType = value;
                        if (rightAxis != null)
                        {
                            rightAxis.RemoveFromPlotter();

                        }

                        SetPointsLines(LineType.Source);
                    }

                    return;
                }

                // Skips the rebuild when the DataType is unchanged.
                if (sensorValueSourceDataType != null && sensorValueSourceDataType.DataType == value.DataType) return;

                sensorValueSourceDataType = value;
                var factor = value.Factor;

                if (rightAxis != null)
                    rightAxis.RemoveFromPlotter();

                rightAxis = new VerticalAxis
                {
                    LabelStringFormat = "0",
                    Placement = AxisPlacement.Right,
                    Foreground = Brushes.Green
                };
                rightAxis.SetConversion(SourceDataType.MinValue, SourceDataType.MinValue,
                    SourceDataType.MaxValue, SourceDataType.MaxValue);
                rightAxis.ConvertToDouble = d => d / factor;
                rightAxis.ConvertFromDouble = d => d * factor;
                rightAxis.AddToPlotter(cplSensorValues);

                SetPointsLines(LineType.Source);
            }
        }


        #endregion

        /// <summary>
        /// Handles additions to the sensor dictionary: if an added pair has this sensor's number,
        /// it becomes the shown entry. Removals, replacements and resets are ignored, and a null
        /// Sensor clears the shown entry.
        /// </summary>
        void SensorValues_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (this.Sensor == null)
            {
                SensorValue = null;
                return;
            }

            if (e.Action != NotifyCollectionChangedAction.Add || e.NewItems == null) return;

            // Only the first matching pair is used.
            foreach (var pair in e.NewItems.Cast<KeyValuePair<byte, SensorValues>>()
                .Where(pair => pair.Key == this.Sensor.Number))
            {
                SensorValue = pair.Value;
                break;
            }
        }

        /// <summary>
        /// Resolves the shown entry from the current Sensor and dictionary. A missing Sensor, a
        /// missing dictionary or an absent key all clear the chart.
        /// </summary>
        protected void UpdateSensorValue()
        {
            if (this.Sensor == null || this.SensorValues == null)
            {
                SensorValue = null;
                return;
            }

            SensorValue = (this.SensorValues.ContainsKey(this.Sensor.Number))
                ? this.SensorValues[this.Sensor.Number]
                : null;
        }

        #region LastDataChanged

        /// <summary>
        /// A new last pack may carry a different data type. The setters compare DataType and
        /// rebuild the axis and lines only when it changed.
        /// </summary>
        void sensorValue_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "LastSourcePack":
                    SourceDataType = ((SensorValues)sender).LastSourcePack.Pack.DataType;
                    break;
                case "LastFilterPack":
                    FilterDataType = ((SensorValues)sender).LastFilterPack.Pack.DataType;
                    break;
            }
        }

        #endregion

        /// <summary>
        /// Rebuilds the lines of one type: removes every graph recorded for it, then creates new
        /// data sources and graphs from SensorValue's point collections according to the current
        /// data types. It relies on SensorValue being set whenever the relevant data type is
        /// non-null.
        /// </summary>
        void SetPointsLines(LineType lineType)
        {
            foreach (var lineMarker in this.plotLines[lineType])
            {
                // Any exception from removing children is ignored, so RemoveFromPlotter still runs
                // on both graphs of every pair.
                try
                {
                    if (this.cplSensorValues.Plotter.Children.Contains(lineMarker.LineGraph))
                        this.cplSensorValues.Plotter.Children.Remove(lineMarker.LineGraph);

                    if (this.cplSensorValues.Plotter.Children.Contains(lineMarker.MarkerGraph))
                        this.cplSensorValues.Plotter.Children.Remove(lineMarker.MarkerGraph);
                }
                catch
                {

                }
                lineMarker.MarkerGraph.RemoveFromPlotter();
                lineMarker.LineGraph.RemoveFromPlotter();
            }

            plotLines[lineType].Clear();

            switch (lineType)
            {
                case LineType.Filter:

                    // Pack144 filter data holds three series in one collection, told apart by
                    // point Id 0, 1 and 2. Each series is drawn as its own coloured line.
                    if (FilterDataType != null && FilterDataType.DataType == DataType.Pack144)
                    {
                        #region Pack144
                        FilterSourceData = new EnumerableDataSource<DateTimePoint>(
                            this.SensorValue.LastDataPacks.FilterPoints.Collection.Where(b => b.Id == 0));
                        // X is the point's date converted by the shared axis; Y is the raw value,
                        // which is scaled only in axis labels and tooltips.
                        this.FilterSourceData.SetXYMapping(b => new Point(dateTimeAxis.ConvertToDouble(b.Date), (double)b.Value));
                        // The tooltip shows the scaled value with the type's precision and unit.
                        // With Precision 2, Factor 0.1 and Value 125 the format becomes "{0:N2} "
                        // plus the unit, giving 12.50 and the unit. The null check matters because
                        // the mapping runs at draw time, when the type may already be cleared.
                        this.FilterSourceData.AddMapping(ShapeElementPointMarker.ToolTipTextProperty, b => FilterDataType == null ? "" : string.Format("{0:N" + FilterDataType.Precision + "} " + FilterDataType.MeasureString, b.Value * FilterDataType.Factor));

                        plotLines[lineType].Add(
                            this.cplSensorValues.AddLineGraph(this.FilterSourceData,
                                new Pen(Brushes.Blue, 3),
                                new CircleElementPointMarker
                                {
                                    Size = 10,
                                    Brush = Brushes.Blue,
                                    Fill = Brushes.BlueViolet
                                },
                                new PenDescription(FilterDataType.Caption + Properties.Resources.Targ)
                                ));

                        this.FilterTargetData = new EnumerableDataSource<DateTimePoint>(
                            this.SensorValue.LastDataPacks.FilterPoints.Collection.Where(b => b.Id == 1));
                        this.FilterTargetData.SetXYMapping(b => new Point(dateTimeAxis.ConvertToDouble(b.Date), (double)b.Value));
                        this.FilterTargetData.AddMapping(ShapeElementPointMarker.ToolTipTextProperty, b => FilterDataType == null ? "" : string.Format("{0:N" + FilterDataType.Precision + "} " + FilterDataType.MeasureString, b.Value * FilterDataType.Factor));
                        plotLines[lineType].Add(
                            this.cplSensorValues.AddLineGraph(this.FilterTargetData,
                                new Pen(Brushes.Red, 3),
                                new CircleElementPointMarker
                                {
                                    Size = 10,
                                    Brush = Brushes.Red,
                                    Fill = Brushes.PaleVioletRed
                                },
                                new PenDescription(FilterDataType.Caption + Properties.Resources.Targ2)
                                ));

                        this.FilterLimit2Data = new EnumerableDataSource<DateTimePoint>(
                            this.SensorValue.LastDataPacks.FilterPoints.Collection.Where(b => b.Id == 2));
                        this.FilterLimit2Data.SetXYMapping(b => new Point(dateTimeAxis.ConvertToDouble(b.Date), (double)b.Value));
                        this.FilterLimit2Data.AddMapping(ShapeElementPointMarker.ToolTipTextProperty, b => FilterDataType == null ? "" : string.Format("{0:N" + FilterDataType.Precision + "} " + FilterDataType.MeasureString, b.Value * FilterDataType.Factor));
                        plotLines[lineType].Add(
                            this.cplSensorValues.AddLineGraph(this.FilterLimit2Data,
                                new Pen(Brushes.Brown, 3),
                                new CircleElementPointMarker
                                {
                                    Size = 10,
                                    Brush = Brushes.Brown,
                                    Fill = Brushes.SaddleBrown
                                },
                                new PenDescription(FilterDataType.Caption + Properties.Resources.Targ3)
                                ));
                        #endregion Pack144
                    }
                    else
                    {
                        // Any other non-null filter type gets one line over all filter points.
                        if (FilterDataType != null)
                        {
                            this.FilterSourceData = new EnumerableDataSource<DateTimePoint>(SensorValue.LastDataPacks.FilterPoints.Collection);
                            this.FilterSourceData.SetXYMapping(b => new Point(dateTimeAxis.ConvertToDouble(b.Date), (double)b.Value));
                            this.plotLines[lineType].Add(
                            this.cplSensorValues.AddLineGraph(this.FilterSourceData,
                            new Pen(Brushes.Blue, 2),
                            new CircleElementPointMarker
                            {
                                Size = 10,
                                Brush = Brushes.Blue,
                                Fill = Brushes.BlueViolet
                            },
                            new PenDescription(Properties.Resources.ChartsWireValues_FilterData + ": " + FilterDataType.Caption + ")")));
                            this.FilterSourceData.AddMapping(ShapeElementPointMarker.ToolTipTextProperty, b => FilterDataType == null ? "" : string.Format("{0:N" + FilterDataType.Precision + "} " + FilterDataType.MeasureString, b.Value * FilterDataType.Factor));

                        }
                    }

                    break;
                case LineType.Source:
                    // The source line is drawn only if the filter type is not Pack144 when this
                    // runs; Pack144 filter data is shown without it.
                    if (FilterDataType == null || FilterDataType.DataType != DataType.Pack144)
                    {
                        if (SourceDataType != null)
                        {
                            SourceData = new EnumerableDataSource<DateTimePoint>(SensorValue.LastDataPacks.SourcePoints.Collection);
                            SourceData.SetXYMapping(b => new Point(dateTimeAxis.ConvertToDouble(b.Date), (double)b.Value));

                            plotLines[lineType].Add(
                                this.cplSensorValues.AddLineGraph(this.SourceData,
                                    new Pen(Brushes.Green, 1)
                                    {
                                        DashStyle = DashStyles.DashDot
                                    },
                                    new CircleElementPointMarker
                                    {
                                        Size = 7,
                                        Brush = Brushes.Green,
                                        Fill = Brushes.GreenYellow
                                    },
                                    new PenDescription(Properties.Resources.ChartsWireValues_SourceData + ": " + SourceDataType.Caption + ")")));

                            // Same tooltip scheme as the filter lines, using the source type's
                            // precision, unit and factor.
                            SourceData.AddMapping(ShapeElementPointMarker.ToolTipTextProperty, b => SourceDataType == null ? "" : string.Format("{0:N" + SourceDataType.Precision + "} " + SourceDataType.MeasureString, b.Value * SourceDataType.Factor));
                        }
                    }
                    break;
            }

        }

        /// <summary>
        /// Updates while hidden are skipped; the visibility handler repaints once the control is
        /// shown again.
        /// </summary>
        void SourcePoints_DataChanged(object sender, EventArgs e)
        {
            if (!this.IsVisible) return;
            if (this.SourceData != null) this.SourceData.RaiseDataChanged();
        }

        /// <summary>
        /// Refreshes whichever filter sources exist: three for Pack144, one otherwise.
        /// </summary>
        void FilterPoints_DataChanged(object sender, EventArgs e)
        {
            if (!this.IsVisible) return;
            if (FilterSourceData != null) FilterSourceData.RaiseDataChanged();
            if (FilterTargetData != null) FilterTargetData.RaiseDataChanged();
            if (FilterLimit2Data != null) FilterLimit2Data.RaiseDataChanged();
        }

        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            // Copying the handler first means an unsubscribe on another thread cannot null it
            // between the check and the call.
            var handler = this.PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }

}
