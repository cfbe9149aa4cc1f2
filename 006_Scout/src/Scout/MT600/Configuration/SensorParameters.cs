/*
 * Wraps a collection of parameters so Sensor.Clone can hand its copied parameters to a constructor
 * overload. The collection passed in is stored as given, not copied, and only the constructor sets
 * it.
 */
namespace Scout.MT600.Configuration
{
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;

	public class SensorParameters
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public SensorParameters(ObservableCollection<Parameter> parameters)
		{
			this.Parameters = parameters;
		}

		public ObservableCollection<Parameter> Parameters
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.parameters;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{
				this.parameters = value;
			}
		}

		private ObservableCollection<Parameter> parameters;
	}
}
