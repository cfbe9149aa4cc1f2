using System;
using System.Collections;
using System.ComponentModel;
using Telerik.Windows.Data;
using System.Collections.Specialized;

namespace ScoutConfig.ControlsExtensions.RadGridPager
{
    /// <summary>
    /// Represents the base for a paged collection view.
    /// </summary>
    public abstract class PagedCollectionViewBase : IEnumerable, IPagedCollectionView, INotifyPropertyChanged, INotifyCollectionChanged
    {
        #region Fields

        /// <summary>
        /// This is zero until PageSize is first set. The setter never lets it return to zero or
        /// below.
        /// </summary>
        private int _pageSize;
        private bool _isPageChanging;
        private int _pageIndex;

        #endregion Fields

        #region Public interface

        /// <summary>
        /// Occurs when the current page has been changed.
        /// </summary>
        public virtual event EventHandler<EventArgs> PageChanged;

        /// <summary>
        /// Occurs when the current page is about to change.
        /// </summary>
        public virtual event EventHandler<PageChangingEventArgs> PageChanging;

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public virtual event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Occurs when an item is added, removed, changed, moved, or the entire list is refreshed.
        /// </summary>
        public virtual event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>
        /// Gets the value that decides whether the current date item index can be changed.
        /// </summary>
        public virtual bool CanChangePage
        {
            // Paging is always allowed here unless a derived type overrides this.
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets a value indicating whether a page change is in process.
        /// </summary>
        public virtual bool IsPageChanging
        {
            get
            {
                return this._isPageChanging;
            }

            protected set
            {
                if (this._isPageChanging != value)
                {
                    this._isPageChanging = value;
                    this.RaisePropertyChanged("IsPageChanging");
                }
            }
        }

        /// <summary>
        /// Gets the total count of items in the underlying collection.
        /// </summary>
        public virtual int TotalItemCount
        {
            get
            {
                // This equals ItemCount unless a derived type overrides it.
                return this.ItemCount;
            }
        }

        /// <summary>
        /// Moves to the first page.
        /// </summary>
        /// <returns>
        /// true if the move succeeds; otherwise, false.
        /// </returns>
        public virtual bool MoveToFirstPage()
        {
            return this.MoveToPage(0);
        }
        /// <summary>
        /// Moves to the last page.
        /// </summary>
        /// <returns>
        /// true if the move succeeds; otherwise, false.
        /// </returns>
        public virtual bool MoveToLastPage()
        {
            // PageCount is at least 1, so the target index is never below 0. For example, 25 items
            // at PageSize 10 move to page 2, and 0 items move to page 0. The move is refused while
            // PageSize is still 0 or the count is reported as -1.
            return this.TotalItemCount != -1 && this.PageSize > 0 && this.MoveToPage(this.PageCount - 1);
        }
        /// <summary>
        /// Moves to the next page.
        /// </summary>
        /// <returns>
        /// true if the move succeeds; otherwise, false.
        /// </returns>
        public virtual bool MoveToNextPage()
        {
            return this.MoveToPage(this.PageIndex + 1);
        }

        /// <summary>
        /// Moves to the page at the specified index.
        /// </summary>
        /// <param name="pageIndex">The index of the page.</param>
        /// <returns>
        /// true if the move succeeds; otherwise, false.
        /// </returns>
        public virtual bool MoveToPage(int pageIndex)
        {
            if (pageIndex < -1 || (this.PageSize > 0 && this.TotalItemCount != -1 && pageIndex >= this.PageCount))
            {
                return false;
            }

            // OnPageChanging returns true when a handler cancelled. A cancelled move is refused,
            // except that a target of -1 is still applied.
            if (this.OnPageChanging(pageIndex) && pageIndex != -1)
            {
                return false;
            }

            // IsPageChanging is true only while the index is written. Each flip raises
            // PropertyChanged, so listeners see the flag go up and down around the change.
            this.IsPageChanging = true;
            this._pageIndex = pageIndex;
            this.IsPageChanging = false;

            // Notifications come after the index is stored, so handlers read the new PageIndex.
            // The order is the PageIndex property change, then PageChanged, then a Reset.
            this.RaisePropertyChanged("PageIndex");
            this.OnPageChanged();
            this.Refresh();
            return true;
        }

        /// <summary>
        /// Moves to the previous page.
        /// </summary>
        /// <returns>
        /// true if the move succeeds; otherwise, false.
        /// </returns>
        public virtual bool MoveToPreviousPage()
        {
            return this.PageIndex > 0 && this.MoveToPage(this.PageIndex - 1);
        }

        /// <summary>
        /// Gets the zero-based index of the current page.
        /// </summary>
        public virtual int PageIndex
        {
            get
            {
                return this._pageIndex;
            }
        }

        /// <summary>
        /// Gets or sets the number of items to display on a page. 
        /// </summary>
        public virtual int PageSize
        {
            get
            {
                return this._pageSize;
            }

            set
            {
                // Zero and negative sizes throw, so once a size is set, the division in PageCount
                // never divides by zero.
                if (value < 1)
                {
                    throw new ArgumentOutOfRangeException("value", "The PageSize of an paged collection should be positive.");
                }

                // Setting the same size raises nothing. Changing the size neither moves to another
                // page nor resets the view.
                if (this._pageSize != value)
                {
                    this._pageSize = value;
                    this.RaisePropertyChanged("PageSize");
                }
            }
        }

        /// <summary>
        /// Gets the number of items in the underlying collection.
        /// </summary>
        public abstract int ItemCount { get; }

        /// <summary>
        /// Retrieves an enumerator that iterates through all items in the collection.
        /// </summary>
        /// <returns>
        /// An enumerator that iterates through all items.
        /// </returns>
        public abstract IEnumerator GetEnumerator();

        #endregion Public interface

        #region Protected helpers

        /// <summary>
        /// Gets the number of pages, which items of this collection can be split in.
        /// </summary>
        private int PageCount
        {
            get
            {
                // The division rounds up, so a partly filled last page counts: 21 items at 10 per
                // page give 3 pages. An empty collection still reports one page.
                return Math.Max(1, (int)Math.Ceiling((double)this.ItemCount / (double)this.PageSize));
            }
        }

        /// <summary>
        /// Raises the PropertyChanged event.
        /// </summary>
        /// <param name="propertyName">The property name.</param>
        protected void RaisePropertyChanged(string propertyName)
        {
            this.OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Raises the PropertyChanged event.
        /// </summary>
        /// <param name="args">The PropertyChangedEventArgs instance created with the property name.</param>
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs args)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, args);
            }
        }

        /// <summary>
        /// Raises the PageChanging event.
        /// </summary>
        /// <param name="newPageIndex">The index of the new page.</param>
        /// <returns>true if the event was cancelled; otherwise, false.</returns>
        protected virtual bool OnPageChanging(int newPageIndex)
        {
            // With no subscribers, a page change is never cancelled.
            if (this.PageChanging != null)
            {
                PageChangingEventArgs args = new PageChangingEventArgs(newPageIndex);
                this.PageChanging(this, args);
                return args.Cancel;
            }

            return false;
        }

        /// <summary>
        /// Raises the PageChanged event.
        /// </summary>
        protected virtual void OnPageChanged()
        {
            if (this.PageChanged != null)
            {
                EventArgs args = EventArgs.Empty;
                this.PageChanged(this, args);
            }
        }

        /// <summary>
        /// Raises the CollectionChanged event.
        /// </summary>
        /// <param name="args">The CollectionChangedEventArgs instance created with the change.</param>
        protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs args)
        {
            if (this.CollectionChanged != null)
            {
                this.CollectionChanged(this, args);
            }
        }

        /// <summary>
        /// Reset tells bound controls to drop their items and enumerate GetEnumerator again, which
        /// is how the new page's content reaches them.
        /// </summary>
        private void Refresh()
        {
            this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        #endregion Protected helpers
    }
}
