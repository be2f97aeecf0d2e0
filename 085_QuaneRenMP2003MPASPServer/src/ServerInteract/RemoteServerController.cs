/*
 * Wraps a remote authorization-server object so that every call it forwards is bounded by a
 * timeout. Each IRemoteServer member runs the remote method through a delegate's BeginInvoke and
 * waits on its handle for remoteCallTimeout milliseconds. On timeout it logs, asks the shell to
 * drop the connection and throws RemoteServerTimeoutException. Most other failures are logged and
 * rethrown wrapped in RemoteServerException. Start and Stop then fetch the new state and raise
 * OnStateChange. SetShellInterface is expected before any remote call, because the disconnect path
 * goes through the shell reference it stores.
 */
using System;
using System.Collections.Generic;
using QuaneRen.MP2003.MPASPServer.RemoteAccess;
using QuaneRen.MP2003.MPASPServer.SettingsSupport;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.ProcessingCenter.RemoteServiceBase;


namespace QuaneRen.MP2003.MPASPServer.ServerInteract
{
	/// <summary>
	/// Carries the state snapshot handed to OnStateChange subscribers; the constructor rejects
	/// null, so a handler can read ServerState without checking it.
	/// </summary>
	internal class ServerStateEventArgs : EventArgs
	{
		private ServerState serverState;
		
		public ServerStateEventArgs(ServerState serverState)
		{
			if (serverState == null)
				throw new ArgumentNullException("serverState");
			
			this.serverState = serverState;
		}
		
		public ServerState ServerState
		{
			get { return this.serverState; }
		}
	}
	
	
	/// <summary>
	/// Класс предоставляет доступ к удеоленному серверу авторизации
	/// </summary>
	internal sealed class RemoteServerController : IRemoteServer, IRemoteServiceBase
	{
		#region Fields

		/// <summary>
		/// Proxy that every IRemoteServer member here forwards to; it is assigned from outside
		/// through the RemoteServer property.
		/// </summary>
		private IRemoteServer remoteServer = null;

		/// <summary>
		/// Supplies the call timeout and is the target of Disconnect, so remote calls depend on it
		/// having been set.
		/// </summary>
		private IShellInterface shellIterface = null;

		private event EventHandler<ServerStateEventArgs> onStateChange;
		
		/// <summary>
		/// Wait limit in milliseconds for each remote call: 15000 means 15 seconds, until
		/// SetShellInterface replaces it with the shell's value.
		/// </summary>
		private int remoteCallTimeout = 15000;
		#endregion
		

		#region Constructor

		public RemoteServerController()
		{
		}

		#endregion

		#region Public

		/// <summary>
		/// Удаленный объект сервера авторизации
		/// </summary>
		public IRemoteServer RemoteServer
		{
			set { this.remoteServer = value; }
			get { return this.remoteServer; }
		}

		/// <summary>
		/// Устанавливает ссылку на интерфейс исполнительной среды
		/// </summary>
		/// <param name="shellIterface"></param>
		public void SetShellInterface(IShellInterface shellIterface)
		{
			if (shellIterface == null)
				throw new ArgumentNullException("shellIterface");

			this.shellIterface = shellIterface;
			// The shell's RemotingCallTimeout is read only here, so a later change to it takes
			// effect only if this method is called again.
			this.remoteCallTimeout = shellIterface.RemotingCallTimeout;
		}

		/// <summary>
		/// Evetn handler for changing the server state.
		/// </summary>
		public event EventHandler<ServerStateEventArgs> OnStateChange
		{
			add
			{
				this.onStateChange += value;
			}
			remove
			{
				this.onStateChange -= value;
			}
		}

