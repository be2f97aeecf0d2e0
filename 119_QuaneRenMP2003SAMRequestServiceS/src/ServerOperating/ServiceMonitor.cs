using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QuaneRen.Globals;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase;
using QuaneRen.MP2003.ManagmentConsole.ServiceManagerBase;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.EventsSupport;
using QuaneRen.Globals.Forms;

namespace QuaneRen.MP2003.SAMRequestService.SAMRequestServicePlugin.ServerOperating
{
    /// <summary>
    /// Обеспечивает монитироинг состояния MP
    /// </summary>
    internal class ServiceMonitor : IDisposable
    {
        /// <summary>
        /// Период опроса управляющего узла (мс)
        /// </summary>
        private int scanPeriod;
        /// <summary>
        /// Объект синхронизации в многопоточной среде
        /// </summary>
        private object locker = new object();
        /// <summary>
        /// Must be set before the first poll that fails, since errors are shown over
        /// shellIterface.TopControl.
        /// </summary>
        private IShellInterface shellIterface;
        /// <summary>
        /// Обозреватель сервиса
        /// приватная начинка
        /// </summary>
        private ServiceEventChannel serviceEventsChannel;
        /// <summary>
        /// Ёмкость начального отрезка очереди событий для каждого из синхронизируемых узлов 
        /// </summary>
        private int syncStatusCapacity;
        /// <summary>
        /// Синхронизатор управляющего узла
        /// </summary>
        private RemoteServerController remoteServerController;
        /// <summary>
        /// Очередь событий изменения состояния раннера
        /// </summary>
        private List<ServiceEvent> syncStatusEvents = new List<ServiceEvent>();
        /// <summary>
        /// Задержка монитора
        /// </summary>
        private volatile System.Windows.Forms.Timer timer;
        /// <summary>
        /// Текущее состояние объекта управления
        /// </summary>
        private ServerState currentState = new ServerState();
        /// <summary>
        /// Емкость хранения событий для обозревателей службы
        /// </summary>
        private static readonly int channelCapacity = 1000;

        /// <summary>
        /// Создаёт монитор управляющего узла
        /// </summary>
        /// <param name="scanPeriod">Период сканирования опрашиваемого объекта, мс</param>
        public ServiceMonitor(int scanPeriod, int syncStatusCapacity, 
            RemoteServerController remoteServerController)
        {
            // Used as a Forms timer interval, so it must be positive.
            this.scanPeriod = scanPeriod;
            this.syncStatusCapacity = syncStatusCapacity;
            this.remoteServerController = remoteServerController;

            //Трасса обозревателей службы
            serviceEventsChannel = new ServiceEventChannel(CultureStrings.ServiceEventChannelName,
                true, channelCapacity);

        }
        /// <summary>
        /// Трасса событий службы
        /// </summary>
        public ServiceEventChannel ServiceEventsChannel
        {
            get { return serviceEventsChannel; }
        }
        /// <summary>
        /// Устанавливает контрол-обработчик событий контрола модуля сопряжения
        /// и интерфейс к элементам базового окружения плагина <see cref="IShellInterface">см. описание интерфейса</see>
        /// <param name="shellIterface">Параметр контрола</param>
        /// </summary>
        public void SetShellInterface(IShellInterface shellIterface)
        {
            if (shellIterface == null)
            {
                throw new ArgumentNullException("shellIterface");
            }
            this.shellIterface = shellIterface;
        }
        /// <summary>
        /// Осуществляет активацию монитора
        /// </summary>
        public void Launch()
        {
            // The lock only guards against Launch and StopMonitor racing; the Forms timer must
            // still be created on the UI thread so that Tick fires there.
            lock (locker)
            {
                if (timer != null)
                {
                    //Нельзя запускать потчоки монитора и обработки больных пробирок несколько раз
                    throw new InvalidOperationException();
                }
                // Polls once at once, so the state is known before the first interval passes; a
                // failure here is shown and not thrown.
                ProceedMonitoring();
                timer = new System.Windows.Forms.Timer();
                timer.Tick += new EventHandler(timer_Tick);
                timer.Interval = scanPeriod;
                timer.Start();
            }
        }
        /// <summary>
        /// Возвращает признак активности монитора
        /// </summary>
        public bool Launched
        {
            get { return timer != null; }
        }


