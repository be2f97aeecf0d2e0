using System;
using System.Windows.Forms;

namespace QuaneRen.MP2003.ProcessingCenter.ConsoleBase.GUISupport
{
    /// <summary>
    /// Осуществляет периодический мониторинг активности пользователя и в случае превышения порога срабатывает событие <see cref="OnIdleLimit"/>. 
    /// </summary>
    internal class ActivityMonitor
    {
        #region Private members
        /// <summary>
        /// Признак что активность пользователя уже мониторится.
        /// </summary>
        bool isLaunched = false;
        /// <summary>
        /// Содержит текущее значение <see cref="MonitoringPeriod"/>
        /// </summary>
        int monitoringPeriod = 1000;
        /// <summary>
        /// Содержит текущее значение <see cref="IdleLimit"/>
        /// </summary>
        int idleLimit = 10000;
        /// <summary>
        /// Экземпляр <see cref="System.Windows.Forms.Timer"/>.
        /// </summary>
        Timer timer;
        /// <summary>
        /// Хранит время последнего обновления активности.
        /// </summary>
        DateTime lastActivity;

        /// <summary>
        /// Хранит объекты для синхронизации доступа к общим данным.
        /// </summary>
        protected object locker = new object();
        #endregion

        #region Events

        /// <summary>
        /// Данное событие срабатывает, когда отсутствует активность пользователя более чем на время <see cref="IdleLimit"/>.
        /// </summary>
        EventHandler onIdleLimit;
        public event EventHandler OnIdleLimit
        {
            add
            {
                // Subscriptions go through the same lock as the timer handler, so the delegate
                // read in timer_Tick cannot change while it is being checked.
                lock (locker)
                {
                    onIdleLimit += value;
                }
            }
            remove
            {
                lock (locker)
                {
                    onIdleLimit -= value;
                }
            }
        }

        #endregion

        #region Public methods
        /// <summary>
        /// Конструктор.
        /// </summary>
        public ActivityMonitor()
        {

        }
        /// <summary>
        /// Запускает мониторинг пользовательской активности.
        /// </summary>
        public void LaunchMonitor()
        {
            lock (locker)
            {
                if (isLaunched == true)
                    throw new InvalidOperationException(CultureStrings.ActivityMonitorIsAlreadyLaunched);

                // A System.Windows.Forms.Timer raises Tick on the UI thread, so this method must
                // be called from that thread for the timer to fire.
                this.timer = new Timer();
                this.timer.Tick += new EventHandler(timer_Tick);

                isLaunched = true;

                // The reference point is reset on launch; otherwise a stale lastActivity from a
                // previous run would fire the idle event on the first tick.
                this.UpdateActivity();
                this.timer.Interval = monitoringPeriod;
                this.timer.Start();
            }
        }
        /// <summary>
        /// Останавливает мониторинг пользовательской активности.
        /// </summary>
        public void StopMonitor()
        {
            // Checked outside the lock; a second call after the timer has been cleared returns
            // here without doing anything.
            if (timer == null)
                return;

            lock (locker)
            {
                this.timer.Stop();
                this.timer.Dispose();
                this.timer = null;
                isLaunched = false;
            }
        }
        /// <summary>
        /// Обновляет время последней активности в системе до текущего.
        /// </summary>
        public void UpdateActivity()
        {
            lock (locker)
            {
                lastActivity = DateTime.Now;
            }
        }
        /// <summary>
        /// Период мониторинг активности, мс.
        /// </summary>
        public int MonitoringPeriod
        {
            get
            {
                return monitoringPeriod;
            }
            set
            {
                lock (locker)
                {
                    // Both settings are read only when the timer is started, so changes are
                    // refused while monitoring runs; stop, change, then launch again.
                    if (isLaunched == true)
                        throw new InvalidOperationException(CultureStrings.UnableChangeActivityMonitorSettings);

                    monitoringPeriod = value;
                }
            }
        }
        /// <summary>
        /// Допустимый период отсутствия активности, мс. После истечения данного периода срабатывает событие <see cref="OnIdleLimit"/>.
        /// </summary>
        public int IdleLimit
        {
            get
            {
                return idleLimit;
            }
            set
            {
                lock (locker)
                {
                    if (isLaunched == true)
                        throw new InvalidOperationException(CultureStrings.UnableChangeActivityMonitorSettings);

                    idleLimit = value;
                }
            }
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Таймер.
        /// </summary>
        /// <param name="sender">Объект вызвавший событие.</param>
        /// <param name="e">Параметры события.</param>
        private void timer_Tick(object sender, EventArgs e)
        {
            lock (locker)
            {
                // Если последняя активность была более заранее установленного времени назад, срабатывает событие.
                if ((DateTime.Now.Subtract(lastActivity)).TotalMilliseconds > idleLimit)
                {
                    // The monitor is stopped before raising the event, so it fires at most once
                    // per launch; with the default values (1000 ms period, 10000 ms limit) it
                    // fires between 10 and 11 seconds of idleness. StopMonitor takes the same lock
                    // again, which works because Monitor locks are reentrant.
                    StopMonitor();

                    // Handlers run while the lock is held on the UI thread; a handler may call
                    // LaunchMonitor again, because the lock is reentrant and isLaunched is already
                    // false.
                    if (onIdleLimit != null)
                        onIdleLimit(this, EventArgs.Empty);
                }
            }
        }
        #endregion
    }
}
