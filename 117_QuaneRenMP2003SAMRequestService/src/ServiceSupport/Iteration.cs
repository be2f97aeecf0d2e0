using System;
using QuaneRen.MP2003.CommonUnits.EntityBase;

namespace QuaneRen.MP2003.ServiceSupport
{
	/// <summary>
	/// Управление контроллером из итерации: итерация может остановить цикл, которым запущена.
	/// </summary>
	public interface IIterationControllerActuator
	{
		void StopController();
	}

	/// <summary>
	/// Обработчик событий цикла итераций.
	/// </summary>
	public interface IIterationControllerEventHandler
	{
		void HandleControllerLaunching();
		void HandleControllerStopped();
		void HandleControllerStoppingActivating();
		void HandleControllerStoppingByIteration();
		void HandleCustomTimeoutStarting(int timeoutValue);
		void HandleIterationError(Exception exception);
		void HandleIterationResult(IterationInfo iterationInfo);
		void HandleIterationStart();
		void HandleIterationStartImpossibility();
		void HandleIterationTimeoutStarting(int timeoutValue);
	}

	/// <summary>
	/// Паузы цикла итераций, в миллисекундах.
	/// </summary>
	public class IterationControllerProfile
	{
		private int afterLaunchTimeout;
		private int iterationTimeout;
		private int waitingForStopTimeout;
		private string controllerName = string.Empty;

		/// <summary>
		/// Пауза между запуском цикла и первой итерацией.
		/// </summary>
		public int AfterLaunchTimeout
		{
			get { return afterLaunchTimeout; }
			set { afterLaunchTimeout = value; }
		}

		/// <summary>
		/// Пауза между итерациями.
		/// </summary>
		public int IterationTimeout
		{
			get { return iterationTimeout; }
			set { iterationTimeout = value; }
		}

		/// <summary>
		/// Сколько Stop ждет окончания текущей итерации.
		/// </summary>
		public int WaitingForStopTimeout
		{
			get { return waitingForStopTimeout; }
			set { waitingForStopTimeout = value; }
		}

		public string ControllerName
		{
			get { return controllerName; }
			set { controllerName = value; }
		}
	}

	/// <summary>
	/// Результат одной итерации: время начала и окончания.
	/// </summary>
	[Serializable]
	public class IterationInfo : IClonableTo<IterationInfo>
	{
		private DateTime startTime;
		private DateTime endTime;

		public DateTime StartTime
		{
			get { return startTime; }
			set { startTime = value; }
		}

		public DateTime EndTime
		{
			get { return endTime; }
			set { endTime = value; }
		}

		public void CloneTo(IterationInfo target)
		{
			if (target == null)
				throw new ArgumentNullException("target");
			target.startTime = startTime;
			target.endTime = endTime;
		}

		public bool EqualsByContent(IterationInfo target)
		{
			return target != null && target.startTime == startTime && target.endTime == endTime;
		}
	}

	/// <summary>
	/// Одна итерация цикла. Контроллер создает ее, спрашивает CanBeStarted, выполняет и
	/// освобождает (Dispose) в любом случае.
	/// </summary>
	public abstract class Iteration : IDisposable
	{
		private IIterationControllerActuator actuator;

		protected Iteration(IIterationControllerActuator actuator)
		{
			if (actuator == null)
				throw new ArgumentNullException("actuator");
			this.actuator = actuator;
		}

		protected IIterationControllerActuator Actuator
		{
			get { return actuator; }
		}

		public virtual bool CanBeStarted()
		{
			return true;
		}

		protected abstract IterationInfo CreateIterationInfo();

		protected abstract void BeginIteration(IterationInfo iterationInfo);

		public virtual void Dispose()
		{
		}

		/// <summary>
		/// Выполняет итерацию и возвращает ее результат.
		/// </summary>
		internal IterationInfo Run()
		{
			IterationInfo info = CreateIterationInfo();
			info.StartTime = DateTime.Now;
			BeginIteration(info);
			info.EndTime = DateTime.Now;
			return info;
		}
	}
}