        /// <summary>
        /// Осуществляет принудительную остановку монитора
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
        /// Очищает журнал событий
        /// </summary>
        public void ClearLog()
        {
            // The list is never filled by the code here, so clearing it does not affect the event
            // channel.
            syncStatusEvents.Clear();
        }
        #region Генерируемые события
        /// <summary>
        /// Событие, порождаемое при запуске/остановки чистки БД
        /// </summary>
        private event EventHandler<ServerStateEventArgs> onDbCleaningStarted;
        /// <summary>
        /// Событие, возникающее при изменении состояния раннера
        /// </summary>
        private event EventHandler<ServerStateEventArgs> stateChanged;
        #endregion
        #region События
        #region StateChanged
        /// <summary>
        /// Событие, порождаемое при изменении состояния RNR, доступного перми очеоедном запуске монитоар
        /// </summary>
        public event EventHandler<ServerStateEventArgs> StateChanged
        {
            add { stateChanged += value; }
            remove { stateChanged -= value; }
        }
        #endregion

        #region OnDbCleaningStarted
        /// <summary>
        /// Происходит при запуске/останове чистки базы данных
        /// </summary>
        public event EventHandler<ServerStateEventArgs> OnDbCleaningStarted
        {
            add
            {
                onDbCleaningStarted += value;
            }
            remove
            {
                onDbCleaningStarted -= value;
            }
        }

        #endregion
        #endregion
        /// <summary>
        /// Обработчик очередного опроса управляющего узла
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            // Stopping first keeps a poll that runs past the interval, or a modal error box, from
            // stacking another Tick on top.
            timer.Stop();
            ProceedMonitoring();

            // Необходимо проверить, был ли Dispose монитора.
            // Если timer!=null - ничего не произошло, работаем дальше
            // если timer==null - от закоментировать таймер и выйти из программы
            // - иначе нарушение доступа
            if (timer != null)
            {
                // Restarted only if the poll did not stop or dispose the monitor meanwhile, for
                // example from a handler or a modal error box.
                timer.Start();
            }
        }

        /// <summary>
        /// Осуществляет опрос управляющего узла и публикует его состояние
        /// в трассе событий службы
        /// </summary>
        private void ProceedMonitoring()
        {
            try
            {
                // Cloning before the fetch keeps the old state for comparison even if GetState
                // throws and currentState stays unchanged.
                ServerState prevState = (ServerState)currentState.Clone();
                currentState = remoteServerController.GetState();

                if(!prevState.Equals(currentState))
                {
                    if (stateChanged != null)
                    {
                        // Raised only when the state differs from the last poll; the first poll
                        // compares against a default ServerState.
                        stateChanged(this, new ServerStateEventArgs(currentState));
                    }
                }                
                string txt = null;
                if (currentState.IsRunning)
                {
                    txt = currentState.IsIterationRunning ? 
                        CultureStrings.StateInIteration : 
                        CultureStrings.StateWaitingForNextIteration;
                }
                else
                {
                    txt = CultureStrings.StateStopped;
                }
                ServiceEvent serviceEvent = new ServiceEvent(txt);
                // A status event is published on every successful poll, whether or not the state
                // changed.
                serviceEventsChannel.ProcessIncomingEvent(serviceEvent);

                // Fires only on a false-to-true change of IsLaunched, so a cleaning run that stops
                // is not reported here.
                if ((prevState.DbCleaningInfo.IsLaunched == false) &&
                    (currentState.DbCleaningInfo.IsLaunched == true) &&
                    (onDbCleaningStarted != null))
                {
                    onDbCleaningStarted(this, new ServerStateEventArgs(currentState));
                }
            }
            catch (RemoteServerTimeoutException)
            {
                // Errors are shown, not thrown, so the timer goes on polling; a timeout shows a
                // box every period until the node answers.
                MPMessage.ShowError(shellIterface.TopControl, CultureStrings.RemoteServerTimeout);
            }
            catch (Exception ex)
            {
                MPMessage.ShowErrorEx(shellIterface.TopControl, ex.Message, ex);
            }
        }

        #region IDisposable Members

        public void Dispose()
        {
            // The timer is stopped first so that no later Tick uses the references cleared below.
            StopMonitor();
            shellIterface = null;
            remoteServerController = null;
        }

        #endregion
    }
}
