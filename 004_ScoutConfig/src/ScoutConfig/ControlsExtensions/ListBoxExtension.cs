/*
 * Adds an attachable AutoScroll flag for ListBox, kept alongside a second property that holds the
 * AutoScrollHandler doing the work. SetAutoScroll disposes and clears any existing handler, stores
 * the flag, and attaches a fresh handler only when the flag is true.
 */
using System.Windows;
using System.Windows.Controls;

namespace ScoutConfig.ControlsExtensions
{
	public static class ListBoxExtension
	{
		public static readonly DependencyProperty AutoScrollProperty =
			DependencyProperty.RegisterAttached("AutoScroll",
			typeof(bool), typeof(ListBox),
			new PropertyMetadata(false));

		public static readonly DependencyProperty AutoScrollHandlerProperty =
			DependencyProperty.RegisterAttached("AutoScrollHandler",
			typeof(AutoScrollHandler), typeof(ListBox));

		public static bool GetAutoScroll(ListBox instance)
		{
			// A null list box reads as false.
			return instance != null && (bool)instance.GetValue(AutoScrollProperty);
		}

		public static void SetAutoScroll(ListBox instance, bool value)
		{
			if (instance == null)
				return;

			AutoScrollHandler handler;
			if ((handler = (AutoScrollHandler)instance.GetValue(AutoScrollHandlerProperty)) != null)
			{
				handler.Dispose();
				instance.SetValue(AutoScrollHandlerProperty, null);
			}

			instance.SetValue(AutoScrollProperty, value);

			if (value)
				instance.SetValue(AutoScrollHandlerProperty, new AutoScrollHandler(instance));
		}

	}
}
