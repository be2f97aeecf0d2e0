/*
 * Wraps a remote print server behind the same IRemoteServer contract. Each operation binds the
 * remote method to a delegate, starts it asynchronously and waits on it with a timeout, so a
 * server that stops answering cannot block the caller indefinitely. RemoteServer must be assigned
 * before any operation, and SetShellInterface must be called before any failure path, because
 * failures disconnect through the shell interface. A timeout always logs, disconnects and throws
 * RemoteServerTimeoutException; other failures are logged and surface either as the original
 * RemoteServiceException or as a wrapping RemoteServerException. Start, Stop and ProceedPrinting
 * finish by raising OnStateChange with a freshly fetched state.
 */
using System;
using System.Collections.Generic;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.DeviceSupport.Entities;
using QuaneRen.MP2003.PrintServer.Settings;
using QuaneRen.MP2003.PrintServer.RemoteAccess;
using QuaneRen.MP2003.PrintServer.PrintersSupport;
using QuaneRen.MP2003.ProcessingCenter.RemoteServiceBase;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase;

namespace QuaneRen.MP2003.PrintServer.PrintServerPlugin.ServerInteract
{
    /// <summary>
    /// Интерфейс взаимодействия с удалённым сервером
    /// </summary>
    sealed class RemoteServerController : IRemoteServer  
    {
        /// <summary>
        /// Wait limit in milliseconds for every remote call: 15000, that is 15 seconds, until
        /// SetShellInterface replaces it with the shell's RemotingCallTimeout.
        /// </summary>
        private int remoteCallTimeout = 15000;

        /// <summary>
        /// Target of every forwarded call; each operation binds a delegate to it without a null
        /// check, so it has to be assigned before any operation runs.
        /// </summary>
        private IRemoteServer remoteServer;
        /// <summary>
        /// Used only by Disconnect, and stays null until SetShellInterface runs.
        /// </summary>
        private IShellInterface shellIterface;
        /// <summary>
        /// Backing delegate for OnStateChange, held explicitly so RaiseChangeStateEvent can test
        /// for subscribers before fetching any state.
        /// </summary>
        private EventHandler<ServerStateEventArgs> onStateChange;

        /// <summary>
        /// Конструктор
        /// </summary>
        public RemoteServerController()
        {
        }

        /// <summary>
        /// Удалённый сервер
        /// </summary>
        public IRemoteServer RemoteServer
        {
            get { return remoteServer; }
            set { remoteServer = value; }
        }

        /// <summary>
        /// Устанавливает интерфейс взаимодействия с оболочкой плагинов
        /// </summary>
        /// <param name="shellIterface">интерфейс взаимодействия с оболочкой</param>
        public void SetShellInterface(IShellInterface shellIterface)
        {
            // A null shell is rejected before anything is stored, so the previous shell and
            // timeout remain in effect.
            if (shellIterface == null)
            {
                throw new ArgumentNullException("shellIterface");
            }

            this.shellIterface = shellIterface;
            // The shell's timeout is copied once here, so it governs only calls that begin after
            // this point.
            remoteCallTimeout = shellIterface.RemotingCallTimeout;
        }

        /// <summary>
        /// Событие, вызываемое при изменении состояния сервера
        /// </summary>
        public event EventHandler<ServerStateEventArgs> OnStateChange
        {
            add { onStateChange += value; }
            remove { onStateChange -= value; }
        }

        /// <summary>
        /// Вызывает событие, сигнализирующее о смене состояния 
        /// </summary>
        public void RaiseChangeStateEvent()
        {
            // With no subscribers nothing is fetched, so no remote GetState call and no possible
            // timeout take place.
            if (onStateChange != null)
            {
                ServerState state = null;
                // When no server is assigned, an empty ServerState is sent instead, because
                // ServerStateEventArgs rejects null.
                if (remoteServer != null)
                {
                    // GetState is itself a remote call with its own timeout; if it throws, the
                    // exception leaves this method and no handler is invoked.
                    state = GetState();
                }
                else
                {
                    state = new ServerState();
                }
                onStateChange(this, new ServerStateEventArgs(state));
            }
        }

