/*
 * Every member locks the private list, so single calls never interleave. A sequence of calls, such
 * as reading Count and then indexing, is not atomic. While processing runs, only the gate thread
 * removes items, so appends by other threads just extend the list past the count it read.
 */
using System.Collections;
using System.Collections.Generic;

namespace QuaneRen.MP2003.TSServer.Service
{
	/// <summary>
	/// Список ожидающих операций, общий для нескольких потоков.
	/// </summary>
	internal class RequestList<T> : IEnumerable<T> where T : class
	{
		#region Public

		public void Add(T item)
		{
			lock (list)
			{
				list.Add(item);
			}
		}

		public T this[int index]
		{
			get
			{
				lock (list)
				{
					return list[index];
				}
			}
		}

		public void RemoveAt(int index)
		{
			lock (list)
			{
				list.RemoveAt(index);
			}
		}

		public int Count
		{
			get
			{
				lock (list)
				{
					return list.Count;
				}
			}
		}

		public void Clear()
		{
			lock (list)
			{
				list.Clear();
			}
		}

		/// <summary>
		/// Перебирает копию списка, снятую под блокировкой.
		/// </summary>
		public IEnumerator<T> GetEnumerator()
		{
			List<T> copy;
			lock (list)
			{
				// The snapshot is taken under the lock, so iteration needs no lock and never sees
				// later changes; the items themselves are shared with the list.
				copy = new List<T>(list);
			}
			return copy.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		#endregion
		#region Private data

		private List<T> list = new List<T>();

		#endregion
	}
}
