/*
 * Wraps a GMap.NET marker in a WPF dependency object so that its position can be set through the
 * bindable Location property. A change to Location reaches the property-changed callback, which
 * copies the new point into the wrapped marker's Position. SetLocationToCenter then moves the map
 * view onto that marker.
 */
using System.ComponentModel;
using System.Windows;
using GMap.NET;
using GMap.NET.WindowsPresentation;

namespace ScoutConfig.ControlsExtensions.Map {
  /// <summary>
  ///   Маркер для карты с зависимостями
  /// </summary>
  class DependencyMarker : DependencyObject {
    
    // Position
    public static DependencyProperty LocationProperty = DependencyProperty.Register("Location", typeof(PointLatLng), typeof(DependencyMarker), new PropertyMetadata(PointLatLng.Empty, LocationPropertyChangedExecute));

    /// <summary>
    /// WPF calls this only when Location actually changes value. Assigning the same point again
    /// does nothing, and until the first change the marker keeps its own position.
    /// </summary>
    private static void LocationPropertyChangedExecute(DependencyObject sender, DependencyPropertyChangedEventArgs e) {
      DependencyMarker gmap = sender as DependencyMarker;
      PointLatLng point = (PointLatLng)e.NewValue;

      if (gmap == null)
        return;

      // Marker is null when null was passed to the constructor.
      if (gmap.Marker == null)
        return;

      gmap.Marker.Position = point;
    }

    /// <summary>
    ///   Контрол маркер
    /// </summary>
    public GMapMarker Marker { get; private set; }

    /// <summary>
    ///   Положение маркера
    /// </summary>
    public PointLatLng Location {
      get {
        return (PointLatLng)GetValue(LocationProperty);
      }
      set {
        SetValue(LocationProperty, value);
      }
    }

    /// <summary>
    ///   Конструктор
    /// </summary>
    public DependencyMarker(GMapMarker gMapMarker) {
      Marker = gMapMarker;
    }

    /// <summary>
    ///   Установить центр карты на положение маркера
    /// </summary>
    public void SetLocationToCenter() {
      // Centers on Marker.Position, which matches Location after any change to it. Returns without
      // effect while the marker has no map or the map is not loaded.
      if(Marker.Map == null)
        return;

      if(Marker.Map.IsLoaded == false)
        return;

      Marker.Map.Position = Marker.Position;
    }

    #region INotifyPropertyChanged Members

    public event PropertyChangedEventHandler PropertyChanged;

    protected void OnPropertyChanged(string propertyName) {
      // Copying the delegate first means a handler removed between the check and the call cannot
      // cause a null invocation.
      PropertyChangedEventHandler tmp = PropertyChanged;
      if (tmp != null) {
        tmp(this, new PropertyChangedEventArgs(propertyName));
      }
    }

    #endregion
  }
}