        /// <summary>
        /// Разрывает соединение с сервером
        /// </summary>
        void Disconnect()
        {
            // Drops the connection through the shell, which requires SetShellInterface to have
            // been called.
            shellIterface.DisconnectFromService();
        }

        /// <summary>
        /// Запускает сервер
        /// </summary>
        public void Start()
        {
            // Binding the remote method to a delegate makes BeginInvoke available, which runs the
            // call on a thread-pool thread so the wait below can be bounded.
            RemoteMethodDelegates.SimpleMethod launcher = remoteServer.Start;
            // The callback and state arguments are null because completion is detected through the
            // wait handle rather than a callback.
            IAsyncResult ar = launcher.BeginInvoke(null, null);

            // WaitOne returns false when remoteCallTimeout elapses first; with the default 15000,
            // a server silent for 15 seconds is treated as lost, and EndInvoke is never called for
            // that pending call.
            if (!ar.AsyncWaitHandle.WaitOne(remoteCallTimeout, false))
            {
                Log.Write(CultureStrings.RemoteServerTimeout, Log.MessageType.Error, this);
                Disconnect();
                throw new RemoteServerTimeoutException();
            }

            try
            {
                // EndInvoke rethrows any exception raised by the remote call, which the handlers
                // below sort into two cases.
                launcher.EndInvoke(ar);
            }
            catch (RemoteServiceException exRemoteServer)
            {
                // A service-level failure keeps the connection: the wrapper is built only for
                // logging, and the original RemoteServiceException is rethrown with its stack.
                RemoteServerException ex = new RemoteServerException(CultureStrings.RemoteServerError, exRemoteServer);

                Log.Write(ex, Log.MessageType.Error, this);
                throw;
            }
            catch (Exception exCommon)
            {
                // Any other failure, for example in transport, is treated as a broken link, so the
                // connection is dropped before the wrapping exception is thrown.
                Disconnect();
                RemoteServerException ex = new RemoteServerException(CultureStrings.RemoteServerError, exCommon);

                Log.Write(ex, Log.MessageType.Error, this);
                throw ex;
            }
            Log.Write(CultureStrings.RemoteServerLaunchSucceed, Log.MessageType.Information, this);
            // Reached only after success, so subscribers are notified only when the server reports
            // that it has started.
            RaiseChangeStateEvent();
        }

        /// <summary>
        /// Останавливает сервер
        /// </summary>
        public void Stop()
        {
            // Follows the same pattern as Start: a bounded wait, a disconnect on timeout, and a
            // split between service errors and other errors.
            RemoteMethodDelegates.SimpleMethod launcher = remoteServer.Stop;
            IAsyncResult ar = launcher.BeginInvoke(null, null);

            if (!ar.AsyncWaitHandle.WaitOne(remoteCallTimeout, false))
            {
                Log.Write(CultureStrings.RemoteServerTimeout, Log.MessageType.Error, this);
                Disconnect();
                throw new RemoteServerTimeoutException();
            }

            try
            {
                launcher.EndInvoke(ar);
            }
            catch (RemoteServiceException exRemoteServer)
            {
                RemoteServerException ex = new RemoteServerException(CultureStrings.RemoteServerError, exRemoteServer);
                Log.Write(ex, Log.MessageType.Error, this);
                // As in Start, a service-level error is logged through a wrapper, while the
                // original exception is rethrown and the connection is kept.
                throw;
            }
            catch (Exception exCommon)
            {
                Disconnect();
                RemoteServerException ex = new RemoteServerException(CultureStrings.RemoteServerError, exCommon);
                Log.Write(ex, Log.MessageType.Error, this);
                throw ex;
            }
            Log.Write(CultureStrings.RemoteServerStopSucceed, Log.MessageType.Information, this);
            // Subscribers receive the state the server reports after stopping, fetched through
            // GetState.
            RaiseChangeStateEvent();
        }

