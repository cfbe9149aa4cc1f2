/*
 * Holds one sensor's configuration and raises PropertyChanged so bound views follow edits. The
 * sensor keeps its own list of capabilities, each tied to a data type. Choosing a DataType looks
 * up the matching capability and rebuilds Parameters from that capability's defaults and
 * SensorButtons from its buttons. SetNoFixedDataType strips fixed capabilities and switches to the
 * first remaining one. Clone passes copied parameters, wrapped in SensorParameters, to another
 * constructor together with the capabilities and data type.
 */
namespace Scout.MT600.Configuration
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.ComponentModel;
	using System.Linq;
	using System.Runtime.CompilerServices;
	using System.Xml.Serialization;

	using Scout.Common.Enums;

	[XmlRoot(ElementName = "Sensor", IsNullable = false, Namespace = "ScoutConfig")]
	[Serializable]
	public partial class Sensor : INotifyPropertyChanged, ICloneable
	{
		/// <summary>
		/// Backing field for DataType. It starts at the enum's default value, which matters because
		/// the DataType setter only rebuilds state when the new value differs from this field.
		/// </summary>
		[NonSerialized]
		protected DataType _dataType;

		[XmlAttribute]
		public byte Number
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.number;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.number = value;
				this.OnPropertyChanged("Number");
			}
		}

		[NonSerialized]
		private ObservableCollection<Parameter> parameters;

		[NonSerialized]
		private byte number;

		private CalibrationTableItem sensorCalibrationTable;

		private ObservableCollection<SensorButton> sensorButtons;

		private List<SensorCapability> sensorCapabilitiesProperty;

		private bool isFixedDataType;

		public event PropertyChangedEventHandler PropertyChanged;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Sensor()
		{
			this.parameters = new ObservableCollection<Parameter>();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Sensor(List<SensorCapability> sensorCapability, DataType dataType)
		{
			this.parameters = new ObservableCollection<Parameter>();
			// ToList gives the sensor its own list, so RemoveAll in SetNoFixedDataType never
			// shrinks the caller's list.
			this.SensorCapabilities = sensorCapability.ToList();
			// Goes through the setter, which fills Parameters from the matching capability. If
			// dataType equals _dataType's default or no capability lists it, Parameters stays
			// empty.
			this.DataType = dataType;
			var firstSensorCapability = this.SensorCapabilities.FirstOrDefault(dt => dt.DataType.DataType == dataType);
			// Buttons are assigned again here because the setter skips them in those same cases.
			// With no matching capability, the sensor gets an empty button list.
			if (firstSensorCapability == null)
			{
				this.SensorButtons = new ObservableCollection<SensorButton>();
			}
			else
			{
				this.SensorButtons = new ObservableCollection<SensorButton>(firstSensorCapability.SensorButtons);
			}

			var isFixedSensorCapability = this.SensorCapabilities.FirstOrDefault(i => i.IsFixed);
			this.IsFixedDataType = isFixedSensorCapability != null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetNoFixedDataType()
		{
			if (this.IsFixedDataType)
			{
				this.SensorCapabilities.RemoveAll(i => i.IsFixed);

				// nastavil som prvy zo zvysnych
				if (this.SensorCapabilities.Any())
				{
					// Assigning through DataType rebuilds Parameters and SensorButtons for the
					// chosen capability. If no capabilities remain, DataType keeps its previous
					// value.
					this.DataType = (DataType)this.SensorCapabilities.First().DataType;
				}
			}

			this.IsFixedDataType = false;
		}

		public List<SensorCapability> SensorCapabilities
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.sensorCapabilitiesProperty;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			protected set
			{
				this.sensorCapabilitiesProperty = value;
			}
		}

		public SensorCapability CurrentCapability
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Returns null when no capability matches the current DataType.
				return this.SensorCapabilities.FirstOrDefault(i => i.DataType.DataType == this.DataType);
			}
		}

		public bool IsFixedDataType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.isFixedDataType;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{
				this.isFixedDataType = value;
			}
		}

		public bool IsEnableSensor
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// With one capability there is nothing to switch to, so the sensor reports false
				// whatever the fixed flag is. With two or more, it reports true unless the data
				// type is fixed.
				if (this.SensorCapabilities.Count < 2)
				{
					return false;
				}

				return !this.IsFixedDataType;
			}
		}

		[XmlAttribute]
		public DataType DataType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this._dataType;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Both checks must pass. An unchanged value, or a data type no capability
				// supports, leaves _dataType, Parameters and SensorButtons untouched, though the
				// change event below still fires.
				if (this._dataType != value && this.SensorCapabilities.Exists(dt => dt.DataType.DataType == value))
				{
					this._dataType = value;
					var newParameters = new ObservableCollection<Parameter>();
					var capability = this.SensorCapabilities.Find(dt => dt.DataType.DataType == value);

					// Each new Parameter is built from a capability template and its DefaultValue,
					// so switching types discards previously entered values.
					var newPars = capability.Parameters.Select(i => new Parameter(i, i.DefaultValue));
					foreach (var p in newPars)
					{
						newParameters.Add(p);						
					}

					// The collection is replaced rather than cleared, so listeners must follow the
					// Parameters change notification to see the new one.
					this.Parameters = newParameters;

					this.SensorButtons = new ObservableCollection<SensorButton>(capability.SensorButtons);
				}

				this.OnPropertyChanged("DataType");
			}
		}

		public ObservableCollection<SensorButton> SensorButtons
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.sensorButtons;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.sensorButtons = value;
				this.OnPropertyChanged("SensorButtons");
			}
		}

		[XmlIgnore]
		public ObservableCollection<Parameter> Parameters
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.parameters;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.parameters = value;
				this.OnPropertyChanged("Parameters");
			}
		}

		public CalibrationTableItem SensorCalibrationTable
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.sensorCalibrationTable;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.sensorCalibrationTable = value;
				this.OnPropertyChanged("SensorCalibrationTable");
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Sensor Clone()
		{
			var newParameters = new ObservableCollection<Parameter>();
			foreach (var param in this.parameters)
			{
				newParameters.Add(param.Clone());
			}

			return new Sensor(this.SensorCapabilities, this.DataType, new SensorParameters(newParameters));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		object ICloneable.Clone()
		{
			return this.Clone();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void OnPropertyChanged(string propertyName)
		{
			// Copying the handler first means a subscriber removed on another thread between the
			// null check and the call cannot cause a NullReferenceException.
			var propertyChanged = this.PropertyChanged;
			if (propertyChanged != null)
			{
				propertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
