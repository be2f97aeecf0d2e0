using System;
using System.Collections.Generic;

using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.DeviceSupport.Entities;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.TSServer.DeviceSupport;
using QuaneRen.MP2003.ProcessingCenter.RemoteServiceBase;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase;
using QuaneRen.MP2003.TSServer.RemoteAccess;
using QuaneRen.MP2003.TSServer.Service;
using QuaneRen.MP2003.TSServer.Settings;

namespace QuaneRen.MP2003.TSServer.TSServerPlugin.ServerInteract
{
	/// <summary>
	/// Controls remote server via .NET Remoting.
	/// </summary>
	/// <remarks>
	/// All work or properties and configure methods raises <see cref="OnStateChange"/> event 
	/// that was subscribed as a main plugin form if left this form visible.
	/// </remarks>
	sealed class RemoteServerController : IRemoteServer
	{
		/// <summary>
		/// Proxy that every call goes through. It is null until the RemoteServer setter runs, and
		/// every remote call except RaiseChangeStateEvent dereferences it without a check.
		/// </summary>
		private IRemoteServer remoteServer;
		/// <summary>
		/// Shell that owns the connection. Disconnect and the remoting timeout both come from it,
		/// so SetShellInterface must run before any remote call can fail or time out.
		/// </summary>
		private IShellInterface shellIterface;
		private EventHandler<ServerStateEventArgs> onStateChange;
		private EventHandler onSettingsSaved;

		/// <summary>
		/// Generates remote exception in case when remoting call does not succeed in the ragne of interval milliseconds.
		/// </summary>
		private Int32 remoteCallTimeout = 15000;

		/// <summary>
		/// Initializes a new instance of the <see cref="RemoteServerController"/> class.
		/// </summary>
		public RemoteServerController()
		{
		}

		/// <summary>
		/// Gets or sets controller's remote server.
		/// </summary>
		/// <value>The remote serever.</value>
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
		/// Sets the shell iterface.
		/// </summary>
		/// <param name="shellIterface">The shell iterface.</param>
		public void SetShellInterface(
			IShellInterface shellIterface)
		{
			// A null shell is rejected at once. Otherwise Disconnect would fail later inside a
			// failure path and hide the original error.
			if (shellIterface == null)
				throw new ArgumentNullException("shellIterface");

			this.shellIterface = shellIterface;

			//sets remoting call timeout
			this.remoteCallTimeout = shellIterface.RemotingCallTimeout;
		}


		/// <summary>
		/// Disconnects from server.
		/// </summary>
		public void Disconnect()
		{
			// Connection teardown belongs to the shell, not to this controller. Throws
			// NullReferenceException if SetShellInterface was never called or Dispose has already
			// run.
			this.shellIterface.DisconnectFromService();
		}

		#region Events

		/// <summary>
		/// Occurs when remote server changed its state - has been started/stopped.
		/// </summary>
		public event EventHandler<ServerStateEventArgs> OnStateChange
		{
			add
			{
				// The handler is kept in a private delegate field, so RaiseChangeStateEvent can
				// test it for null and invoke it directly.
				onStateChange += value;
			}
			remove
			{
				onStateChange -= value;
			}
		}

		/// <summary>
		/// Occurs when remote server settings have been saved.
		/// </summary>
		public event EventHandler OnSettingsSaved
		{
			add
			{
				// Stored the same way as the state handler. SaveSettings invokes this field only
				// after the remote save completes without an exception.
				onSettingsSaved += value;
			}
			remove
			{
				onSettingsSaved -= value;
			}
		}

		/// <summary>
		/// Raises the on state change event.
		/// </summary>
		public void RaiseChangeStateEvent()
		{
			//if user subscribed to event
			if (this.onStateChange != null)
			{
				// The state is chosen before the event is raised, so subscribers always receive a
				// non-null ServerState.
				ServerState currentState = null;

				//if remote server is connected
				//then request its current state
				if (this.remoteServer != null)
				{
					// This is a full remote call with its own timeout. It can disconnect and
					// throw, so raising the event can fail even after the operation that triggered
					// it has already succeeded.
					currentState = this.GetState();
				}
				//otherwise there is no server to ask
				else
				{
					//so create default server state
					currentState = new ServerState();
				}

				//fires state changed event to change user interface to consistent state
				this.onStateChange(this, new ServerStateEventArgs(currentState));
			}
		}

		#endregion

		#region Server Call Implementation.

		#region Sync methods.

		/// <summary>
		/// Starts remote server.
		/// </summary>
		public void Start()
		{
			// Each method below follows one pattern. It invokes the proxy method on a thread-pool
			// delegate, waits at most remoteCallTimeout, disconnects and throws
			// RemoteServerTimeoutException on timeout, then calls EndInvoke to collect the result
			// or the server's exception.
			RemoteMethodDelegates.SimpleMethod methodDelegate =
				new RemoteMethodDelegates.SimpleMethod(this.remoteServer.Start);

			#region Capture Exception

			// BeginInvoke runs the remoting call asynchronously so the caller can stop waiting
			// without blocking indefinitely on an unresponsive server.
			IAsyncResult asyncResult = methodDelegate.BeginInvoke(null, null);

			//generate timeout exception in case 
			//if delegate won't respond within time interval
			if (!asyncResult.AsyncWaitHandle.WaitOne(this.remoteCallTimeout, false))
			{
				// On timeout the background call keeps running and EndInvoke is never called for
				// it. The connection is dropped so that call cannot deliver into a session still
				// in use.
				Log.Write(CultureStrings.RemoteServerTimeout, Log.MessageType.Error, this);
				// Disconnect runs before the throw, so the caller always sees the timeout
				// exception with the connection already gone.
				this.Disconnect();
				throw new RemoteServerTimeoutException();
			}

			//capture other server's exceptions manually
			try
			{
				//complete remote method call 
				methodDelegate.EndInvoke(asyncResult);
			}
			catch (RemoteServiceException exc)
			{
				//wrap internal server exception into remote exception
				RemoteServerException exception = new RemoteServerException(
					CultureStrings.RemoteServerError, exc);

				// The wrapped exception is used only for the log entry. The bare throw that
				// follows rethrows the original RemoteServiceException unchanged, and the
				// connection stays open because the server answered.
				Log.Write(exception, Log.MessageType.Error, this);

				// Server-side errors propagate as RemoteServiceException. Only communication-level
				// failures are converted to RemoteServerException.
				throw;
			}
			catch (Exception exc)
			{
				//if any mistakes at service communication level
				//then just disconnect to et avoid remaining exceptions in the queue
				this.Disconnect();

				// Any non-service failure, such as a transport or serialization error, has already
				// dropped the connection. It is then logged and thrown as RemoteServerException
				// with the original as its inner exception.
				RemoteServerException exception = new RemoteServerException(
					CultureStrings.RemoteServerError, exc);

				Log.Write(exception, Log.MessageType.Error, this);

				throw exception;
			}

			#endregion

			// Logged only after EndInvoke returns normally. Every failure path above leaves
			// through a throw, so success is never logged for a failed call.
			Log.Write(CultureStrings.RemoteServerLaunchSucceed, Log.MessageType.Information, this);

			//raise state change event
			this.RaiseChangeStateEvent();
		}