        /// <summary>
        /// Возвращает состояние сервера
        /// </summary>
        /// <returns>состояние сервера</returns>
        public ServerState GetState()
        {
            // Called by RaiseChangeStateEvent as well as by outside callers, so a timeout here can
            // also come out of Start, Stop or ProceedPrinting after their work has succeeded.
            RemoteMethodDelegates.GetStateDelegate launcher = remoteServer.GetState;
            IAsyncResult ar = launcher.BeginInvoke(null, null);

            if (!ar.AsyncWaitHandle.WaitOne(remoteCallTimeout, false))
            {
                Log.Write(CultureStrings.RemoteServerTimeout, Log.MessageType.Error, this);
                Disconnect();
                throw new RemoteServerTimeoutException();
            }

            try
            {
                if (remoteServer == null)
                {
                    return new ServerState();
                }
                return launcher.EndInvoke(ar);
            }
            catch (Exception ex)
            {
                // Unlike Start and Stop, every exception here, RemoteServiceException included,
                // drops the connection and is wrapped in RemoteServerException.
                Disconnect();
                RemoteServerException exRemoteServer =
                    new RemoteServerException(CultureStrings.RemoteServerError, ex);

                Log.Write(exRemoteServer, Log.MessageType.Error, this);
                throw exRemoteServer;
            }
        }

        /// <summary>
        /// Загружает из хранилища настройки сервера
        /// </summary>
        /// <returns>настройки</returns>
        public CommonSettings LoadSettings()
        {
            // Retrieves the stored settings through the same bounded wait; the returned object is
            // exactly what the remote call produced.
            RemoteMethodDelegates.LoadSettngsDelegate launcher = remoteServer.LoadSettings;
            IAsyncResult ar = launcher.BeginInvoke(null, null);

            if (!ar.AsyncWaitHandle.WaitOne(remoteCallTimeout, false))
            {
                Log.Write(CultureStrings.RemoteServerTimeout, Log.MessageType.Error, this);
                Disconnect();
                throw new RemoteServerTimeoutException();
            }

            try
            {
                 return launcher.EndInvoke(ar);
            }
            catch (Exception ex)
            {
                // Any failure while reading settings drops the connection, so the caller has to
                // reconnect before retrying.
                Disconnect();
                RemoteServerException exRemoteServer =
                    new RemoteServerException(CultureStrings.RemoteServerError, ex);

                Log.Write(exRemoteServer, Log.MessageType.Error, this);
                throw exRemoteServer;
            }
        }

        /// <summary>
        /// Сохраняет в хранилище настройки сервера
        /// </summary>
        /// <param name="settings">настройки</param>
        public void SaveSettings(CommonSettings settings)
        {
            // Null settings are rejected before the remote call, so they never reach the server
            // and never cause a disconnect.
            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }

            RemoteMethodDelegates.SaveSettngsDelegate launcher = remoteServer.SaveSettings;
            // The settings argument goes ahead of the null callback and state parameters, matching
            // the delegate's BeginInvoke signature.
            IAsyncResult ar = launcher.BeginInvoke(settings, null, null);

            if (!ar.AsyncWaitHandle.WaitOne(remoteCallTimeout, false))
            {
                Log.Write(CultureStrings.RemoteServerTimeout, Log.MessageType.Error, this);
                Disconnect();
                throw new RemoteServerTimeoutException();
            }

            try
            {
                launcher.EndInvoke(ar);
            }
            catch (Exception ex)
            {
                Disconnect();
                RemoteServerException exRemoteServer =
                    new RemoteServerException(CultureStrings.RemoteServerError, ex);

                Log.Write(exRemoteServer, Log.MessageType.Error, this);
                throw exRemoteServer;
            }
        }

