/*
 * Wraps an IRemoteServer so that nearly every call to the remote side runs through a delegate's
 * BeginInvoke, and the caller waits at most remoteCallTimeout milliseconds for it. On timeout the
 * wrapper logs, asks the shell interface to disconnect and throws RemoteServerTimeoutException.
 * Errors that come back from EndInvoke are logged. A RemoteServiceException is rethrown unchanged;
 * other exceptions are wrapped in RemoteServerException, usually after a disconnect. The
 * RemoteServer property and SetShellInterface must both be set before the forwarding methods are
 * used, because those methods dereference both fields. Start and Stop push fresh server state to
 * OnStateChange subscribers after success, and SaveSettings notifies OnSettingsSaved subscribers.
 */
using System;
using System.Collections.Generic;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.ProcessingCenter.RemoteAccess;
using QuaneRen.MP2003.ProcessingCenter.RemoteServiceBase;
using QuaneRen.MP2003.ProcessingCenter.RequestEntities;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase;
using QuaneRen.MP2003.ProcessingCenter.Service;
using QuaneRen.MP2003.ProcessingCenter.Settings;

namespace QuaneRen.MP2003.ProcessingCenter.ProcessingServicePlugin.ServerOperating
{
    /// <summary>
    /// Implements IRemoteServer itself, so callers can use it wherever the raw remote object would
    /// go and gain timeout, logging and disconnect handling without changing their calls.
    /// </summary>
    class RemoteServerController : IRemoteServer
    {
        /// <summary>
        /// Target of every forwarded call. Binding a delegate to a method of a null reference
        /// throws, so the forwarding methods need this set first; only RaiseChangeStateEvent tests
        /// it for null beforehand.
        /// </summary>
        private IRemoteServer remoteServer;
        /// <summary>
        /// Shell used for disconnecting and as the source of the call timeout; Disconnect and all
        /// timeout paths dereference it.
        /// </summary>
        private IShellInterface shellIterface;

        /// <summary>
        /// Wait limit in milliseconds for each remote call; 15000 means 15 seconds until
        /// SetShellInterface replaces it with the shell's RemotingCallTimeout.
        /// </summary>
        int remoteCallTimeout = 15000;
        private event EventHandler<ServerStateEventArgs> onStateChange;
        private event EventHandler onSettingsSaved;

        public RemoteServerController()
        {
        }

        public IRemoteServer RemoteServer
        {
            get
            {
                return remoteServer;
            }
            set
            {
                remoteServer = value;
            }
        }

        /// <summary>
        /// Rejects null, then stores the shell and copies its timeout once, so a later change of
        /// the shell's RemotingCallTimeout is only seen after calling this again.
        /// </summary>
        public void SetShellInterface(IShellInterface shellIterface)
        {
            if (shellIterface == null)
                throw new ArgumentNullException("shellIterface");
            this.shellIterface = shellIterface;
            remoteCallTimeout = shellIterface.RemotingCallTimeout;
        }

        /// <summary>
        /// Leaves the meaning of disconnecting to the shell; the timeout and general failure paths
        /// below all come through here.
        /// </summary>
        public void Disconnect()
        {
            shellIterface.DisconnectFromService();
        }

        /// <summary>
        /// Explicit accessors over a private field let this class check and invoke the handlers
        /// itself, as RaiseChangeStateEvent does.
        /// </summary>
        public event EventHandler<ServerStateEventArgs> OnStateChange
        {
            add
            {
                onStateChange += value;
            }
            remove
            {
                onStateChange -= value;
            }
        }

        public event EventHandler OnSettingsSaved
        {
            add
            {
                onSettingsSaved += value;
            }
            remove
            {
                onSettingsSaved -= value;
            }
        }

