/*
 * Runs a repeating work loop. On each pass Launch creates an Iteration, runs it if it allows,
 * reports every stage to EventHandler, disposes it and then sleeps on a wake-up event for the
 * profile's pause. Stop, or StopController called by an iteration through the actuator interface,
 * sets the stop flag and signals that event, so a pause ends at once. The stopped event is reset
 * at launch and set when the loop exits, which lets Stop wait for the running iteration to finish.
 * AsyncIterationController runs the same loop on a background thread and waits by joining that
 * thread instead.
 */
using System;
using System.Threading;

namespace QuaneRen.MP2003.ServiceSupport
{
	/// <summary>
	/// Цикл итераций в вызывающем потоке: Launch возвращается, когда итерация остановила
	/// контроллер (StopController) или извне вызван Stop.
	/// </summary>
	public abstract class IterationController : IIterationControllerActuator
	{
		private IterationControllerProfile profile;
		private readonly object locker = new object();
		private volatile bool stopRequested;
		private volatile bool isIterationRunning;
		private int customTimeout;
		private bool needToUseCustomTimeout;
		/// <summary>
		/// Set by RequestStop to cut a pause short and reset only by Launch, so after a stop every
		/// Wait returns at once until the next launch.
		/// </summary>
		private ManualResetEvent wakeUp = new ManualResetEvent(false);
		/// <summary>
		/// Starts signalled, so WaitForStop before any Launch returns immediately; it stays cleared
		/// while the loop runs.
		/// </summary>
		private ManualResetEvent stopped = new ManualResetEvent(true);

		protected abstract Iteration CreateIteration(IIterationControllerActuator actuator);

		protected abstract IterationControllerProfile GetProfile();

		protected abstract IIterationControllerEventHandler EventHandler
		{
			get;
		}

		/// <summary>
		/// Паузы цикла; при первом обращении берутся из GetProfile.
		/// </summary>
		protected IterationControllerProfile Profile
		{
			get
			{
				// Cached after the first call. If GetProfile returns null, it is called again on
				// every access.
				if (profile == null)
					profile = GetProfile();
				return profile;
			}
		}

		/// <summary>
		/// Пауза, которая один раз заменит IterationTimeout, если NeedToUseCustomTimeout.
		/// </summary>
		protected int CustomTimeout
		{
			get { return customTimeout; }
			set { customTimeout = value; }
		}

		protected bool NeedToUseCustomTimeout
		{
			get { return needToUseCustomTimeout; }
			set { needToUseCustomTimeout = value; }
		}

		public bool IsIterationRunning
		{
			get { return isIterationRunning; }
		}

		public bool IsStopRequested
		{
			get { return stopRequested; }
		}

		/// <summary>
		/// Выполняет итерации, пока контроллер не остановлен.
		/// </summary>
		public void Launch()
		{
			// The flag and both events change under the same lock that RequestStop takes, so a
			// stop never sees the flag cleared with the events half reset.
			lock (locker)
			{
				stopRequested = false;
				wakeUp.Reset();
				stopped.Reset();
			}
			IIterationControllerEventHandler handler = EventHandler;
			try
			{
				handler.HandleControllerLaunching();
				Wait(Profile.AfterLaunchTimeout);
				while (!stopRequested)
				{
					Iteration iteration = CreateIteration(this);
					try
					{
						if (iteration.CanBeStarted())
						{
							handler.HandleIterationStart();
							isIterationRunning = true;
							try
							{
								IterationInfo info = iteration.Run();
								handler.HandleIterationResult(info);
							}
							catch (Exception ex)
							{
								handler.HandleIterationError(ex);
							}
							finally
							{
								isIterationRunning = false;
							}
						}
						else
						{
							handler.HandleIterationStartImpossibility();
						}
					}
					finally
					{
						iteration.Dispose();
					}
					// Checked again so that a stop requested during the iteration skips the pause
					// and its handler notification.
					if (stopRequested)
						break;

					int timeout;
					// The custom pause applies to one pass only; clearing the flag here returns
					// later passes to Profile.IterationTimeout.
					if (needToUseCustomTimeout)
					{
						needToUseCustomTimeout = false;
						timeout = customTimeout;
						handler.HandleCustomTimeoutStarting(timeout);
					}
					else
					{
						timeout = Profile.IterationTimeout;
						handler.HandleIterationTimeoutStarting(timeout);
					}
					Wait(timeout);
				}
			}
			finally
			{
				// Set in finally so a waiting Stop is released even when CreateIteration or a
				// handler throws. HandleControllerStopped runs only when the loop exits normally.
				stopped.Set();
			}
			handler.HandleControllerStopped();
		}

		/// <summary>
		/// Просит цикл остановиться и ждет окончания текущей итерации не дольше WaitingForStopTimeout.
		/// </summary>
		public virtual void Stop()
		{
			RequestStop();
			EventHandler.HandleControllerStoppingActivating();
			WaitForStop();
		}

		protected void RequestStop()
		{
			lock (locker)
			{
				stopRequested = true;
				wakeUp.Set();
			}
		}

		protected virtual void WaitForStop()
		{
			stopped.WaitOne(Profile.WaitingForStopTimeout, false);
		}

		void IIterationControllerActuator.StopController()
		{
			RequestStop();
			EventHandler.HandleControllerStoppingByIteration();
		}

		private void Wait(int timeout)
		{
			// A zero or negative pause skips waiting. For example, timeout 10000 blocks for up to
			// 10 s unless wakeUp is set.
			if (timeout > 0 && !stopRequested)
				wakeUp.WaitOne(timeout, false);
		}
	}

	/// <summary>
	/// Цикл итераций в своем потоке.
	/// </summary>
	public abstract class AsyncIterationController : IterationController
	{
		private Thread thread;

		public void LaunchAsync()
		{
			// A second loop cannot be started while the previous thread is still alive.
			if (thread != null && thread.IsAlive)
				throw new InvalidOperationException();
			thread = new Thread(new ThreadStart(Launch));
			thread.IsBackground = true;
			thread.Name = Profile.ControllerName;
			thread.Start();
		}

		/// <summary>
		/// Из потока цикла (обработчик остановки) не ждет сам себя.
		/// </summary>
		protected override void WaitForStop()
		{
			// A call from the loop thread itself, such as a stopping handler, returns at once
			// instead of joining its own thread.
			if (thread == null || thread == Thread.CurrentThread)
				return;
			thread.Join(Profile.WaitingForStopTimeout);
		}
	}
}
