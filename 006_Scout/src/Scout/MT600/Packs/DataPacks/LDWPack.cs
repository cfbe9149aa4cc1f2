/*
 * Wraps the single state byte of StateBytePack as an LDWStates value and prints it as a localized
 * name followed by the field separator.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text;

namespace Scout.MT600.Packs.DataPacks
{
	public class LDWPack : StateBytePack
	{
		/// <summary>
		/// Casts straight to and from State, so any byte round-trips unchanged, whether or not the
		/// enum defines it.
		/// </summary>
		public LDWStates LDWValue
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return (LDWStates)State; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { State = (byte)value; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToShortString()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(LDWValue.ToLocalizationString());
            sb.Append(Properties.Resources.PacksFieldsSeparator);
			return sb.ToString();
		}

		public enum LDWStates : byte
		{
			NoReformation = 0x00,
			LeftReformation = 0x01,
			RightReformation = 0x02
		}
	}

	public static class LDWStatesExtensions
	{
		#region LocalizationExtension

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static String ToLocalizationString(this LDWPack.LDWStates type)
		{
			switch (type)
			{
				case LDWPack.LDWStates.NoReformation:
					return Properties.Resources.LDW_LDWStates_NoReformation;
				case LDWPack.LDWStates.LeftReformation:
					return Properties.Resources.LDW_LDWStates_LeftReformation;
				case LDWPack.LDWStates.RightReformation:
					return Properties.Resources.LDW_LDWStates_RightReformation;
				default:
					// Values outside the three named members fall back to the enum's own ToString,
					// which for an undefined value such as 5 gives the number "5".
					return type.ToString();
			}
		}

		#endregion
	}
}