        /// <summary>
        /// Загружает список доступных устройств
        /// </summary>
        /// <returns>список устройств</returns>
        public IEnumerable<Device> LoadPrinters()
        {
            // Retrieves the device list; the sequence is returned as the remote call produced it,
            // with no copying or filtering.
            RemoteMethodDelegates.LoadPrintersDelegate launcher = remoteServer.LoadPrinters;
            IAsyncResult ar = launcher.BeginInvoke(null, null);

            if (!ar.AsyncWaitHandle.WaitOne(remoteCallTimeout, false))
            {
                Log.Write(CultureStrings.RemoteServerTimeout, Log.MessageType.Error, this);
                Disconnect();
                throw new RemoteServerTimeoutException();
            }
            
            try
            {
                return launcher.EndInvoke(ar);
            }
            catch (Exception ex)
            {
                Disconnect();
                RemoteServerException exRemoteServer =
                    new RemoteServerException(CultureStrings.RemoteServerError, ex);

                Log.Write(exRemoteServer, Log.MessageType.Error, this);
                throw exRemoteServer;
            }
        }

        /// <summary>
        /// Возвращает список доступных драйверов
        /// </summary>
        /// <returns>список драйверов</returns>
        public IEnumerable<DriverDevice> GetDrivers()
        {
            // Retrieves the available drivers through the same timeout and error handling as
            // LoadPrinters.
            RemoteMethodDelegates.GetDriversDelegate launcher = remoteServer.GetDrivers;
            IAsyncResult ar = launcher.BeginInvoke(null, null);

            if (!ar.AsyncWaitHandle.WaitOne(remoteCallTimeout, false))
            {
                Log.Write(CultureStrings.RemoteServerTimeout, Log.MessageType.Error, this);
                Disconnect();
                throw new RemoteServerTimeoutException();
            }

            try
            {
                return launcher.EndInvoke(ar);
            }
            catch (Exception ex)
            {
                Disconnect();
                RemoteServerException exRemoteServer =
                    new RemoteServerException(CultureStrings.RemoteServerError, ex);

                Log.Write(exRemoteServer, Log.MessageType.Error, this);
                throw exRemoteServer;
            }
        }

        /// <summary>
        /// Создаёт новое устройство и записывает драйвер
        /// </summary>
        /// <param name="driverDevice">информация о драйвере</param>
        /// <returns>созданное устройство</returns>
        public Device CreateNewDevice(DriverDevice driverDevice)
        {
            // The driver description is passed to the server unchecked, so any validation of it
            // happens remotely.
            RemoteMethodDelegates.CreateNewDeviceDelegate launcher = remoteServer.CreateNewDevice;
            IAsyncResult ar = launcher.BeginInvoke(driverDevice, null, null);

            if (!ar.AsyncWaitHandle.WaitOne(remoteCallTimeout, false))
            {
                Log.Write(CultureStrings.RemoteServerTimeout, Log.MessageType.Error, this);
                Disconnect();
                throw new RemoteServerTimeoutException();
            }

            try
            {
                // The device returned is the one created by the server, so its contents are
                // whatever the server assigned.
                return launcher.EndInvoke(ar);
            }
            catch (Exception ex)
            {
                Disconnect();
                RemoteServerException exRemoteServer =
                    new RemoteServerException(CultureStrings.RemoteServerError, ex);

                Log.Write(exRemoteServer, Log.MessageType.Error, this);
                throw exRemoteServer;
            }
        }

        /// <summary>
        /// Сохраняет информацию об устройствах
        /// </summary>
        /// <param name="devices">устройства для сохранения</param>
        public void SaveDevices(IEnumerable<Device> devices)
        {
            // Sends the devices to be stored; a failure disconnects, and this method does not
            // raise a state event.
            RemoteMethodDelegates.SaveDevicesDelegate launcher = remoteServer.SaveDevices;
            IAsyncResult ar = launcher.BeginInvoke(devices, null, null);

            if (!ar.AsyncWaitHandle.WaitOne(remoteCallTimeout, false))
            {
                Log.Write(CultureStrings.RemoteServerTimeout, Log.MessageType.Error, this);
                Disconnect();
                throw new RemoteServerTimeoutException();
            }

            try
            {
                launcher.EndInvoke(ar);
            }
            catch (Exception ex)
            {
                Disconnect();
                RemoteServerException exRemoteServer =
                    new RemoteServerException(CultureStrings.RemoteServerError, ex);

                Log.Write(exRemoteServer, Log.MessageType.Error, this);
                throw exRemoteServer;
            }
        }

