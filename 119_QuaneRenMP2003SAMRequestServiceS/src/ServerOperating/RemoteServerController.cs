/*
 * Puts every call to a remote IRemoteServer node behind one guard: the interface method is bound
 * to a delegate and started with BeginInvoke, this thread waits at most remoteCallTimeout
 * milliseconds, and EndInvoke then yields the result or the remote failure. On timeout the wrapper
 * logs, disconnects through the shell interface and throws RemoteServerTimeoutException. A
 * RemoteServiceException is logged and rethrown unchanged, and other failures are wrapped in
 * RemoteServerException, logged and thrown, mostly after disconnecting. RemoteServer and
 * SetShellInterface must both be set before remote calls, and Start and Stop end by raising
 * OnStateChange with a freshly read state.
 */
using System;
using System.Collections.Generic;
using QuaneRen.MP2003.ProcessingCenter.RemoteServiceBase;
using QuaneRen.MP2003.SAMRequestService.Settings;
using QuaneRen.Globals;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase;
using QuaneRen.MP2003.SAMRequestService.RequestEntities;

namespace QuaneRen.MP2003.SAMRequestService.SAMRequestServicePlugin.ServerOperating
{
    /// <summary>
    /// Исключение, возникающее при задержке запуска/остановки службы
    /// </summary>
    internal class RemoteServerTimeoutException: RemoteServerException
    {
        /// <summary>
        /// Carries the localized timeout text; each remote-call wrapper below throws this once its
        /// wait on the asynchronous call has run out and the connection has been dropped.
        /// </summary>
        public RemoteServerTimeoutException()
            : base(CultureStrings.RemoteServerTimeout)
        {
        }
    }

   
    /// <summary>
    /// Обеспечивает управление удалённым узлом управления
    /// </summary>
    internal class RemoteServerController : IRemoteServer
    {
        /// <summary>
        /// Время ожидания ответа при вызовах удалённых методов (в мс)
        /// </summary>
        private int remoteCallTimeout = 15000;

        /// <summary>
        /// Ссылка на удалённый узел
        /// </summary>
        private IRemoteServer remoteServer;
        /// <summary>
        /// Leaves remoteServer and the shell interface null and the timeout at its 15000 ms default
        /// until RemoteServer and SetShellInterface are called.
        /// </summary>
        public RemoteServerController()
        {
        }

        /// <summary>
        /// Ссылка на удалённый сервер
        /// </summary>
        public IRemoteServer RemoteServer
        {
            get { return remoteServer; }
            // Replacing the reference does not touch the shell interface or the timeout; calls
            // made afterwards go to the new node, and null makes RaiseChangeStateEvent report a
            // default ServerState instead of querying.
            set { remoteServer = value; }
        }

        #region IShellInterface Members
        /// <summary>
        /// Устанавливает контрол-обработчик событий контрола модуля сопряжения
        /// и интерфейс к элементам базового окружения плагина <see cref="IShellInterface">см. описание интерфейса</see>
        /// </summary>
        /// <param name="shellIterface"></param>
        public void SetShellInterface(IShellInterface shellIterface)
        {
            // Rejected at once because Disconnect, which the timeout and error paths of the remote
            // calls use, goes through this reference.
            if (shellIterface == null)
            {
                throw new ArgumentNullException("shellIterface");
            }
            this.shellIterface = shellIterface;
            // Replaces the 15000 ms default; every wrapper hands this value to WaitOne, so with
            // 5000 a node that answers after 6 seconds counts as timed out and the link is
            // dropped.
            this.remoteCallTimeout = shellIterface.RemotingCallTimeout;
        }
        /// <summary>
        /// Выполняет отключение от теющей службы
        /// </summary>
        public void Disconnect()
        {
            // Reached from the timeout and unexpected-error paths of the remote calls; the
            // disconnect itself is carried out by the shell interface, so it needs
            // SetShellInterface to have run.
            shellIterface.DisconnectFromService();
        }
        #endregion


