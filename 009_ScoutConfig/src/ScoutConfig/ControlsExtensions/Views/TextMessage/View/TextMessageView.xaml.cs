/*
 * WPF control that shows the readings for a single sensor: from the Sensor and SensorValues
 * dependency properties it derives SensorValue, the dictionary entry keyed by the sensor's Number.
 * Changing either input property recomputes SensorValue through UpdateSensorValue. The control
 * also subscribes to the dictionary's CollectionChanged event, so later edits to the same
 * dictionary update the selection. It raises its own PropertyChanged alongside the dependency
 * property changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ScoutConfig.ControlsExtensions.Views.TextMessage.ViewModel;
using ScoutConfig.SharedClasses;
using ScoutConfig.Terminal;
using Scout.MT600.Configuration;

namespace ScoutConfig.ControlsExtensions.Views.TextMessage.View
{
  /// <summary>
  /// Interaction logic for TextMessageView.xaml
  /// </summary>
  public partial class TextMessageView : INotifyPropertyChanged
  {
    public ScoutConfig.ControlsExtensions.Views.TextMessage.ViewModel.TextMessageViewModel ViewModel;
    /// <summary>
    /// The change callback fires for every change, including those made by bindings.
    /// </summary>
    public static DependencyProperty SensorValuesProperty = DependencyProperty.Register("SensorValues", typeof(ObservableDictionary<byte, SensorValues>), typeof(TextMessageView), new FrameworkPropertyMetadata((object)null, OnSensorValuesPropertyChanged));
    public static DependencyProperty SensorProperty = DependencyProperty.Register("Sensor", typeof(Sensor), typeof(TextMessageView), new FrameworkPropertyMetadata((object)null, OnSensorPropertyChanged));
    /// <summary>
    /// Has no change callback; it is the derived output of the other two properties.
    /// </summary>
    public static DependencyProperty SensorValueProperty = DependencyProperty.Register("SensorValue", typeof(SensorValues), typeof(TextMessageView));
   
    public TextMessageView()
    {
      InitializeComponent();
      ViewModel = new TextMessageViewModel();
      
    }

    public ObservableDictionary<byte, SensorValues> SensorValues
    {
      get { return (ObservableDictionary<byte, SensorValues>)GetValue(SensorValuesProperty); }
      // Bindings call SetValue directly and skip this setter, so PropertyChanged is raised here
      // only when code assigns the property.
      set
      {
        SetValue(SensorValuesProperty, value);
        OnPropertyChanged("SensorValues");
      }
    }

    public Sensor Sensor
    {
      get { return (Sensor)GetValue(SensorProperty); }
      set
      {
        SetValue(SensorProperty, value);
        OnPropertyChanged("Sensor");
      }
    }

    private static void OnSensorPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      ((TextMessageView)d).UpdateSensorValue();
    }

    private static void OnSensorValuesPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      // Detaching the old dictionary stops its later edits from changing this view's SensorValue.
      var oldValues = e.OldValue as ObservableDictionary<byte, SensorValues>;
      if (oldValues != null)
        oldValues.CollectionChanged -= ((TextMessageView)d).SensorValuesCollectionChanged;
      ((TextMessageView)d).SensorValuesPropertyChanged();
    }


    protected void SensorValuesPropertyChanged()
    {
      if (SensorValues != null)
      {
        // Removing before adding keeps a single subscription when the same dictionary is processed
        // again.
        SensorValues.CollectionChanged -= this.SensorValuesCollectionChanged;
        SensorValues.CollectionChanged += this.SensorValuesCollectionChanged;
      }
      UpdateSensorValue();
    }

    private void SensorValuesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      // Without a sensor there is no key to match, so the reading is cleared.
      if (Sensor == null)
      {
        SensorValue = null;
        return;
      }
      if (e.Action == NotifyCollectionChangedAction.Add || e.Action == NotifyCollectionChangedAction.Replace)
      {
        // If no added pair has the sensor's key, SensorValue keeps its previous value.
        if (e.NewItems != null)
        {
          // Only the first added or replacing pair whose key equals the sensor number is taken.
          // Remove and reset reselect SensorValue from the current readings.
          foreach (var item in e.NewItems.Cast<KeyValuePair<byte, SensorValues>>().Where(item => item.Key == Sensor.Number))
          {
            SensorValue = item.Value;
            break;
          }
          return;
        }
      }
      else
      {
        UpdateSensorValue();
      }
    }

    protected void UpdateSensorValue()
    {
      if (Sensor == null || SensorValues == null)
      {
        SensorValue = null;
        return;
      }
      // Example: with Sensor.Number 3 and keys {1, 3}, SensorValue is the entry at key 3; with
      // keys {1}, it becomes null.
      SensorValue = SensorValues.ContainsKey(Sensor.Number) ? SensorValues[Sensor.Number] : null;
    }

    public SensorValues SensorValue
    {
      get { return (SensorValues)GetValue(SensorValueProperty); }
      set
      {
        OnPropertyChanged("SensorValue");
        SetValue(SensorValueProperty, value);
      }
    }

    public event PropertyChangedEventHandler PropertyChanged;

    protected void OnPropertyChanged(string propertyName)
    {
      // Copying the delegate first means a handler removed on another thread cannot leave a null
      // to invoke.
      var handler = PropertyChanged;
      if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
    }
  }
}
