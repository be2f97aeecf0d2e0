/*
 * Polls the A1 service for marking-code information in the background. Start stores the service
 * and starts a thread, which does one exchange at once and then creates a timer that repeats the
 * exchange every Interval milliseconds. Each timer tick stops the timer, runs the exchange and
 * restarts it, so exchanges never overlap. IsConnect holds whether the last exchange returned
 * without an exception. Stop aborts the thread and tears down the timer under the same lock that
 * the ticks take.
 */
using JetBrains.Annotations;
using QuaneRen.Globals;
using System;
using System.Threading;
using System.Timers;
using Timer = System.Timers.Timer;

namespace CustomDiscount.A1
{
    /// <summary>
    /// Сервис подключения к системе A1
    /// </summary>
    internal class ProxyService
    {
        /// <summary>
        /// Static, so one lock is shared by every ProxyService instance; Start, Stop and timer
        /// ticks all serialize on it.
        /// </summary>
        private static readonly object Synch = new object();
        [CanBeNull] private Timer _timer;
        [CanBeNull] private Thread _thread;
        [CanBeNull] private A1Service _service;
        /// <summary>
        /// Default period of 1000 ms. It is read when RunerStart creates the timer.
        /// </summary>
        private int _interval = 1000;

        #region Config

        /// <summary>
        /// Период получения информации о кодах DataMatrix (мсек)
        /// </summary>
        public int Interval
        {
            get => _interval;
            set
            {
                _interval = value;
                // A running timer picks up the new period at once; before the timer exists, only
                // the stored value changes.
                if (_timer != null)
                    _timer.Interval = _interval;
            }
        }
        #endregion

        #region State

        /// <summary>
        /// Успешное подключение к серверу
        /// </summary>
        public bool IsConnect { get; private set; }
        #endregion

        /// <summary>
        /// Запуск коммуникации с сервером
        /// </summary>
        /// <param name="service">Сервис</param>
        /// <exception cref="Exception">Ошибка</exception>
        public void Start([NotNull] A1Service service)
        {
            lock (Synch)
            {
                // Set to true before any exchange has happened; the first Run overwrites it with
                // the real outcome.
                IsConnect = true;

                _service = service;
                // The first exchange runs on this thread, so Start returns without waiting for the
                // network.
                _thread = new Thread(RunerStart);
                _thread.Start();
            }
        }

        /// <summary>
        /// Остановка коммуникации
        /// </summary>
        public virtual void Stop(string msg)
        {
            lock (Synch)
            {
                _thread?.Abort(msg);
                if (_timer != null)
                {
                    // The handler is detached and the timer is nulled inside the lock, so a tick
                    // already waiting on the lock finds _timer null and exits.
                    _timer.Elapsed -= TimerElapsed;
                    _timer.Stop();
                    _timer.Dispose();
                    _timer = null;
                }
            }
        }

        /// <summary>
        /// Сработал таймер
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TimerElapsed(object sender, ElapsedEventArgs e)
        {
            lock (Synch)
            {
                if (_timer == null)
                    return;
                try
                {
                    // Stopping the timer for the length of the exchange means the next tick comes
                    // Interval ms after Run finishes, not while a slow request is still running.
                    _timer.Stop();
                    try
                    {
                        StartRun();
                    }
                    catch (Exception ex)
                    {
                        // The exchange error is caught here so that _timer.Start below is still
                        // reached and polling goes on after a failure.
                        Log.Write(ex, this);
                    }
                    _timer.Start();
                }
                catch (Exception ex)
                {
                    Log.Write(ex, this);
                }
            }
        }

        /// <summary>
        /// Поток запуска
        /// </summary>
        private void RunerStart()
        {
            try
            {
                try
                {
                    StartRun();
                }
                catch (Exception ex)
                {
                    Log.Write(ex, this);
                }

                // The timer is created only after the first exchange, so periodic polling starts
                // one Interval after that exchange finishes.
                _timer = new Timer { Interval = _interval, Enabled = true };
                _timer.Elapsed += TimerElapsed;
                _timer.Start();
            }
            catch (Exception ex)
            {
                Log.Write(ex, this);
            }
        }

        private void StartRun()
        {
            Run();
        }

        /// <summary>
        /// Обмен
        /// </summary>
        private void Run()
        {
            // done becomes true only if GetCodeInfo returns. On an exception, the finally block
            // sets IsConnect to false and the exception goes up to the caller's catch, which logs
            // it.
            bool done = false;
            try
            {
                _service.GetCodeInfo(new ReqCodes(), out var response);
                done = true;
            }
            finally
            {
                IsConnect = done;
            }
        }
    }
}