        #region IMPProcCtrModuleDataController Members

        /// <summary>
        /// Свойство, возвращающее <see cref="SystemType">тип системы</see> модуля сопряжения для которого предназначен объект
        /// </summary>
        public Globals.SystemType SystemType
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        #endregion

        #region IMPProcCtrModuleDataController Members
        /// <summary>
        /// Освобождает ссылки на удалённый узел и на интерфейс оболочки
        /// </summary>
        public void Dispose()
        {
            // Afterwards RaiseChangeStateEvent falls back to a default ServerState, and both
            // RemoteServer and SetShellInterface have to be set again before remote calls are
            // made.
            remoteServer = null;
            shellIterface = null;
        }
        #endregion

        #region Печать состояния

        /// <summary>
        /// Событие, возникающее при изменении состояния устройбства
        /// </summary>
        public event EventHandler<ServerStateEventArgs> OnStateChange;
        /// <summary>
        /// Shared by SetShellInterface, Disconnect and Dispose; null until SetShellInterface runs
        /// and again after Dispose.
        /// </summary>
        private IShellInterface shellIterface;
        #region OnSettingsSaved
        /// <summary>
        /// Событие, возникающее при сохранении настроек
        /// </summary>
        public event EventHandler OnSettingsSaved;
        #endregion
        /// <summary>
        /// Вызывает собтытие <see cref="OnStateChange"/>
        /// </summary>
        public void RaiseChangeStateEvent()
        {
            // With no subscribers the remote GetState round trip is skipped entirely.
            if (OnStateChange != null)
            {
                ServerState serverState = null;
                // Without a node, subscribers still get an event, carrying a default-constructed
                // state, because ServerStateEventArgs refuses null.
                if(remoteServer!=null)
                { 
                    // Goes through the guarded GetState below, so a slow or failing node makes
                    // this method throw, and possibly disconnect, instead of raising the event.
                    serverState = GetState();
                }
                else
                {
                    serverState = new ServerState();
                }
                // The sender passed to handlers is this controller, not the remote node.
                OnStateChange(this, new ServerStateEventArgs(serverState));
            }
        }
        #endregion

        #region IMPProcCtrModuleRemoteServer Members

        #region Управление состоянием
        /// <summary>
        /// Запускает удалённый узел управления модуля сопряжения
        /// </summary>
        /// <exception cref="RemoteServerException"></exception>
        public void Start()
        {
            // Binding the interface method to a delegate is what gives access to BeginInvoke,
            // which runs the remote call on a thread-pool thread while this thread waits.
            RemoteMethodDelegates.SimpleMethod proc = remoteServer.Start;
            IAsyncResult res = proc.BeginInvoke(null, null);
            // WaitOne returns false when remoteCallTimeout milliseconds pass before the call
            // completes; the false argument means no synchronization domain is exited during the
            // wait.
            if (!res.AsyncWaitHandle.WaitOne(remoteCallTimeout, false))
            {
                QuaneRen.Globals.Log.Write(CultureStrings.RemoteServerTimeout,
                    QuaneRen.Globals.Log.MessageType.Warning, this);
                // The connection is dropped before throwing, so whatever the caller does next
                // starts from a disconnected state.
                Disconnect();
                // Callers can tell a timeout from other failures by this exception type.
                throw new RemoteServerTimeoutException();
            }
            try
            {
                // EndInvoke rethrows whatever the remote Start raised, and the two handlers below
                // sort it by type.
                proc.EndInvoke(res);
            }
            catch (RemoteServiceException ex)
            {
                // A service-reported error keeps the connection; the wrapper is built only for the
                // log entry, and throw passes the original exception on with its stack.
                Log.Write(new RemoteServerException(CultureStrings.RemoteServerError, ex), Log.MessageType.Warning, this);
                throw;
            }
            catch (Exception ex)
            {
                // Any other exception is treated as a broken link: first disconnect, then wrap, so
                // callers always see a RemoteServerException here.
                Disconnect();
                RemoteServerException modEx = new RemoteServerException(CultureStrings.RemoteServerError, ex);
                Log.Write(modEx, Log.MessageType.Warning, this);
                // The original exception stays reachable as the inner exception of the thrown
                // wrapper.
                throw modEx;
            }
            // Reached only when the remote call finished within the timeout and without error.
            Log.Write(CultureStrings.RemoteServerLaunchSucceed, Log.MessageType.Message, this);
            // Lets subscribers show the node's new state; this is a second guarded remote call and
            // can itself time out or disconnect.
            RaiseChangeStateEvent();
        }

