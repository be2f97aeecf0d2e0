using System;
using System.Collections;
using System.Collections.Generic;

namespace QuaneRen.MP2003.CommonUnits.EntityBase
{
	/// <summary>
	/// Неизменяемый снаружи набор сущностей, которые умеют копироваться и сравниваться
	/// по содержимому. Снимок берется в конструкторе: изменения исходного списка
	/// в набор не попадают.
	/// </summary>
	[Serializable]
	public class EntityCollectionBase<T> : IEnumerable<T>, IClonableTo<EntityCollectionBase<T>>
		where T : class, IClonableTo<T>, new()
	{
		protected List<T> items;

		public EntityCollectionBase(IEnumerable<T> items)
		{
			if (items == null)
			{
				throw new ArgumentNullException("items");
			}

			this.items = new List<T>(items);
		}

		public int Count
		{
			get { return items.Count; }
		}

		public T this[int index]
		{
			get { return items[index]; }
		}

		#region IClonableTo<EntityCollectionBase<T>> Members

		/// <summary>
		/// Заменяет элементы target копиями элементов этого набора.
		/// </summary>
		public void CloneTo(EntityCollectionBase<T> target)
		{
			if (target == null)
			{
				throw new ArgumentNullException("target");
			}

			List<T> copies = new List<T>(items.Count);
			foreach (T item in items)
			{
				T copy = new T();
				item.CloneTo(copy);
				copies.Add(copy);
			}
			target.items = copies;
		}

		/// <summary>
		/// Наборы равны, если в них одинаковое число элементов и элементы на одних
		/// и тех же местах равны по содержимому.
		/// </summary>
		public bool EqualsByContent(EntityCollectionBase<T> target)
		{
			if (target == null || target.items.Count != items.Count)
			{
				return false;
			}

			for (int index = 0; index < items.Count; index++)
			{
				if (!items[index].EqualsByContent(target.items[index]))
				{
					return false;
				}
			}

			return true;
		}

		#endregion

		#region IEnumerable<T> Members

		public IEnumerator<T> GetEnumerator()
		{
			return items.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return items.GetEnumerator();
		}

		#endregion
	}
}
