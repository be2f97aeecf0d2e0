/*
 * Drives the request service as a repeating asynchronous cycle, creating a ServiceIteration each
 * time. The database context manager and the non-integrity request holder are built once and live
 * as long as the controller. The controller also serves as the iterations' service actuator: each
 * database error reported through SetDbError raises a counter and switches to a custom error
 * timeout, and each reported iteration result resets the counter. Subscribers to OnStopped are
 * notified when the controller stops.
 */
using System;
using QuaneRen.MP2003.SAMRequestService.Settings;
using QuaneRen.MP2003.ServiceSupport;
using System.Collections;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.SAMRequestService.SupportServices;

namespace QuaneRen.MP2003.SAMRequestService.IterationSupport
{
    public class ServiceIterationController : AsyncIterationController, IIterationControllerEventHandler, IServiceIterationControllerActuator
    {
        private SettingsContainer settings = null;
        private IDbContextManager dbContextManager = null;
        private int dbErrorCount = 0;
        private RequestHolder nonIntegrityRequestHolder = null;

        /// <summary>
        /// Profile values are set directly on the base profile; IterationTimeout comes from
        /// settings, while the other timeouts are fixed.
        /// </summary>
        public ServiceIterationController(SettingsContainer settings)
        {
            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }

            this.settings = settings;
            this.Profile.AfterLaunchTimeout = 1;
            this.Profile.IterationTimeout = settings.InterationTimeout;
            this.Profile.WaitingForStopTimeout = 100;
            this.Profile.ControllerName = "ServiceIterationController";
            
            // The connection parameters are built once from settings and shared by the data
            // provider and the primary key holder.
            Hashtable connectionParams = ConnectionParametersHelper.CreateConnectionParameters(
                                                                                        settings.DbParam.DBName,
                                                                                        settings.DbParam.ServerLocation,
                                                                                        settings.DbParam.DBType,
                                                                                        settings.DbParam.Login,
                                                                                        settings.DbParam.Password);
            DbDataProvider dataProvider = new DbDataProvider();
            dataProvider.ConnectionParameters = connectionParams;
            DbPrimaryKeyHolder pkHolder = new DbPrimaryKeyHolder(connectionParams);
            this.dbContextManager = new DbContextManager(dataProvider, pkHolder, false);

            this.nonIntegrityRequestHolder = new RequestHolder();
        }

        /// <summary>
        /// Exposes the base class value publicly.
        /// </summary>
        public bool IsIterationRunning
        {
            get
            {
                return base.IsIterationRunning;
            }
        }


        protected override Iteration CreateIteration(IIterationControllerActuator actuator)
        {
            return new ServiceIteration(this, dbContextManager, nonIntegrityRequestHolder, settings);
        }

        protected override IterationControllerProfile GetProfile()
        {
            IterationControllerProfile profile =
                new IterationControllerProfile();
            return profile;
        }

        protected override IIterationControllerEventHandler EventHandler
        {
            get { return this; }
        }

        #region IIterationControllerEventHandler Members

        void IIterationControllerEventHandler.HandleControllerLaunching()
        {
        }

        /// <summary>
        /// Raised from HandleControllerStopped; the null check skips the call when nothing is
        /// subscribed.
        /// </summary>
        private event EventHandler onStopped;
        void IIterationControllerEventHandler.HandleControllerStopped()
        {
            if (onStopped != null)
            {
                onStopped(this, EventArgs.Empty);
            }
        }
        public event EventHandler OnStopped
        {
            add
            {
                this.onStopped += value;
            }

            remove
            {
                this.onStopped -= value;
            }
        }

        void IIterationControllerEventHandler.HandleControllerStoppingActivating()
        {
        }

        void IIterationControllerEventHandler.HandleControllerStoppingByIteration()
        {
        }

        void IIterationControllerEventHandler.HandleCustomTimeoutStarting(int timeoutValue)
        {
        }

        void IIterationControllerEventHandler.HandleIterationError(Exception exception)
        {
        }

        void IIterationControllerEventHandler.HandleIterationResult(IterationInfo iterationInfo)
        {
            // Clears the count whenever an iteration reports a result, so the limit checked in
            // ServiceIteration.CanBeStarted counts only errors since the last result.
            dbErrorCount = 0;
        }

        void IIterationControllerEventHandler.HandleIterationStart()
        {
        }

        void IIterationControllerEventHandler.HandleIterationStartImpossibility()
        {
        }

        void IIterationControllerEventHandler.HandleIterationTimeoutStarting(int timeoutValue)
        {
        }
        #endregion

        #region IServiceIterationControllerActuator Members

        void IServiceIterationControllerActuator.SetDbError()
        {
            // Each reported database error adds one to the count and tells the base controller to
            // use settings.DbErrorTimeout as its custom timeout.
            ++dbErrorCount;
            base.CustomTimeout = settings.DbErrorTimeout;
            base.NeedToUseCustomTimeout = true;
        }

        /// <summary>
        /// ServiceIteration.CanBeStarted reads this value and compares it with
        /// settings.AllowableDbErrorCount.
        /// </summary>
        int IServiceIterationControllerActuator.DbErrorCount
        {
            get { return dbErrorCount; }
        }

        #endregion
    }
}