		/// <summary>
		/// Вызывает события изменения состояния сервера
		/// </summary>
		public void RaiseChangeStateEvent()
		{
			// The state is queried only when there are subscribers; GetState is itself a timed
			// remote call, and an exception from it propagates to whoever raised the event.
			if (this.onStateChange != null)
			{
				ServerState serverState = null;

				// With no proxy assigned, subscribers still receive the event, carrying a
				// default-constructed ServerState.
				if (this.remoteServer != null)
					serverState = this.GetState();
				else
					serverState = new ServerState();

				this.onStateChange(this, new ServerStateEventArgs(serverState));
			}
		}

		#endregion

		#region Private

		/// <summary>
		/// Отменяет подключение и закрывает окорректно сессию .NET Remoting в случае ошибки
		/// обращения к удаленному объекту
		/// </summary>
		private void Disconnect()
		{
			// Delegates to the shell, which closes the .NET Remoting session after a timeout or a
			// failed call.
			this.shellIterface.DisconnectFromService();
		}

		#endregion
		
		#region IRemoteServer Members

		/// <summary>
		/// Стартует сервер авторизации
		/// </summary>
		public void Start()
		{
			// The call runs through the delegate's BeginInvoke so that this thread can stop
			// waiting after the timeout; every member below repeats the same pattern.
			RemoteMethodDelegates.SimpleMethod method = new RemoteMethodDelegates.SimpleMethod(this.remoteServer.Start);
			IAsyncResult ar = method.BeginInvoke(null, null);

			// WaitOne returns false when the wait expires; in that case EndInvoke is not reached
			// and the caller receives the timeout exception rather than a result.
			if (!ar.AsyncWaitHandle.WaitOne(this.remoteCallTimeout, false))
			{
				Log.Write(CultureStrings.RemoteServerTimeout, Log.MessageType.Error, this);
				this.Disconnect();
				throw new RemoteServerTimeoutException();
			}

			try
			{
				method.EndInvoke(ar);
			}
			catch (RemoteServiceException ex)
			{
				// An error reported by the remote service itself is logged in wrapped form, but
				// the original exception is rethrown and the connection is kept.
				RemoteServerException mpaspServerException = new RemoteServerException(CultureStrings.RemoteServerError, ex);
				Log.Write(mpaspServerException, Log.MessageType.Error, this);
				throw;
			}
			catch (Exception ex)
			{
				// Any other failure is treated as a broken connection: the session is dropped and
				// the caller gets a RemoteServerException wrapping the cause.
				this.Disconnect();
				RemoteServerException mpaspServerException = new RemoteServerException(CultureStrings.RemoteServerError, ex);
				Log.Write(mpaspServerException, Log.MessageType.Error, this);
				throw mpaspServerException;
			}

			Log.Write(CultureStrings.RemoteServerLaunchSucceed, Log.MessageType.Info, this);
			// Subscribers are notified only after a successful start, and receive the state
			// fetched by a second remote call.
			this.RaiseChangeStateEvent();
		}

		/// <summary>
		/// Останавливает сервер авторизации
		/// </summary>
		public void Stop()
		{
			// Same sequence as Start, calling the remote Stop and logging the stop message on
			// success.
			RemoteMethodDelegates.SimpleMethod method = new RemoteMethodDelegates.SimpleMethod(this.remoteServer.Stop);
			IAsyncResult ar = method.BeginInvoke(null, null);

			if (!ar.AsyncWaitHandle.WaitOne(this.remoteCallTimeout, false))
			{
				Log.Write(CultureStrings.RemoteServerTimeout, Log.MessageType.Error, this);
				this.Disconnect();
				throw new RemoteServerTimeoutException();
			}

			try
			{
				method.EndInvoke(ar);
			}
			catch (RemoteServiceException ex)
			{
				RemoteServerException mpaspServerException = new RemoteServerException(CultureStrings.RemoteServerError, ex);
				Log.Write(mpaspServerException, Log.MessageType.Error, this);
				throw;
			}
			catch (Exception ex)
			{
				this.Disconnect();
				RemoteServerException mpaspServerException = new RemoteServerException(CultureStrings.RemoteServerError, ex);
				Log.Write(mpaspServerException, Log.MessageType.Error, this);
				throw mpaspServerException;
			}

			Log.Write(CultureStrings.RemoteServerStopSucceed, Log.MessageType.Info, this);
			this.RaiseChangeStateEvent();
		}

