/*
 * Serializable, cloneable holder of pool and session-monitoring settings, with defaults set in the
 * field initializers. Each setting is a plain get/set pair, and only UserOutOfUseLifePeriod checks
 * its value. Clone builds a new instance and copies every field into it through a protected helper
 * that subclasses can reuse.
 */
using System;

namespace QuaneRen.MP2003.WebGate.Plugin.WebPartCore.SettingsSupport
{
    [Serializable]
    public class BasicSettings : ICloneable
    {
        /// <summary>
        /// Default 10. The setter accepts any value, including zero or negative.
        /// </summary>
        private int dbPoolMaxSize = 10;

        /// <summary>
        /// Each Use flag sits next to the numeric setting it names. The class stores both
        /// independently and never checks one against the other.
        /// </summary>
        private bool useDbPoolMonitorPeriod = true;

        private int dbPoolMonitorPeriod = 5000;

        private int dbAccessorOutUseTimeLimit = 30000;

        private bool useUserSessionStorageMonitor = true;

        private int userSessionStorageMonitorTimerPeriod = 20000;

        private bool useUserSessionGlobalLifePeriod = false;

        private int userSessionGlobalLifePeriod = 1000;

        private bool useUserOutOfUseLifePeriod = true;

        private int userOutOfUseLifePeriod = 20000;

        /// <summary>
        /// Inclusive limit for UserOutOfUseLifePeriod: 7200000 is accepted and 7200001 throws.
        /// </summary>
        public static readonly int UserOutOfUseLifePeriodMaxValue = 7200000;

        public int DbPoolMaxSize
        {
            get
            {
                return dbPoolMaxSize;
            }
            set
            {
                dbPoolMaxSize = value;
            }
        }

        public bool UseDbPoolMonitorPeriod
        {
            get
            {
                return useDbPoolMonitorPeriod;
            }
            set
            {
                useDbPoolMonitorPeriod = value;
            }
        }

        public int DbPoolMonitorPeriod
        {
            get
            {
                return dbPoolMonitorPeriod;
            }
            set
            {
                dbPoolMonitorPeriod = value;
            }
        }

        public int DbAccessorOutUseTimeLimit
        {
            get
            {
                return dbAccessorOutUseTimeLimit;
            }
            set
            {
                dbAccessorOutUseTimeLimit = value;
            }
        }

        public bool UseUserSessionStorageMonitor
        {
            get
            {
                return useUserSessionStorageMonitor;
            }
            set
            {
                useUserSessionStorageMonitor = value;
            }
        }

        public int UserSessionStorageMonitorTimerPeriod
        {
            get
            {
                return userSessionStorageMonitorTimerPeriod;
            }
            set
            {
                userSessionStorageMonitorTimerPeriod = value;
            }
        }

        public bool UseUserSessionGlobalLifePeriod
        {
            get
            {
                return useUserSessionGlobalLifePeriod;
            }
            set
            {
                useUserSessionGlobalLifePeriod = value;
            }
        }

        public int UserSessionGlobalLifePeriod
        {
            get
            {
                return userSessionGlobalLifePeriod;
            }
            set
            {
                userSessionGlobalLifePeriod = value;
            }
        }

        public bool UseUserOutOfUseLifePeriod
        {
            get
            {
                return useUserOutOfUseLifePeriod;
            }
            set
            {
                useUserOutOfUseLifePeriod = value;
            }
        }

        public int UserOutOfUseLifePeriod
        {
            get
            {
                return userOutOfUseLifePeriod;
            }
            set
            {
                // Only an upper bound is checked, so zero and negative values are stored. The
                // exception carries no parameter name or message.
                if (value > UserOutOfUseLifePeriodMaxValue)
                {
                    throw new ArgumentOutOfRangeException();
                }

                userOutOfUseLifePeriod = value;
            }
        }

        // Constructor
        public BasicSettings()
        {
            
        }

        #region ICloneable Members

        /// <summary>
        /// Always creates a plain BasicSettings. A subclass must override this to return its own
        /// type and call the protected Clone helper to copy the base fields.
        /// </summary>
        public virtual object Clone()
        {
            BasicSettings clonedInstance = new BasicSettings();
            Clone(clonedInstance);

            return clonedInstance;
        }

        /// <summary>
        /// Copies all ten instance fields directly, bypassing the setter check. Any field added to
        /// this class must also be copied here, or clones will carry its default instead.
        /// </summary>
        protected void Clone(BasicSettings clonedInstance)
        {
            clonedInstance.dbPoolMaxSize = this.dbPoolMaxSize;

            clonedInstance.useDbPoolMonitorPeriod = this.useDbPoolMonitorPeriod;
            clonedInstance.dbPoolMonitorPeriod = this.dbPoolMonitorPeriod;

            clonedInstance.dbAccessorOutUseTimeLimit = this.dbAccessorOutUseTimeLimit;

            clonedInstance.useUserSessionStorageMonitor = this.useUserSessionStorageMonitor;
            clonedInstance.userSessionStorageMonitorTimerPeriod = this.userSessionStorageMonitorTimerPeriod;

            clonedInstance.useUserSessionGlobalLifePeriod = this.useUserSessionGlobalLifePeriod;
            clonedInstance.userSessionGlobalLifePeriod = this.userSessionGlobalLifePeriod;

            clonedInstance.useUserOutOfUseLifePeriod = this.useUserOutOfUseLifePeriod;
            clonedInstance.userOutOfUseLifePeriod = this.userOutOfUseLifePeriod;
        }
        #endregion
    }
}
