/*
 * Mirrors a list of objects into a WinForms ListView and reports selection in terms of those
 * objects. Each row comes from a supplied delegate or the overridable GetListViewItem, and the
 * source object is kept in the row's Tag so rows map back to items. Initialize must run before
 * other calls, through a constructor or after the parameterless one.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;


namespace QuaneRen.MP2003.WebGate.Plugin.WebGateSql.GUI
{
    class ListViewReflector<T>
        where T : class
    {

        public delegate void OnSelectedItemChangedHandler(object sender, T selectedItem);
        public event OnSelectedItemChangedHandler OnSelectedItemChanged;

        public delegate ListViewItem GetListViewItemHandler(T itemToBeReflected);
        /// <summary>
        /// When set, this is used instead of GetListViewItem for every row.
        /// </summary>
        protected GetListViewItemHandler getListViewItemHandler;

        protected IList<T> items;
        protected ListView listView;

        public ListViewReflector()
        {
        }

        public ListViewReflector(IList<T> items, ListView listView)
        {
            Initialize(items, listView);
        }

        public ListViewReflector(IList<T> items, ListView listView, GetListViewItemHandler getListViewItemHandler)
            : this(items, listView)
        {
            this.getListViewItemHandler = getListViewItemHandler;
        }

        void ListViewSelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (OnSelectedItemChanged != null)
            {
                // Passes default(T), which is null for a class, once the selection is cleared.
                OnSelectedItemChanged(this, IsSelected ? SelectedItem : default(T));
            }
        }

        public void Initialize(IList<T> items, ListView listView)
        {
            this.items = items;
            this.listView = listView;
            listView.SelectedIndexChanged += ListViewSelectedIndexChanged;
        }

        public void ReflectAll()
        {
            listView.Items.Clear();
            listView.BeginUpdate();
            foreach (T i in items)
            {
                ListViewItem item = getListViewItemHandler == null ? GetListViewItem(i) : getListViewItemHandler(i);
                item.Tag = i;
                listView.Items.Add(item);
            }

            listView.EndUpdate();
        }

        public void SelectItem(T itemToSelect)
        {
            foreach (ListViewItem item in listView.Items)
            {
                // T is constrained only to class, so == compares references and an equal but
                // distinct object is not matched.
                if ((T)item.Tag == itemToSelect)
                {
                    item.Selected = true;
                    return;
                }
            }

            throw new ArgumentException();
        }

        public void AddItem(T itemToAdd)
        {
            // Also appends to the shared list, so a later ReflectAll still shows the new row.
            items.Add(itemToAdd);
            ListViewItem item = getListViewItemHandler == null ? GetListViewItem(itemToAdd) : getListViewItemHandler(itemToAdd);
            item.Tag = itemToAdd;
            listView.Items.Add(item);
            // Selecting the row raises SelectedIndexChanged and so OnSelectedItemChanged.
            item.Selected = true;
        }

        public bool IsSelected
        {
            get { return listView.SelectedIndices.Count > 0; }
        }

        public T SelectedItem
        {
            get
            {
                if (!IsSelected)
                {
                    throw new InvalidOperationException();
                }

                // Only the first selected index is used when several rows are selected.
                return listView.Items[listView.SelectedIndices[0]].Tag as T;
            }
        }

        /// <summary>
        /// Called only when no delegate was given; subclasses override it to build rows.
        /// </summary>
        protected virtual ListViewItem GetListViewItem(T itemToBeReflected)
        {
            return null;
        }
    }
}