		/// <summary>
		/// Stops remote server.
		/// </summary>
		public void Stop()
		{
			// Same call pattern as Start. Stop also logs success and then raises the state event,
			// which makes a second remote call for GetState.
			RemoteMethodDelegates.SimpleMethod methodDelegate =
				new RemoteMethodDelegates.SimpleMethod(this.remoteServer.Stop);

			#region Capture Exception

			IAsyncResult asyncResult = methodDelegate.BeginInvoke(null, null);

			//generate timeout exception in case 
			//if delegate won't respond within time interval
			if (!asyncResult.AsyncWaitHandle.WaitOne(this.remoteCallTimeout, false))
			{
				Log.Write(CultureStrings.RemoteServerTimeout, Log.MessageType.Error, this);
				this.Disconnect();
				throw new RemoteServerTimeoutException();
			}

			//capture other server's exceptions manually
			try
			{
				//complete remote method call 
				methodDelegate.EndInvoke(asyncResult);
			}
			catch (RemoteServiceException exc)
			{
				//wrap internal server exception into remote exception
				RemoteServerException exception = new RemoteServerException(
					CultureStrings.RemoteServerError, exc);

				Log.Write(exception, Log.MessageType.Error, this);

				throw;
			}
			catch (Exception exc)
			{
				//if any mistakes at service communication level
				//then just disconnect to et avoid remaining exceptions in the queue
				this.Disconnect();

				RemoteServerException exception = new RemoteServerException(
					CultureStrings.RemoteServerError, exc);

				Log.Write(exception, Log.MessageType.Error, this);

				throw exception;
			}

			#endregion

			// Reached only when the stop call completed without an exception.
			Log.Write(CultureStrings.RemoteServerStopSucceed, Log.MessageType.Information, this);

			//raise state change event
			this.RaiseChangeStateEvent();
		}

		/// <summary>
		/// Gets state of remote server.
		/// </summary>
		/// <returns>Current state of remote server</returns>
		public ServerState GetState()
		{
			// GetState is the call that RaiseChangeStateEvent uses to refresh the user interface.
			RemoteMethodDelegates.GetStateDelegate methodDelegate =
				new RemoteMethodDelegates.GetStateDelegate(this.remoteServer.GetState);

			#region Capture Exception

			// The delegate is built from remoteServer.GetState, so a null remoteServer fails on
			// the line that creates it. That happens before this call and before the null check
			// inside the try.
			IAsyncResult asyncResult = methodDelegate.BeginInvoke(null, null);

			//generate timeout exception in case 
			//if delegate won't respond within time interval
			if (!asyncResult.AsyncWaitHandle.WaitOne(this.remoteCallTimeout, false))
			{
				Log.Write(CultureStrings.RemoteServerTimeout, Log.MessageType.Error, this);
				this.Disconnect();
				throw new RemoteServerTimeoutException();
			}

			//capture other server's exceptions manually
			try
			{
				//this situation can happen because 
				//GetState() are calling from constructor
				if (this.remoteServer == null)
					return new ServerState();

				//complete remote method call 
				ServerState serverState = methodDelegate.EndInvoke(asyncResult);

				//return server state
				return serverState;
			}
			catch (Exception exc)
			{
				//if any mistakes at service communication level
				//then just disconnect to et avoid remaining exceptions in the queue
				this.Disconnect();

				RemoteServerException exception = new RemoteServerException(
					CultureStrings.RemoteServerError, exc);

				Log.Write(exception, Log.MessageType.Error, this);

				throw exception;
			}
			#endregion
		}

		/// <summary>
		/// Loads server connection settings.
		/// </summary>
		/// <returns>Container with server settings.</returns>
		public SettingsContainer LoadSettings()
		{
			// Returns whatever the server sends, unchanged. Failures follow the shared pattern.
			RemoteMethodDelegates.LoadSettingsDelegate methodDelegate =
				 new RemoteMethodDelegates.LoadSettingsDelegate(this.remoteServer.LoadSettings);

			#region Capture Exception

			IAsyncResult asyncResult = methodDelegate.BeginInvoke(null, null);

			//generate timeout exception in case 
			//if delegate won't respond within time interval
			if (!asyncResult.AsyncWaitHandle.WaitOne(this.remoteCallTimeout, false))
			{
				Log.Write(CultureStrings.RemoteServerTimeout, Log.MessageType.Error, this);
				this.Disconnect();
				throw new RemoteServerTimeoutException();
			}

			//capture other server's exceptions manually
			try
			{
				//complete remote method call 
				return methodDelegate.EndInvoke(asyncResult);
			}
			catch (RemoteServiceException exc)
			{
				//wrap internal server exception into remote exception
				RemoteServerException exception = new RemoteServerException(
					CultureStrings.RemoteServerError, exc);

				Log.Write(exception, Log.MessageType.Error, this);

				throw;
			}
			catch (Exception exc)
			{
				//if any mistakes at service communication level
				//then just disconnect to et avoid remaining exceptions in the queue
				this.Disconnect();

				RemoteServerException exception = new RemoteServerException(
					CultureStrings.RemoteServerError, exc);

				Log.Write(exception, Log.MessageType.Error, this);

				throw exception;
			} 
			#endregion
		}

		/// <summary>
		/// Saves remote server settings.
		/// </summary>
		/// <param name="settingsContainer">Server's settings container.</param>
		public void SaveSettings(SettingsContainer settingsContainer)
		{
			// The container is passed through BeginInvoke as the only argument of the remote save.
			RemoteMethodDelegates.SaveSettingsDelegate methodDelegate =
				 new RemoteMethodDelegates.SaveSettingsDelegate(this.remoteServer.SaveSettings);

			#region Capture Exception

			// OnSettingsSaved is raised inside the try. An exception thrown by a subscriber is
			// therefore caught below, disconnects the client, and is reported as a remote error.
			IAsyncResult asyncResult = methodDelegate.BeginInvoke(
				settingsContainer, null, null);

			//generate timeout exception in case 
			//if delegate won't respond within time interval
			if (!asyncResult.AsyncWaitHandle.WaitOne(this.remoteCallTimeout, false))
			{
				Log.Write(CultureStrings.RemoteServerTimeout, Log.MessageType.Error, this);
				this.Disconnect();
				throw new RemoteServerTimeoutException();
			}

			//capture other server's exceptions manually
			try
			{
				//complete remote method call 
				methodDelegate.EndInvoke(asyncResult);

				//fire settings saved event 
				//if user subscribed on it
				if (this.onSettingsSaved != null)
					this.onSettingsSaved(this, EventArgs.Empty);
			}
			catch (RemoteServiceException exc)
			{
				//wrap internal server exception into remote exception
				RemoteServerException exception = new RemoteServerException(
					CultureStrings.RemoteServerError, exc);

				Log.Write(exception, Log.MessageType.Error, this);

				throw;
			}
			catch (Exception exc)
			{
				//if any mistakes at service communication level
				//then just disconnect to et avoid remaining exceptions in the queue
				this.Disconnect();

				RemoteServerException exception = new RemoteServerException(
					CultureStrings.RemoteServerError, exc);

				Log.Write(exception, Log.MessageType.Error, this);

				throw exception;
			} 
			#endregion

			// Logged only when both the remote save and every OnSettingsSaved handler completed
			// without throwing.
			Log.Write(CultureStrings.RemoteServerSettingsSavedSucceed, Log.MessageType.Information, this);
		}