        /// <summary>
        /// Завершает работу удалённого узла управления
        /// </summary>
        /// <exception cref="RemoteServerException"></exception>
        public void Stop()
        {
            // Same guard as Start, applied to the remote Stop, with the same three outcomes:
            // timeout, service error, other error.
            RemoteMethodDelegates.SimpleMethod proc = remoteServer.Stop;
            IAsyncResult res = proc.BeginInvoke(null, null);
            if (!res.AsyncWaitHandle.WaitOne(remoteCallTimeout, false))
            {
                QuaneRen.Globals.Log.Write(CultureStrings.RemoteServerTimeout,
                    QuaneRen.Globals.Log.MessageType.Warning, this);
                Disconnect();
                throw new RemoteServerTimeoutException();
            }
            try
            {
                proc.EndInvoke(res);
            }
            catch (RemoteServiceException ex)
            {
                Log.Write(new RemoteServerException(CultureStrings.RemoteServerError, ex), Log.MessageType.Warning, this);
                throw;
            }
            catch (Exception ex)
            {
                Disconnect();
                RemoteServerException modEx = new RemoteServerException(CultureStrings.RemoteServerError, ex);
                Log.Write(modEx, Log.MessageType.Warning, this);
                throw modEx;
            }

            Log.Write(CultureStrings.RemoteServerLaunchSucceed, Log.MessageType.Message, this);
            // Publishes the post-stop state through the same GetState round trip as Start.
            RaiseChangeStateEvent();
        }

        /// <summary>
        /// Возвращает состояние управляемого узла
        /// </summary>
        /// <returns></returns>
        public ServerState GetState()
        {
            // Same guard as Start but returns the remote result; callers use it directly and
            // RaiseChangeStateEvent uses it for its event.
            RemoteMethodDelegates.GetStateDelegate proc = remoteServer.GetState;
            IAsyncResult res = proc.BeginInvoke(null, null);
            if (!res.AsyncWaitHandle.WaitOne(remoteCallTimeout, false))
            {
                QuaneRen.Globals.Log.Write(CultureStrings.RemoteServerTimeout,
                    QuaneRen.Globals.Log.MessageType.Warning, this);
                Disconnect();
                throw new RemoteServerTimeoutException();
            }
            try
            {
                // Returning from inside try keeps EndInvoke's exceptions within the handlers
                // below.
                return proc.EndInvoke(res);
            }
            catch (RemoteServiceException ex)
            {
                Log.Write(new RemoteServerException(CultureStrings.RemoteServerError, ex), Log.MessageType.Warning, this);
                throw;
            }
            catch (Exception ex)
            {
                Disconnect();
                RemoteServerException modEx = new RemoteServerException(CultureStrings.RemoteServerError, ex);
                Log.Write(modEx, Log.MessageType.Warning, this);
                throw modEx;
            }
        }
        #endregion

        #region Работа с настройками

