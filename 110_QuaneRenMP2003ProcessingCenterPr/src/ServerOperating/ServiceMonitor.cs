/*
 * Polls a remote server on a fixed period and turns each fetched ServerState into notifications
 * for the UI. ServiceMonitor keeps the previous state, fetches a new one through
 * RemoteServerController and raises events for the differences it finds. It also feeds status
 * strings into four event channels, and launched, stopped or error states into one state channel.
 * Launch runs one poll at once and then starts a Windows Forms timer, and StopMonitor or Dispose
 * ends the polling. ServiceMonitorEventArgs carries the fetched state to subscribers, and
 * StatesHelper supplies the ServiceState values pushed to the state channel.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using QuaneRen.MP2003.ManagmentConsole.ServiceManagerBase;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.EventsSupport;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.StateSupport;
using QuaneRen.Globals.Forms;

namespace QuaneRen.MP2003.ProcessingCenter.ProcessingServicePlugin.ServerOperating
{
    #region ServiceMonitor
    /// <summary>
    /// Polling runs in the timer's Tick handler on the UI thread. A failed poll shows a message
    /// instead of throwing, so the shell interface has to be set first.
    /// </summary>
    internal class ServiceMonitor : IDisposable
    {
        /// <summary>
        /// Passed as the capacity argument to every channel built in the constructor.
        /// </summary>
        private static readonly int channelCapacity = 1000;

        /// <summary>
        /// Makes Launch and StopMonitor exclude each other, so two callers cannot both create or
        /// both dispose the timer.
        /// </summary>
        object locker = new object();
        IShellInterface shellIterface;
        int scanPeriod;
        int syncStatusCapacity;
        RemoteServerController remoteServerController;
        /// <summary>
        /// Null while the monitor is not launched; Launched and the restart check in timer_Tick
        /// both rely on that.
        /// </summary>
        volatile Timer timer;
        List<ServiceEvent> syncStatusEvents = new List<ServiceEvent>();
        /// <summary>
        /// Starts as a default-constructed ServerState, so the first poll compares the server's
        /// state with that default.
        /// </summary>
        ServerState currentState = new ServerState();
        ServiceEventChannel synchronizationEventsChannel;
        ServiceEventChannel clientAccountSyncServiceEventsChannel;
        ServiceEventChannel processAccountServiceEventsChannel;
        ServiceEventChannel loyaltyIntegrationServiceEventsChannel;
        ServiceStateChannel synchronizationStateChannel;

        public ServiceMonitor( int scanPeriod, int syncStatusCapacity, RemoteServerController remoteServerController )
        {
            this.scanPeriod = scanPeriod;
            this.syncStatusCapacity = syncStatusCapacity;
            this.remoteServerController = remoteServerController;

            synchronizationEventsChannel = new ServiceEventChannel( CultureStrings.SystemEventsDivisionName, true, channelCapacity );

            clientAccountSyncServiceEventsChannel = new ServiceEventChannel( CultureStrings.ClientAccountSyncServiceEventsChannelName, true, channelCapacity );

            processAccountServiceEventsChannel = new ServiceEventChannel( CultureStrings.ProcessAccountServiceEventsChannelName, true, channelCapacity );
            // Hidden, but ProceedMonitoring still feeds it on every poll.
            processAccountServiceEventsChannel.Visible = false;

            loyaltyIntegrationServiceEventsChannel = new ServiceEventChannel( CultureStrings.LoyaltyIntegrationServiceEventsChannelName, true, channelCapacity );
            loyaltyIntegrationServiceEventsChannel.Visible = false;

            // ProccedError is handed to the state channel as its delegate; it asks the remote
            // server to clear its last error message.
            synchronizationStateChannel = new DelegatedServiceStateChannel( "", true, channelCapacity, ProccedError );
        }

        /// <summary>
        /// Nothing is rethrown: a timeout shows the localized timeout text, and any other exception
        /// shows its message, both through shellIterface.
        /// </summary>
        private void ProccedError( ServiceState serviceState )
        {
            try
            {
                remoteServerController.ClearErrorMessage();
            }
            catch ( RemoteServerTimeoutException )
            {
                MPMessage.ShowError( shellIterface.TopControl, CultureStrings.RemoteServerTimeout );
            }
            catch ( Exception ex )
            {
                MPMessage.ShowErrorEx( shellIterface.TopControl, ex.Message, ex );
            }
        }

        public ServiceEventChannel SynchronizationEventsChannel
        {
            get
            {
                return synchronizationEventsChannel;
            }
        }

        public ServiceEventChannel ClientAccountSyncServiceEventsChannel
        {
            get
            {
                return clientAccountSyncServiceEventsChannel;
            }
            // A replaced channel receives events from the next poll on, since ProceedMonitoring
            // reads the field each time.
            set
            {
                clientAccountSyncServiceEventsChannel = value;
            }
        }

        public ServiceEventChannel ProcessAccountServiceEventsChannel
        {
            get
            {
                return processAccountServiceEventsChannel;
            }
            set
            {
                processAccountServiceEventsChannel = value;
            }
        }

        public ServiceEventChannel LoyaltyIntegrationServiceEventsChannel
        {
            get
            {
                return loyaltyIntegrationServiceEventsChannel;
            }
            set
            {
                loyaltyIntegrationServiceEventsChannel = value;
            }
        }

        public ServiceStateChannel SynchronizationStateChannel
        {
            get
            {
                return synchronizationStateChannel;
            }
        }

        /// <summary>
        /// Needed before any error can be reported, because ProccedError and ProceedMonitoring show
        /// their errors on shellIterface.TopControl.
        /// </summary>
        public void SetShellInterface( IShellInterface shellIterface )
        {
            if ( shellIterface == null )
            {
                throw new ArgumentNullException( "shellIterface" );
            }
            this.shellIterface = shellIterface;
        }

        /// <summary>
        /// A second call without StopMonitor in between throws InvalidOperationException.
        /// </summary>
        public void Launch()
        {
            lock ( locker )
            {
                if ( timer != null )
                {
                    throw new InvalidOperationException();
                }

                // The first poll runs at once and inside the lock, so subscribers get a state
                // before the first period elapses.
                ProceedMonitoring();

                timer = new Timer();
                timer.Tick += new EventHandler( timer_Tick );
                // Timer.Interval is in milliseconds, so a scanPeriod of 5000 gives a poll every
                // five seconds.
                timer.Interval = scanPeriod;
                timer.Start();
            }
        }

        /// <summary>
        /// Read without the lock; the field is volatile, so the latest value is seen.
        /// </summary>
        public bool Launched
        {
            get
            {
                return timer != null;
            }
        }

        /// <summary>
        /// On a poll these are raised in this order: StateGetted, StateChanged,
        /// SynchronizationWorkingStatusChanged, LastErrorStringChanged, and last
        /// OnDbCleaningStarted, after the channels have been fed.
        /// </summary>
        public event EventHandler<ServiceMonitorEventArgs> SynchronizationWorkingStatusChanged;
        public event EventHandler<ServiceMonitorEventArgs> LastErrorStringChanged;
        public event EventHandler<ServiceMonitorEventArgs> OnDbCleaningStarted;

        public event EventHandler<ServiceMonitorEventArgs> StateChanged;
        public event EventHandler<ServiceMonitorEventArgs> StateGetted;

        /// <summary>
        /// Does nothing when not launched; after it returns, Launch may be called again.
        /// </summary>
        public void StopMonitor()
        {
            lock ( locker )
            {
                if ( timer != null )
                {
                    timer.Stop();
                    timer.Dispose();
                    timer = null;
                }
            }
        }

        public void ClearLog()
        {
            syncStatusEvents.Clear();
        }

        #region Timer(monitoring) implementation

        /// <summary>
        /// Stopping first keeps further ticks from firing while a poll runs. The timer restarts
        /// only if StopMonitor or Dispose did not clear it during the poll, for example from an
        /// event handler.
        /// </summary>
        void timer_Tick( object sender, EventArgs e )
        {
            timer.Stop();
            ProceedMonitoring();
            if ( timer != null )
            {
                timer.Start();
            }
        }

        private void ProceedMonitoring()
        {
            try
            {
                // The previous state is cloned before the field is replaced, so each check below
                // compares the old state with the new one.
                ServerState oldState = ( ServerState ) currentState.Clone();
                currentState = remoteServerController.GetState();

                // Fires on every successful poll, whether or not anything changed.
                if ( StateGetted != null )
                {
                    ServiceEvent monitorEvent = new ServiceEvent();
                    StateGetted( this, new ServiceMonitorEventArgs( monitorEvent, currentState ) );
                }
                // What counts as a change is decided by ServerState.Equals.
                if ( !oldState.Equals( currentState ) && StateChanged != null )
                {
                    ServiceEvent monitorEvent = new ServiceEvent();
                    StateChanged( this, new ServiceMonitorEventArgs( monitorEvent, currentState ) );
                }
                if ( oldState.IsSynchronizationLaunched != currentState.IsSynchronizationLaunched && 
                    SynchronizationWorkingStatusChanged != null )
                {
                    ServiceEvent monitorEvent = new ServiceEvent();
                    SynchronizationWorkingStatusChanged( this, new ServiceMonitorEventArgs( monitorEvent, currentState ) );
                }

                // This is the only event whose ServiceEvent carries text, namely the new error
                // string.
                if ( oldState.LastErrorString != currentState.LastErrorString && LastErrorStringChanged != null )
                {
                    ServiceEvent monitorEvent = new ServiceEvent( currentState.LastErrorString );

                    LastErrorStringChanged( this, new ServiceMonitorEventArgs( monitorEvent, currentState ) );
                }

                // A handler above may have disposed the monitor, and then nothing more is pushed.
                if ( synchronizationStateChannel == null )
                {
                    return;
                }

                // Each poll pushes launched or stopped, then an error state when the error string
                // is not empty. A running server with error "X" pushes the launched state and then
                // an error state reading "X".
                if ( currentState.IsSynchronizationLaunched )
                {
                    synchronizationStateChannel.ProceedState( StatesHelper.GetLaunchedState() );
                }
                else
                {
                    synchronizationStateChannel.ProceedState( StatesHelper.GetStoppedState() );
                }
                if ( currentState.LastErrorString != String.Empty )
                {
                    synchronizationStateChannel.ProceedState( StatesHelper.GetErrorState( currentState.LastErrorString ) );
                }

                // SyncStatus event generation
                ServiceEvent syncEvent = new ServiceEvent( currentState.SyncStatusString );
                // Each of the four channels receives the current status string on every poll, not
                // only when it changes.
                synchronizationEventsChannel.ProcessIncomingEvent( syncEvent );

                // ClientAccountSyncServiceEvent
                ServiceEvent clientAccountSyncServiceEvent = new ServiceEvent( currentState.ClientAccountSyncServiceStatus );
                clientAccountSyncServiceEventsChannel.ProcessIncomingEvent( clientAccountSyncServiceEvent );

                // ProcessAccountServiceEvent
                ServiceEvent processAccountServiceEvent = new ServiceEvent( currentState.ProcessAccountServiceStatus );
                processAccountServiceEventsChannel.ProcessIncomingEvent( processAccountServiceEvent );

                // LoyaltyIntegrationServiceEvent
                ServiceEvent loyaltyIntegrationServiceEvent = new ServiceEvent( currentState.LoyaltyIntegrationServiceState );
                loyaltyIntegrationServiceEventsChannel.ProcessIncomingEvent( loyaltyIntegrationServiceEvent );

                // Fires only when DbCleaningInfo.IsLaunched goes from false to true, so a cleaning
                // that stays running across several polls raises it once.
                if ( !oldState.DbCleaningInfo.IsLaunched && currentState.DbCleaningInfo.IsLaunched && 
                    OnDbCleaningStarted != null )
                {
                    ServiceEvent monitorEvent = new ServiceEvent();
                    OnDbCleaningStarted( this, new ServiceMonitorEventArgs( monitorEvent, currentState ) );
                }
            }
            catch ( RemoteServerTimeoutException )
            {
                // If GetState itself throws, currentState keeps the last fetched state, and the
                // next poll compares against that.
                MPMessage.ShowError( shellIterface.TopControl, CultureStrings.RemoteServerTimeout );
            }
            catch ( Exception ex )
            {
                MPMessage.ShowErrorEx( shellIterface.TopControl, ex.Message, ex );
            }
        }
        #endregion

        /// <summary>
        /// Polling stops before the references are dropped, so no later tick runs against the
        /// nulled fields.
        /// </summary>
        public void Dispose()
        {
            StopMonitor();

            shellIterface = null;
            remoteServerController = null;
            synchronizationEventsChannel = null;
            clientAccountSyncServiceEventsChannel = null;
            processAccountServiceEventsChannel = null;
            loyaltyIntegrationServiceEventsChannel = null;
            synchronizationStateChannel = null;
        }
    }
    #endregion

    #region ServiceMonitorEventArgs
    /// <summary>
    /// Both arguments must be non-null. MonitorEvent is empty except for LastErrorStringChanged,
    /// which puts the error string in it.
    /// </summary>
    internal class ServiceMonitorEventArgs : EventArgs
    {
        private ServiceEvent monitorEvent;
        private ServerState serverState;

        public ServiceMonitorEventArgs( ServiceEvent monitorEvent, ServerState serverState )
        {
            if ( monitorEvent == null )
            {
                throw new ArgumentNullException( "monitorEvent" );
            }

            if ( serverState == null )
            {
                throw new ArgumentNullException( "serverState" );
            }

            this.monitorEvent = monitorEvent;
            this.serverState = serverState;
        }

        public ServiceEvent MonitorEvent
        {
            get
            {
                return monitorEvent;
            }
        }

        public ServerState ServerState
        {
            get
            {
                return serverState;
            }
        }
    }
    #endregion

    #region StatesHelper
    /// <summary>
    /// The stopped and launched states are built once in the static constructor, and the same
    /// instances are returned on every call.
    /// </summary>
    internal static class StatesHelper
    {
        private static ServiceState stoppedState;
        private static ServiceState launchedState;

        static StatesHelper()
        {
            stoppedState = new ServiceState( CultureStrings.SynchronizationStopped,
                false, Images.SynchronizationStopped16x16, Images.SynchronizationStopped32x32,
                Images.SynchronizationStoppedIcon );
            launchedState = new ServiceState( CultureStrings.SynchronizationLaunched,
                false, Images.SynchronizationLaunched16x16, Images.SynchronizationLaunched32x32,
                Images.SynchronizationLaunchedIcon );
        }

        public static ServiceState GetStoppedState()
        {
            return stoppedState;
        }

        public static ServiceState GetLaunchedState()
        {
            return launchedState;
        }

        /// <summary>
        /// Builds a new state on each call with the error images, passing true where the shared
        /// states pass false; a null string throws ArgumentNullException.
        /// </summary>
        public static ServiceState GetErrorState( string errorString )
        {
            if ( errorString == null )
            {
                throw new ArgumentNullException( "errorString" );
            }

            return new ServiceState( errorString, true, Images.SynchronizationError16x16,
                Images.SynchronizationError32x32, Images.SynchronizationErrorIcon );
        }
    }
    #endregion
}