		/// <summary>
		/// Gets db parameter from server.
		/// </summary>
		/// <returns>Current db state in db</returns>
		public DBParam GetDbParameter()
		{
			// Read-only query that returns the server's database parameters, following the shared
			// pattern.
			RemoteMethodDelegates.GetDbParameterDelegate methodDelegate =
				 new RemoteMethodDelegates.GetDbParameterDelegate(this.remoteServer.GetDbParameter);

			#region Capture Exception

			IAsyncResult asyncResult = methodDelegate.BeginInvoke(null, null);

			//generate timeout exception in case 
			//if delegate won't respond within time interval
			if (!asyncResult.AsyncWaitHandle.WaitOne(this.remoteCallTimeout, false))
			{
				Log.Write(CultureStrings.RemoteServerTimeout, Log.MessageType.Error, this);
				this.Disconnect();
				throw new RemoteServerTimeoutException();
			}

			//capture other server's exceptions manually
			try
			{
				//complete remote method call 
				return methodDelegate.EndInvoke(asyncResult);
			}
			catch (RemoteServiceException exc)
			{
				//wrap internal server exception into remote exception
				RemoteServerException exception = new RemoteServerException(
					CultureStrings.RemoteServerError, exc);

				Log.Write(exception, Log.MessageType.Error, this);

				throw;
			}
			catch (Exception exc)
			{
				//if any mistakes at service communication level
				//then just disconnect to et avoid remaining exceptions in the queue
				this.Disconnect();

				RemoteServerException exception = new RemoteServerException(
					CultureStrings.RemoteServerError, exc);

				Log.Write(exception, Log.MessageType.Error, this);

				throw exception;
			} 
			#endregion
		}

		/// <summary>
		/// Sets db connection parameters to the server.
		/// </summary>
		/// <param name="dbParameter">Container for data base connection settings.</param>
		/// <param name="container">Container for common UI settings.</param>
		public void SetDbParameters(DBParam dbParameter, out SettingsContainer container)
		{
			// The out parameter flows through the asynchronous delegate. BeginInvoke takes it but
			// only EndInvoke assigns it, so container is set only when the call completes
			// normally.
			RemoteMethodDelegates.SetDbParametersDelegate methodDelegate =
				 new RemoteMethodDelegates.SetDbParametersDelegate(this.remoteServer.SetDbParameters);

			#region Capture Exception

			// On timeout, the throw leaves container without the value returned by the server.
			IAsyncResult asyncResult = methodDelegate.BeginInvoke(
				dbParameter, out container, null, null);

			//generate timeout exception in case 
			//if delegate won't respond within time interval
			if (!asyncResult.AsyncWaitHandle.WaitOne(this.remoteCallTimeout, false))
			{
				Log.Write(CultureStrings.RemoteServerTimeout, Log.MessageType.Error, this);
				this.Disconnect();
				throw new RemoteServerTimeoutException();
			}

			//capture other server's exceptions manually
			try
			{
				//complete remote method call 
				methodDelegate.EndInvoke(out container, asyncResult);
			}
			catch (RemoteServiceException exc)
			{
				//wrap internal server exception into remote exception
				RemoteServerException exception = new RemoteServerException(
					CultureStrings.RemoteServerError, exc);

				Log.Write(exception, Log.MessageType.Error, this);

				throw;
			}
			catch (Exception exc)
			{
				//wrap internal server exception into remote exception
				RemoteServerException exception = new RemoteServerException(
					CultureStrings.RemoteServerDbConnectionSavingFailed, exc);
				
				Log.Write(exception, Log.MessageType.Error, this);

				throw exception;
			}
			#endregion

			// Logged only after the server accepted the parameters and returned the settings
			// container.
			Log.Write(CultureStrings.RemoteServerDbConnectionSavedSucceed, Log.MessageType.Information, this);
		}

		/// <summary>
		/// Gets synchronization events from server's synchronization service.
		/// </summary>
		/// <param name="filter">Filter for events.</param>
		/// <returns>Collection of synchronization events.</returns>
		public ICollection<SystemEvent> GetSynchronizationEvents(SystemEventFilter filter)
		{
			// The filter is checked on the client so that a null value fails before any remote
			// call is made.
			if (filter == null)
				throw new ArgumentNullException("filter");

			// The same GetEventsDelegate signature serves both the synchronization and journal
			// queries. Only the bound proxy method differs.
			RemoteMethodDelegates.GetEventsDelegate methodDelegate =
				 new RemoteMethodDelegates.GetEventsDelegate(this.remoteServer.GetSynchronizationEvents);

			#region Capture Exception

			IAsyncResult asyncResult = methodDelegate.BeginInvoke(
				filter, null, null);

			//generate timeout exception in case 
			//if delegate won't respond within time interval
			if (!asyncResult.AsyncWaitHandle.WaitOne(this.remoteCallTimeout, false))
			{
				Log.Write(CultureStrings.RemoteServerTimeout, Log.MessageType.Error, this);
				this.Disconnect();
				throw new RemoteServerTimeoutException();
			}

			//capture other server's exceptions manually
			try
			{
				//complete remote method call 
				return methodDelegate.EndInvoke(asyncResult);
			}
			catch (RemoteServiceException exc)
			{
				//wrap internal server exception into remote exception
				RemoteServerException exception = new RemoteServerException(
					CultureStrings.RemoteServerError, exc);

				Log.Write(exception, Log.MessageType.Error, this);

				throw;
			}
			catch (Exception exc)
			{
				//if any mistakes at service communication level
				//then just disconnect to et avoid remaining exceptions in the queue
				this.Disconnect();

				RemoteServerException exception = new RemoteServerException(
					CultureStrings.RemoteServerError, exc);

				Log.Write(exception, Log.MessageType.Error, this);

				throw exception;
			}
			#endregion

		}

