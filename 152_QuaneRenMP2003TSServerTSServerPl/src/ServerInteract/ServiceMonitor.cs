using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.EventsSupport;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.StateSupport;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase;
using QuaneRen.MP2003.TSServer.RemoteAccess;
using QuaneRen.Globals.Forms;

namespace QuaneRen.MP2003.TSServer.TSServerPlugin.ServerInteract
{
    /// <summary>
    /// Класс, осуществляющий мониторинг состояния TSServer-а.
    /// </summary>
    internal class ServiceMonitor : IDisposable
    {
        #region Static fields.
        /// <summary>
        /// Размер канала событий.
        /// </summary>
        private static readonly int channelCapacity = 1000;
        #endregion

        /// <summary>
        /// Интерфейс оболочки.
        /// </summary>
        private IShellInterface shellIterface;

        /// <summary>
        /// Период опроса событий система событий в миллисекундах.
        /// </summary>
        private int scanPeriod;
        
        /// <summary>
        /// Емкость буфера статусов.
        /// </summary>
        private int syncStatusCapacity;

        /// <summary>
        /// Буфер статусов.
        /// </summary>
        private List<ServiceEvent> syncStatusEvents = new List<ServiceEvent>();

        /// <summary>
        /// Удаленный контроллер.
        /// </summary>
        private RemoteServerController remoteServerController;

        /// <summary>
        /// The Windows Forms timer raises Tick on the UI thread, so monitoring, handlers and error
        /// dialogs all run on that thread.
        /// </summary>
        private volatile Timer timer;
        
        /// <summary>
        /// Синхронизирующий объект.
        /// </summary>
        private object locker = new object();

        /// <summary>
        /// Канал событий синхронизации.
        /// </summary>
        private ServiceEventChannel synchronizationEventsChannel;

        /// <summary>
        /// Канал событий, связанных с работой службы в целом.
        /// </summary>
        private ServiceEventChannel mainServiceEventsChannel;
        
        /// <summary>
        /// Канал состояния синхронизации.
        /// </summary>
        private ServiceStateChannel synchronizationStateChannel;

        /// <summary>
        /// Состояние полученное при последнем опросе TSServer-а.
        /// </summary>
        private ServerState currentState = new ServerState();

        /// <summary>
        /// Создает новый экземпляр монитора.
        /// </summary>
        /// <param name="scanPeriod">Период опроса в миллисекундах.</param>
        /// <param name="syncStatusCapacity">Емкость буфера статусов.</param>
        /// <param name="remoteServerController">Удаленный контроллер.</param>
        public ServiceMonitor(int scanPeriod, int syncStatusCapacity, RemoteServerController remoteServerController)
        {
            this.scanPeriod = scanPeriod;
            this.syncStatusCapacity = syncStatusCapacity;
            this.remoteServerController = remoteServerController;
            // Synchronization events go to a channel holding up to channelCapacity (1000) entries,
            // while the main service channel below holds only 10.
            this.synchronizationEventsChannel = new ServiceEventChannel(
                                                            CultureStrings.SynchronizationDivisionName,
                                                            true, channelCapacity);
            this.mainServiceEventsChannel = new ServiceEventChannel(
                                                            CultureStrings.MainServiceChannelName,
                                                            false,
                                                            10);
            // The error callback clears the server's error message once the error indicator is
            // processed, so the same error is not reported again on the next poll.
            this.synchronizationStateChannel = new DelegatedServiceStateChannel("", true, channelCapacity,
                                                                        ProccedError);
        }

        /// <summary>
        /// Возвращает канал событий синхронизации.
        /// </summary>
        public ServiceEventChannel SynchronizationEventsChannel
        {
            get { return synchronizationEventsChannel; }
        }

        /// <summary>
        /// Возвращает канал событий, связанных с работой службы в целом.
        /// </summary>
        public ServiceEventChannel MainServiceEventsChannel
        {
            get { return mainServiceEventsChannel; }
        }

        /// <summary>
        /// Возвращает канал состояний синхронизации.
        /// </summary>
        public ServiceStateChannel SynchronizationStateChannel
        {
            get { return synchronizationStateChannel; }
        }

        /// <summary>
        /// Устанавливает интерфейс оболочки.
        /// </summary>
        /// <param name="shellIterface">Интерфейс оболочки.</param>
        public void SetShellInterface(IShellInterface shellIterface)
        {
            if (shellIterface == null)
                throw new ArgumentNullException("shellIterface");
            this.shellIterface = shellIterface;
        }

        #region Mointoring operations.
        /// <summary>
        /// Запуск монитора в работу.
        /// </summary>
        public void Launch()
        {
            lock (locker)
            {
                // A second Launch without StopMonitor is rejected so that only one timer is ever
                // running.
                if (timer != null)
                    throw new InvalidOperationException();
                // The first poll runs at once, so the state is published before the first interval
                // (scanPeriod ms) has passed.
                ProceedMonitoring();
                timer = new Timer();
                timer.Tick += timer_Tick;
                timer.Interval = scanPeriod;
                timer.Start();
            }
        }

        /// <summary>
        /// Возвращает флаг запущен ли монитор.
        /// </summary>
        public bool Launched
        {
            get { return timer != null; }
        }