		/// <summary>
		/// Возвращает состояние сервера авторизации
		/// </summary>
		/// <returns></returns>
		public ServerState GetState()
		{
			// Unlike Start and Stop, this member has no separate case for RemoteServiceException,
			// so every failure after the wait also disconnects.
			RemoteMethodDelegates.GetStateDelegate method = new RemoteMethodDelegates.GetStateDelegate(this.remoteServer.GetState);
			IAsyncResult ar = method.BeginInvoke(null, null);

			if (!ar.AsyncWaitHandle.WaitOne(this.remoteCallTimeout, false))
			{
				Log.Write(CultureStrings.RemoteServerTimeout, Log.MessageType.Error, this);
				this.Disconnect();
				throw new RemoteServerTimeoutException();
			}

			try
			{
				if (this.remoteServer == null)
					return new ServerState();

				return method.EndInvoke(ar);
			}
			catch (Exception ex)
			{
				this.Disconnect();
				RemoteServerException mpaspServerException = new RemoteServerException(CultureStrings.RemoteServerError, ex);
				Log.Write(mpaspServerException, Log.MessageType.Error, this);
				throw mpaspServerException;
			}
		}

		/// <summary>
		/// Загружает настройки сервера авторизации
		/// </summary>
		/// <returns></returns>
		public Settings LoadSettings()
		{
			// Returns the remote settings object unchanged; as in GetState, every failure
			// disconnects and is wrapped.
			RemoteMethodDelegates.LoadSettingsDelegate method = new RemoteMethodDelegates.LoadSettingsDelegate(this.remoteServer.LoadSettings);
			IAsyncResult ar = method.BeginInvoke(null, null);

			if (!ar.AsyncWaitHandle.WaitOne(this.remoteCallTimeout, false))
			{
				Log.Write(CultureStrings.RemoteServerTimeout, Log.MessageType.Error, this);
				this.Disconnect();
				throw new RemoteServerTimeoutException();
			}

			try
			{
				return method.EndInvoke(ar);
			}
			catch (Exception ex)
			{
				this.Disconnect();
				RemoteServerException mpaspServerException = new RemoteServerException(CultureStrings.RemoteServerError, ex);
				Log.Write(mpaspServerException, Log.MessageType.Error, this);
				throw mpaspServerException;
			}
		}

		/// <summary>
		/// Сохраняет настройки сервера авторизации
		/// </summary>
		/// <param name="settings"></param>
		public void SaveSettings(Settings settings)
		{
			// A null argument is rejected before any remote round trip begins.
			if (settings == null)
				throw new ArgumentNullException("settings");

			RemoteMethodDelegates.SaveSettingsDelegate method = new RemoteMethodDelegates.SaveSettingsDelegate(this.remoteServer.SaveSettings);
			IAsyncResult ar = method.BeginInvoke(settings, null, null);

			if (!ar.AsyncWaitHandle.WaitOne(this.remoteCallTimeout, false))
			{
				Log.Write(CultureStrings.RemoteServerTimeout, Log.MessageType.Error, this);
				this.Disconnect();
				throw new RemoteServerTimeoutException();
			}

			try
			{
				method.EndInvoke(ar);
			}
			catch (Exception ex)
			{
				this.Disconnect();
				RemoteServerException mpaspServerException = new RemoteServerException(CultureStrings.RemoteServerError, ex);
				Log.Write(mpaspServerException, Log.MessageType.Error, this);
				throw mpaspServerException;
			}
		}

