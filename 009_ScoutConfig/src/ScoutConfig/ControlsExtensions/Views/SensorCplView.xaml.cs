/*
 * Plots one sensor's recent readings on a DynamicDataDisplay chart with a date-time X axis. The
 * Sensor and SensorValues dependency properties pick the entry for the sensor's number and place
 * it in SensorValue. The SensorValue setter detaches from the previous entry and tears down all
 * lines. It then rebuilds the lines from the new entry's last filter and source packs and
 * subscribes to that entry's point and property change events. Filter data uses a blue left axis:
 * three X/Y/Z lines for acceleration, one line otherwise. Source data gets a green right axis and
 * a dashed line, drawn only when filter data is not acceleration.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using Microsoft.Research.DynamicDataDisplay;
using Microsoft.Research.DynamicDataDisplay.Charts;
using Microsoft.Research.DynamicDataDisplay.Charts.Navigation;
using Microsoft.Research.DynamicDataDisplay.DataSources;
using Microsoft.Research.DynamicDataDisplay.PointMarkers;
using Scout.Common.Enums;
using Scout.MT600.Common.ErrorLog;
using Scout.MT600.Configuration;
using ScoutConfig.Main.Properties;
using ScoutConfig.SharedClasses;
using ScoutConfig.Terminal;

namespace ScoutConfig.ControlsExtensions.Views
{
  /// <summary>
  /// Interaction logic for SensorCplView.xaml
  /// </summary>
  public partial class SensorCplView : UserControl, INotifyPropertyChanged
  {
    /// <summary>
    /// Keys the two groups of plotted lines in _lines, so filter lines and source lines can be torn
    /// down and rebuilt independently of each other.
    /// </summary>
    private enum LineGraphType : byte
    {
      Filter = 0,
      Source = 1
    }

    /// <summary>
    /// WPF bindings write through SetValue and skip the CLR setters below. So
    /// OnSensorValuesPropertyChanged, not the setter, keeps the collection subscription and the
    /// selected entry current.
    /// </summary>
    public static DependencyProperty SensorValuesProperty = DependencyProperty.Register("SensorValues", typeof(ObservableDictionary<byte, SensorValues>), typeof(SensorCplView), new FrameworkPropertyMetadata(null, OnSensorValuesPropertyChanged));
    public static DependencyProperty SensorProperty = DependencyProperty.Register("Sensor", typeof(Sensor), typeof(SensorCplView), new FrameworkPropertyMetadata(null, OnSensorPropertyChanged));
    /// <summary>
    /// Registered without a callback, and the SensorValue getter reads _sensorValue instead, so
    /// this property only mirrors the selected entry for bindings.
    /// </summary>
    public static DependencyProperty SensorValueProperty = DependencyProperty.Register("SensorValue", typeof(SensorValues), typeof(SensorCplView));
    /// <summary>
    /// Holds the line and marker graphs added to the plotter for each group, so UpdateLines can
    /// remove exactly what it added before building new ones.
    /// </summary>
    private readonly Dictionary<LineGraphType, List<LineAndMarker<ElementMarkerPointsGraph>>> _lines = new Dictionary<LineGraphType, List<LineAndMarker<ElementMarkerPointsGraph>>>();
    private DataTypesWithCaption _sourceDataType;
    private DataTypesWithCaption _filterDataType;
    private VerticalAxis _secVerAxis, _firstVerAxis;
    private SensorValues _sensorValue;

    /// <summary>
    /// _filterSource carries the single filter line or the X series; the Y and Z sources are only
    /// created for acceleration data. They are kept so the change handlers can ask the chart to
    /// redraw.
    /// </summary>
    private EnumerableDataSource<DateTimePoint> _filterSource, _filterSourceY, _filterSourceZ;
    private EnumerableDataSource<DateTimePoint> _sourceSource;
    /// <summary>
    /// Shared by every data-source mapping and the cursor text, so plotted X values and the cursor
    /// label use the same date-to-double conversion.
    /// </summary>
    private readonly HorizontalDateTimeAxis _dtAxis;

    public SensorCplView()
    {
      InitializeComponent();

      // Both keys are added up front so _lines[type] in UpdateLines always finds a list.
      _lines.Add(LineGraphType.Filter, new List<LineAndMarker<ElementMarkerPointsGraph>>());
      _lines.Add(LineGraphType.Source, new List<LineAndMarker<ElementMarkerPointsGraph>>());

      _dtAxis = new HorizontalDateTimeAxis()
      {
        ShowMinorTicks = true
      };

      cplSensorValues.MainHorizontalAxis = _dtAxis;

      // The cursor readout converts the X position back to a date and shows it as dd.MM.yyyy
      // HH:mm:ss. The horizontal cursor line is hidden.
      cplSensorValues.Children.Add(new CursorCoordinateGraph()
      {
        XTextMapping = d => _dtAxis.ConvertFromDouble(d).ToString("dd.MM.yyyy HH:mm:ss"),
        ShowHorizontalLine = false
      });
      cplSensorValues.LegendVisibility = Visibility.Collapsed;
    }

    #region Properties
    public ObservableDictionary<byte, SensorValues> SensorValues
    {
      get { return (ObservableDictionary<byte, SensorValues>)GetValue(SensorValuesProperty); }
      set { SetValue(SensorValuesProperty, value); OnPropertyChanged("SensorValues"); }
    }

    public Sensor Sensor
    {
      get { return (Sensor)GetValue(SensorProperty); }
      set { SetValue(SensorProperty, value); OnPropertyChanged("Sensor"); }
    }

    public SensorValues SensorValue
    {
      get { return _sensorValue; }
      set
      {
        // The dependency property is written first, but the reads of SensorValue below still
        // return the old entry from _sensorValue, and that old entry is what gets unsubscribed.
        SetValue(SensorValueProperty, value);
        if (this.SensorValue != null)
        {
          this.SensorValue.LastDataPacks.FilterPoints.DataChanged -= this.FilterPoints_DataChanged;
          this.SensorValue.LastDataPacks.SourcePoints.DataChanged -= this.SourcePoints_DataChanged;
          this.SensorValue.PropertyChanged -= this.SensorValuePropertyChanged;
        }
        // Clearing both types drops both axes. The UpdateLines calls then run with both types
        // null, so they only remove lines and add none.
        this.SourceDataType = null;
        this.FilterDataType = null;
        this.UpdateLines(LineGraphType.Filter);
        this.UpdateLines(LineGraphType.Source);
        cplSensorValues.FitToView();

        // _sensorValue must be set before the data types below. Their setters call UpdateLines,
        // which builds its data sources from SensorValue.LastDataPacks.
        this._sensorValue = value;
        OnPropertyChanged("SensorValue");
        if (value != null)
        {
          // The filter type goes first, so the source lines see three-axis filter data and stay
          // hidden.
          if (this._sensorValue.LastFilterPack != null)
            this.FilterDataType = this._sensorValue.LastFilterPack.Pack.DataType;
          if (this._sensorValue.LastSourcePack != null)
            this.SourceDataType = this._sensorValue.LastSourcePack.Pack.DataType;
          // Subscribing after the lines exist means the handlers' RaiseDataChanged calls reach the
          // newly built data sources.
          value.LastDataPacks.SourcePoints.DataChanged += this.SourcePoints_DataChanged;
          value.LastDataPacks.FilterPoints.DataChanged += this.FilterPoints_DataChanged;
          value.PropertyChanged += this.SensorValuePropertyChanged;
        }
        else
        {
          // Both types are already null from the reset above, so these assignments return at once.
          this.SourceDataType = null;
          this.FilterDataType = null;
        }
      }
    }

    /// <summary>
    /// Controls the right-hand source axis and the source line. A value with the same DataType as
    /// the current one is ignored, so a changed caption or factor on a same-typed value rebuilds
    /// nothing.
    /// </summary>
    DataTypesWithCaption SourceDataType
    {
      get { return this._sourceDataType; }
      set
      {
        if (value == null)
        {
          if (this._sourceDataType == null)
            return;
          else
          {
            this._sourceDataType = value;
            if (this._secVerAxis != null)
              this._secVerAxis.RemoveFromPlotter();
            this.UpdateLines(LineGraphType.Source);
          }
        }
        else
        {
          if (this._sourceDataType != null && this._sourceDataType.DataType == value.DataType)
            return;
          else
          {
            this._sourceDataType = value;
            // Copied into a local so the axis lambdas keep this factor even if the object's Factor
            // is changed later.
            var factor = value.Factor;
            if (this._secVerAxis != null)
              this._secVerAxis.RemoveFromPlotter();
            this._secVerAxis = new VerticalAxis()
            {
              LabelStringFormat = "{0}",
              Placement = AxisPlacement.Right,
              Foreground = Brushes.Green
            };
            this._secVerAxis.SetConversion(_sourceDataType.MinValue, _sourceDataType.MinValue, _sourceDataType.MaxValue, _sourceDataType.MaxValue);
            // Plot coordinates are raw values, and labels show d * factor to match the tooltips.
            // With factor 0.1, a raw 250 is labeled 25.
            this._secVerAxis.ConvertToDouble = d => d / factor;
            this._secVerAxis.ConvertFromDouble = d => d * factor;
            this._secVerAxis.AddToPlotter(cplSensorValues);
            this.UpdateLines(LineGraphType.Source);
          }
        }
      }
    }

    /// <summary>
    /// Follows the SourceDataType pattern for the main left axis and the filter lines. Exceptions
    /// are logged through ErrorLogClass instead of reaching the caller.
    /// </summary>
    DataTypesWithCaption FilterDataType
    {
      get { return this._filterDataType; }
      set
      {
        try
        {
          if (value == null)
          {
            if (this._filterDataType == null)
              return;
            else
            {
              this._filterDataType = null;
              if (this._firstVerAxis != null)
                this._firstVerAxis.RemoveFromPlotter();
              this.UpdateLines(LineGraphType.Filter);
            }
          }
          else
          {
            if (this._filterDataType != null && this._filterDataType.DataType == value.DataType)
              return;
            else
            {
              this._filterDataType = value;
              var factor = value.Factor;
              // Acceleration is shown unscaled in mg. The factor is forced to 1 on the passed
              // object itself, so its tooltips and any other reader of that object also see factor
              // 1 and the mg unit.
              if (value.DataType == DataType.Acceleration)
              {
                factor = 1;
                value.Factor = 1;
                value.MeasureString = "mg";
              }
              // The plotter's main vertical axis is detached before the old axis is removed and
              // the new one is installed as main.
              cplSensorValues.MainVerticalAxis = null;
              if (this._firstVerAxis != null)
                this._firstVerAxis.RemoveFromPlotter();
              this._firstVerAxis = new VerticalAxis()
              {
                LabelStringFormat = "{0}",
                Foreground = Brushes.Blue
              };
              this._firstVerAxis.SetConversion(_filterDataType.MinValue, _filterDataType.MinValue, _filterDataType.MaxValue, _filterDataType.MaxValue);
              this._firstVerAxis.ConvertToDouble = d => d / factor;
              this._firstVerAxis.ConvertFromDouble = d => d * factor;
              cplSensorValues.MainVerticalAxis = this._firstVerAxis;
              this.UpdateLines(LineGraphType.Filter);
            }
          }
        }
        catch (Exception ex)
        {
          ErrorLogClass.OnGetError(ex);
        }
      }
    }
    #endregion

    #region Events  

    public event PropertyChangedEventHandler PropertyChanged;
    protected void OnPropertyChanged(string propertyName)
    {
      if (PropertyChanged != null)
        PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
    }
    #endregion

    #region Private Methods
    /// <summary>
    /// Unhooks the previous dictionary so its changes no longer reselect the entry, then hooks the
    /// new one and reselects.
    /// </summary>
    private static void OnSensorValuesPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var oldValues = e.OldValue as ObservableDictionary<byte, SensorValues>;
      if (oldValues != null)
        oldValues.CollectionChanged -= ((SensorCplView)d).SensorValuesCollectionChanged;
      ((SensorCplView)d).SensorValuesPropertyChanged();
    }

    private static void OnSensorPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      ((SensorCplView)d).UpdateSensorValue();
    }

    /// <summary>
    /// Removing the handler before adding it keeps exactly one subscription when the same
    /// dictionary is set again.
    /// </summary>
    protected void SensorValuesPropertyChanged()
    {
      if (this.SensorValues != null)
      {
        this.SensorValues.CollectionChanged -= SensorValuesCollectionChanged;
        this.SensorValues.CollectionChanged += SensorValuesCollectionChanged;
      }
      this.UpdateSensorValue();
    }

    /// <summary>
    /// Keeps SensorValue in step with edits to the dictionary. An added or replaced entry with
    /// another sensor's number leaves the current selection unchanged.
    /// </summary>
    private void SensorValuesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      if (this.Sensor == null)
      {
        this.SensorValue = null;
        return;
      }
      if (e.Action != NotifyCollectionChangedAction.Add && e.Action != NotifyCollectionChangedAction.Replace)
      {
        this.UpdateSensorValue();
        return;
      }
      if (e.NewItems != null)
      {
        // Only the first added or replacing entry for this sensor's number is used. Removals and
        // resets reselect SensorValue from the current readings above.
        foreach (var item in e.NewItems.Cast<KeyValuePair<Byte, SensorValues>>().Where(item => item.Key == this.Sensor.Number))
        {
          this.SensorValue = item.Value;
          return;
        }
      }
    }

    /// <summary>
    /// Picks the entry keyed by the sensor's number. A missing sensor, dictionary or key clears the
    /// selection; for example, Sensor.Number 3 with keys 1 and 2 gives null.
    /// </summary>
    protected void UpdateSensorValue()
    {
      if (this.Sensor == null || this.SensorValues == null)
      {
        this.SensorValue = null;
        return;
      }
      this.SensorValue = this.SensorValues.ContainsKey(this.Sensor.Number) ? this.SensorValues[this.Sensor.Number] : null;
    }

    /// <summary>
    /// A new last pack may carry a different data type. The setters rebuild the axis and lines only
    /// when the DataType differs, and other property names are ignored.
    /// </summary>
    private void SensorValuePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
      switch (e.PropertyName)
      {
        case "LastSourcePack":
          this.SourceDataType = ((SensorValues)sender).LastSourcePack.Pack.DataType;
          break;
        case "LastFilterPack":
          this.FilterDataType = ((SensorValues)sender).LastFilterPack.Pack.DataType;
          break;
      }
    }

    /// <summary>
    /// Always removes the group's existing graphs first, so calling it while that group's type is
    /// null simply clears the group.
    /// </summary>
    private void UpdateLines(LineGraphType type)
    {
      foreach (var item in this._lines[type])
      {
        #region Remove from collection
        // A failure while removing from Children is swallowed so the RemoveFromPlotter calls below
        // still run.
        try
        {
          if (this.cplSensorValues.Children.Contains(item.LineGraph))
            this.cplSensorValues.Children.Remove(item.LineGraph);
          if (this.cplSensorValues.Children.Contains(item.MarkerGraph))
            this.cplSensorValues.Children.Remove(item.MarkerGraph);
        }
        catch { }
        #endregion

        #region Remove from plotter
        item.MarkerGraph.RemoveFromPlotter();
        item.LineGraph.RemoveFromPlotter();
        #endregion
      }

      _lines[type].Clear();

      switch (type)
      {
        case LineGraphType.Filter:
          {
            // For acceleration, the points of all three axes share one collection and are split by
            // Id: 0 is X, 1 is Y, 2 is Z. Each gets its own line and colour.
            if (this.FilterDataType != null && this.FilterDataType.DataType == DataType.Acceleration)
            {
              //first dataset
              _filterSource = new EnumerableDataSource<DateTimePoint>(from dp in SensorValue.LastDataPacks.FilterPoints.Collection
                                                                      where dp.Id == 0
                                                                      select dp);
              // The LINQ query is deferred, so the Id filter is applied whenever the source is
              // enumerated rather than once here.
              _filterSource.SetXYMapping(dp => new Point(this._dtAxis.ConvertToDouble(dp.Date), dp.Value));
              // The tooltip shows the value times Factor, with Precision decimals, followed by the
              // unit. For example, Precision 1, Factor 1 and value 512 give "512.0 mg", with digit
              // grouping following the current culture.
              _filterSource.AddMapping(ShapeElementPointMarker.ToolTipTextProperty, dp => this.FilterDataType == null ? "" :
                string.Format("{0:N" + this.FilterDataType.Precision + "} " + this.FilterDataType.MeasureString, dp.Value * this.FilterDataType.Factor));
              this._lines[type].Add(cplSensorValues.AddLineGraph(_filterSource, new Pen(Brushes.Blue, 3), new CircleElementPointMarker { Size = 10.0, Brush = Brushes.Blue, Fill = Brushes.BlueViolet }, new PenDescription(this.FilterDataType.Caption + " (X)")));

              //second dataset
              _filterSourceY = new EnumerableDataSource<DateTimePoint>(from dp in SensorValue.LastDataPacks.FilterPoints.Collection
                                                                       where dp.Id == 1
                                                                       select dp);
              _filterSourceY.SetXYMapping(dp => new Point(this._dtAxis.ConvertToDouble(dp.Date), dp.Value));
              _filterSourceY.AddMapping(ShapeElementPointMarker.ToolTipTextProperty, dp => this.FilterDataType == null ? "" :
                string.Format("{0:N" + this.FilterDataType.Precision + "} " + this.FilterDataType.MeasureString, dp.Value * this.FilterDataType.Factor));
              this._lines[type].Add(cplSensorValues.AddLineGraph(_filterSourceY, new Pen(Brushes.Red, 3), new CircleElementPointMarker { Size = 10.0, Brush = Brushes.Red, Fill = Brushes.PaleVioletRed }, new PenDescription(this.FilterDataType.Caption + " (Y)")));

              //third dataset
              _filterSourceZ = new EnumerableDataSource<DateTimePoint>(from dp in SensorValue.LastDataPacks.FilterPoints.Collection
                                                                       where dp.Id == 2
                                                                       select dp);
              _filterSourceZ.SetXYMapping(dp => new Point(this._dtAxis.ConvertToDouble(dp.Date), dp.Value));
              _filterSourceZ.AddMapping(ShapeElementPointMarker.ToolTipTextProperty, dp => this.FilterDataType == null ? "" :
                string.Format("{0:N" + this.FilterDataType.Precision + "} " + this.FilterDataType.MeasureString, dp.Value * this.FilterDataType.Factor));
              this._lines[type].Add(cplSensorValues.AddLineGraph(_filterSourceZ, new Pen(Brushes.Brown, 3), new CircleElementPointMarker { Size = 10.0, Brush = Brushes.Brown, Fill = Brushes.SaddleBrown }, new PenDescription(this.FilterDataType.Caption + " (Z)")));
            }
            else if (FilterDataType != null)
            {
              // Other filter types plot the whole collection as one line.
              _filterSource = new EnumerableDataSource<DateTimePoint>(SensorValue.LastDataPacks.FilterPoints.Collection);
              _filterSource.SetXYMapping(dp => new Point(this._dtAxis.ConvertToDouble(dp.Date), dp.Value));
              this._lines[type].Add(cplSensorValues.AddLineGraph(_filterSource, new Pen(Brushes.Blue, 2), new CircleElementPointMarker { Size = 10.0, Brush = Brushes.Blue, Fill = Brushes.BlueViolet }, new PenDescription(ScoutConfig.Main.Properties.Resources.ChartsWireValues_FilterData + " (" + this.FilterDataType.Caption + ")")));
              _filterSource.AddMapping(ShapeElementPointMarker.ToolTipTextProperty, dp => this.FilterDataType == null ? "" :
                string.Format("{0:N" + this.FilterDataType.Precision + "} " + this.FilterDataType.MeasureString, dp.Value * this.FilterDataType.Factor));
            }
          }
          break;
        case LineGraphType.Source:
          {
            // Source data is hidden whenever filter data is acceleration, and a source type is
            // needed before it is drawn.
            if ((this.FilterDataType == null || (this.FilterDataType.DataType != DataType.Acceleration)) && this.SourceDataType != null)
            {
              _sourceSource = new EnumerableDataSource<DateTimePoint>(SensorValue.LastDataPacks.SourcePoints.Collection);
              _sourceSource.SetXYMapping(dp => new Point(this._dtAxis.ConvertToDouble(dp.Date), dp.Value));
              this._lines[type].Add(cplSensorValues.AddLineGraph(_sourceSource, new Pen(Brushes.Green, 1) { DashStyle = DashStyles.DashDot }, new CircleElementPointMarker { Size = 7.0, Brush = Brushes.Green, Fill = Brushes.GreenYellow }, new PenDescription(ScoutConfig.Main.Properties.Resources.ChartsWireValues_SourceData + " (" + this.SourceDataType.Caption + ")")));
              _sourceSource.AddMapping(ShapeElementPointMarker.ToolTipTextProperty, dp => this.SourceDataType == null ? "" :
                string.Format("{0:N" + this.SourceDataType.Precision + "} " + this.SourceDataType.MeasureString, dp.Value * this.SourceDataType.Factor));
            }
          }
          break;
      }
    }
    #endregion

    #region Event Handlers
    /// <summary>
    /// Redraws are skipped while the control is hidden; ThisIsVisibleChanged catches up when it is
    /// shown again.
    /// </summary>
    void SourcePoints_DataChanged(object sender, EventArgs e)
    {
      if (!this.IsVisible)
        return;
      if (_sourceSource != null)
        this._sourceSource.RaiseDataChanged();
    }

    /// <summary>
    /// Raises a redraw for every filter source that exists, including the Y and Z sources.
    /// </summary>
    void FilterPoints_DataChanged(object sender, EventArgs e)
    {
      if (!this.IsVisible)
        return;
      if (_filterSource != null)
        this._filterSource.RaiseDataChanged();
      if (_filterSourceY != null)
        this._filterSourceY.RaiseDataChanged();
      if (_filterSourceZ != null)
        this._filterSourceZ.RaiseDataChanged();
    }

    /// <summary>
    /// Only a change to true triggers a refresh, so each source is redrawn once with the data that
    /// arrived while the control was hidden.
    /// </summary>
    private void ThisIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      if (e.NewValue == e.OldValue || !(e.NewValue is Boolean) || !((Boolean)e.NewValue))
        return;
      if (this._sourceSource != null)
        this._sourceSource.RaiseDataChanged();
      if (this._filterSource != null)
        this._filterSource.RaiseDataChanged();
      if (_filterSourceY != null)
        this._filterSourceY.RaiseDataChanged();
      if (_filterSourceZ != null)
        this._filterSourceZ.RaiseDataChanged();
    }
    #endregion
  }
}
