using System;
using System.Threading;

namespace QuaneRen.MP2003.CommonUnits.MonitoredPoolSupport
{
	/// <summary>
	/// Пул с наблюдением: таймер раз в TimerPeriod уничтожает свободные объекты, не бывшие
	/// в работе дольше ItemOutOfUseLimit. Объекты берут через CreateMonitoredLeasePoolBounder.
	/// </summary>
	public abstract class MonitoredLeasePool<T> : LeasePool<MonitoredLeasePoolItem<T>>
	{
		private TimeSpan timerPeriod = Timeout.InfiniteTimeSpan;
		private TimeSpan itemOutOfUseLimit = Timeout.InfiniteTimeSpan;
		private Timer timer;
		private object timerLocker = new object();

		protected abstract T CreateNewMonitoredItem();

		protected abstract void DisposeMonitoredItem(T item);

		/// <summary>
		/// Период проверки пула; действует со следующего StartTimer. По умолчанию бесконечен
		/// (таймер не срабатывает).
		/// </summary>
		public TimeSpan TimerPeriod
		{
			get
			{
				return timerPeriod;
			}
			set
			{
				timerPeriod = value;
			}
		}

		/// <summary>
		/// Сколько свободный объект может не использоваться, прежде чем его уничтожат.
		/// По умолчанию бесконечно.
		/// </summary>
		public TimeSpan ItemOutOfUseLimit
		{
			get
			{
				return itemOutOfUseLimit;
			}
			set
			{
				itemOutOfUseLimit = value;
			}
		}

		public void StartTimer()
		{
			lock (timerLocker)
			{
				if (timer != null)
				{
					timer.Dispose();
				}
				timer = new Timer(OnTimer, null, timerPeriod, timerPeriod);
			}
		}

		public void StopTimer()
		{
			lock (timerLocker)
			{
				if (timer != null)
				{
					timer.Dispose();
					timer = null;
				}
			}
		}

		/// <summary>
		/// Берет объект из пула; Dispose ограничителя возвращает его (или убирает, если
		/// выставлен NeedToRemoveFromPool).
		/// </summary>
		public MonitoredLeasePoolBounder<T> CreateMonitoredLeasePoolBounder()
		{
			return new MonitoredLeasePoolBounder<T>(this, Lease());
		}

		/// <summary>
		/// Уничтожает свободные объекты, не использовавшиеся дольше ItemOutOfUseLimit.
		/// </summary>
		public void RemoveOutOfUseItems()
		{
			if (itemOutOfUseLimit == Timeout.InfiniteTimeSpan)
			{
				return;
			}
			DateTime limit = DateTime.Now - itemOutOfUseLimit;
			RemoveFreeItems(delegate(MonitoredLeasePoolItem<T> item) { return item.LastReleaseTime < limit; });
		}

		public override void Dispose()
		{
			StopTimer();
			base.Dispose();
		}

		protected override MonitoredLeasePoolItem<T> CreateNewItem()
		{
			return new MonitoredLeasePoolItem<T>(CreateNewMonitoredItem());
		}

		protected override void DisposeItem(MonitoredLeasePoolItem<T> item)
		{
			DisposeMonitoredItem(item.Item);
		}

		private void OnTimer(object state)
		{
			// A failing dispose must not end the timer thread; the item is already out of the pool.
			try
			{
				RemoveOutOfUseItems();
			}
			catch (Exception ex)
			{
				QuaneRen.Globals.Log.Write(ex, this);
			}
		}
	}
}