        /// <summary>
        /// Загружает настройки
        /// </summary>
        /// <returns></returns>
        public SettingsContainer LoadSettings()
        {
            // Same guarded pattern; the container returned is the one EndInvoke yields, with no
            // local caching.
            RemoteMethodDelegates.LoadSettingsDelegate proc = remoteServer.LoadSettings;
            IAsyncResult res = proc.BeginInvoke(null, null);
            if (!res.AsyncWaitHandle.WaitOne(remoteCallTimeout, false))
            {
                QuaneRen.Globals.Log.Write(CultureStrings.RemoteServerTimeout,
                    QuaneRen.Globals.Log.MessageType.Warning, this);
                Disconnect();
                throw new RemoteServerTimeoutException();
            }
            try
            {
                return proc.EndInvoke(res);
            }
            catch (RemoteServiceException ex)
            {
                Log.Write(new RemoteServerException(CultureStrings.RemoteServerError, ex), Log.MessageType.Warning, this);
                throw;
            }
            catch (Exception ex)
            {
                Disconnect();
                RemoteServerException modEx = new RemoteServerException(CultureStrings.RemoteServerError, ex);
                Log.Write(modEx, Log.MessageType.Warning, this);
                throw modEx;
            }
        }

        /// <summary>
        /// Сохраняет настройки
        /// </summary>
        /// <param name="settingsContainer"></param>
        public void SaveSettings(SettingsContainer settingsContainer)
        {
            RemoteMethodDelegates.SaveSettingsDelegate proc = remoteServer.SaveSettings;
            // The settings object goes in as the delegate argument ahead of BeginInvoke's callback
            // and state parameters, both null because completion is awaited synchronously.
            IAsyncResult res = proc.BeginInvoke(settingsContainer, null, null);
            if (!res.AsyncWaitHandle.WaitOne(remoteCallTimeout, false))
            {
                QuaneRen.Globals.Log.Write(CultureStrings.RemoteServerTimeout,
                    QuaneRen.Globals.Log.MessageType.Warning, this);
                Disconnect();
                throw new RemoteServerTimeoutException();
            }
            try
            {
                // Unlike Start, a successful save neither logs nor raises OnStateChange.
                proc.EndInvoke(res);
            }
            catch (RemoteServiceException ex)
            {
                Log.Write(new RemoteServerException(CultureStrings.RemoteServerError, ex), Log.MessageType.Warning, this);
                throw;
            }
            catch (Exception ex)
            {
                Disconnect();
                RemoteServerException modEx = new RemoteServerException(CultureStrings.RemoteServerError, ex);
                Log.Write(modEx, Log.MessageType.Warning, this);
                throw modEx;
            }
        }
        #endregion

        #region Настройка БД

        /// <summary>
        /// Возвращает параметры подключения к БД, используемые сервером
        /// </summary>
        /// <returns></returns>
        public Globals.DBParam GetDbParameter()
        {
            // Same guarded pattern for reading the database connection parameters the node uses.
            RemoteMethodDelegates.GetDbParameterDelegate proc = remoteServer.GetDbParameter;
            IAsyncResult res = proc.BeginInvoke(null, null);
            if (!res.AsyncWaitHandle.WaitOne(remoteCallTimeout, false))
            {
                QuaneRen.Globals.Log.Write(CultureStrings.RemoteServerTimeout,
                    QuaneRen.Globals.Log.MessageType.Warning, this);
                Disconnect();
                throw new RemoteServerTimeoutException();
            }
            try
            {
                return proc.EndInvoke(res);
            }
            catch (RemoteServiceException ex)
            {
                Log.Write(new RemoteServerException(CultureStrings.RemoteServerError, ex), Log.MessageType.Warning, this);
                throw;
            }
            catch (Exception ex)
            {
                Disconnect();
                RemoteServerException modEx = new RemoteServerException(CultureStrings.RemoteServerError, ex);
                Log.Write(modEx, Log.MessageType.Warning, this);
                throw modEx;
            }
        }

