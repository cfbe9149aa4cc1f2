/*
 * A list of MainPreferenceType values that raises ParameterListUpdated only when items are added
 * through AddParameter.
 */
namespace Scout.MT600.Configuration
{
	using System;
	using System.Collections.Generic;
	using System.Runtime.CompilerServices;

	public class ColumnParameterList : List<MainPreferenceType>
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddParameter(MainPreferenceType parameter)
		{
			Add(parameter);
			OnOnUpdateParameterList();
		}

		public event Action ParameterListUpdated;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnOnUpdateParameterList()
		{
			// Copying the delegate first stops it from turning null between the check and the call
			// if a handler unsubscribes.
			Action handler = ParameterListUpdated;
			if (handler != null) handler();
		}
	}
}
