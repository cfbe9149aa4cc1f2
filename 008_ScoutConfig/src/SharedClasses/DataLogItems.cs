/*
 * Log collection that can cap its size, dropping the oldest items as new ones arrive. The cap
 * applies while UseMaxQuantityLimit is true, which is the default.
 */
using System.Collections.Generic;
using System.Text;

namespace ScoutConfig.SharedClasses
{
    public class DataLogItems : ObservableCollectionEx<DataLogItem>
    {
        private readonly int _maxQuantity;

        public bool UseMaxQuantityLimit { get; set; }
        
        public DataLogItems(int quantity)
        {
            _maxQuantity = quantity;
            UseMaxQuantityLimit = true;
        }

        public void Enqueue(List<DataLogItem> dataLogItems)
        {
            foreach (var dataLogItem in dataLogItems)
            {
                Add(dataLogItem);
            }
        }

        protected override void InsertItem(int index, DataLogItem item)
        {
            base.InsertItem(index, item);

            // With a cap of 1000, the 1001st insert removes the item at index 0, and each removal
            // raises its own change event. Re-enabling the limit trims only on the next insert.
            if (UseMaxQuantityLimit)
                while (Count > _maxQuantity)
                {
                    RemoveAt(0);
                }
        }

        public override string ToString()
        {
            var sBuilder = new StringBuilder();
            foreach (var item in this)
            {
                sBuilder.AppendLine(item.LogString);
            }

            return sBuilder.ToString();
        }
    }
}