		/// <summary>
		/// Gets journal events from server's logging service.
		/// </summary>
		/// <param name="filter">Filter for events.</param>
		/// <returns>Collection of lotging events.</returns>
		public ICollection<SystemEvent> GetJournalEvents(SystemEventFilter filter)
		{
			// Same null rule as GetSynchronizationEvents, for the same reason.
			if (filter == null)
				throw new ArgumentNullException("filter");

			// Bound to GetJournalEvents. Otherwise identical to GetSynchronizationEvents.
			RemoteMethodDelegates.GetEventsDelegate methodDelegate =
				 new RemoteMethodDelegates.GetEventsDelegate(this.remoteServer.GetJournalEvents);

			#region Capture Exception

			IAsyncResult asyncResult = methodDelegate.BeginInvoke(
				filter, null, null);

			//generate timeout exception in case 
			//if delegate won't respond within time interval
			if (!asyncResult.AsyncWaitHandle.WaitOne(this.remoteCallTimeout, false))
			{
				Log.Write(CultureStrings.RemoteServerTimeout, Log.MessageType.Error, this);
				this.Disconnect();
				throw new RemoteServerTimeoutException();
			}

			//capture other server's exceptions manually
			try
			{
				//complete remote method call 
				return methodDelegate.EndInvoke(asyncResult);
			}
			catch (RemoteServiceException exc)
			{
				//wrap internal server exception into remote exception
				RemoteServerException exception = new RemoteServerException(
					CultureStrings.RemoteServerError, exc);

				Log.Write(exception, Log.MessageType.Error, this);

				throw;
			}
			catch (Exception exc)
			{
				//if any mistakes at service communication level
				//then just disconnect to et avoid remaining exceptions in the queue
				this.Disconnect();

				RemoteServerException exception = new RemoteServerException(
					CultureStrings.RemoteServerError, exc);

				Log.Write(exception, Log.MessageType.Error, this);

				throw exception;
			}
			#endregion
		}

		/// <summary>
		/// Clears remote server's error message.
		/// </summary>
		public void ClearErrorMessage()
		{
			// A parameterless command that reuses the SimpleMethod delegate, like Start and Stop.
			// It neither logs success nor raises a state event.
			RemoteMethodDelegates.SimpleMethod methodDelegate =
				new RemoteMethodDelegates.SimpleMethod(this.remoteServer.ClearErrorMessage);

			#region Capture Exception

			IAsyncResult asyncResult = methodDelegate.BeginInvoke(null, null);

			//generate timeout exception in case 
			//if delegate won't respond within time interval
			if (!asyncResult.AsyncWaitHandle.WaitOne(this.remoteCallTimeout, false))
			{
				Log.Write(CultureStrings.RemoteServerTimeout, Log.MessageType.Error, this);
				this.Disconnect();
				throw new RemoteServerTimeoutException();
			}

			//capture other server's exceptions manually
			try
			{
				//complete remote method call 
				methodDelegate.EndInvoke(asyncResult);
			}
			catch (RemoteServiceException exc)
			{
				//wrap internal server exception into remote exception
				RemoteServerException exception = new RemoteServerException(
					CultureStrings.RemoteServerError, exc);

				Log.Write(exception, Log.MessageType.Error, this);

				throw;
			}
			catch (Exception exc)
			{
				//if any mistakes at service communication level
				//then just disconnect to et avoid remaining exceptions in the queue
				this.Disconnect();

				RemoteServerException exception = new RemoteServerException(
					CultureStrings.RemoteServerError, exc);

				Log.Write(exception, Log.MessageType.Error, this);

				throw exception;
			}

			#endregion
		}

		/// <summary>
		/// Cleans up db.
		/// </summary>
		public void CleanDb()
		{
			// A parameterless command following the shared pattern. A long cleanup on the server
			// can exceed remoteCallTimeout, and that disconnects the client.
			RemoteMethodDelegates.SimpleMethod methodDelegate =
				new RemoteMethodDelegates.SimpleMethod(this.remoteServer.CleanDb);

			#region Capture Exception

			IAsyncResult asyncResult = methodDelegate.BeginInvoke(null, null);

			//generate timeout exception in case 
			//if delegate won't respond within time interval
			if (!asyncResult.AsyncWaitHandle.WaitOne(this.remoteCallTimeout, false))
			{
				Log.Write(CultureStrings.RemoteServerTimeout, Log.MessageType.Error, this);
				this.Disconnect();
				throw new RemoteServerTimeoutException();
			}

			//capture other server's exceptions manually
			try
			{
				//complete remote method call 
				methodDelegate.EndInvoke(asyncResult);
			}
			catch (RemoteServiceException exc)
			{
				//wrap internal server exception into remote exception
				RemoteServerException exception = new RemoteServerException(
					CultureStrings.RemoteServerError, exc);

				Log.Write(exception, Log.MessageType.Error, this);

				throw;
			}
			catch (Exception exc)
			{
				//if any mistakes at service communication level
				//then just disconnect to et avoid remaining exceptions in the queue
				this.Disconnect();

				RemoteServerException exception = new RemoteServerException(
					CultureStrings.RemoteServerError, exc);

				Log.Write(exception, Log.MessageType.Error, this);

				throw exception;
			}

			#endregion
		}

		/// <summary>
		/// Stops db cleaning.
		/// </summary>
		public void StopDbCleaning()
		{
			// A parameterless command. It goes through the same single timeout, so it is only sent
			// once the previous call has returned or timed out.
			RemoteMethodDelegates.SimpleMethod methodDelegate =
				new RemoteMethodDelegates.SimpleMethod(this.remoteServer.StopDbCleaning);

			#region Capture Exception

			IAsyncResult asyncResult = methodDelegate.BeginInvoke(null, null);

			//generate timeout exception in case 
			//if delegate won't respond within time interval
			if (!asyncResult.AsyncWaitHandle.WaitOne(this.remoteCallTimeout, false))
			{
				Log.Write(CultureStrings.RemoteServerTimeout, Log.MessageType.Error, this);
				this.Disconnect();
				throw new RemoteServerTimeoutException();
			}

			//capture other server's exceptions manually
			try
			{
				//complete remote method call 
				methodDelegate.EndInvoke(asyncResult);
			}
			catch (RemoteServiceException exc)
			{
				//wrap internal server exception into remote exception
				RemoteServerException exception = new RemoteServerException(
					CultureStrings.RemoteServerError, exc);

				Log.Write(exception, Log.MessageType.Error, this);

				throw;
			}
			catch (Exception exc)
			{
				//if any mistakes at service communication level
				//then just disconnect to et avoid remaining exceptions in the queue
				this.Disconnect();

				RemoteServerException exception = new RemoteServerException(
					CultureStrings.RemoteServerError, exc);

				Log.Write(exception, Log.MessageType.Error, this);

				throw exception;
			}

			#endregion
		}

		/// <summary>
		/// Starts new log file.
		/// </summary>
		public void StartNewLogFile()
		{
			// A parameterless command following the shared pattern, with no success log entry.
			RemoteMethodDelegates.SimpleMethod methodDelegate =
				new RemoteMethodDelegates.SimpleMethod(this.remoteServer.StartNewLogFile);

			#region Capture Exception

			IAsyncResult asyncResult = methodDelegate.BeginInvoke(null, null);

			//generate timeout exception in case 
			//if delegate won't respond within time interval
			if (!asyncResult.AsyncWaitHandle.WaitOne(this.remoteCallTimeout, false))
			{
				Log.Write(CultureStrings.RemoteServerTimeout, Log.MessageType.Error, this);
				this.Disconnect();
				throw new RemoteServerTimeoutException();
			}

			//capture other server's exceptions manually
			try
			{
				//complete remote method call 
				methodDelegate.EndInvoke(asyncResult);
			}
			catch (RemoteServiceException exc)
			{
				//wrap internal server exception into remote exception
				RemoteServerException exception = new RemoteServerException(
					CultureStrings.RemoteServerError, exc);

				Log.Write(exception, Log.MessageType.Error, this);

				throw;
			}
			catch (Exception exc)
			{
				//if any mistakes at service communication level
				//then just disconnect to et avoid remaining exceptions in the queue
				this.Disconnect();

				RemoteServerException exception = new RemoteServerException(
					CultureStrings.RemoteServerError, exc);

				Log.Write(exception, Log.MessageType.Error, this);

				throw exception;
			}

			#endregion
		}

