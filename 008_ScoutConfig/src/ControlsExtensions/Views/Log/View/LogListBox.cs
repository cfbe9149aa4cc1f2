using System.Collections.Specialized;
using System.Windows.Controls;

namespace ScoutConfig.ControlsExtensions.Views.Log.View
{
    /// <summary>
    /// The list of log lines: with AutoScroll on it keeps the newest line in view.
    /// </summary>
    public class LogListBox : ListBox
    {
        public bool AutoScroll { get; set; }

        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
            if (AutoScroll && e.Action == NotifyCollectionChangedAction.Add && Items.Count > 0)
            {
                ScrollIntoView(Items[Items.Count - 1]);
            }
        }
    }
}
