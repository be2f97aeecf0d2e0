using System;
using System.Threading;

namespace QuaneRen.Globals.Threads
{
	/// <summary>
	/// Рабочий поток с безопасным завершением. Наследник реализует ThreadProc и проверяет
	/// stopEvent; AsyncStop только взводит stopEvent и не ждёт конца потока.
	/// Исключение из ThreadProc не уходит дальше: оно пишется в журнал и передаётся
	/// подписчикам EndEvent в EndEventArgs (IsErr = true).
	/// </summary>
	public abstract class SafeThread
	{
		#region EndEventHandler
		public delegate void EndEventHandler(object sender, EndEventArgs args);

		/// <summary>
		/// Параметры события завершения потока.
		/// </summary>
		public class EndEventArgs : EventArgs
		{
			private readonly bool isErr;
			private readonly Exception exception;

			/// <param name="isErr">Поток завершился из-за ошибки</param>
			/// <param name="exception">Исключение, завершившее поток, или null</param>
			public EndEventArgs(bool isErr, Exception exception)
			{
				this.isErr = isErr;
				this.exception = exception;
			}

			/// <summary>Поток завершился из-за ошибки</summary>
			public bool IsErr
			{
				get { return this.isErr; }
			}

			/// <summary>Исключение, завершившее поток, или null</summary>
			public Exception Exception
			{
				get { return this.exception; }
			}
		}
		#endregion

		/// <summary>
		/// Событие завершения потока; вызывается в самом рабочем потоке, когда
		/// IsThreadRunning уже вернёт false.
		/// </summary>
		public event EndEventHandler EndEvent;

		/// <summary>
		/// Сигнал остановки: взводится AsyncStop, сбрасывается Start.
		/// </summary>
		protected readonly ManualResetEvent stopEvent = new ManualResetEvent(false);

		private readonly object stateMonitor = new object();
		private Thread thread = null;
		private bool running = false;

		protected SafeThread()
		{
		}

		/// <summary>
		/// Запустить поток. Бросает InvalidOperationException, если поток уже работает.
		/// </summary>
		public void Start()
		{
			lock (this.stateMonitor)
			{
				if (this.running)
				{
					throw new InvalidOperationException("Поток уже запущен");
				}
				this.stopEvent.Reset();
				this.thread = new Thread(new ThreadStart(this.Run));
				this.thread.IsBackground = true;
				this.thread.Name = this.GetType().Name;
				this.running = true;
				try
				{
					this.thread.Start();
				}
				catch
				{
					this.running = false;
					this.thread = null;
					throw;
				}
			}
		}

		/// <summary>
		/// Попросить поток остановиться и не ждать его завершения.
		/// </summary>
		public void AsyncStop()
		{
			this.stopEvent.Set();
		}

		/// <summary>
		/// Поток запущен и ещё не завершился.
		/// </summary>
		public bool IsThreadRunning()
		{
			lock (this.stateMonitor)
			{
				return this.running;
			}
		}

		/// <summary>
		/// Работа потока. Должна регулярно проверять stopEvent.
		/// </summary>
		protected abstract void ThreadProc();

		/// <summary>Текст для журнала при запуске; null или пустая строка - не писать.</summary>
		protected virtual string StartComment()
		{
			return null;
		}

		/// <summary>Текст для журнала при завершении; null или пустая строка - не писать.</summary>
		protected virtual string EndComment()
		{
			return null;
		}

		/// <summary>Текст для журнала перед описанием ошибки потока.</summary>
		protected virtual string ErrComment()
		{
			return null;
		}

		/// <summary>
		/// Сообщить подписчикам о завершении потока.
		/// </summary>
		protected virtual void OnEnd(EndEventArgs args)
		{
			EndEventHandler handler = this.EndEvent;
			if (handler != null)
			{
				handler(this, args);
			}
		}

		private void Run()
		{
			bool isErr = false;
			Exception error = null;
			try
			{
				WriteComment(this.StartComment(), Log.MessageType.Information);
				this.ThreadProc();
			}
			catch (ThreadAbortException ex)
			{
				isErr = true;
				error = ex;
				Thread.ResetAbort();
			}
			catch (Exception ex)
			{
				isErr = true;
				error = ex;
			}

			if (isErr)
			{
				string comment = null;
				try
				{
					comment = this.ErrComment();
				}
				catch (Exception)
				{
				}
				if (comment != null && comment.Length > 0)
				{
					Log.Write(comment + ": " + error.ToString(), Log.MessageType.Error, this);
				}
				else
				{
					Log.Write(error, this);
				}
			}
			else
			{
				WriteComment(this.SafeEndComment(), Log.MessageType.Information);
			}

			lock (this.stateMonitor)
			{
				this.running = false;
				this.thread = null;
			}

			try
			{
				this.OnEnd(new EndEventArgs(isErr, error));
			}
			catch (Exception ex)
			{
				Log.Write(ex, this);
			}
		}

		private string SafeEndComment()
		{
			try
			{
				return this.EndComment();
			}
			catch (Exception)
			{
				return null;
			}
		}

		private void WriteComment(string comment, Log.MessageType type)
		{
			if (comment != null && comment.Length > 0)
			{
				Log.Write(comment, type, this);
			}
		}
	}
}
