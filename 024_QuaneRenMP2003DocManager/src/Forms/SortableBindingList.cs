/*
 * Extends BindingList<T> so a bound grid can sort it by any column. ApplySortCore reorders the
 * inner list in place by the column's property value and records the property and direction for
 * the Core getters. It then raises a Reset so the grid redraws every row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace QuaneRen.MP2003.DocManager.Forms
{
	/// <summary>
	/// Список для привязки к таблице, сортируемый щелчком по заголовку столбца (по значению свойства).
	/// </summary>
	internal class SortableBindingList<T> : BindingList<T>
	{
		private bool isSorted;
		private ListSortDirection sortDirection;
		private PropertyDescriptor sortProperty;

		protected override bool SupportsSortingCore
		{
			get { return true; }
		}

		protected override bool IsSortedCore
		{
			get { return isSorted; }
		}

		protected override ListSortDirection SortDirectionCore
		{
			get { return sortDirection; }
		}

		protected override PropertyDescriptor SortPropertyCore
		{
			get { return sortProperty; }
		}

		protected override void ApplySortCore(PropertyDescriptor prop, ListSortDirection direction)
		{
			// The cast holds when the inner list is a List<T>, as it is with the parameterless
			// constructor. Comparer.Default compares IComparable values and puts null before any
			// value.
			List<T> items = (List<T>)Items;
			Comparer comparer = Comparer.Default;
			items.Sort(delegate(T a, T b)
			{
				int result = comparer.Compare(prop.GetValue(a), prop.GetValue(b));
				return direction == ListSortDirection.Ascending ? result : -result;
			});
			sortProperty = prop;
			sortDirection = direction;
			isSorted = true;
			OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
		}

		protected override void RemoveSortCore()
		{
			// Only the sort flags are cleared; the items keep their current order.
			isSorted = false;
			sortProperty = null;
		}
	}
}