		/// <summary>
		/// Gets devices to serve from server.
		/// </summary>
		/// <returns>Collection of devices to serve.</returns>
		public IEnumerable<ServedDevice> GetServedDevice()
		{
			// Returns the server's collection as received, following the shared pattern.
			RemoteMethodDelegates.GetServedDeviceDelegate methodDelegate =
			   new RemoteMethodDelegates.GetServedDeviceDelegate(
				   this.remoteServer.GetServedDevice);

			#region Capture Exception

			IAsyncResult asyncResult = methodDelegate.BeginInvoke(null, null);

			//generate timeout exception in case 
			//if delegate won't respond within time interval
			if (!asyncResult.AsyncWaitHandle.WaitOne(this.remoteCallTimeout, false))
			{
				Log.Write(CultureStrings.RemoteServerTimeout, Log.MessageType.Error, this);
				this.Disconnect();
				throw new RemoteServerTimeoutException();
			}

			//capture other server's exceptions manually
			try
			{
				//complete remote method call 
				return methodDelegate.EndInvoke(asyncResult);
			}
			catch (RemoteServiceException exc)
			{
				//wrap internal server exception into remote exception
				RemoteServerException exception = new RemoteServerException(
					CultureStrings.RemoteServerError, exc);

				Log.Write(exception, Log.MessageType.Error, this);

				throw;
			}
			catch (Exception exc)
			{
				//if any mistakes at service communication level
				//then just disconnect to et avoid remaining exceptions in the queue
				this.Disconnect();

				RemoteServerException exception = new RemoteServerException(
					CultureStrings.RemoteServerError, exc);

				Log.Write(exception, Log.MessageType.Error, this);

				throw exception;
			}

			#endregion
		}

		/// <summary>
		/// Gets all devices from server.
		/// </summary>
		/// <returns>Collection of devices.</returns>
		public IEnumerable<Device> GetDevices()
		{
			// Overload without a type filter. It returns Device items, while the typed overload
			// returns ServedDevice.
			RemoteMethodDelegates.GetDevicesDelegate methodDelegate =
				new RemoteMethodDelegates.GetDevicesDelegate(this.remoteServer.GetDevices);

			#region Capture Exception

			IAsyncResult asyncResult = methodDelegate.BeginInvoke(null, null);

			//generate timeout exception in case 
			//if delegate won't respond within time interval
			if (!asyncResult.AsyncWaitHandle.WaitOne(this.remoteCallTimeout, false))
			{
				Log.Write(CultureStrings.RemoteServerTimeout, Log.MessageType.Error, this);
				this.Disconnect();
				throw new RemoteServerTimeoutException();
			}

			//capture other server's exceptions manually
			try
			{
				//complete remote method call 
				return methodDelegate.EndInvoke(asyncResult);
			}
			catch (RemoteServiceException exc)
			{
				//wrap internal server exception into remote exception
				RemoteServerException exception = new RemoteServerException(
					CultureStrings.RemoteServerError, exc);

				Log.Write(exception, Log.MessageType.Error, this);

				throw;
			}
			catch (Exception exc)
			{
				//if any mistakes at service communication level
				//then just disconnect to et avoid remaining exceptions in the queue
				this.Disconnect();

				RemoteServerException exception = new RemoteServerException(
					CultureStrings.RemoteServerError, exc);

				Log.Write(exception, Log.MessageType.Error, this);

				throw exception;
			}

			#endregion
		}

		/// <summary>
		/// Gets devices of required type from server.
		/// </summary>
		/// <param name="targetType">Required devices type.</param>
		/// <returns>Collection of devices.</returns>
		public IEnumerable<ServedDevice> GetDevices(DeviceGroupType targetType)
		{
			// Overload that passes targetType to the server. Any filtering is done there, not on
			// the client.
			RemoteMethodDelegates.GetTypedDevicesDelegate methodDelegate =
				new RemoteMethodDelegates.GetTypedDevicesDelegate(this.remoteServer.GetDevices);

			#region Capture Exception

			IAsyncResult asyncResult = methodDelegate.BeginInvoke(targetType, null, null);

			//generate timeout exception in case 
			//if delegate won't respond within time interval
			if (!asyncResult.AsyncWaitHandle.WaitOne(this.remoteCallTimeout, false))
			{
				Log.Write(CultureStrings.RemoteServerTimeout, Log.MessageType.Error, this);
				this.Disconnect();
				throw new RemoteServerTimeoutException();
			}

			//capture other server's exceptions manually
			try
			{
				//complete remote method call 
				return methodDelegate.EndInvoke(asyncResult);
			}
			catch (RemoteServiceException exc)
			{
				//wrap internal server exception into remote exception
				RemoteServerException exception = new RemoteServerException(
					CultureStrings.RemoteServerError, exc);

				Log.Write(exception, Log.MessageType.Error, this);

				throw;
			}
			catch (Exception exc)
			{
				//if any mistakes at service communication level
				//then just disconnect to et avoid remaining exceptions in the queue
				this.Disconnect();

				RemoteServerException exception = new RemoteServerException(
					CultureStrings.RemoteServerError, exc);

				Log.Write(exception, Log.MessageType.Error, this);

				throw exception;
			}

			#endregion
		}

		/// <summary>
		/// Gets all distinct drivers for served devices.
		/// </summary>
		/// <returns>Collection of devices.</returns>
		public IEnumerable<DriverDevice> GetDrivers()
		{
			// Returns the server's driver list as received.
			RemoteMethodDelegates.GetDriversDelegate methodDelegate =
				 new RemoteMethodDelegates.GetDriversDelegate(this.remoteServer.GetDrivers);

			#region Capture Exception

			IAsyncResult asyncResult = methodDelegate.BeginInvoke(null, null);

			//generate timeout exception in case 
			//if delegate won't respond within time interval
			if (!asyncResult.AsyncWaitHandle.WaitOne(this.remoteCallTimeout, false))
			{
				Log.Write(CultureStrings.RemoteServerTimeout, Log.MessageType.Error, this);
				this.Disconnect();
				throw new RemoteServerTimeoutException();
			}

			//capture other server's exceptions manually
			try
			{
				//complete remote method call 
				return methodDelegate.EndInvoke(asyncResult);
			}
			catch (RemoteServiceException exc)
			{
				//wrap internal server exception into remote exception
				RemoteServerException exception = new RemoteServerException(
					CultureStrings.RemoteServerError, exc);

				Log.Write(exception, Log.MessageType.Error, this);

				throw;
			}
			catch (Exception exc)
			{
				//if any mistakes at service communication level
				//then just disconnect to et avoid remaining exceptions in the queue
				this.Disconnect();

				RemoteServerException exception = new RemoteServerException(
					CultureStrings.RemoteServerError, exc);

				Log.Write(exception, Log.MessageType.Error, this);

				throw exception;
			}

			#endregion
		}