        /// <summary>
        /// Makes the remote GetState call only when at least one handler is subscribed, so with no
        /// listeners raising the event costs nothing.
        /// </summary>
        public void RaiseChangeStateEvent()
        {
            if (onStateChange != null)
            {
                ServerState serverState = null;
                if (remoteServer != null)
                {
                    // Goes through the timed wrapper; if it times out or fails, the exception
                    // propagates out of Start or Stop after their success has already been logged,
                    // and no event is raised.
                    serverState = GetState();
                }
                else
                {
                    // With no remote server attached, subscribers still get an event carrying a
                    // newly constructed ServerState.
                    serverState = new ServerState();
                }
                onStateChange(this, new ServerStateEventArgs(serverState));
            }
        }

        #region IRemoteServer Members

        /// <summary>
        /// Each forwarded method declares a private delegate that matches the remote method's
        /// signature, because BeginInvoke and EndInvoke are generated per delegate type.
        /// </summary>
        private delegate void StartDelegate();
        public void Start()
        {
            StartDelegate callStart = remoteServer.Start;
            // Runs the remote Start on a thread-pool thread so the current thread can bound its
            // wait with the handle below.
            IAsyncResult caller = callStart.BeginInvoke(null, null);
            // Waits up to remoteCallTimeout milliseconds. On timeout the background call is not
            // cancelled and its EndInvoke is never called; this thread only logs, disconnects and
            // throws.
            if (!caller.AsyncWaitHandle.WaitOne(remoteCallTimeout, false))
            {
                Log.Write(CultureStrings.RemoteServerTimeout, Log.MessageType.Error, this);
                Disconnect();
                throw new RemoteServerTimeoutException();
            }
            try
            {
                // EndInvoke rethrows any exception raised by the remote method on the worker
                // thread, so the catch blocks below see the remote failure.
                callStart.EndInvoke(caller);
            }
            catch (RemoteServiceException ex)
            {
                // The log gets a wrapped copy for the message text, but the original
                // RemoteServiceException is rethrown and, unlike the general catch, the connection
                // is left open.
                Log.Write(new RemoteServerException(CultureStrings.RemoteServerError, ex), Log.MessageType.Error, this);
                throw;
            }
            catch (Exception ex)
            {
                // Any other failure, such as a broken channel, disconnects first and then replaces
                // the exception with a RemoteServerException that keeps the original as its inner
                // exception.
                Disconnect();
                RemoteServerException remoteServerException = new RemoteServerException(CultureStrings.RemoteServerError, ex);
                Log.Write(remoteServerException, Log.MessageType.Error, this);
                throw remoteServerException;
            }

            // Reached only when EndInvoke returned normally; the state event follows the success
            // log.
            Log.Write(CultureStrings.RemoteServerLaunchSucceed, Log.MessageType.Success, this);
            RaiseChangeStateEvent();
        }

        private delegate void StopDelegate();
        public void Stop()
        {
            // Same timed pattern as Start, applied to the remote Stop.
            StopDelegate callStop = remoteServer.Stop;
            IAsyncResult caller = callStop.BeginInvoke(null, null);
            if (!caller.AsyncWaitHandle.WaitOne(remoteCallTimeout, false))
            {
                Log.Write(CultureStrings.RemoteServerTimeout, Log.MessageType.Error, this);
                Disconnect();
                throw new RemoteServerTimeoutException();
            }
            try
            {
                callStop.EndInvoke(caller);
            }
            catch (RemoteServiceException ex)
            {
                Log.Write(new RemoteServerException(CultureStrings.RemoteServerError, ex), Log.MessageType.Error, this);
                throw;
            }
            catch (Exception ex)
            {
                Disconnect();
                RemoteServerException remoteServerException = new RemoteServerException(CultureStrings.RemoteServerError, ex);
                Log.Write(remoteServerException, Log.MessageType.Error, this);
                throw remoteServerException;
            }

            // Logged and followed by a state event only after the remote Stop returned without an
            // exception.
            Log.Write(CultureStrings.RemoteServerStopSucceed, Log.MessageType.Success, this);
            RaiseChangeStateEvent();
        }

