/*
 * Displays the state of one tachograph sensor as a two-column table of parameter names and values.
 * The bound SensorValues dictionary is keyed by sensor number. Whenever it or Sensor changes,
 * UpdateSensorValue looks up the entry for Sensor.Number and stores it in SensorValue. The control
 * also listens to the dictionary's CollectionChanged, so a later Add under that number replaces
 * SensorValue. Each new SensorValue moves the PropertyChanged subscription to the new readings
 * object. Every change, of SensorValue or of its properties, rebuilds Table through UpdateState
 * from the last pack, provided that pack is a TahoStatePack.
 */
namespace ScoutConfig.ControlsExtensions.Views.TahoState
{
  using System;
  using System.Collections.Generic;
  using System.Collections.Specialized;
  using System.ComponentModel;
  using System.Data;
  using System.Globalization;
  using System.Linq;
  using System.Windows;
  using System.Windows.Controls;
  using Scout.Common.Libraries.Converting;
  using Scout.MT600;
  using Scout.MT600.Configuration;
  using Scout.MT600.Packs.DataPacks;
  using ScoutConfig.SharedClasses;
  using ScoutConfig.Terminal;
  using Telerik.Windows;
  using Telerik.Windows.Controls;

  /// <summary>
  /// Класс представления, отображающего состояние тахографа
  /// </summary>
  public partial class TahoStateView : UserControl, INotifyPropertyChanged
  {
    /// <summary>
    /// Таблица с данными для отображения
    /// </summary>
    #region private DataTable table;

    private DataTable table;

    #endregion

    /// <summary>
    /// Конструктор
    /// </summary>
    public TahoStateView()
    {
      InitializeComponent();
      // The control is its own DataContext, so the XAML binds straight to Table and the other
      // properties of this instance without a separate view model.
      this.DataContext = this;
    }

    /// <summary>
    /// Коллекция показаний датчиков
    /// </summary>
    #region public static readonly DependencyProperty SensorValuesProperty;

    /// <summary>
    /// Коллекция показаний датчиков
    /// </summary>
    public static readonly DependencyProperty SensorValuesProperty =
      DependencyProperty.Register(
      "SensorValues",
      typeof(ObservableDictionary<byte, SensorValues>),
      typeof(TahoStateView),
      new FrameworkPropertyMetadata(null, SensorValuesPropertyChanged));

    /// <summary>
    /// Коллекция показаний датчиков
    /// </summary>
    public ObservableDictionary<byte, SensorValues> SensorValues
    {
      get
      {
        return (ObservableDictionary<byte, SensorValues>)GetValue(SensorValuesProperty);
      }

      set
      {
        // Bindings and styles write the dependency property directly without calling this wrapper,
        // so the notification on the next line fires only for assignments made in code; the change
        // callback runs in both cases.
        this.SetValue(SensorValuesProperty, value);
        this.OnPropertyChanged("SensorValues");
      }
    }

    #endregion

    /// <summary>
    /// Датчик, значение которого необходимо отображать
    /// </summary>
    #region public static readonly DependencyProperty SensorProperty;

    /// <summary>
    /// Датчик, значение которого необходимо отображать
    /// </summary>
    public static readonly DependencyProperty SensorProperty =
      DependencyProperty.Register(
      "Sensor",
      typeof(Sensor),
      typeof(TahoStateView),
      new FrameworkPropertyMetadata(null, SensorPropertyChanged));

    /// <summary>
    /// Датчик, значение которого необходимо отображать
    /// </summary>
    public Sensor Sensor
    {
      get
      {
        return (Sensor)GetValue(SensorProperty);
      }

      set
      {
        // As with SensorValues, the registered callback re-reads the value on any write, while
        // OnPropertyChanged fires only when code assigns through this wrapper.
        this.SetValue(SensorProperty, value);
        this.OnPropertyChanged("Sensor");
      }
    }

    #endregion

    #region class events

    /// <summary>
    /// Событие генерируется при изменении коллекции показаний датчиков
    /// </summary>
    /// <param name="d">Отображение датчика</param>
    /// <param name="e">Параметры события</param>
    private static void SensorValuesPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      TahoStateView sensorView = (TahoStateView)d;
      // Detaching from the replaced dictionary stops it from pushing additions into this view; the
      // new dictionary is attached in the instance method called below.
      var oldValues = e.OldValue as ObservableDictionary<byte, SensorValues>;
      if (oldValues != null)
        oldValues.CollectionChanged -= sensorView.SensorValueCollectionChanged;

      // Runs even when the new value is null, in which case UpdateSensorValue clears SensorValue
      // and the table empties.
      sensorView.SensorValuesPropertyChanged();
    }

