/*
 * Performs one cycle of the request service. It opens the database connection, loads the
 * synchronization profiles, then runs the request packets and afterwards the client form packets,
 * each through its own packet controller. CanBeStarted builds the profile container and both
 * controllers, and it must succeed before BeginIteration uses them. Database errors are logged and
 * reported to the service actuator, which counts them; other errors are logged and stop the
 * service controller. Dispose closes the connection again, and ServiceIterationInfo carries the
 * two packet result collections out of the cycle.
 */
using System;
using System.Collections.Generic;
using QuaneRen.Globals;
using QuaneRen.MP2003.ServiceSupport;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.CommonUnits.EntityBase;
using QuaneRen.MP2003.SynchronizationProfileSupport;
using QuaneRen.MP2003.SynchronizationProfileSupport.ProfileDbAccess;
using QuaneRen.MP2003.CommonUnits.Permissions;
using QuaneRen.MP2003.SAMRequestService.IterationSupport;
using QuaneRen.MP2003.DbMappers;
using QuaneRen.MP2003.SAMRequestService.Settings;
using QuaneRen.MP2003.SAMRequestService.SupportServices;


namespace QuaneRen.MP2003.SAMRequestService.IterationSupport
{
    /// <summary>
    /// ServiceIterationController creates a new instance for each iteration, while the context
    /// manager and request holder passed in are shared across iterations.
    /// </summary>
    internal class ServiceIteration : Iteration
    {
        public ServiceIteration(IServiceIterationControllerActuator serviceActuator,
                                IDbContextManager dbContextManager,
                                RequestHolder nonIntegrityRequestHolder,
                                SettingsContainer settings)
            : base(serviceActuator)
        {
            if (dbContextManager == null)
            {
                throw new ArgumentNullException("dbContextManager");
            }

            if (serviceActuator == null)
            {
                throw new ArgumentNullException("serviceActuator");
            }
            if (nonIntegrityRequestHolder == null)
            {
                throw new ArgumentNullException("nonIntegrityRequestHolder");
            }
            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }

            this.dbContextManager = dbContextManager;
            this.serviceActuator = serviceActuator;
            this.nonIntegrityRequestHolder = nonIntegrityRequestHolder;
            this.settings = settings;
        }


