/*
 * Wraps a DataPack for data binding by pulling one numeric reading out of whichever known pack
 * type it is and pairing it with a local timestamp. The constructor stores that reading as
 * SourceValue when the pack is source data, or as Value otherwise. Every property setter raises
 * PropertyChanged so bound views refresh. GetFiltererOrSourceValue then reads back whichever of
 * the two was filled.
 */
using Scout.MT600.Packs.DataPacks;
using System;
using System.ComponentModel;

namespace ScoutConfig.Terminal
{
	public class DataPackExtension : INotifyPropertyChanged
	{
		DateTime _time;
		double? _sourceValue;
		double? _value;
		DataPack _pack;

		/// <summary>
		/// The pack must be non-null, because its timestamp is read unconditionally below.
		/// </summary>
		public DataPackExtension(DataPack pack)
		{
			Pack = pack;
			double? val = null;

			// The first matching type wins. Any other pack type leaves val null, so neither
			// SourceValue nor Value is set.
			if (pack is StateBytePack)
				val = (pack as StateBytePack).State;
			else if (pack is StateSBytePack)
				val = (pack as StateSBytePack).State;
			else if (pack is StateUShortPack)
				val = (pack as StateUShortPack).State;
			else if (pack is StateUIntPack)
				val = (pack as StateUIntPack).State;
			else if (pack is StateShortPack)
				val = (pack as StateShortPack).State;
			else if (pack is StateIntPack)
				val = (pack as StateIntPack).State;
			else if (pack is StateFloatPack)
				val = (pack as StateFloatPack).State;
			else if (pack is ErrorFlagsPack)
				val = (pack as ErrorFlagsPack).FlagsValue;
			else if (pack is ErrorFlagsDutPack)
				val = (pack as ErrorFlagsDutPack).FlagsValue;
            else if (pack is AccelBrakePack)
                val = (pack as AccelBrakePack).Speed;
            else if (pack is StateFlagsPack)
                val = (pack as StateFlagsPack).FlagsValue;

			if (val != null)
			{
				if (pack.IsSourceData)
					SourceValue = (double)val;
				else
					Value = (double)val;
			}

		    // A pack time equal to 1970-01-01 00:00 is treated as unset and replaced by the
		    // current time.
		    Time = pack.DateTimeFixed == new DateTime(1970, 1, 1, 0, 0, 0)
		        ? DateTime.Now.ToLocalTime()
		        : pack.DateTimeFixed.ToLocalTime();
		}

		public DateTime Time
		{
			get { return _time; }
			set
			{
				_time = value;
				OnPropertyChanged("Time");
			}
		}

		public double? SourceValue
		{
			get { return _sourceValue; }

			set
			{
				_sourceValue = value;
				OnPropertyChanged("SourceValue");
			}
		}

		public double? Value
		{
			get { return _value; }
			set
			{
				_value = value;
				OnPropertyChanged("Value");
			}
		}

		/// <summary>
		/// Value takes precedence. For example, Value null and SourceValue 4.5 returns 4.5, while
		/// both null returns 0.0, the same as a real zero reading.
		/// </summary>
		public double GetFiltererOrSourceValue()
		{
			if (Value != null)
				return (double) Value;
			else if (SourceValue != null)
				return (double) SourceValue;
			return 0.0;
		}

		public DataPack Pack
		{
			get { return _pack; }
			set
			{
				_pack = value;
				OnPropertyChanged("Pack");
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged(string propertyName)
		{
			// Copying to a local keeps the null check and the invoke on the same delegate, even if
			// a handler unsubscribes in between.
			PropertyChangedEventHandler handler = PropertyChanged;
			if (handler != null)
				handler(this, new PropertyChangedEventArgs(propertyName));
		}


	    public override string ToString()
	    {
	        return _pack.ToString();
	    }
	}
}
