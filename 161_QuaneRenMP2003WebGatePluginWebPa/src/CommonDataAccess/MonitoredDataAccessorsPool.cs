/*
 * Specializes the generic accessor pool so that each pooled item wraps a database accessor
 * supplied by a subclass. It also adds an optional periodic sweep that disposes idle accessors
 * left unused too long. A System.Threading.Timer fires every PoolTimerPeriod milliseconds. Its
 * callback takes accessorListsLocker, picks the idle accessors whose last use is older than
 * AccessorOutOfUseTimeLimit, marks them for removal and disposes them, which takes them out of the
 * pool through PooledAccessor.Dispose. Releasing an accessor stamps its last-use time before
 * handing it back, so the sweep measures time since release.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace QuaneRen.MP2003.WebGate.Plugin.WebPartCore.CommonDataAccess
{
	public abstract class MonitoredDataAccessorsPool<T> : DataAccessorsPool<PooledAccessor>, IDisposable
	{
		private Timer timer;
		/// <summary>
		/// -1 means unset; LaunchTimer throws for any value at or below zero.
		/// </summary>
		private int poolTimerPeriod = -1;
		/// <summary>
		/// Milliseconds; the sweep does nothing while this is zero or negative.
		/// </summary>
		private int acessorOutOfUseTimeLimit = -1;
        
        public MonitoredDataAccessorsPool()
		{
		}

		protected override PooledAccessor CreateNewDataAccessor()
		{
			// The new accessor holds this pool so that its Dispose can return it here or remove
			// it.
			return new PooledAccessor(CreateNewAccessor(), this);
		}

		protected override void DisposeAccessor(PooledAccessor accessor)
		{
			accessor.Close();
			// Setting the flag before Dispose makes PooledAccessor.Dispose remove the accessor
			// from the pool instead of releasing it back.
			accessor.NeedToRemoveFromPool = true;
			accessor.Dispose();
		}

		protected abstract IDbAccessor CreateNewAccessor();

		public bool TimerLaunched
		{
			get
			{
				return timer != null;
			}
			// Setting true while a timer already runs keeps that timer; setting true with a
			// non-positive period throws from LaunchTimer.
			set
			{
                lock (accessorListsLocker)
                {
                    if (!value)
                        StopTimer();
                    else if (timer == null)
                        LaunchTimer();
                }
			}
		}

		public int AccessorOutOfUseTimeLimit
		{
			get
			{
				return acessorOutOfUseTimeLimit;
			}
			set
			{
                lock (accessorListsLocker)
                {
				    acessorOutOfUseTimeLimit = value;
                }
			}
		}

		public int PoolTimerPeriod
		{
			get
			{
				return poolTimerPeriod;
			}
			set
			{
                lock (accessorListsLocker)
                {
                    // Remember whether a timer was running, because a period change replaces it;
                    // with a new period of zero or less the timer stays stopped.
                    bool createTimer = TimerLaunched;
                    StopTimer();
                    poolTimerPeriod = value;
                    if (createTimer && poolTimerPeriod > 0)
                        LaunchTimer();
                }
			}
		}

		public void LaunchTimer()
		{
			if (poolTimerPeriod <= 0)
				throw new InvalidOperationException(CommonDataAccessStrings.MonitorTimerStartError);
			StopTimer();
			// The period is both due time and interval, so the first sweep comes one period after
			// launch; 60000 sweeps once a minute.
			timer = new Timer(TimerCallbackMethod, null, poolTimerPeriod, poolTimerPeriod);
		}

		public void StopTimer()
		{
			if (timer != null)
			{
				timer.Dispose();
				timer = null;
			}
		}

		private void TimerCallbackMethod(object state)
		{
            lock (accessorListsLocker)
            {
                if (acessorOutOfUseTimeLimit > 0)
                {
                    // Example: a limit of 300000 at 12:10:00 gives 12:05:00, and idle accessors
                    // last used before that are removed.
                    DateTime permissibleTime = DateTime.Now.AddMilliseconds(-acessorOutOfUseTimeLimit);
                    // Candidates are gathered here before any is disposed, so whatever disposal
                    // does to the pool happens outside the enumeration of idleAccessors.
                    List<PooledAccessor> forRemove = new List<PooledAccessor>();
                    lock (accessorListsLocker)
                    {
                        foreach (PooledAccessor accessor in idleAccessors)
                        {
                            if (accessor.LastUseTime < permissibleTime)
                            {
                                forRemove.Add(accessor);
                            }
                        }
                        foreach (PooledAccessor accessor in forRemove)
                        {
                            accessor.NeedToRemoveFromPool = true;
                            accessor.Dispose();
                        }
                    }
                }
            }
		}

		public override void ReleaseAccessor(PooledAccessor accessor)
		{
			// This timestamp, set before the base class takes the accessor back, is what the idle
			// sweep compares against.
			accessor.ResetLastUseTime();
			base.ReleaseAccessor(accessor);
		}

		#region IDisposable Members

		public override void Dispose()
		{
			// The timer is stopped first so that no sweep starts while the base class tears the
			// pool down.
			StopTimer();
			base.Dispose();
		}

		#endregion
	}
}