        /// <summary>
        /// Returns false rather than throwing whenever the cycle cannot run; each false path has
        /// already logged and reported its cause.
        /// </summary>
        public override bool CanBeStarted()
        {
            try
            {
                // The error count limit applies only when UseDbErrorCount is set; with it off, the
                // count is ignored here. For example, with AllowableDbErrorCount 3, a count of 4
                // stops the controller, while a count of 3 still allows a start.
                if (serviceActuator.DbErrorCount > settings.AllowableDbErrorCount)
                {
                    if (settings.UseDbErrorCount)
                    {
                        Log.Write(CultureStrings.ServerIteratorStoppedDueToDbErrorCountOutOfRange, Log.MessageType.Error,
                            MPLogInfoHolder.GetLogInfo(LogEventCodes.SAMRequestService.RequestServiceUnknownError));
                        serviceActuator.StopController();
                        return false;
                    }
                }

                try
                {
                    // A failed connect is wrapped with a readable message and counted as a
                    // database error, so repeated failures raise the count toward the limit above.
                    dbContextManager.ConnectionManager.Connect();
                }
                catch (MPDataProviderException ex)
                {
                    MPDataProviderException newException = new MPDataProviderException(
                        CultureStrings.UnableToOpenDbConnection, ex);
                    OnDbError(newException);
                    return false;
                }

                try
                {                         
                    SchemaHolder schemaHolder = new SchemaHolder(dbContextManager);
                    SynchronizationProfileGateway gateway = new SynchronizationProfileGateway(dbContextManager,
                        new AllowAllPermissionChecker(), schemaHolder);
                    IEnumerable<SynchronizationProfile> profiles = gateway.LoadProfiles();
                    // Profiles are loaded with an allow-all permission checker and reloaded on
                    // every start, so a profile change takes effect at the next cycle.
                    profileContainer = new SynchronizationProfileContainer(profiles, schemaHolder);

                    // Both controllers are rebuilt on each start. Their packet result lists
                    // therefore start empty, and the first packet again gets a save point.
                    packetIterationController = new RequestPacketIterationController(dbContextManager, serviceActuator,
                                                                        profileContainer, nonIntegrityRequestHolder, settings);

                    clientFormPacketIterationController = new ClientFormPacketIterationController(dbContextManager, serviceActuator,
                                                                        profileContainer, settings);
                    return true;
                }
                catch (MPDataProviderException ex)
                {
                    OnDbError(ex);
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Any other exception, including one raised while checking the error count, is
                // treated as unknown and stops the service controller.
                OnUnknownError(ex);
                return false;
            }
        }
        protected override void BeginIteration(IterationInfo iterationInfo)
        {
            try
            {
                // The cast relies on CreateIterationInfo, which supplies a ServiceIterationInfo.
                ServiceIterationInfo serviceIterationInfo = (ServiceIterationInfo)iterationInfo;

                RequestManager manager = new RequestManager(dbContextManager, nonIntegrityRequestHolder);
                // Requests held as non-integrity are marked back before the packet controller
                // launches.
                manager.MarkBackNonItegrityRequests();

                // The result collection is read right after Launch returns and covers every packet
                // this controller ran.
                packetIterationController.Launch();
                serviceIterationInfo.RequestPacketIterationInfoCollection = packetIterationController.PacketITerationsInfo;

                // A summary is logged only when at least one request was loaded, so idle cycles
                // write nothing.
                if (serviceIterationInfo.RequestPacketIterationInfoCollection.TotalRequestsLoaded > 0)
                {
                    string message = string.Format(CultureStrings.RequestIterationFinished,
                        serviceIterationInfo.RequestPacketIterationInfoCollection.TotalRequestsLoaded,
                        serviceIterationInfo.RequestPacketIterationInfoCollection.TotalExecutedRequestCount,
                        serviceIterationInfo.RequestPacketIterationInfoCollection.TotalCountOfProblemMarkedRequests);
                    Log.Write(message, Log.MessageType.User,
                        MPLogInfoHolder.GetLogInfo(LogEventCodes.SAMRequestService.RequestServicePacketIterationResult));
                }


                ClientFormRequestManager clientFormManager = new ClientFormRequestManager(dbContextManager);
                // The client form phase runs only after the request phase has finished. An
                // exception in the request phase skips this phase, because both phases share one
                // try block.
                clientFormManager.MarkBackNonItegrityRequests();

                clientFormPacketIterationController.Launch();
                serviceIterationInfo.ClientFormPacketIterationInfoCollection = clientFormPacketIterationController.PacketITerationsInfo;
                if (serviceIterationInfo.ClientFormPacketIterationInfoCollection.TotalRequestsLoaded > 0)
                {
                    string message = string.Format(CultureStrings.ClientFormRequestIterationFinished,
                        serviceIterationInfo.ClientFormPacketIterationInfoCollection.TotalRequestsLoaded,
                        serviceIterationInfo.ClientFormPacketIterationInfoCollection.TotalExecutedRequestCount,
                        serviceIterationInfo.ClientFormPacketIterationInfoCollection.TotalCountOfProblemMarkedRequests);
                    Log.Write(message, Log.MessageType.User,
                        MPLogInfoHolder.GetLogInfo(LogEventCodes.SAMRequestService.RequestServicePacketIterationResult));
                }
            }
            catch (MPDataProviderException dbEx)
            {
                // Unlike CanBeStarted, this path returns nothing; it only logs and reports. Any
                // info collection not yet assigned stays null.
                OnDbError(dbEx);
            }
            catch (Exception ex)
            {
                OnUnknownError(ex);
            }
        }
        /// <summary>
        /// Errors while disconnecting go through the same handlers, so an unknown error here also
        /// stops the service controller.
        /// </summary>
        public override void Dispose()
        {
            try
            {
                if (dbContextManager.ConnectionManager.IsConnected)
                {
                    dbContextManager.ConnectionManager.Disconnect();
                }
            }
            catch (MPDataProviderException ex)
            {
                OnDbError(ex);
            }
            catch (Exception ex)
            {
                OnUnknownError(ex);
            }
        }


        protected override IterationInfo CreateIterationInfo()
        {
            return new ServiceIterationInfo();
        }

        /// <summary>
        /// Logs the exception as a critical error and reports it to the actuator, which raises its
        /// error count and sets the error timeout. Nothing is stopped here; the count is checked at
        /// the next CanBeStarted.
        /// </summary>
        private void OnDbError(MPDataProviderException exception)
        {
            if (exception == null)
            {
                throw new ArgumentNullException("exception");
            }

            Log.Write(exception, Log.MessageType.CriticalError,
                MPLogInfoHolder.GetLogInfo(LogEventCodes.SAMRequestService.RequestServiceDbError));

            serviceActuator.SetDbError();
        }

        /// <summary>
        /// Wraps the exception with a general message before logging, then stops the service
        /// controller.
        /// </summary>
        private void OnUnknownError(Exception exception)
        {
            if (exception == null)
            {
                throw new ArgumentNullException("exception");
            }

            Exception newException = new Exception(CultureStrings.ServiceEnknownError, exception);
            Log.Write(newException, Log.MessageType.Error,
                MPLogInfoHolder.GetLogInfo(LogEventCodes.SAMRequestService.RequestServiceUnknownError));
            serviceActuator.StopController();
        }

        private IDbContextManager dbContextManager = null;
        private RequestHolder nonIntegrityRequestHolder = null;
        private IServiceIterationControllerActuator serviceActuator = null;
        private SynchronizationProfileContainer profileContainer = null;
        private SettingsContainer settings = null;

        RequestPacketIterationController packetIterationController = null;
        ClientFormPacketIterationController clientFormPacketIterationController = null;
    }
    /// <summary>
    /// Both collections stay null until BeginIteration assigns them.
    /// </summary>
    internal class ServiceIterationInfo : IterationInfo, IClonableTo<ServiceIterationInfo>
    {
        public ServiceIterationInfo()
        {

        }
        
