/*
 * Polls the remote server's state on a Windows Forms timer and raises StateChanged whenever a
 * fetched state differs from the previous one. Launch takes one reading at once and then starts
 * the timer. Each tick stops the timer, polls, and restarts it only if monitoring was not stopped
 * meanwhile. SetShellInterface must be called before any poll, because poll failures are shown as
 * message boxes owned by the shell's top control. Launch and StopMonitor serialize on a lock, and
 * Dispose stops polling and drops the held references.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.EventsSupport;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.StateSupport;
using QuaneRen.MP2003.PrintServer.RemoteAccess;
using QuaneRen.Globals.Forms;

namespace QuaneRen.MP2003.PrintServer.PrintServerPlugin.ServerInteract
{
	internal class ServiceMonitor
        : IDisposable
	{
		//аргументы
		private IShellInterface shellIterface;
		private int scanPeriod;
		private int syncStatusCapacity;
		private RemoteServerController remoteServerController;

		private volatile Timer timer;
		//для блокировок
        private object locker = new object();
		//состояния и события
		private ServiceStateChannel synchronizationStateChannel;
		private List<ServiceEvent> syncStatusEvents = new List<ServiceEvent>();
		/// <summary>
		/// Starts as a default state, so the first poll raises StateChanged unless the server
		/// reports a state equal to this default.
		/// </summary>
		private ServerState currentState = new ServerState();

		//конструктор
		public ServiceMonitor(int scanPeriod, int syncStatusCapacity, RemoteServerController remoteServerController)
		{
			this.scanPeriod = scanPeriod;
			this.syncStatusCapacity = syncStatusCapacity;
			this.remoteServerController = remoteServerController;
		}

		//==================================================
        public ServiceStateChannel SynchronizationStateChannel
        {
            get { return synchronizationStateChannel; }
        }

		//==================================================
		//как настраивать плагин
		public void SetShellInterface(IShellInterface shellIterface)
		{
			if (shellIterface == null)
			{
				throw new ArgumentNullException("shellIterface");
			}
			this.shellIterface = shellIterface;
		}

		//==================================================
		//методы запуска и останова
		public void Launch()
		{
			lock (locker)
			{
				if (timer != null)
				{
					// Launching twice without a StopMonitor in between is rejected.
					throw new InvalidOperationException();
				}

                // The first reading happens synchronously, before the first scan period elapses.
                ProceedMonitoring();

				timer = new Timer();
				timer.Tick += new EventHandler(timer_Tick);
				timer.Interval = this.scanPeriod;
				timer.Start();
			}
		}

		public bool Launched
		{
			get { return timer != null; }
		}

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

		public void ClearLog()
		{
			syncStatusEvents.Clear();
		}

		//события
		public event EventHandler<ServiceMonitorEventArgs> StateChanged;

		//внутренняя реализация
		private void timer_Tick(object sender, EventArgs e)
		{
			// Stopping first keeps further ticks from piling up while a slow remote call runs.
			timer.Stop();

			ProceedMonitoring();

			// StopMonitor may have nulled the timer during the poll, for example from a
			// StateChanged handler, and in that case the timer stays stopped.
			if (timer != null)
			{
				timer.Start();
			}
		}

		private void ProceedMonitoring()
		{
			try
			{
				ServerState oldState = (ServerState)currentState.Clone();
				currentState = remoteServerController.GetState();

				if (!oldState.Equals(currentState) && StateChanged != null)
				{
					ServiceEvent monitorEvent = new ServiceEvent();

					StateChanged(this, new ServiceMonitorEventArgs(monitorEvent, currentState));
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

        public void Dispose()
        {
            StopMonitor();

            shellIterface = null;
            remoteServerController = null;
            synchronizationStateChannel = null;
        }
    }
}