        private delegate ServerState GetStateDelegate();
        public ServerState GetState()
        {
            // Used by RaiseChangeStateEvent as well as directly by callers, so a timeout here also
            // disconnects through the shell.
            GetStateDelegate callGetState = remoteServer.GetState;
            IAsyncResult caller = callGetState.BeginInvoke(null, null);
            if (!caller.AsyncWaitHandle.WaitOne(remoteCallTimeout, false))
            {
                Log.Write(CultureStrings.RemoteServerTimeout, Log.MessageType.Error, this);
                Disconnect();
                throw new RemoteServerTimeoutException();
            }
            try
            {
                // Creating the delegate above already needs a non-null remoteServer, so this test
                // only sees the field cleared through the property while the call was pending;
                // then an empty ServerState is returned and the pending result is not collected.
                if (remoteServer == null)
                    return new ServerState();
                return callGetState.EndInvoke(caller);
                
            }
            catch (Exception ex)
            {
                Disconnect();
                RemoteServerException remoteServerException = new RemoteServerException(CultureStrings.RemoteServerError, ex);
                Log.Write(remoteServerException, Log.MessageType.Error, this);
                throw remoteServerException;
            }
        }

        private delegate SettingsContainer LoadSettingsDelegate();
        public SettingsContainer LoadSettings()
        {
            // Returns the remote settings object directly; no local copy or caching is kept.
            LoadSettingsDelegate callLoadSettings = remoteServer.LoadSettings;
            IAsyncResult caller = callLoadSettings.BeginInvoke(null, null);
            if (!caller.AsyncWaitHandle.WaitOne(remoteCallTimeout, false))
            {
                Log.Write(CultureStrings.RemoteServerTimeout, Log.MessageType.Error, this);
                Disconnect();
                throw new RemoteServerTimeoutException();
            }
            try
            {
                return callLoadSettings.EndInvoke(caller);
            }
            catch (RemoteServiceException ex)
            {
                Log.Write(new RemoteServerException(CultureStrings.RemoteServerError, ex), Log.MessageType.Error, this);
                throw;
            }
            catch (Exception ex)
            {
                Disconnect();
                RemoteServerException remoteServerException = new RemoteServerException(CultureStrings.RemoteServerError, ex);
                Log.Write(remoteServerException, Log.MessageType.Error, this);
                throw remoteServerException;
            }
        }

        private delegate void SaveSettingsDelegate(SettingsContainer settingsContainer);
        public void SaveSettings(SettingsContainer settingsContainer)
        {
            SaveSettingsDelegate callSaveSettings = remoteServer.SaveSettings;
            // The settings container is passed as the delegate's argument and reaches the remote
            // SaveSettings on the worker thread.
            IAsyncResult caller = callSaveSettings.BeginInvoke(settingsContainer, null, null);
            if (!caller.AsyncWaitHandle.WaitOne(remoteCallTimeout, false))
            {
                Log.Write(CultureStrings.RemoteServerTimeout, Log.MessageType.Error, this);
                Disconnect();
                throw new RemoteServerTimeoutException();
            }
            try
            {
                callSaveSettings.EndInvoke(caller);
                // The event is raised inside the try block, so an exception from a subscriber is
                // caught by the general catch below, which disconnects and reports it as a remote
                // error.
                if (onSettingsSaved != null)
                    onSettingsSaved(this, EventArgs.Empty);
            }
            catch (RemoteServiceException ex)
            {
                Log.Write(new RemoteServerException(CultureStrings.RemoteServerError, ex), Log.MessageType.Error, this);
                throw;
            }
            catch (Exception ex)
            {
                Disconnect();
                RemoteServerException remoteServerException = new RemoteServerException(CultureStrings.RemoteServerError, ex);
                Log.Write(remoteServerException, Log.MessageType.Error, this);
                throw remoteServerException;
            }
            // Written only after both the remote save and the OnSettingsSaved handlers finished
            // without throwing.
            Log.Write(CultureStrings.RemoteServerSettingsSavedSucceed, Log.MessageType.Success, this);
        }