		/// <summary>
		/// Create new device.
		/// </summary>
		/// <param name="driverDevice">Device driver.</param>
		/// <returns>New device object.</returns>
		public ServedDevice CreateNewDevice(DriverDevice driverDevice)
		{
			// The driver is passed to the server unchecked, and the server builds the device
			// object that is returned.
			RemoteMethodDelegates.CreateNewDeviceDelegate methodDelegate =
				 new RemoteMethodDelegates.CreateNewDeviceDelegate(
					 this.remoteServer.CreateNewDevice);

			#region Capture Exception

			IAsyncResult asyncResult = methodDelegate.BeginInvoke(driverDevice, null, null);

			//generate timeout exception in case 
			//if delegate won't respond within time interval
			if (!asyncResult.AsyncWaitHandle.WaitOne(this.remoteCallTimeout, false))
			{
				Log.Write(CultureStrings.RemoteServerTimeout, Log.MessageType.Error, this);
				this.Disconnect();
				throw new RemoteServerTimeoutException();
			}

			//capture other server's exceptions manually
			try
			{
				//complete remote method call 
				return methodDelegate.EndInvoke(asyncResult);
			}
			catch (RemoteServiceException exc)
			{
				//wrap internal server exception into remote exception
				RemoteServerException exception = new RemoteServerException(
					CultureStrings.RemoteServerError, exc);

				Log.Write(exception, Log.MessageType.Error, this);

				throw;
			}
			catch (Exception exc)
			{
				//if any mistakes at service communication level
				//then just disconnect to et avoid remaining exceptions in the queue
				this.Disconnect();

				RemoteServerException exception = new RemoteServerException(
					CultureStrings.RemoteServerError, exc);

				Log.Write(exception, Log.MessageType.Error, this);

				throw exception;
			}

			#endregion
		}

		/// <summary>
		/// Notifies ddevice table that some presumatically changes was occurred and
		/// it should be updated.
		/// </summary>
		/// <param name="changedDevices">Chnaged device to apply.</param>
		/// <param name="addedDevices">New added devices to apply.</param>
		/// <param name="deletedDevices">Deleted devices that should be deleted from stoarge.</param>
		public void ApplyDeviceChanges(IEnumerable<Device> changedDevices,
			IEnumerable<Device> addedDevices, IEnumerable<Device> deletedDevices)
		{
			// All three collections are required, so callers pass empty sequences when nothing
			// changed in a category.
			if (changedDevices == null)
				throw new ArgumentNullException("changedDevices");

			if (addedDevices == null)
				throw new ArgumentNullException("addedDevices");

			if (deletedDevices == null)
				throw new ArgumentNullException("deletedDevices");

			RemoteMethodDelegates.ApplyDeviceChangesDelegate methodDelegate =
				new RemoteMethodDelegates.ApplyDeviceChangesDelegate(
					this.remoteServer.ApplyDeviceChanges);

			#region Capture Exception

			// All three sets are sent in one remote call. A timeout therefore leaves the client
			// unaware of whether any of the changes were applied.
			IAsyncResult asyncResult = methodDelegate.BeginInvoke(changedDevices,
				addedDevices, deletedDevices, null, null);

			//generate timeout exception in case 
			//if delegate won't respond within time interval
			if (!asyncResult.AsyncWaitHandle.WaitOne(this.remoteCallTimeout, false))
			{
				Log.Write(CultureStrings.RemoteServerTimeout, Log.MessageType.Error, this);
				this.Disconnect();
				throw new RemoteServerTimeoutException();
			}

			//capture other server's exceptions manually
			try
			{
				//complete remote method call 
				methodDelegate.EndInvoke(asyncResult);
			}
			catch (RemoteServiceException exc)
			{
				//wrap internal server exception into remote exception
				RemoteServerException exception = new RemoteServerException(
					CultureStrings.RemoteServerError, exc);

				Log.Write(exception, Log.MessageType.Error, this);

				throw;
			}
			catch (Exception exc)
			{
				//if any mistakes at service communication level
				//then just disconnect to et avoid remaining exceptions in the queue
				this.Disconnect();

				RemoteServerException exception = new RemoteServerException(
					CultureStrings.RemoteServerError, exc);

				Log.Write(exception, Log.MessageType.Error, this);

				throw exception;
			}

			#endregion
		}

		/// <summary>
		/// Gets all virtual devices from server.
		/// </summary>
		/// <returns>Collection of virtual devices.</returns>
		public IEnumerable<VirtualDevice> GetVirtualDevices()
		{
			// Returns the server's virtual devices as received.
			RemoteMethodDelegates.GetVirtualDevicesDelegate methodDelegate =
					 new RemoteMethodDelegates.GetVirtualDevicesDelegate(
						 this.remoteServer.GetVirtualDevices);

			#region Capture Exception

			IAsyncResult asyncResult = methodDelegate.BeginInvoke(null, null);

			//generate timeout exception in case 
			//if delegate won't respond within time interval
			if (!asyncResult.AsyncWaitHandle.WaitOne(this.remoteCallTimeout, false))
			{
				Log.Write(CultureStrings.RemoteServerTimeout, Log.MessageType.Error, this);
				this.Disconnect();
				throw new RemoteServerTimeoutException();
			}

			//capture other server's exceptions manually
			try
			{
				//complete remote method call 
				return methodDelegate.EndInvoke(asyncResult);
			}
			catch (RemoteServiceException exc)
			{
				//wrap internal server exception into remote exception
				RemoteServerException exception = new RemoteServerException(
					CultureStrings.RemoteServerError, exc);

				Log.Write(exception, Log.MessageType.Error, this);

				throw;
			}
			catch (Exception exc)
			{
				//if any mistakes at service communication level
				//then just disconnect to et avoid remaining exceptions in the queue
				this.Disconnect();

				RemoteServerException exception = new RemoteServerException(
					CultureStrings.RemoteServerError, exc);

				Log.Write(exception, Log.MessageType.Error, this);

				throw exception;
			}

			#endregion
		}

		/// <summary>
		/// Gets cash desk profiles from server.
		/// </summary>
		/// <returns>Mapping database identity customName of cash desk profiles.</returns>
		public IDictionary<Int32, String> GetCashDeskProfiles()
		{
			// Returns the server's mapping of integer identities to names as received.
			RemoteMethodDelegates.GetCashDeskProfilesDelegate methodDelegate =
			  new RemoteMethodDelegates.GetCashDeskProfilesDelegate(
				  this.remoteServer.GetCashDeskProfiles);

			#region Capture Exception

			IAsyncResult asyncResult = methodDelegate.BeginInvoke(null, null);

			//generate timeout exception in case 
			//if delegate won't respond within time interval
			if (!asyncResult.AsyncWaitHandle.WaitOne(this.remoteCallTimeout, false))
			{
				Log.Write(CultureStrings.RemoteServerTimeout, Log.MessageType.Error, this);
				this.Disconnect();
				throw new RemoteServerTimeoutException();
			}

			//capture other server's exceptions manually
			try
			{
				//complete remote method call 
				return methodDelegate.EndInvoke(asyncResult);
			}
			catch (RemoteServiceException exc)
			{
				//wrap internal server exception into remote exception
				RemoteServerException exception = new RemoteServerException(
					CultureStrings.RemoteServerError, exc);

				Log.Write(exception, Log.MessageType.Error, this);

				throw;
			}
			catch (Exception exc)
			{
				//if any mistakes at service communication level
				//then just disconnect to et avoid remaining exceptions in the queue
				this.Disconnect();

				RemoteServerException exception = new RemoteServerException(
					CultureStrings.RemoteServerError, exc);

				Log.Write(exception, Log.MessageType.Error, this);

				throw exception;
			}

			#endregion
		}

