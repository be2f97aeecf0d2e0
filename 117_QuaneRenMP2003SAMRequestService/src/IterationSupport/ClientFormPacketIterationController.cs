/*
 * Drives the client form packets. Each time the base controller asks for an iteration, a new
 * ClientFormPacketIteration is built over the same context manager, settings and service
 * controller. Each finished iteration's PacketIterationInfo is gathered through the event handler
 * interface this class implements for itself, and PacketITerationsInfo exposes the gathered
 * counters.
 */
using System;
using System.Collections.Generic;

using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.ServiceSupport;
using QuaneRen.MP2003.SynchronizationProfileSupport;
using QuaneRen.MP2003.SAMRequestService.Settings;

namespace QuaneRen.MP2003.SAMRequestService.IterationSupport
{
    internal class ClientFormPacketIterationController : IterationController, IIterationControllerEventHandler
    {
        IDbContextManager dbContextManager;        
        IServiceIterationControllerActuator serviceActuator;
        SynchronizationProfileContainer profileContainer;        
        SettingsContainer settings;
        /// <summary>
        /// Holds one entry per finished iteration; HandleIterationResult appends to it and nothing
        /// here clears it.
        /// </summary>
        List<PacketIterationInfo> packetIterationsInfo = new List<PacketIterationInfo>();
        /// <summary>
        /// Starts true and is cleared by the first CreateIteration, so only the first iteration of
        /// this controller instance logs the run start.
        /// </summary>
        bool isFirstPacket = true;

        public ClientFormPacketIterationController(IDbContextManager dbContextManager,  
            IServiceIterationControllerActuator serviceActuator, SynchronizationProfileContainer profileContainer, 
            SettingsContainer settings)
               : base ()
	    {
            if (dbContextManager == null)
                throw new ArgumentNullException("dbContextManager");
            // The connection is checked here as well as in each iteration, so a closed connection
            // already fails when the controller is constructed.
            if (!dbContextManager.ConnectionManager.IsConnected)
                throw new InvalidOperationException(CultureStrings.DbNotOpenOnPacketStarting);
            if (serviceActuator == null)
                throw new ArgumentNullException("serviceActuator");
            if (profileContainer == null)
                throw new ArgumentNullException("profileContainer");
            if (settings == null)
                throw new ArgumentNullException("settings");
            
            this.serviceActuator = serviceActuator;
            this.dbContextManager = dbContextManager;            
            this.profileContainer = profileContainer;            
            this.settings = settings;
            
        }

        protected override Iteration CreateIteration(IIterationControllerActuator actuator)
        {
            // The flag is read and then cleared before the iteration is created: the first call
            // passes true and every later call passes false.
            bool lIsFirstPacket = isFirstPacket;
            isFirstPacket = false;
            return new QuaneRen.MP2003.SAMRequestService.IterationSupport.ClientFormPacketIteration(dbContextManager, 
                actuator, serviceActuator, profileContainer, settings, lIsFirstPacket );
        }

        protected override IterationControllerProfile GetProfile()
        {
            // Fixed profile handed to the base controller; the name identifies this controller.
            return new IterationControllerProfile()
			{
				AfterLaunchTimeout = 0,
				IterationTimeout = 0,
				WaitingForStopTimeout = 10,
				ControllerName = "ClientFormPacketIterationController"
			};
        }

        protected override IIterationControllerEventHandler EventHandler
        {
            // The controller handles its own events, which is how HandleIterationResult receives
            // each iteration's info.
            get { return this; }
        }


        public PacketIterationInfoCollection PacketITerationsInfo
        {
            get
            {
                // A new collection is built on each read, over the list of results gathered so
                // far.
                return new PacketIterationInfoCollection(packetIterationsInfo);            
            }        
        }

        #region IIterationControllerEventHandler Members

        void IIterationControllerEventHandler.HandleControllerLaunching()
        {
            // заглушка
        }
        
        void IIterationControllerEventHandler.HandleControllerStopped()
        {
            // заглушка
        }

        void IIterationControllerEventHandler.HandleControllerStoppingActivating()
        {
            // заглушка
        }

        void IIterationControllerEventHandler.HandleControllerStoppingByIteration()
        {
            // заглушка
        }

        void IIterationControllerEventHandler.HandleCustomTimeoutStarting(int timeoutValue)
        {
            // заглушка
        }
        
        void IIterationControllerEventHandler.HandleIterationError(Exception exception)
        {
            // заглушка
        }

        void IIterationControllerEventHandler.HandleIterationResult(IterationInfo iterationInfo)
        {
            // The cast relies on the iterations this controller creates returning a
            // PacketIterationInfo from CreateIterationInfo. Results are appended in the order they
            // arrive.
            packetIterationsInfo.Add((PacketIterationInfo)iterationInfo);
        }

        void IIterationControllerEventHandler.HandleIterationStart()
        {
            // заглушка
        }

        void IIterationControllerEventHandler.HandleIterationStartImpossibility()
        {
            // заглушка
        }

        void IIterationControllerEventHandler.HandleIterationTimeoutStarting(int timeoutValue)
        {
            // заглушка
        }
        #endregion
    }


}
