using System;
using System.Collections.Generic;
using System.Threading;

namespace QuaneRen.MP2003.CommonUnits.MonitoredPoolSupport
{
	/// <summary>
	/// Пул объектов, выдаваемых во временное пользование. Объекты создаются по мере нужды,
	/// пока их не больше PoolSize; когда все выданы, Lease ждет возврата.
	/// </summary>
	public abstract class LeasePool<T> : IDisposable where T : class
	{
		private List<T> freeItems = new List<T>();
		private int itemCount;
		private int poolSize = int.MaxValue;
		private bool disposed;
		private object locker = new object();

		/// <summary>
		/// Наибольшее число объектов пула (выданных и свободных); по умолчанию не ограничено.
		/// </summary>
		public int PoolSize
		{
			get
			{
				return poolSize;
			}
			set
			{
				if (value < 1)
				{
					throw new ArgumentOutOfRangeException("value");
				}
				lock (locker)
				{
					poolSize = value;
					Monitor.PulseAll(locker);
				}
			}
		}

		protected abstract T CreateNewItem();

		protected abstract void DisposeItem(T item);

		/// <summary>
		/// Выдает свободный объект или создает новый; если пул полон, ждет возврата.
		/// </summary>
		public T Lease()
		{
			lock (locker)
			{
				while (true)
				{
					if (disposed)
					{
						throw new ObjectDisposedException(GetType().Name);
					}
					if (freeItems.Count > 0)
					{
						T item = freeItems[freeItems.Count - 1];
						freeItems.RemoveAt(freeItems.Count - 1);
						return item;
					}
					if (itemCount < poolSize)
					{
						itemCount++;
						break;
					}
					Monitor.Wait(locker);
				}
			}

			// The new item is made outside the lock; a failure gives its place back.
			try
			{
				return CreateNewItem();
			}
			catch
			{
				lock (locker)
				{
					itemCount--;
					Monitor.Pulse(locker);
				}
				throw;
			}
		}

		/// <summary>
		/// Возвращает объект в пул (после Dispose пула объект уничтожается).
		/// </summary>
		public void Release(T item)
		{
			lock (locker)
			{
				if (!disposed)
				{
					freeItems.Add(item);
					Monitor.Pulse(locker);
					return;
				}
				itemCount--;
			}
			DisposeItem(item);
		}

		/// <summary>
		/// Убирает выданный объект из пула и уничтожает его.
		/// </summary>
		public void Remove(T item)
		{
			lock (locker)
			{
				itemCount--;
				Monitor.Pulse(locker);
			}
			DisposeItem(item);
		}

		/// <summary>
		/// Уничтожает свободные объекты, для которых match дает true.
		/// </summary>
		protected void RemoveFreeItems(Predicate<T> match)
		{
			List<T> removed;
			lock (locker)
			{
				removed = freeItems.FindAll(match);
				freeItems.RemoveAll(match);
				itemCount -= removed.Count;
				Monitor.PulseAll(locker);
			}
			foreach (T item in removed)
			{
				DisposeItem(item);
			}
		}

		/// <summary>
		/// Уничтожает свободные объекты; выданные уничтожаются при возврате.
		/// </summary>
		public virtual void Dispose()
		{
			lock (locker)
			{
				disposed = true;
				Monitor.PulseAll(locker);
			}
			RemoveFreeItems(delegate(T item) { return true; });
		}
	}
}
