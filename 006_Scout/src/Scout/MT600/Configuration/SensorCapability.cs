/*
 * Describes one data type a sensor port can be set to: its captioned data type, parameter
 * templates, buttons, XML identifier, and output and fixed flags. Sensor picks a capability by
 * data type and copies its parameter defaults and buttons. Both clone methods build a new
 * capability and copy parameters through the parameter's own clone methods, while reusing the same
 * button objects.
 */
namespace Scout.MT600.Configuration
{
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Scout.Common.Enums;

	public class SensorCapability
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public SensorCapability(DataTypesWithCaption dataType, string xmlIdentifikator, bool isOutput, bool isFixed)
		{
			this.sensorButtons = new List<SensorButton>();
			this.DataType = dataType;
			this.Parameters = new List<PortParameterType>();
			this.XmlIdentifikator = xmlIdentifikator;
			this.IsOutput = isOutput;
			this.IsFixed = isFixed;
		}

		public DataTypesWithCaption DataType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.dataType;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.dataType = value;
			}
		}

		public List<PortParameterType> Parameters
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.portParameterType;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{
				this.portParameterType = value;
			}
		}

		public bool IsOutput
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.isOutput;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.isOutput = value;
			}
		}

		public bool IsFixed
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.isFixed;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.isFixed = value;
			}
		}

		public string XmlIdentifikator
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.xmlIdentifikator;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{
				this.xmlIdentifikator = value;
			}
		}

		/// <summary>
		/// Exposed as IEnumerable so outside code adds buttons through AddSensorButton, which keeps
		/// names unique.
		/// </summary>
		public IEnumerable<SensorButton> SensorButtons
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.sensorButtons;
			}
		}

		private List<SensorButton> sensorButtons;

		private DataTypesWithCaption dataType;

		/// <summary>
		/// Replaces the first button with the same Name in place, keeping its position, and appends
		/// otherwise. For example, adding A, then B, then a new A leaves two buttons, with the new
		/// A first.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddSensorButton(SensorButton button)
		{
			bool exists = false;
			for (int i = 0; i < this.sensorButtons.Count; i++)
			{
				var t = this.sensorButtons[i];
				if (t.Name == button.Name)
				{
					exists = true;
					this.sensorButtons[i] = button;
					break;
				}
			}

			if (!exists)
			{
				this.sensorButtons.Add(button);
			}
		}

		private List<PortParameterType> portParameterType;

		private bool isOutput;

		private bool isFixed;

		private string xmlIdentifikator;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public SensorCapability Clone()
		{
			var newSensorCapability = new SensorCapability(this.DataType, this.XmlIdentifikator, this.IsOutput, this.IsFixed);
			foreach (var param in this.Parameters)
			{
				newSensorCapability.Parameters.Add(param.Clone());
			}

			// Buttons go through AddSensorButton, so the copy has the same order and the same
			// button instances as this capability.
			foreach (var button in this.sensorButtons)
			{
				newSensorCapability.AddSensorButton(button);
			}

			return newSensorCapability;
		}

		/// <summary>
		/// Works the same as Clone, except that each parameter is copied through
		/// CloneAndUpdateCanbaseVersion with the given version.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public SensorCapability CloneAndUpdateCanbaseVersion(byte canBaseVersion)
		{
			var newSensorCapability = new SensorCapability(this.DataType, this.XmlIdentifikator, this.IsOutput, this.IsFixed);
			foreach (var param in this.Parameters)
			{
				newSensorCapability.Parameters.Add(param.CloneAndUpdateCanbaseVersion(canBaseVersion));
			}

			foreach (var button in this.sensorButtons)
			{
				newSensorCapability.AddSensorButton(button);
			}

			return newSensorCapability;
		}
	}
}