        private delegate DBParam GetDbParameterDelegate();
        public DBParam GetDbParameter()
        {
            // Same timed pattern, returning the remote DBParam unchanged.
            GetDbParameterDelegate callDbParameter = remoteServer.GetDbParameter;
            IAsyncResult caller = callDbParameter.BeginInvoke(null, null);
            if (!caller.AsyncWaitHandle.WaitOne(remoteCallTimeout, false))
            {
                Log.Write(CultureStrings.RemoteServerTimeout, Log.MessageType.Error, this);
                Disconnect();
                throw new RemoteServerTimeoutException();
            }
            try
            {
                return callDbParameter.EndInvoke(caller);
            }
            catch (RemoteServiceException ex)
            {
                Log.Write(new RemoteServerException(CultureStrings.RemoteServerError, ex), Log.MessageType.Error, this);
                throw;
            }
            catch (Exception ex)
            {
                Disconnect();
                RemoteServerException remoteServerException = new RemoteServerException(CultureStrings.RemoteServerError, ex);
                Log.Write(remoteServerException, Log.MessageType.Error, this);
                throw remoteServerException;
            }
        }

        /// <summary>
        /// The out parameter is part of the delegate so BeginInvoke and EndInvoke can carry the
        /// container the remote side produces.
        /// </summary>
        private delegate void SetDbParametersDelegate(DBParam dbParameter, out SettingsContainer container);
        /// <summary>
        /// Call SetDbParameter with corresponding settings.
        /// </summary>
        /// <param name="dbParameter">DBParam which will be saved.</param>
        public void SetDbParameters(DBParam dbParameter, out QuaneRen.MP2003.ProcessingCenter.Settings.SettingsContainer container)
        {

            SetDbParametersDelegate callSetDbParameter = remoteServer.SetDbParameters;
            // The container gets its real value only from EndInvoke below; on timeout the method
            // throws before that assignment.
            IAsyncResult caller = callSetDbParameter.BeginInvoke(dbParameter, out container, null, null);
            if (!caller.AsyncWaitHandle.WaitOne(remoteCallTimeout, false))
            {
                Log.Write(CultureStrings.RemoteServerTimeout, Log.MessageType.Error, this);
                Disconnect();
                throw new RemoteServerTimeoutException();
            }
            try
            {
                // Fills the caller's container with the value the remote SetDbParameters produced.
                callSetDbParameter.EndInvoke(out container, caller);
            }
            catch (RemoteServiceException ex)
            {
                Log.Write(new RemoteServerException(CultureStrings.RemoteServerError, ex), Log.MessageType.Error, this);
                throw;
            }
            catch (Exception ex)
            {
                // Unlike the other methods, this general failure path does not disconnect, and it
                // reports the database-connection-saving message rather than the generic remote
                // error.
                RemoteServerException remoteServerException = new RemoteServerException(CultureStrings.RemoteServerDbConnectionSavingFailed, ex);
                Log.Write(remoteServerException, Log.MessageType.Error, this);
                throw remoteServerException;
            }
            // Success is logged only after EndInvoke has returned the container.
            Log.Write(CultureStrings.RemoteServerDbConnectionSavedSucceed, Log.MessageType.Success, this);
        }

