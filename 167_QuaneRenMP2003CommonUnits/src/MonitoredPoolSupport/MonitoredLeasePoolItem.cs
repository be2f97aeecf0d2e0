using System;

namespace QuaneRen.MP2003.CommonUnits.MonitoredPoolSupport
{
	/// <summary>
	/// Объект пула вместе со временем его последнего возврата в пул.
	/// </summary>
	public class MonitoredLeasePoolItem<T>
	{
		private T item;
		private DateTime lastReleaseTime = DateTime.Now;

		public MonitoredLeasePoolItem(T item)
		{
			this.item = item;
		}

		public T Item
		{
			get
			{
				return item;
			}
		}

		public DateTime LastReleaseTime
		{
			get
			{
				return lastReleaseTime;
			}
			set
			{
				lastReleaseTime = value;
			}
		}
	}
}