		/// <summary>
		/// Adds new virtual device to server.
		/// </summary>
		/// <param name="virtualDevice">Virtual device to add.</param>
		/// <returns>Virtual device from server storage.</returns>
		public VirtualDevice AddVirtualDevice(VirtualDevice virtualDevice)
		{
			// Null is rejected on the client, before the remote call.
			if (virtualDevice == null)
				throw new ArgumentNullException("virtualDevice");

			RemoteMethodDelegates.AddVirtualDeviceDelegate methodDelegate =
				 new RemoteMethodDelegates.AddVirtualDeviceDelegate(
					 this.remoteServer.AddVirtualDevice);

			#region Capture Exception

			// The object returned by the server is the stored copy, so callers use the return
			// value and not the argument.
			IAsyncResult asyncResult = methodDelegate.BeginInvoke(virtualDevice, null, null);

			//generate timeout exception in case 
			//if delegate won't respond within time interval
			if (!asyncResult.AsyncWaitHandle.WaitOne(this.remoteCallTimeout, false))
			{
				Log.Write(CultureStrings.RemoteServerTimeout, Log.MessageType.Error, this);
				this.Disconnect();
				throw new RemoteServerTimeoutException();
			}

			//capture other server's exceptions manually
			try
			{
				//complete remote method call 
				return methodDelegate.EndInvoke(asyncResult);
			}
			catch (RemoteServiceException exc)
			{
				//wrap internal server exception into remote exception
				RemoteServerException exception = new RemoteServerException(
					CultureStrings.RemoteServerError, exc);

				Log.Write(exception, Log.MessageType.Error, this);

				throw;
			}
			catch (Exception exc)
			{
				//if any mistakes at service communication level
				//then just disconnect to et avoid remaining exceptions in the queue
				this.Disconnect();

				RemoteServerException exception = new RemoteServerException(
					CultureStrings.RemoteServerError, exc);

				Log.Write(exception, Log.MessageType.Error, this);

				throw exception;
			}

			#endregion
		}

		/// <summary>
		/// Saves virtual device to server.
		/// </summary>
		/// <param name="virtualDevice">Virtual device to save.</param>
		public void SaveVirtualDevice(VirtualDevice virtualDevice)
		{
			// Null is rejected on the client, before the remote call.
			if (virtualDevice == null)
				throw new ArgumentNullException("virtualDevice");

			RemoteMethodDelegates.VirtualDeviceDelegate methodDelegate =
				new RemoteMethodDelegates.VirtualDeviceDelegate(
					this.remoteServer.SaveVirtualDevice);

			#region Capture Exception

			IAsyncResult asyncResult = methodDelegate.BeginInvoke(virtualDevice, null, null);

			//generate timeout exception in case 
			//if delegate won't respond within time interval
			if (!asyncResult.AsyncWaitHandle.WaitOne(this.remoteCallTimeout, false))
			{
				Log.Write(CultureStrings.RemoteServerTimeout, Log.MessageType.Error, this);
				this.Disconnect();
				throw new RemoteServerTimeoutException();
			}

			//capture other server's exceptions manually
			try
			{
				//complete remote method call 
				methodDelegate.EndInvoke(asyncResult);
			}
			catch (RemoteServiceException exc)
			{
				//wrap internal server exception into remote exception
				RemoteServerException exception = new RemoteServerException(
					CultureStrings.RemoteServerError, exc);

				Log.Write(exception, Log.MessageType.Error, this);

				throw;
			}
			catch (Exception exc)
			{
				//if any mistakes at service communication level
				//then just disconnect to et avoid remaining exceptions in the queue
				this.Disconnect();

				RemoteServerException exception = new RemoteServerException(
					CultureStrings.RemoteServerError, exc);

				Log.Write(exception, Log.MessageType.Error, this);

				throw exception;
			}

			#endregion
		}

		/// <summary>
		/// Deletes virtual device from server.
		/// </summary>
		/// <param name="device">Virtual device to delete.</param>
		public void DeleteVirtualDevice(VirtualDevice device)
		{
			// The parameter is named device, but the exception reports "virtualDevice" as the
			// parameter name.
			if (device == null)
				throw new ArgumentNullException("virtualDevice");

			RemoteMethodDelegates.VirtualDeviceDelegate methodDelegate =
				 new RemoteMethodDelegates.VirtualDeviceDelegate(
					 this.remoteServer.DeleteVirtualDevice);

			#region Capture Exception

			// Shares VirtualDeviceDelegate with SaveVirtualDevice. Only the bound proxy method
			// differs.
			IAsyncResult asyncResult = methodDelegate.BeginInvoke(device, null, null);

			//generate timeout exception in case 
			//if delegate won't respond within time interval
			if (!asyncResult.AsyncWaitHandle.WaitOne(this.remoteCallTimeout, false))
			{
				Log.Write(CultureStrings.RemoteServerTimeout, Log.MessageType.Error, this);
				this.Disconnect();
				throw new RemoteServerTimeoutException();
			}

			//capture other server's exceptions manually
			try
			{
				//complete remote method call 
				methodDelegate.EndInvoke(asyncResult);
			}
			catch (RemoteServiceException exc)
			{
				//wrap internal server exception into remote exception
				RemoteServerException exception = new RemoteServerException(
					CultureStrings.RemoteServerError, exc);

				Log.Write(exception, Log.MessageType.Error, this);

				throw;
			}
			catch (Exception exc)
			{
				//if any mistakes at service communication level
				//then just disconnect to et avoid remaining exceptions in the queue
				this.Disconnect();

				RemoteServerException exception = new RemoteServerException(
					CultureStrings.RemoteServerError, exc);

				Log.Write(exception, Log.MessageType.Error, this);

				throw exception;
			}

			#endregion
		}