        private delegate ICollection<SystemEvent> GetEventsDelegate(SystemEventFilter filter);
        /// <summary>
        /// Call appropriate method of the service and returns result.
        /// </summary>
        /// <param name="filter">Filter to use in the service.</param>
        /// <returns>Collection of SystemEvent objects, that satisfy the filter.</returns>
        public ICollection<SystemEvent> GetSystemEvents(SystemEventFilter filter)
        {
            // A null filter is rejected here before any remote call, so it neither waits nor
            // disconnects.
            if (filter == null)
                throw new ArgumentNullException("filter");

            GetEventsDelegate callGetEvents = remoteServer.GetSystemEvents;
            IAsyncResult caller = callGetEvents.BeginInvoke(filter, null, null);
            if (!caller.AsyncWaitHandle.WaitOne(remoteCallTimeout, false))
            {
                Log.Write(CultureStrings.RemoteServerTimeout, Log.MessageType.Error, this);
                Disconnect();
                throw new RemoteServerTimeoutException();
            }
            try
            {
                // The returned collection is the remote result as received; no filtering is
                // repeated locally.
                return callGetEvents.EndInvoke(caller);
            }
            catch (RemoteServiceException ex)
            {
                Log.Write(new RemoteServerException(CultureStrings.RemoteServerError, ex), Log.MessageType.Error, this);
                throw;
            }
            catch (Exception ex)
            {
                Disconnect();
                RemoteServerException remoteServerException = new RemoteServerException(CultureStrings.RemoteServerError, ex);
                Log.Write(remoteServerException, Log.MessageType.Error, this);
                throw remoteServerException;
            }
        }

        /// <summary>
        /// Same shape as GetSystemEvents, so it reuses GetEventsDelegate, bound to GetSystemLog
        /// instead.
        /// </summary>
        public ICollection<SystemEvent> GetSystemLog(SystemEventFilter filter)
        {
            // Null is rejected locally, as in GetSystemEvents.
            if (filter == null)
                throw new ArgumentNullException("filter");

            GetEventsDelegate callGetEvents = remoteServer.GetSystemLog;
            IAsyncResult caller = callGetEvents.BeginInvoke(filter, null, null);
            if (!caller.AsyncWaitHandle.WaitOne(remoteCallTimeout, false))
            {
                Log.Write(CultureStrings.RemoteServerTimeout, Log.MessageType.Error, this);
                Disconnect();
                throw new RemoteServerTimeoutException();
            }
            try
            {
                return callGetEvents.EndInvoke(caller);
            }
            catch (RemoteServiceException ex)
            {
                Log.Write(new RemoteServerException(CultureStrings.RemoteServerError, ex), Log.MessageType.Error, this);
                throw;
            }
            catch (Exception ex)
            {
                Disconnect();
                RemoteServerException remoteServerException = new RemoteServerException(CultureStrings.RemoteServerError, ex);
                Log.Write(remoteServerException, Log.MessageType.Error, this);
                throw remoteServerException;
            }
        }

        private delegate IEnumerable<ProcessingSyncInfo> GetProcessingSyncClientsDelegate();
        public IEnumerable<ProcessingSyncInfo> GetProcessingSyncClients()
        {
            // Same timed pattern with no arguments, returning the remote sequence as received.
            GetProcessingSyncClientsDelegate callMethod = remoteServer.GetProcessingSyncClients;
            IAsyncResult caller = callMethod.BeginInvoke(null, null);
            if (!caller.AsyncWaitHandle.WaitOne(remoteCallTimeout, false))
            {
                Log.Write(CultureStrings.RemoteServerTimeout, Log.MessageType.Error, this);
                Disconnect();
                throw new RemoteServerTimeoutException();
            }
            try
            {
                return callMethod.EndInvoke(caller);
            }
            catch (RemoteServiceException ex)
            {
                Log.Write(new RemoteServerException(CultureStrings.RemoteServerError, ex), Log.MessageType.Error, this);
                throw;
            }
            catch (Exception ex)
            {
                Disconnect();
                RemoteServerException remoteServerException = new RemoteServerException(CultureStrings.RemoteServerError, ex);
                Log.Write(remoteServerException, Log.MessageType.Error, this);
                throw remoteServerException;
            }
        }