        /// <summary>
        /// Выполняет переключение БД
        /// </summary>
        /// <param name="dbParameter">Параметры соединения с БД</param>
        /// <param name="container">После операции установки новых параметров содержит
        /// обновлённые настойки</param>
        ///<exception cref="RemoteServerException"></exception>
        public void SetDbParameters(Globals.DBParam dbParameter, out SettingsContainer container)
        {
            RemoteMethodDelegates.SetDbParametersDelegate proc = remoteServer.SetDbParameters;
            // container gets the node's updated settings from EndInvoke below; on the timeout and
            // error paths the method throws, so the caller never receives it.
            IAsyncResult res = proc.BeginInvoke(dbParameter, out container,  null, null);
            if (!res.AsyncWaitHandle.WaitOne(remoteCallTimeout, false))
            {
                QuaneRen.Globals.Log.Write(CultureStrings.RemoteServerTimeout,
                    QuaneRen.Globals.Log.MessageType.Warning, this);
                Disconnect();
                throw new RemoteServerTimeoutException();
            }
            try
            {
                proc.EndInvoke(out container, res);
            }
            catch (RemoteServiceException ex)
            {
                Log.Write(new RemoteServerException(CultureStrings.RemoteServerError, ex), Log.MessageType.Warning, this);
                throw;
            }
            catch (Exception ex)
            {
                // Unlike the other wrappers, an unexpected failure here does not disconnect, and
                // the wrapping message is the database-connection save failure text rather than
                // the general remote error.
                RemoteServerException modEx = new RemoteServerException(CultureStrings.RemoteServerDbConnectionSavingFailed, ex);
                Log.Write(modEx, Log.MessageType.Warning, this);
                throw modEx;
            }
            // Success is logged, but no state event is raised.
            Log.Write(CultureStrings.RemoteServerDbConnectionSavedSucceed, Log.MessageType.Message, this);
        }
        #endregion

        #region Журнал событий
        /// <summary>
        /// Возвращает журнал событий
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public ICollection<SystemEvent> GetSystemLog(SystemEventFilter filter)
        {
            // Checked before any remote work, so a null filter neither waits nor disconnects.
            if (filter == null)
            {
                throw new ArgumentNullException("filter");
            }
            RemoteMethodDelegates.GetEventsDelegate proc = remoteServer.GetSystemLog;
            // The filter is passed as the remote call's argument; this method applies no filtering
            // of its own to the result.
            IAsyncResult res = proc.BeginInvoke(filter, null, null);
            if (!res.AsyncWaitHandle.WaitOne(remoteCallTimeout, false))
            {
                QuaneRen.Globals.Log.Write(CultureStrings.RemoteServerTimeout,
                    QuaneRen.Globals.Log.MessageType.Warning, this);
                Disconnect();
                throw new RemoteServerTimeoutException();
            }
            try
            {
                return proc.EndInvoke(res);
            }
            catch (RemoteServiceException ex)
            {
                Log.Write(new RemoteServerException(CultureStrings.RemoteServerError, ex), Log.MessageType.Warning, this);
                throw;
            }
            catch (Exception ex)
            {
                Disconnect();
                RemoteServerException modEx = new RemoteServerException(CultureStrings.RemoteServerError, ex);
                Log.Write(modEx, Log.MessageType.Warning, this);
                throw modEx;
            }
        }
        #endregion
        #region Больные технические пробирки

        /// <summary>
        /// Возвращает больные заявки
        /// </summary>
        /// <returns></returns>
        public IEnumerable<SAMProblemRequest> GetProblemRequests()
        {
            // Same guarded pattern; the sequence from EndInvoke is returned as received.
            RemoteMethodDelegates.GetProblemRequestsDelegate proc = remoteServer.GetProblemRequests;
            IAsyncResult res = proc.BeginInvoke(null, null);
            if (!res.AsyncWaitHandle.WaitOne(remoteCallTimeout, false))
            {
                QuaneRen.Globals.Log.Write(CultureStrings.RemoteServerTimeout,
                    QuaneRen.Globals.Log.MessageType.Warning, this);
                Disconnect();
                throw new RemoteServerTimeoutException();
            }
            try
            {
                return proc.EndInvoke(res);
            }
            catch (RemoteServiceException ex)
            {
                Log.Write(new RemoteServerException(CultureStrings.RemoteServerError, ex),
                    Log.MessageType.Warning, this);
                throw;
            }
            catch (Exception ex)
            {
                Disconnect();
                RemoteServerException modEx = new RemoteServerException(CultureStrings.RemoteServerError, ex);
                Log.Write(modEx, Log.MessageType.Warning, this);
                throw modEx;
            }
        }