        /// <summary>
        /// Загружает системный журнал 
        /// </summary>
        public IEnumerable<SystemEvent> GetSysLogEvents(SystemEventFilter filter)
        {

            // The filter is forwarded unchanged, so filtering of log events is left to the server.
            RemoteMethodDelegates.GetSysLogEventsDelegate launcher = remoteServer.GetSysLogEvents;
            IAsyncResult ar = launcher.BeginInvoke(filter, null, null);

            if (!ar.AsyncWaitHandle.WaitOne(remoteCallTimeout, false))
            {
                Log.Write(CultureStrings.RemoteServerTimeout, Log.MessageType.Error, this);
                Disconnect();
                throw new RemoteServerTimeoutException();
            }

            try
            {
                // Returns the events exactly as the remote call delivered them.
                return launcher.EndInvoke(ar);
            }
            catch (Exception ex)
            {
                Disconnect();
                RemoteServerException exRemoteServer =
                    new RemoteServerException(CultureStrings.RemoteServerError, ex);

                Log.Write(exRemoteServer, Log.MessageType.Error, this);
                throw exRemoteServer;
            }
        }

        /// <summary>
        /// Возвращает список шаблонов печатающих устройств
        /// </summary>
        public IEnumerable<PrintingTemplate> GetPrinterTemplates()
        {
            // Retrieves the available printing templates for use with ProceedPrinting.
            RemoteMethodDelegates.GetPrinterTemplatesDelegate launcher = remoteServer.GetPrinterTemplates;
            IAsyncResult ar = launcher.BeginInvoke(null, null);

            if (!ar.AsyncWaitHandle.WaitOne(remoteCallTimeout, false))
            {
                Log.Write(CultureStrings.RemoteServerTimeout, Log.MessageType.Error, this);
                Disconnect();
                throw new RemoteServerTimeoutException();
            }

            try
            {
                return launcher.EndInvoke(ar);
            }
            catch (Exception ex)
            {
                Disconnect();
                RemoteServerException exRemoteServer =
                    new RemoteServerException(CultureStrings.RemoteServerError, ex);

                Log.Write(exRemoteServer, Log.MessageType.Error, this);
                throw exRemoteServer;
            }
        }

        /// <summary>
        /// Отправляет сообщение на заданный принтер, указанным шаблоном
        /// </summary>
        public void ProceedPrinting(Device device, PrintingTemplate template, string message)
        {
            RemoteMethodDelegates.ProceedPrintingDelegate launcher = remoteServer.ProceedPrinting;
            // Device, template and message are forwarded in this order ahead of the null callback
            // and state arguments, matching the delegate's BeginInvoke signature.
            IAsyncResult ar = launcher.BeginInvoke(device, template, message, null, null);

            if (!ar.AsyncWaitHandle.WaitOne(remoteCallTimeout, false))
            {
                Log.Write(CultureStrings.RemoteServerTimeout, Log.MessageType.Error, this);
                Disconnect();
                throw new RemoteServerTimeoutException();
            }

            try
            {
                launcher.EndInvoke(ar);
            }
            catch (RemoteServiceException exRemoteServer)
            {
                RemoteServerException ex = new RemoteServerException(CultureStrings.RemoteServerError, exRemoteServer);

                Log.Write(ex, Log.MessageType.Error, this);
                throw;
            }
            catch (Exception exCommon)
            {
                // Other failures while printing drop the connection before the wrapping exception
                // is thrown.
                Disconnect();
                RemoteServerException ex = new RemoteServerException(CultureStrings.RemoteServerError, exCommon);

                Log.Write(ex, Log.MessageType.Error, this);
                throw ex;
            }
            Log.Write(CultureStrings.RemoteServerLaunchSucceed, Log.MessageType.Information, this);
            // After a successful print job, subscribers receive a fresh state fetched from the
            // server.
            RaiseChangeStateEvent();
        }

        /// <summary>
        /// Системное окружение сервера
        /// </summary>
        public SystemType SystemType
        {
            get { throw new Exception(); }
        }
    }
}
