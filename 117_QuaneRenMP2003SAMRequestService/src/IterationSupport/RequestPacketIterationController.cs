/*
 * Runs the requests of one service iteration packet by packet and gathers a result record for each
 * packet. RequestPacketIterationController creates a RequestPacketIteration for each packet,
 * handing it the shared context manager, actuators, profile container, non-integrity request
 * holder and settings. Only the first packet of the controller's lifetime is flagged to create a
 * save point. Each iteration result reported back through the event handler is appended to a list
 * as a PacketIterationInfo. PacketIterationInfoCollection wraps such a list and sums its three
 * counters once, when it is built.
 */
using System;
using System.Collections.Generic;
using QuaneRen.MP2003.SAMRequestService.Settings;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.CommonUnits.EntityBase;
using QuaneRen.MP2003.ServiceSupport;
using QuaneRen.MP2003.SynchronizationProfileSupport;
using QuaneRen.MP2003.SAMRequestService.ClientFormEntities;
using QuaneRen.MP2003.SAMRequestService.SupportServices;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.SAMRequestService.IterationSupport
{
    /// <summary>
    /// Acts as its own event handler; of the handler members only HandleIterationResult does any
    /// work, and the others are empty.
    /// </summary>
    internal class RequestPacketIterationController : IterationController, IIterationControllerEventHandler
    {
        private IDbContextManager dbContextManager = null;
        private IServiceIterationControllerActuator serviceActuator = null;
        private SynchronizationProfileContainer profileContainer = null;
        private RequestHolder nonIntegrityRequestHolder = null;
        private SettingsContainer settings = null;

        public RequestPacketIterationController(IDbContextManager dbContextManager,
                                        IServiceIterationControllerActuator serviceActuator,
                                        SynchronizationProfileContainer profileContainer,
                                        RequestHolder nonIntegrityRequestHolder,
                                        SettingsContainer settings)
        {
            if (dbContextManager == null)
            {
                throw new ArgumentNullException("dbContextManager");
            }
            // The connection must already be open when the controller is built;
            // ServiceIteration.CanBeStarted connects before it creates this controller. The null
            // check above must come first, because this line reads through dbContextManager.
            if (dbContextManager.ConnectionManager.IsConnected == false)
            {
                throw new InvalidOperationException(CultureStrings.DbNotOpenOnPacketStarting);
            }
            if (serviceActuator == null)
            {
                throw new ArgumentNullException("serviceActuator");
            }
            if (profileContainer == null)
            {
                throw new ArgumentNullException("profileContainer");
            }
            if (nonIntegrityRequestHolder == null)
            {
                throw new ArgumentNullException("nonIntegrityRequestHolder");
            }
            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }

            this.serviceActuator = serviceActuator;
            this.dbContextManager = dbContextManager;
            this.profileContainer = profileContainer;
            this.nonIntegrityRequestHolder = nonIntegrityRequestHolder;
            this.settings = settings;
        }


        protected override Iteration CreateIteration(IIterationControllerActuator actuator)
        {
            // isFirstPacket starts true and is cleared here, so only the first iteration this
            // instance creates gets createSaveRequestPoint true. ServiceIteration builds a new
            // controller on each start, and that controller again begins at true.
            bool createSaveRequestPoint = isFirstPacket;
            isFirstPacket = false;
            return new RequestPacketIteration(dbContextManager, 
                                            actuator, 
                                            serviceActuator,
                                            profileContainer, 
                                            nonIntegrityRequestHolder,
                                            settings,
                                            createSaveRequestPoint);
        }

        protected override IterationControllerProfile GetProfile()
        {
            // Both the launch and the iteration timeout are zero for this controller. The service
            // controller, by contrast, takes its iteration timeout from settings.
            return new IterationControllerProfile()
                {
                    AfterLaunchTimeout = 0,
                    IterationTimeout = 0,
                    WaitingForStopTimeout = 10,
                    ControllerName = "RequestPacketIterationController",
                };
        }

        protected override IIterationControllerEventHandler EventHandler
        {
            get { return this; }
        }


        /// <summary>
        /// Grows by one entry per reported iteration result and is never cleared here, so it covers
        /// every packet this instance ran.
        /// </summary>
        private List<PacketIterationInfo> packetIterationsInfo = new List<PacketIterationInfo>();
        /// <summary>
        /// A new collection is built on each read, so its totals reflect the entries present at
        /// that moment. For example, two packets that loaded 10 and 4 requests give
        /// TotalRequestsLoaded 14.
        /// </summary>
        public PacketIterationInfoCollection PacketITerationsInfo
        {
            get { return new PacketIterationInfoCollection(packetIterationsInfo); }
        }

        #region IIterationControllerEventHandler Members

        void IIterationControllerEventHandler.HandleControllerLaunching()
        {
        }

        void IIterationControllerEventHandler.HandleControllerStopped()
        {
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
            // The cast expects the iteration to report a PacketIterationInfo; any other
            // IterationInfo type raises InvalidCastException here.
            packetIterationsInfo.Add((PacketIterationInfo)iterationInfo);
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

        private bool isFirstPacket = true;
    }

    /// <summary>
    /// Holds the counters of one packet: requests loaded, requests marked as problems and requests
    /// executed.
    /// </summary>
    internal class PacketIterationInfo : IterationInfo, IClonableTo<PacketIterationInfo>
    {
        private int requestsLoaded = 0;
        private int countOfProblemMarkedRequests = 0;
        private int executedRequestCount = 0;

        public PacketIterationInfo()
        {

        }

        public int RequestsLoaded
        {
            get { return requestsLoaded; }
            set { requestsLoaded = value; }
        }

        public int CountOfProblemMarkedRequests
        {
            get { return countOfProblemMarkedRequests; }
            set { countOfProblemMarkedRequests = value; }
        }

        public int ExecutedRequestCount
        {
            get { return executedRequestCount; }
            set { executedRequestCount = value; }
        }

        #region IClonableTo<PacketIterationInfo> Members

        /// <summary>
        /// Copies the base fields first, then the three counters.
        /// </summary>
        public void CloneTo(PacketIterationInfo target)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }

            base.CloneTo(target);
            target.requestsLoaded = requestsLoaded;
            target.countOfProblemMarkedRequests = countOfProblemMarkedRequests;
            target.executedRequestCount = executedRequestCount;
        }
        /// <summary>
        /// A null target counts as unequal rather than as an error, unlike CloneTo, which throws on
        /// null.
        /// </summary>
        public bool EqualsByContent(PacketIterationInfo target)
        {
            if (target == null)
            {
                return false;
            }

            return base.EqualsByContent(target)
                && target.requestsLoaded == requestsLoaded
                && target.countOfProblemMarkedRequests == countOfProblemMarkedRequests
                && target.executedRequestCount == executedRequestCount;
        }

        #endregion
    }

    /// <summary>
    /// The constructor sums the totals once over the items held by the base class; after that they
    /// are only read.
    /// </summary>
    internal class PacketIterationInfoCollection : CommonUnits.EntityBase.EntityCollectionBase<PacketIterationInfo>
    {
        private int totalRequestsLoaded = 0;
        private int totalCountOfProblemMarkedRequests = 0;
        private int totalExecutedRequestCount = 0;

        public PacketIterationInfoCollection(IEnumerable<PacketIterationInfo> items)
            : base(items)
        {
            // With no items, every total stays zero.
            foreach (PacketIterationInfo info in this.items)
            {
                totalRequestsLoaded += info.RequestsLoaded;
                totalCountOfProblemMarkedRequests += info.CountOfProblemMarkedRequests;
                totalExecutedRequestCount += info.ExecutedRequestCount;
            }
        }

        public int TotalRequestsLoaded
        {
            get { return totalRequestsLoaded; }
        }

        public int TotalCountOfProblemMarkedRequests
        {
            get { return totalCountOfProblemMarkedRequests; }
        }

        public int TotalExecutedRequestCount
        {
            get { return totalExecutedRequestCount; }
        }
    }
}
