/*
 * A bounded pool of data accessors, where a subclass supplies how accessors are created and
 * disposed. Each accessor is held in one of two lists, idle or in use, and both lists change only
 * while accessorListsLocker is held. LeaseAccessor reuses an idle accessor, or creates a new one
 * while fewer than PoolSize are in use, or else blocks on an AutoResetEvent. ReleaseAccessor and
 * RemoveFromPool signal that event. Dispose disposes idle accessors at once and starts a
 * background thread that disposes the rest as they come back.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace QuaneRen.MP2003.WebGate.Plugin.WebPartCore.CommonDataAccess
{
    public abstract class DataAccessorsPool<T> : IDisposable
    {
        /// <summary>
        /// Milliseconds the disposal thread waits on autoEvent before checking again. It therefore
        /// rechecks at least this often even when no release signals the event.
        /// </summary>
        private static readonly int disposeWaitForReleasePeriod = 100;

        #region Members

        protected object accessorListsLocker = new object();
        protected List<T> idleAccessors = new List<T>();
        protected List<T> accessorsInUse = new List<T>();

        /// <summary>
        /// Default 10. The value is only compared when a new accessor would be created, so idle
        /// accessors are still reused above it. Lowering it does not dispose accessors that are
        /// already leased.
        /// </summary>
        private int poolSize = 10;

        /// <summary>
        /// Set on each release, and on each removal of an in-use accessor. As an AutoResetEvent it
        /// lets one waiting thread through per Set and then resets itself.
        /// </summary>
        protected AutoResetEvent autoEvent = new AutoResetEvent(false);

        private bool isDisposed = false;
        #endregion

        #region Things Needed To Be Inherited
        protected abstract T CreateNewDataAccessor();

        protected abstract void DisposeAccessor(T accessor);
        #endregion

        #region Properties
        public int PoolSize
        {
            get
            {
                return poolSize;
            }

            set
            {
                lock (accessorListsLocker)
                {
                    poolSize = value;
                }
            }
        }

        public int IdleAccessorsCount
        {
            get
            {
                return idleAccessors.Count;
            }

        }

        public int AccessorsInUseCount
        {
            get
            {
                return accessorsInUse.Count;
            }

        }
        #endregion

        #region Constructor
        public DataAccessorsPool()
        {

        }
        #endregion

        #region Public interface

        /// <summary>
        /// Idle accessors are taken from the front and released ones are appended, so the
        /// longest-idle accessor is reused first. Example: with PoolSize 2, two accessors in use
        /// and none idle, a third caller blocks. After a wake-up the method calls itself and
        /// decides again under the lock, because another thread may have taken the freed accessor
        /// in between.
        /// </summary>
        public virtual T LeaseAccessor()
        {
            T retAccessor = default(T);
            bool mustWaitForRelease = false;

            lock (accessorListsLocker)
            {
                if (idleAccessors.Count > 0)
                {
                    T foundIdleAccessor = idleAccessors[0];
                    idleAccessors.RemoveAt(0);
                    accessorsInUse.Add(foundIdleAccessor);

                    retAccessor = foundIdleAccessor;
                }
                else
                {
                    if (accessorsInUse.Count < poolSize)
                    {
                        retAccessor = CreateNewDataAccessor();
                        accessorsInUse.Add(retAccessor);
                    }
                    else
                    {
                        mustWaitForRelease = true;
                    }
                }
            }

            // The wait happens after the lock is left, so a releasing thread can take the lock and
            // signal the event.
            if (mustWaitForRelease)
            {
                autoEvent.WaitOne();

                return LeaseAccessor();
            }

            return retAccessor;
        }

        /// <summary>
        /// Moves an in-use accessor to the end of the idle list. An accessor that is not in use
        /// raises DataAccessException, except after Dispose, when the method returns without
        /// signalling.
        /// </summary>
        public virtual void ReleaseAccessor(T accessor)
        {
            if (accessor == null)
            {
                throw new DataAccessException(
                        CommonDataAccessStrings.AccessorNullValue,
                        "DataAccessorPool",
                        "public void ReleaseAccessor(T accessor)"
                    );
            }

            lock (accessorListsLocker)
            {
                int index = accessorsInUse.IndexOf(accessor);
                if (index == -1)
                {
                    if (isDisposed)
                    {
                        return;
                    }
                    else
                    {
                        throw new DataAccessException(
                            CommonDataAccessStrings.ParameterIsNotInUse,
                            "DataAccessorPool",
                            "public void ReleaseAccessor(T accessor)"
                        );
                    }
                }
                else
                {
                    accessorsInUse.RemoveAt(index);
                    idleAccessors.Add(accessor);
                }
            }

            // Signalled outside the lock. This wakes one thread blocked in LeaseAccessor, or lets
            // the disposal thread check sooner.
            autoEvent.Set();
        }

        /// <summary>
        /// Takes an accessor out of the pool without calling DisposeAccessor, so disposing it is up
        /// to the caller. Only removing an in-use accessor frees room below PoolSize and signals
        /// the event. An accessor in neither list raises DataAccessException.
        /// </summary>
        public virtual void RemoveFromPool(T accessor)
        {
            if (accessor == null)
            {
                throw new DataAccessException(
                        CommonDataAccessStrings.AccessorNullValue,
                        "DataAccessorPool",
                        "public void RemoveFromPool(T accessor)"
                    );
            }

            lock (accessorListsLocker)
            {
                if (accessorsInUse.Remove(accessor))
                {
                    autoEvent.Set();
                }
                else if (idleAccessors.Remove(accessor))
                {
                    /* NOP */
                }
                else
                {
                    throw new DataAccessException(
                        CommonDataAccessStrings.ParameterIsNotInPool,
                        "DataAccessorPool",
                        "public void RemoveFromPool(T accessor)"
                    );
                }
            }
        }

        /// <summary>
        /// Marks the pool disposed and disposes every idle accessor immediately. Leased accessors
        /// are handled by a background thread. It wakes on each release or every
        /// disposeWaitForReleasePeriod milliseconds, disposes whatever has become idle, and ends
        /// once none are in use. Any exception inside it ends the thread with nothing reported.
        /// </summary>
        public virtual void Dispose()
        {
            lock (accessorListsLocker)
            {
                isDisposed = true;

                // Backwards: disposing an accessor may remove it from this list.
                for (int i = idleAccessors.Count - 1; i >= 0; i--)
                {
                    DisposeAccessor(idleAccessors[i]);
                }

                idleAccessors.Clear();
            }

            Thread eThread = new Thread(new ThreadStart(
                delegate()
                {
                    try
                    {
                        while (accessorsInUse.Count > 0)
                        {
                            autoEvent.WaitOne(disposeWaitForReleasePeriod, false);

                            lock (accessorListsLocker)
                            {
                                for (int i = idleAccessors.Count - 1; i >= 0; i--)
                                {
                                    DisposeAccessor(idleAccessors[i]);
                                }

                                idleAccessors.Clear();
                            }
                        }
                    } catch 
                    { 
                    }

                    return;
                }));
            eThread.Start();
        }

        #endregion
    }
}