		/// <summary>
		/// Loads groups from server.
		/// </summary>
		/// <returns>Collection of Groups loaded from server.</returns>
		public IEnumerable<Group> LoadGroups()
		{
			// Returns the server's groups as received.
			RemoteMethodDelegates.LoadGroupsDelegate methodDelegate =
				 new RemoteMethodDelegates.LoadGroupsDelegate(this.remoteServer.LoadGroups);

			#region Capture Exception

			IAsyncResult asyncResult = methodDelegate.BeginInvoke(null, null);

			//generate timeout exception in case 
			//if delegate won't respond within time interval
			if (!asyncResult.AsyncWaitHandle.WaitOne(this.remoteCallTimeout, false))
			{
				Log.Write(CultureStrings.RemoteServerTimeout, Log.MessageType.Error, this);
				this.Disconnect();
				throw new RemoteServerTimeoutException();
			}

			//capture other server's exceptions manually
			try
			{
				//complete remote method call 
				return methodDelegate.EndInvoke(asyncResult);
			}
			catch (RemoteServiceException exc)
			{
				//wrap internal server exception into remote exception
				RemoteServerException exception = new RemoteServerException(
					CultureStrings.RemoteServerError, exc);

				Log.Write(exception, Log.MessageType.Error, this);

				throw;
			}
			catch (Exception exc)
			{
				//if any mistakes at service communication level
				//then just disconnect to et avoid remaining exceptions in the queue
				this.Disconnect();

				RemoteServerException exception = new RemoteServerException(
					CultureStrings.RemoteServerError, exc);

				Log.Write(exception, Log.MessageType.Error, this);

				throw exception;
			}

			#endregion
		}

		/// <summary>
		/// Loads group articles from server.
		/// </summary>
		/// <param name="groupDbId">Group articles to load identity.</param>
		/// <returns>Collection of Articles.</returns>
		public IEnumerable<Article> LoadGroupArticles(Int32 groupDbId)
		{
			RemoteMethodDelegates.LoadGroupArticlesDelegate methodDelegate =
				 new RemoteMethodDelegates.LoadGroupArticlesDelegate(
					 this.remoteServer.LoadGroupArticles);

			#region Capture Exception

			// The group identity is passed through to the server unchecked.
			IAsyncResult asyncResult = methodDelegate.BeginInvoke(groupDbId, null, null);

			//generate timeout exception in case 
			//if delegate won't respond within time interval
			if (!asyncResult.AsyncWaitHandle.WaitOne(this.remoteCallTimeout, false))
			{
				Log.Write(CultureStrings.RemoteServerTimeout, Log.MessageType.Error, this);
				this.Disconnect();
				throw new RemoteServerTimeoutException();
			}

			//capture other server's exceptions manually
			try
			{
				//complete remote method call 
				return methodDelegate.EndInvoke(asyncResult);
			}
			catch (RemoteServiceException exc)
			{
				//wrap internal server exception into remote exception
				RemoteServerException exception = new RemoteServerException(
					CultureStrings.RemoteServerError, exc);

				Log.Write(exception, Log.MessageType.Error, this);

				throw;
			}
			catch (Exception exc)
			{
				//if any mistakes at service communication level
				//then just disconnect to et avoid remaining exceptions in the queue
				this.Disconnect();

				RemoteServerException exception = new RemoteServerException(
					CultureStrings.RemoteServerError, exc);

				Log.Write(exception, Log.MessageType.Error, this);

				throw exception;
			}

			#endregion
		}

		/// <summary>
		/// Gets the current state of all virtual devices.
		/// </summary>
		/// <returns>Collection of virtual device states.</returns>
		public IEnumerable<VirtualDeviceState> GetVirtualDeviceStates()
		{
			// Returns the server's state snapshot as received. Each call makes a new remote round
			// trip.
			RemoteMethodDelegates.GetVirtualDeviceStatesDelegate methodDelegate =
					 new RemoteMethodDelegates.GetVirtualDeviceStatesDelegate(
						 this.remoteServer.GetVirtualDeviceStates);

			#region Capture Exception

			IAsyncResult asyncResult = methodDelegate.BeginInvoke(null, null);

			//generate timeout exception in case 
			//if delegate won't respond within time interval
			if (!asyncResult.AsyncWaitHandle.WaitOne(this.remoteCallTimeout, false))
			{
				Log.Write(CultureStrings.RemoteServerTimeout, Log.MessageType.Error, this);
				this.Disconnect();
				throw new RemoteServerTimeoutException();
			}

			//capture other server's exceptions manually
			try
			{
				//complete remote method call 
				return methodDelegate.EndInvoke(asyncResult);
			}
			catch (RemoteServiceException exc)
			{
				//wrap internal server exception into remote exception
				RemoteServerException exception = new RemoteServerException(
					CultureStrings.RemoteServerError, exc);

				Log.Write(exception, Log.MessageType.Error, this);

				throw;
			}
			catch (Exception exc)
			{
				//if any mistakes at service communication level
				//then just disconnect to et avoid remaining exceptions in the queue
				this.Disconnect();

				RemoteServerException exception = new RemoteServerException(
					CultureStrings.RemoteServerError, exc);

				Log.Write(exception, Log.MessageType.Error, this);

				throw exception;
			}

			#endregion
		}

		/// <summary>
		/// Gets hash code for device storage on server.
		/// </summary>
		/// <returns>Hash code for device storage.</returns>
		public Int32 GetDeviceStorageHash()
		{
			// The server computes the hash. Callers can compare two results to tell whether the
			// device storage has changed.
			RemoteMethodDelegates.GetDeviceStorageHashDelegate methodDelegate =
				new RemoteMethodDelegates.GetDeviceStorageHashDelegate(
					this.remoteServer.GetDeviceStorageHash);

			#region Capture Exception

			IAsyncResult asyncResult = methodDelegate.BeginInvoke(null, null);

			//generate timeout exception in case 
			//if delegate won't respond within time interval
			if (!asyncResult.AsyncWaitHandle.WaitOne(this.remoteCallTimeout, false))
			{
				Log.Write(CultureStrings.RemoteServerTimeout, Log.MessageType.Error, this);
				this.Disconnect();
				throw new RemoteServerTimeoutException();
			}

			//capture other server's exceptions manually
			try
			{
				//complete remote method call 
				return methodDelegate.EndInvoke(asyncResult);
			}
			catch (RemoteServiceException exc)
			{
				//wrap internal server exception into remote exception
				RemoteServerException exception = new RemoteServerException(
					CultureStrings.RemoteServerError, exc);

				Log.Write(exception, Log.MessageType.Error, this);

				throw;
			}
			catch (Exception exc)
			{
				//if any mistakes at service communication level
				//then just disconnect to et avoid remaining exceptions in the queue
				this.Disconnect();

				RemoteServerException exception = new RemoteServerException(
					CultureStrings.RemoteServerError, exc);

				Log.Write(exception, Log.MessageType.Error, this);

				throw exception;
			}

			#endregion
		}

		#region Obsolete Members

		/// <summary>
		/// Gets the type of the system.
		/// </summary>
		/// <value>The type of the system.</value>
		public SystemType SystemType
		{
			// Always throws, so this property can never be read through this controller.
			get
			{
				throw new Exception();
			}
		}

		#endregion

		#endregion

		#endregion

		#region IDisposable Members

		/// <summary>
		/// See <see cref="IDisposable.Dispose"/> for details.
		/// </summary>
		public void Dispose()
		{
			// Only the shell reference is released. The remote proxy and the event subscribers are
			// kept, and any later call that fails will throw on Disconnect.
			this.shellIterface = null;
		}

		#endregion
	}
}