        /// <summary>
        /// Возвращает больные бланки заказа
        /// </summary>
        /// <returns></returns>
        public IEnumerable<SAMClientFormProblemRequest> GetClientFormProblemRequests()
        {
            // Same guarded pattern as GetProblemRequests, for the client-form list.
            RemoteMethodDelegates.GetClientProblemRequestsDelegate proc = remoteServer.GetClientFormProblemRequests;
            IAsyncResult res = proc.BeginInvoke(null, null);
            if (!res.AsyncWaitHandle.WaitOne(remoteCallTimeout, false))
            {
                QuaneRen.Globals.Log.Write(CultureStrings.RemoteServerTimeout,
                    QuaneRen.Globals.Log.MessageType.Warning, this);
                Disconnect();
                throw new RemoteServerTimeoutException();
            }
            try
            {
                return proc.EndInvoke(res);
            }
            catch (RemoteServiceException ex)
            {
                Log.Write(new RemoteServerException(CultureStrings.RemoteServerError, ex), Log.MessageType.Warning, this);
                throw;
            }
            catch (Exception ex)
            {
                Disconnect();
                RemoteServerException modEx = new RemoteServerException(CultureStrings.RemoteServerError, ex);
                Log.Write(modEx, Log.MessageType.Warning, this);
                throw modEx;
            }
        }
        #endregion

        #region Чистка БД
        /// <summary>
        /// Запускает процесс чистки БД
        /// </summary>
        public void CleanDb()
        {
            // Only the remote call is bounded by remoteCallTimeout; no state event follows, so the
            // cleaning status has to be read through GetState.
            RemoteMethodDelegates.SimpleMethod proc = remoteServer.CleanDb;
            IAsyncResult res = proc.BeginInvoke(null, null);
            if (!res.AsyncWaitHandle.WaitOne(remoteCallTimeout, false))
            {
                Log.Write(CultureStrings.RemoteServerTimeout,
                    Log.MessageType.Warning, this);
                Disconnect();
                throw new RemoteServerTimeoutException();
            }
            try
            {
                proc.EndInvoke(res);
            }
            catch (RemoteServiceException ex)
            {
                Log.Write(new RemoteServerException(CultureStrings.RemoteServerError, ex),
                    Log.MessageType.Warning, this);
                throw;
            }
            catch (Exception ex)
            {
                Disconnect();
                RemoteServerException modEx = new RemoteServerException(CultureStrings.RemoteServerError, ex);
                Log.Write(modEx, Log.MessageType.Warning, this);
                throw modEx;
            }
        }

        /// <summary>
        /// Останавливает чистку БД
        /// </summary>
        public void StopDbCleaning()
        {
            // Same guarded pattern as CleanDb, and likewise raises no state event.
            RemoteMethodDelegates.SimpleMethod proc = remoteServer.StopDbCleaning;
            IAsyncResult res = proc.BeginInvoke(null, null);
            if (!res.AsyncWaitHandle.WaitOne(remoteCallTimeout, false))
            {
                Log.Write(CultureStrings.RemoteServerTimeout,
                    Log.MessageType.Warning, this);
                Disconnect();
                throw new RemoteServerTimeoutException();
            }
            try
            {
                proc.EndInvoke(res);
            }
            catch (RemoteServiceException ex)
            {
                Log.Write(new RemoteServerException(CultureStrings.RemoteServerError, ex),
                    Log.MessageType.Warning, this);
                throw;
            }
            catch (Exception ex)
            {
                Disconnect();
                RemoteServerException modEx = new RemoteServerException(CultureStrings.RemoteServerError, ex);
                Log.Write(modEx, Log.MessageType.Warning, this);
                throw modEx;
            }
        }
        #endregion

        #endregion
    }
}
