using System.Collections.Generic;

namespace QuaneRen.MP2003.TSServer.Service
{
	/// <summary>
	/// Очередь запросов, общая для нескольких потоков.
	/// </summary>
	internal class RequestQueue<T> where T : class
	{
		#region Public

		public void Enqueue(T item)
		{
			lock (queue)
			{
				queue.Enqueue(item);
			}
		}

		/// <summary>
		/// Возвращает следующий элемент или null, если очередь пуста.
		/// </summary>
		public T Dequeue()
		{
			lock (queue)
			{
				if (queue.Count == 0)
					return null;
				return queue.Dequeue();
			}
		}

		public int Count
		{
			get
			{
				lock (queue)
				{
					return queue.Count;
				}
			}
		}

		public void Clear()
		{
			lock (queue)
			{
				queue.Clear();
			}
		}

		#endregion
		#region Private data

		private Queue<T> queue = new Queue<T>();

		#endregion
	}
}