    /// <summary>
    /// Событие генерируется при изменении показаний датчика либо его значений
    /// </summary>
    /// <param name="d">Отображение датчика</param>
    /// <param name="e">Параметры события</param>
    private static void SensorPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      TahoStateView sensorView = (TahoStateView)d;

      // Any change of Sensor, including to null, re-reads its readings from the current
      // dictionary.
      sensorView.UpdateSensorValue();
    }

    #endregion

    /// <summary>
    /// Метод, срабатываюжщий при изменении коллекции показаний датчиков
    /// </summary>
    protected void SensorValuesPropertyChanged()
    {
      if (this.SensorValues != null)
      {
        // Removing before adding leaves exactly one subscription even if this runs again for the
        // same dictionary; removing a handler that is not attached has no effect.
        this.SensorValues.CollectionChanged -= this.SensorValueCollectionChanged;
        this.SensorValues.CollectionChanged += this.SensorValueCollectionChanged;
      }

      // Picks up readings already present in the dictionary, since CollectionChanged reports only
      // later changes.
      UpdateSensorValue();
    }

    /// <summary>
    /// Метод, срабатываюжщий при изменении коллекции показаний датчиков
    /// </summary>
    /// <param name="sender">Отправитель</param>
    /// <param name="e">Параметры события</param>
    private void SensorValueCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      // With no sensor chosen, any change to the collection clears the readings and, through the
      // SensorValue callback, the table.
      if (this.Sensor == null)
      {
        this.SensorValue = null;
        return;
      }
      
      // Only additions are handled; Remove, Replace and Reset actions leave SensorValue as it is.
      if (e.Action != NotifyCollectionChangedAction.Add)
      {
        return;
      }

      if (e.NewItems == null)
      {
        return;
      }

      // Each new item is cast to KeyValuePair<byte, SensorValues>, and an item of another type
      // makes Cast throw on enumeration. Example: with Sensor.Number 3, an added pair with key 3
      // becomes SensorValue, while one with key 5 is ignored.
      var n = e.NewItems.Cast<KeyValuePair<byte, SensorValues>>().Where(kvp => kvp.Key == this.Sensor.Number);
      
      foreach (var kvp in n)
      {
        this.SensorValue = kvp.Value;
        // Only the first match is used.
        break;
      }
    }

    /// <summary>
    /// Метод, перечитывающий показания для отображаемого датчика
    /// </summary>
    protected void UpdateSensorValue()
    {
      // A missing sensor or dictionary gives null readings, which UpdateState turns into a null
      // Table.
      if (this.Sensor == null || this.SensorValues == null)
      {
        this.SensorValue = null;
        return;
      }

      // Example: Sensor.Number 2 with keys {1, 2} selects the entry for key 2; keys {1, 4} yield
      // null.
      this.SensorValue = this.SensorValues.ContainsKey(this.Sensor.Number) ? this.SensorValues[this.Sensor.Number] : null;
    }

    /// <summary>
    /// Показания датчика из блока датчиков
    /// </summary>
    #region public static readonly DependencyProperty SensorValueProperty;

    /// <summary>
    /// Показания датчика из блока датчиков
    /// </summary>
    public static readonly DependencyProperty SensorValueProperty =
      DependencyProperty.Register(
      "SensorValue",
      typeof(SensorValues),
      typeof(TahoStateView),
      new FrameworkPropertyMetadata(null, SensorValuePropertyChanged));

    #region class events

    /// <summary>
    /// Событие вызывается при изменении ссылки на обработчик показаний датчика
    /// </summary>
    /// <param name="d">The object the property exists on.</param>
    /// <param name="e">The new value and original value.</param>
    private static void SensorValuePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      TahoStateView tahoSigurView = (TahoStateView) d;
      // The subscription moves from the old readings object to the new one, so only the readings
      // currently shown can trigger a rebuild.
      if (e.OldValue != null)
      {
        if (e.OldValue is SensorValues)
        {
          ((SensorValues) e.OldValue).PropertyChanged -= tahoSigurView.SensorValuePropertyChanged;
        }
      }

      if (e.NewValue != null)
      {
        if (e.NewValue is SensorValues)
        {
          ((SensorValues) e.NewValue).PropertyChanged += tahoSigurView.SensorValuePropertyChanged;
        }
      }

      // The table is rebuilt even when the new value is null, which clears it.
      tahoSigurView.UpdateState();
    }

    /// <summary>
    /// Событие вызывается при изменении свойств обработчика показаний датчика
    /// </summary>
    /// <param name="sender">Отправитель</param>
    /// <param name="e">Параметры события</param>
    private void SensorValuePropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // Every property change of the readings rebuilds the whole table, whichever property was
      // named.
      UpdateState();
    }

    #endregion

    /// <summary>
    /// Показания датчика из блока датчиков
    /// </summary>
    public SensorValues SensorValue
    {
      get
      {
        return (SensorValues)GetValue(SensorValueProperty);
      }

      set
      {
        this.OnPropertyChanged("SensorValue");
        this.SetValue(SensorValueProperty, value);
      }
    }

    #endregion

    /// <summary>
    /// Событие вызывается при изменении свойств
    /// </summary>
    #region public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Событие вызывается при изменении свойств
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;

    #endregion

    /// <summary>
    /// Метод генерирует событие изменения свойства
    /// </summary>
    /// <param name="propertyName">Имя свойства</param>
    protected void OnPropertyChanged(string propertyName)
    {
      // The delegate is copied to a local first, so a handler removed by another thread between
      // the check and the call cannot cause a null invocation.
      var handler = this.PropertyChanged;
      if (handler != null)
      {
        handler(this, new PropertyChangedEventArgs(propertyName));
      }
    }

    /// <summary>
    /// Таблица с данными для отображения
    /// </summary>
    public DataTable Table
    {
      get
      {
        return this.table;
      }

      set
      {
        // The table is replaced as a whole and announced, so a bound grid picks up the new
        // instance instead of tracking row edits.
        this.table = value;
        OnPropertyChanged("Table");
      }
    }

    /// <summary>
    /// Метод создает и заполняет таблицу
    /// </summary>
    private void UpdateState()
    {
      // A fresh table is built on every call; the previous one is never modified.
      var table = new DataTable();

      // When there is no value, no last pack or the pack is not a tachograph state, the method
      // clears the table and returns.
      if (this.SensorValue == null || this.SensorValue.LastPack == null || this.SensorValue.LastPack.Pack is TahoStatePack == false)
      {
        this.Table = null;
        return;
      }

      // Both columns are strings with empty defaults and captions. AddRow fills them by position,
      // so column 0 holds the label and column 1 the value, and this order must stay.
      table.Columns.Add(new DataColumn("Tip", typeof(string)) { DefaultValue = string.Empty }); 
      table.Columns[table.Columns.Count - 1].Caption = string.Empty;

      table.Columns.Add(new DataColumn("Value", typeof(string)) { DefaultValue = string.Empty });
      table.Columns[table.Columns.Count - 1].Caption = string.Empty;

      // The check above guarantees that the pack is a TahoStatePack, so this cast cannot fail.
      var tahoDataPack = (TahoStatePack)this.SensorValue.LastPack.Pack;
      // Numeric fields use the invariant culture, so their text does not depend on the user's
      // regional settings.
      AddRow(table, Scout.MT600.Properties.Resources.TahoStatePack_ToShortString_CountryCode, tahoDataPack.RegistrationCountryCode.ToString(CultureInfo.InvariantCulture));
      AddRow(table, Scout.MT600.Properties.Resources.TahoStatePack_ToShortString_VrnEncoding, tahoDataPack.VrnEncoding.ToString(CultureInfo.InvariantCulture));
      AddRow(table, Scout.MT600.Properties.Resources.TahoStatePack_ToShortString_Vrn, TahoStatePack.FormStringWithoutNullSymbols(tahoDataPack.VehicleRegisterNumber));
      AddRow(table, Scout.MT600.Properties.Resources.TahoStatePack_ToShortString_Vin, TahoStatePack.FormStringWithoutNullSymbols(tahoDataPack.Vin));
      AddRow(table, Scout.MT600.Properties.Resources.TahoStatePack_ToShortString_Mileage, tahoDataPack.Mileage.ToString(CultureInfo.InvariantCulture));
      AddRow(table, Scout.MT600.Properties.Resources.TahoStatePack_ToShortString_InfoFlags, tahoDataPack.InfoFlags.ToString(CultureInfo.InvariantCulture));

      // This row has an empty value and serves as a section heading for slot 1. Slot 2 below
      // reuses the same label resources, so these heading rows are all that tells the two blocks
      // apart.
      AddRow(table, Scout.MT600.Properties.Resources.TahoStatePack_ToShortString_Slot1, string.Empty);
      AddRow(table, Scout.MT600.Properties.Resources.TahoStatePack_ToShortString_CardState, tahoDataPack.CardStateSlot1.GetEnumName());
      AddRow(table, Scout.MT600.Properties.Resources.TahoStatePack_ToShortString_CardType, tahoDataPack.CardTypeSlot1.GetEnumName());
      AddRow(table, Scout.MT600.Properties.Resources.TahoStatePack_ToShortString_DriverState, tahoDataPack.DriverStateSlot1.GetEnumName());
      AddRow(table, Scout.MT600.Properties.Resources.TahoStatePack_ToShortString_Reserv, tahoDataPack.Reserv1.ToString(CultureInfo.InvariantCulture));
      AddRow(table, Scout.MT600.Properties.Resources.TahoStatePack_ToShortString_CardNumber, DriverTokenConverter.ConvertToRud00TokenOrDefault(tahoDataPack.CardNumberSlot1));
      AddRow(table, Scout.MT600.Properties.Resources.TahoStatePack_ToShortString_IdentityString1, TahoStatePack.FormStringWithoutNullSymbols(tahoDataPack.IdentityString1Slot1));
      AddRow(table, Scout.MT600.Properties.Resources.TahoStatePack_ToShortString_IdentityString2, TahoStatePack.FormStringWithoutNullSymbols(tahoDataPack.IdentityString2Slot1));
      AddRow(table, Scout.MT600.Properties.Resources.TahoStatePack_ToShortString_IdentityString3, TahoStatePack.FormStringWithoutNullSymbols(tahoDataPack.IdentityString3Slot1));
      AddRow(table, Scout.MT600.Properties.Resources.TahoStatePack_ToShortString_IdentityString4, TahoStatePack.FormStringWithoutNullSymbols(tahoDataPack.IdentityString4Slot1));

      // Heading of the second slot block, laid out in the same order as slot 1 with the Slot2
      // fields.
      AddRow(table, Scout.MT600.Properties.Resources.TahoStatePack_ToShortString_Slot2, string.Empty);
      AddRow(table, Scout.MT600.Properties.Resources.TahoStatePack_ToShortString_CardState, tahoDataPack.CardStateSlot2.GetEnumName());
      AddRow(table, Scout.MT600.Properties.Resources.TahoStatePack_ToShortString_CardType, tahoDataPack.CardTypeSlot2.GetEnumName());
      AddRow(table, Scout.MT600.Properties.Resources.TahoStatePack_ToShortString_DriverState, tahoDataPack.DriverStateSlot2.GetEnumName());
      AddRow(table, Scout.MT600.Properties.Resources.TahoStatePack_ToShortString_Reserv, tahoDataPack.Reserv2.ToString(CultureInfo.InvariantCulture));
      AddRow(table, Scout.MT600.Properties.Resources.TahoStatePack_ToShortString_CardNumber, DriverTokenConverter.ConvertToRud00TokenOrDefault(tahoDataPack.CardNumberSlot2));
      AddRow(table, Scout.MT600.Properties.Resources.TahoStatePack_ToShortString_IdentityString1, TahoStatePack.FormStringWithoutNullSymbols(tahoDataPack.IdentityString1Slot2));
      AddRow(table, Scout.MT600.Properties.Resources.TahoStatePack_ToShortString_IdentityString2, TahoStatePack.FormStringWithoutNullSymbols(tahoDataPack.IdentityString2Slot2));
      AddRow(table, Scout.MT600.Properties.Resources.TahoStatePack_ToShortString_IdentityString3, TahoStatePack.FormStringWithoutNullSymbols(tahoDataPack.IdentityString3Slot2));
      AddRow(table, Scout.MT600.Properties.Resources.TahoStatePack_ToShortString_IdentityString4, TahoStatePack.FormStringWithoutNullSymbols(tahoDataPack.IdentityString4Slot2));

      // Table is assigned only once all rows exist, so the bound grid receives the full table in a
      // single notification.
      this.Table = table;
    }

    /// <summary>
    /// Creates a row with the table's schema and fills it by column index; the table must have at
    /// least two columns, or the indexer throws IndexOutOfRangeException.
    /// </summary>
    private static void AddRow(DataTable table, string paramName, string paramValue)
    {
      var rowTmp = table.NewRow();
      rowTmp[0] = paramName;
      rowTmp[1] = paramValue;
      table.Rows.Add(rowTmp);
    }

    /// <summary>
    /// Обработчик события MouseDoubleClick
    /// </summary>
    /// <param name="sender">Отправитель</param>
    /// <param name="e">Параметры события</param>
    private void rgvParams_MouseDoubleClick(object sender, RadRoutedEventArgs e)
    {
      var item = ((FrameworkElement)(((RoutedEventArgs)e).OriginalSource as RadMenuItem)).DataContext as System.Windows.Controls.MenuItem;
      switch (item.Name)
      {
        case "ExportMenuItem":
          {
            break;
          }
      }
    }

    private void rgvParams_SelectionChanged(object sender, RoutedEventArgs e)
    {
      var row = this.rgvParams.SelectedItem;
    }
  }
}
