/*
 * Wraps a database accessor as a pool item and turns Dispose into a return to that pool. Normally
 * Dispose hands the accessor back through ReleaseAccessor. When NeedToRemoveFromPool is set, it
 * instead clears the flag, removes itself from the pool, closes and really disposes. It records
 * when it was created and when it was last released, and the monitored pool uses these times to
 * find idle accessors.
 */
using System;

namespace QuaneRen.MP2003.WebGate.Plugin.WebPartCore.CommonDataAccess
{
	public class PooledAccessor : DbAccessContext, IDisposable
	{
		private DataAccessorsPool<PooledAccessor> accessorsPool;
		/// <summary>
		/// Starts at construction time, so an accessor that was never released counts as last used
		/// at its creation.
		/// </summary>
		private DateTime lastUseTime = DateTime.Now;
		private DateTime creationTime = DateTime.Now;
		private bool needToRemoveFromPool;

		public PooledAccessor(IDbAccessor accessor, DataAccessorsPool<PooledAccessor> eAccessorsPool) :
			base(accessor)
		{
			if (accessor == null)
				throw new DataAccessException(String.Format(CommonDataAccessStrings.ParameterCouldNotBeNull, "accessor"), "PooledAccessor", "public PooledAccessor(IDbAccessor accessor, DataAccessorsPool<PooledAccessor> eAccessorsPool)");
			if (eAccessorsPool == null)
				throw new DataAccessException(String.Format(CommonDataAccessStrings.ParameterCouldNotBeNull, "eAccessorsPool"), "PooledAccessor", "public PooledAccessor(IDbAccessor accessor, DataAccessorsPool<PooledAccessor> eAccessorsPool)");
			this.accessorsPool = eAccessorsPool;
		}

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

		public DateTime LastUseTime
		{
			get
			{
				return lastUseTime;
			}
		}

		public DateTime CreationTime
		{
			get
			{
				return creationTime;
			}
		}

		public void ResetLastUseTime()
		{
			lastUseTime = DateTime.Now;
		}

		#region IDisposable Members

		public override void Dispose()
		{
            // Callers set NeedToRemoveFromPool before calling Dispose to choose removal; otherwise
            // Dispose only returns the accessor to the pool.
            if (!needToRemoveFromPool)
                accessorsPool.ReleaseAccessor(this);
            else
            {
                needToRemoveFromPool = false;
                accessorsPool.RemoveFromPool(this);
                Close();
                base.Dispose();
            }
		}

		#endregion
	}
}