        private delegate void ClearErrorMessageDelegate();
        public void ClearErrorMessage()
        {
            // Same timed pattern for a call with no arguments or result; only exceptions report
            // its outcome.
            ClearErrorMessageDelegate callMethod = remoteServer.ClearErrorMessage;
            IAsyncResult caller = callMethod.BeginInvoke(null, null);
            if (!caller.AsyncWaitHandle.WaitOne(remoteCallTimeout, false))
            {
                Log.Write(CultureStrings.RemoteServerTimeout, Log.MessageType.Error, this);
                Disconnect();
                throw new RemoteServerTimeoutException();
            }
            try
            {
                callMethod.EndInvoke(caller);
            }
            catch (RemoteServiceException ex)
            {
                Log.Write(new RemoteServerException(CultureStrings.RemoteServerError, ex), Log.MessageType.Error, this);
                throw;
            }
            catch (Exception ex)
            {
                Disconnect();
                RemoteServerException remoteServerException = new RemoteServerException(CultureStrings.RemoteServerError, ex);
                Log.Write(remoteServerException, Log.MessageType.Error, this);
                throw remoteServerException;
            }
        }

        private delegate void CleanDbDelegate();
        public void CleanDb()
        {
            // Only this call is bounded by remoteCallTimeout; if the remote method returns before
            // the cleaning work is done, that work is not covered by the timeout.
            CleanDbDelegate callMethod = remoteServer.CleanDb;
            IAsyncResult caller = callMethod.BeginInvoke(null, null);
            if (!caller.AsyncWaitHandle.WaitOne(remoteCallTimeout, false))
            {
                Log.Write(CultureStrings.RemoteServerTimeout, Log.MessageType.Error, this);
                Disconnect();
                throw new RemoteServerTimeoutException();
            }
            try
            {
                callMethod.EndInvoke(caller);
            }
            catch (RemoteServiceException ex)
            {
                Log.Write(new RemoteServerException(CultureStrings.RemoteServerError, ex), Log.MessageType.Error, this);
                throw;
            }
            catch (Exception ex)
            {
                Disconnect();
                RemoteServerException remoteServerException = new RemoteServerException(CultureStrings.RemoteServerError, ex);
                Log.Write(remoteServerException, Log.MessageType.Error, this);
                throw remoteServerException;
            }
        }

        private delegate void StopDbCleaningDelegate();
        public void StopDbCleaning()
        {
            // Same timed pattern as CleanDb, for the remote StopDbCleaning call.
            StopDbCleaningDelegate callMethod = remoteServer.StopDbCleaning;
            IAsyncResult caller = callMethod.BeginInvoke(null, null);
            if (!caller.AsyncWaitHandle.WaitOne(remoteCallTimeout, false))
            {
                Log.Write(CultureStrings.RemoteServerTimeout, Log.MessageType.Error, this);
                Disconnect();
                throw new RemoteServerTimeoutException();
            }
            try
            {
                callMethod.EndInvoke(caller);
            }
            catch (RemoteServiceException ex)
            {
                Log.Write(new RemoteServerException(CultureStrings.RemoteServerError, ex), Log.MessageType.Error, this);
                throw;
            }
            catch (Exception ex)
            {
                Disconnect();
                RemoteServerException remoteServerException = new RemoteServerException(CultureStrings.RemoteServerError, ex);
                Log.Write(remoteServerException, Log.MessageType.Error, this);
                throw remoteServerException;
            }
        }

        private delegate void StartNewLogFileDelegate();
        public void StartNewLogFile()
        {
            // Same timed pattern; a timeout here disconnects like any other call.
            StartNewLogFileDelegate callMethod = remoteServer.StartNewLogFile;
            IAsyncResult caller = callMethod.BeginInvoke(null, null);
            if (!caller.AsyncWaitHandle.WaitOne(remoteCallTimeout, false))
            {
                Log.Write(CultureStrings.RemoteServerTimeout, Log.MessageType.Error, this);
                Disconnect();
                throw new RemoteServerTimeoutException();
            }
            try
            {
                callMethod.EndInvoke(caller);
            }
            catch (RemoteServiceException ex)
            {
                Log.Write(new RemoteServerException(CultureStrings.RemoteServerError, ex), Log.MessageType.Error, this);
                throw;
            }
            catch (Exception ex)
            {
                Disconnect();
                RemoteServerException remoteServerException = new RemoteServerException(CultureStrings.RemoteServerError, ex);
                Log.Write(remoteServerException, Log.MessageType.Error, this);
                throw remoteServerException;
            }
        }

