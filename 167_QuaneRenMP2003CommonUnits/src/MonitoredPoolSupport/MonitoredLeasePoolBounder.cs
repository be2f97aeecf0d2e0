using System;

namespace QuaneRen.MP2003.CommonUnits.MonitoredPoolSupport
{
	/// <summary>
	/// Объект, взятый из пула на время using: Dispose возвращает его в пул, а при
	/// NeedToRemoveFromPool убирает из пула и уничтожает.
	/// </summary>
	public sealed class MonitoredLeasePoolBounder<T> : IDisposable
	{
		private MonitoredLeasePool<T> pool;
		private MonitoredLeasePoolItem<T> poolItem;
		private bool needToRemoveFromPool;
		private bool disposed;

		internal MonitoredLeasePoolBounder(MonitoredLeasePool<T> pool, MonitoredLeasePoolItem<T> poolItem)
		{
			this.pool = pool;
			this.poolItem = poolItem;
		}

		public T MonitoredPooledItem
		{
			get
			{
				return poolItem.Item;
			}
		}

		/// <summary>
		/// true - объект испорчен (например, ошибка доступа к данным) и в пул не вернется.
		/// </summary>
		public bool NeedToRemoveFromPool
		{
			get
			{
				return needToRemoveFromPool;
			}
			set
			{
				needToRemoveFromPool = value;
			}
		}

		public void Dispose()
		{
			if (disposed)
			{
				return;
			}
			disposed = true;
			if (needToRemoveFromPool)
			{
				pool.Remove(poolItem);
			}
			else
			{
				poolItem.LastReleaseTime = DateTime.Now;
				pool.Release(poolItem);
			}
		}
	}
}