        public PacketIterationInfoCollection RequestPacketIterationInfoCollection
        {
            get
            {
                return requestPacketIterationInfoCollection;
            }

            set
            {
                requestPacketIterationInfoCollection = value;
            }
        }

        public PacketIterationInfoCollection ClientFormPacketIterationInfoCollection
        {
            get
            {
                return clientFormPacketIterationInfoCollection;
            }

            set
            {
                clientFormPacketIterationInfoCollection = value;
            }
        }

        #region IClonableTo<ServiceIterationInfo> Members

        public void CloneTo(ServiceIterationInfo target)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }

            base.CloneTo(target);
            // Both collections are cloned; a collection never assigned stays null in the target.
            target.requestPacketIterationInfoCollection = CloneCollection(requestPacketIterationInfoCollection);
            target.clientFormPacketIterationInfoCollection = CloneCollection(clientFormPacketIterationInfoCollection);
        }

        public bool EqualsByContent(ServiceIterationInfo target)
        {
            // Both collections are compared; two null collections are equal.
            return base.EqualsByContent(target)
                && EqualsByContent(requestPacketIterationInfoCollection, target.requestPacketIterationInfoCollection)
                && EqualsByContent(clientFormPacketIterationInfoCollection, target.clientFormPacketIterationInfoCollection);
        }

        /// <summary>
        /// Copies the items into a new collection, so that its totals are counted from the copies.
        /// </summary>
        private static PacketIterationInfoCollection CloneCollection(PacketIterationInfoCollection source)
        {
            if (source == null)
            {
                return null;
            }

            // The intermediate collection is built empty, so its own totals are zero; the final
            // constructor sums over the cloned items.
            PacketIterationInfoCollection copies = new PacketIterationInfoCollection(new PacketIterationInfo[0]);
            source.CloneTo(copies);
            return new PacketIterationInfoCollection(copies);
        }

        private static bool EqualsByContent(PacketIterationInfoCollection source, PacketIterationInfoCollection target)
        {
            // A null source equals only a null target; a non-null source is compared through the
            // collection's own EqualsByContent.
            return source == null ? target == null : source.EqualsByContent(target);
        }


        private PacketIterationInfoCollection requestPacketIterationInfoCollection = null;
        private PacketIterationInfoCollection clientFormPacketIterationInfoCollection = null;

        #endregion
    }
}
