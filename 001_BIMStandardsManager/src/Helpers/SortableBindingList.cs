using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace BIMStandardsManager.Helpers
{
    /// <summary>
    /// A binding list a DataGridView can sort by clicking a column header. It wraps the list it is
    /// given, so adds and removes reach that list; sorting reorders that list too. Its columns are
    /// T's properties whatever the type of the first item (Mono's grid would otherwise take them
    /// from the first item, and fail on items of another subclass).
    /// </summary>
    public class SortableBindingList<T> : BindingList<T>, ITypedList
    {
        private bool _isSorted;
        private ListSortDirection _sortDirection = ListSortDirection.Ascending;
        private PropertyDescriptor _sortProperty;

        public SortableBindingList()
        {
        }

        public SortableBindingList(IList<T> list)
            : base(list)
        {
        }

        protected override bool SupportsSortingCore
        {
            get { return true; }
        }

        protected override bool IsSortedCore
        {
            get { return _isSorted; }
        }

        protected override ListSortDirection SortDirectionCore
        {
            get { return _sortDirection; }
        }

        protected override PropertyDescriptor SortPropertyCore
        {
            get { return _sortProperty; }
        }

        protected override void ApplySortCore(PropertyDescriptor prop, ListSortDirection direction)
        {
            List<T> items = new List<T>(this.Items);
            // List.Sort is not stable; ties keep no particular order.
            items.Sort((a, b) =>
            {
                int result = Comparer.Default.Compare(prop.GetValue(a), prop.GetValue(b));
                return direction == ListSortDirection.Ascending ? result : -result;
            });

            bool raise = this.RaiseListChangedEvents;
            this.RaiseListChangedEvents = false;
            for (int i = 0; i < items.Count; i++)
            {
                this.Items[i] = items[i];
            }
            this.RaiseListChangedEvents = raise;

            _sortProperty = prop;
            _sortDirection = direction;
            _isSorted = true;
            OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
        }

        public PropertyDescriptorCollection GetItemProperties(PropertyDescriptor[] listAccessors)
        {
            return TypeDescriptor.GetProperties(typeof(T));
        }

        public string GetListName(PropertyDescriptor[] listAccessors)
        {
            return typeof(T).Name;
        }

        protected override void RemoveSortCore()
        {
            _isSorted = false;
            _sortProperty = null;
            OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
        }
    }
}