        /// <summary>
        /// Остановка монитора.
        /// </summary>
        public void StopMonitor()
        {
            lock (locker)
            {
                if (timer != null)
                {
                    timer.Stop();
                    timer.Dispose();
                    timer = null;
                }
            }
        }

        /// <summary>
        /// Очищает ленту сообщений о процессе синхронизации.
        /// </summary>
        public void ClearLog()
        {
            // This list is never filled here, so clearing it has no effect on the published
            // channels.
            syncStatusEvents.Clear();
        }
        #endregion

        #region Events management.
        /// <summary>
        /// Событие, происходит при после начала очистки БД.
        /// </summary>
        public event EventHandler<ServiceMonitorEventArgs> OnDbCleaningStarted;

        /// <summary>
        /// Событие, происходит при изменнении состояния службы сервера.
        /// </summary>
        public event EventHandler<ServiceMonitorEventArgs> StateChanged;
        #endregion

        /// <summary>
        /// Вызывается после истечения очередного интервала опроса состояния TSServer-а.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            // The timer is stopped during the poll so that a slow remote call cannot let ticks
            // pile up; a message box shown during a failed poll would otherwise let more ticks
            // fire.
            timer.Stop();
            ProceedMonitoring();
            // A handler or the poll itself may call StopMonitor, which sets timer to null; the
            // timer is restarted only if monitoring is still on.
            if (timer != null)
                timer.Start();
        }

        /// <summary>
        /// Выполняет одну итерацию мониторинга состояния TSServer-а.
        /// </summary>
        private void ProceedMonitoring()
        {
            // Every failure, including a timeout, is shown to the user and swallowed, so the timer
            // keeps polling; shellIterface must be set before Launch or the error handler itself
            // throws.
            try
            {
                //Получить состояния TSServer-а.
                ServerState prevState = (ServerState)currentState.Clone();
                currentState = remoteServerController.GetState();
                //Если состояние изменилось.
                if (!prevState.Equals(currentState))
                {
                    if (StateChanged != null)
                    {
                        ServiceEvent monitorEvent = new ServiceEvent();
                        StateChanged(this, new ServiceMonitorEventArgs(monitorEvent, currentState));
                    }
                }                
                //Транслировать состояние службы.
                if (currentState.IsSynchronizationLaunched)
                    synchronizationStateChannel.ProceedState(StatesHelper.GetLaunchedState());
                else
                    synchronizationStateChannel.ProceedState(StatesHelper.GetStoppedState());
                //Сообщение об ошибке выполнения.
                if (currentState.LastErrorString != String.Empty)
                    synchronizationStateChannel.ProceedState(StatesHelper.GetErrorState(currentState.LastErrorString));
                //Транслировать состояние синхронизации.
                ServiceEvent syncEvent = new ServiceEvent(currentState.SyncStatusString);
                synchronizationEventsChannel.ProcessIncomingEvent(syncEvent);
                //Транслировать состояние сервера.
                String mainServiceDescription = currentState.IsMainServerLaunched ? CultureStrings.MainServiceLaunchedState :
                                                                          CultureStrings.MainServiceStoppedState;
                ServiceEvent mainServiceEvent = new ServiceEvent(mainServiceDescription);
                mainServiceEventsChannel.ProcessIncomingEvent(mainServiceEvent);
                //Если только что началась очистка БД.
                if (!prevState.DbCleaningInfo.IsLaunched && currentState.DbCleaningInfo.IsLaunched)
                {
                    if (OnDbCleaningStarted != null)
                    {
                        ServiceEvent monitorEvent = new ServiceEvent();
                        OnDbCleaningStarted(this, new ServiceMonitorEventArgs(monitorEvent, currentState));
                    }
                }
            }
            catch (RemoteServerTimeoutException)
            {
                MPMessage.ShowError(shellIterface.TopControl, CultureStrings.RemoteServerTimeout);
            }
            catch (Exception ex)
            {
                MPMessage.ShowErrorEx(shellIterface.TopControl, ex.Message, ex);
            }
        }

        /// <summary>
        /// Вызывается, когда получено сообщение об ошибке.
        /// </summary>
        /// <param name="serviceState">Сообщение об ошибке.</param>
        private void ProccedError(ServiceState serviceState)
        {
            //Очистить сообщение об ошибке.
            try
            {
                remoteServerController.ClearErrorMessage();
            }
            catch (RemoteServerTimeoutException)
            {
                MPMessage.ShowError(shellIterface.TopControl, CultureStrings.RemoteServerTimeout);
            }
            catch (Exception ex)
            {
                MPMessage.ShowErrorEx(shellIterface.TopControl, ex.Message, ex);
            }
        }

        #region IDisposable pattern.
        /// <summary>
        /// Высвобождает занятые ресурсы.
        /// </summary>
        public void Dispose()
        {
            // The timer is stopped first so that no tick can run while the fields below are being
            // set to null.
            StopMonitor();
            shellIterface = null;
            remoteServerController = null;
            synchronizationEventsChannel = null;
            mainServiceEventsChannel = null;
            synchronizationStateChannel = null;
        }
        #endregion
    }
}
