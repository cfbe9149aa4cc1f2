/*
 * Wraps one named filter with a selection flag for binding. Each set of IsSelected, even to the
 * same value, stores it, raises ChangeSelectedItem with this item as sender, and only then raises
 * the property change.
 */
using System;
using ScoutConfig.Common.MVVM;

namespace ScoutConfig.Common.Log.ViewModel
{
    public class FilterItem:ViewModelBase
    {
       private bool _isSelected;

       public FilterItem(bool isSelected, string filterName)
       {
           IsSelected = isSelected;
           FilterName = filterName;
       }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                if (ChangeSelectedItem != null)
                {
                    ChangeSelectedItem(this, EventArgs.Empty);
                }
                OnPropertyChanged("IsSelected");
            }
        }

        public string FilterName { get; set; }

        public event EventHandler ChangeSelectedItem;
    }
}