		/// <summary>
		/// Загружает список алиасов с сервера авторизации
		/// </summary>
		/// <returns></returns>
		public List<Alias> LoadAliases()
		{
			// AliasController calls this on each uniqueness check, so each check is a full remote
			// call with its own timeout.
			RemoteMethodDelegates.LoadAliasesDelegate method = new RemoteMethodDelegates.LoadAliasesDelegate(this.remoteServer.LoadAliases);
			IAsyncResult ar = method.BeginInvoke(null, null);
			
			if (!ar.AsyncWaitHandle.WaitOne(this.remoteCallTimeout, false))
			{
				Log.Write(CultureStrings.RemoteServerTimeout, Log.MessageType.Error, this);
				this.Disconnect();
				throw new RemoteServerTimeoutException();
			}

			try
			{
				return method.EndInvoke(ar);
			}
			catch (Exception ex)
			{
				this.Disconnect();
				RemoteServerException mpaspServerException = new RemoteServerException(CultureStrings.RemoteServerError, ex);
				Log.Write(mpaspServerException, Log.MessageType.Error, this);
				throw mpaspServerException;
			}
		}

		/// <summary>
		/// Сохраняет алиас на сервере авторизации
		/// </summary>
		/// <param name="alias"></param>
		public void SaveAlias(Alias alias)
		{
			// The exception is built with the name "Alias", capitalized, instead of the parameter
			// name.
			if (alias == null)
				throw new ArgumentNullException("Alias");

			RemoteMethodDelegates.ManageAliasDelegate method = new RemoteMethodDelegates.ManageAliasDelegate(this.remoteServer.SaveAlias);
			IAsyncResult ar = method.BeginInvoke(alias, null, null);

			if (!ar.AsyncWaitHandle.WaitOne(this.remoteCallTimeout, false))
			{
				Log.Write(CultureStrings.RemoteServerTimeout, Log.MessageType.Error, this);
				this.Disconnect();
				throw new RemoteServerTimeoutException();
			}

			try
			{
				method.EndInvoke(ar);
			}
			catch (Exception ex)
			{
				this.Disconnect();
				RemoteServerException mpaspServerException = new RemoteServerException(CultureStrings.RemoteServerError, ex);
				Log.Write(mpaspServerException, Log.MessageType.Error, this);
				throw mpaspServerException;
			}
		}

		/// <summary>
		/// Удаляет алиас на сервере авторизации
		/// </summary>
		/// <param name="alias"></param>
		public void DeleteAlias(Alias alias)
		{
			if (alias == null)
				throw new ArgumentNullException("Alias");

			// Shares the ManageAliasDelegate type with SaveAlias, because both take one Alias and
			// return nothing.
			RemoteMethodDelegates.ManageAliasDelegate method = new RemoteMethodDelegates.ManageAliasDelegate(this.remoteServer.DeleteAlias);
			IAsyncResult ar = method.BeginInvoke(alias, null, null);

			if (!ar.AsyncWaitHandle.WaitOne(this.remoteCallTimeout, false))
			{
				Log.Write(CultureStrings.RemoteServerTimeout, Log.MessageType.Error, this);
				this.Disconnect();
				throw new RemoteServerTimeoutException();
			}

			try
			{
				method.EndInvoke(ar);
			}
			catch (Exception ex)
			{
				this.Disconnect();
				RemoteServerException mpaspServerException = new RemoteServerException(CultureStrings.RemoteServerError, ex);
				Log.Write(mpaspServerException, Log.MessageType.Error, this);
				throw mpaspServerException;
			}
		}

		#endregion

		#region IRemoteServiceBase Members

		public SystemType SystemType
		{
			// Always reports MPASPServer, whatever the proxy holds.
			get { return SystemType.MPASPServer; }
		}

		#endregion

	}

	/// <summary>
	/// A separate type, so that callers such as AliasController can show a timeout message apart
	/// from other errors.
	/// </summary>
	internal sealed class RemoteServerTimeoutException : Exception
	{
		public RemoteServerTimeoutException()
			: base(CultureStrings.RemoteServerTimeout)
		{
		}
	}
}