        private delegate IEnumerable<ProblemBackAccountTransDoc> LoadProblemBackAccountTransDocsDelegate(out int loadedRecordsCount, out int totalRecords);
        public IEnumerable<ProblemBackAccountTransDoc> LoadProblemBackAccountTransDocs(out int loadedRecordsCount, out int totalRecords)
        {
            LoadProblemBackAccountTransDocsDelegate callMethod = remoteServer.LoadProblemBackAccountTransDocs;
            // Both counts are real only after EndInvoke; values set through BeginInvoke's out
            // arguments are overwritten below.
            IAsyncResult caller = callMethod.BeginInvoke(out loadedRecordsCount, out totalRecords, null, null);
            if (!caller.AsyncWaitHandle.WaitOne(remoteCallTimeout, false))
            {
                Log.Write(CultureStrings.RemoteServerTimeout, Log.MessageType.Error, this);
                Disconnect();
                throw new RemoteServerTimeoutException();
            }
            try
            {
                // Returns the records and sets loadedRecordsCount and totalRecords from the remote
                // call in one step.
                return callMethod.EndInvoke(out loadedRecordsCount, out totalRecords, caller);
            }
            catch (RemoteServiceException ex)
            {
                Log.Write(new RemoteServerException(CultureStrings.RemoteServerError, ex), Log.MessageType.Error, this);
                throw;
            }
            catch (Exception ex)
            {
                Disconnect();
                RemoteServerException remoteServerException = new RemoteServerException(CultureStrings.RemoteServerError, ex);
                Log.Write(remoteServerException, Log.MessageType.Error, this);
                throw remoteServerException;
            }
        }

        private delegate IEnumerable<ProblemRequest> GetProblemRequestsDelegate();
        public IEnumerable<ProblemRequest> GetProblemRequests()
        {
            // Same timed pattern, returning the remote sequence as received.
            GetProblemRequestsDelegate callMethod = remoteServer.GetProblemRequests;
            IAsyncResult caller = callMethod.BeginInvoke(null, null);
            if (!caller.AsyncWaitHandle.WaitOne(remoteCallTimeout, false))
            {
                Log.Write(CultureStrings.RemoteServerTimeout, Log.MessageType.Error, this);
                Disconnect();
                throw new RemoteServerTimeoutException();
            }
            try
            {
                return callMethod.EndInvoke(caller);
            }
            catch (RemoteServiceException ex)
            {
                Log.Write(new RemoteServerException(CultureStrings.RemoteServerError, ex), Log.MessageType.Error, this);
                throw;
            }
            catch (Exception ex)
            {
                Disconnect();
                RemoteServerException remoteServerException = new RemoteServerException(CultureStrings.RemoteServerError, ex);
                Log.Write(remoteServerException, Log.MessageType.Error, this);
                throw remoteServerException;
            }
        }
        #endregion

        public SystemType SystemType
        {
            // Read straight from the remote object, with no timeout, logging or disconnect
            // handling.
            get { return remoteServer.SystemType; }
        }

        /// <summary>
        /// Only drops the shell reference; remoteServer and event subscribers are kept, and
        /// Disconnect cannot work until SetShellInterface is called again.
        /// </summary>
        public void Dispose()
        {
            shellIterface = null;
        }
    }

    /// <summary>
    /// Derives from RemoteServerException, so a handler for that type also catches timeouts; its
    /// message is the same culture string the timeout paths log.
    /// </summary>
    class RemoteServerTimeoutException : RemoteServerException
    {
        public RemoteServerTimeoutException() : base(CultureStrings.RemoteServerTimeout) { }
    }
}
