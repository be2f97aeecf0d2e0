/*
 * Immutable, serializable record of one in-memory log entry: the constructor fixes the time, text
 * and message type once, and the read-only properties only hand those values back.
 */
using System;

namespace QuaneRen.Globals
{
	/// <summary>
	/// Запись журнала, хранимая в памяти (MemoryLog).
	/// </summary>
	[Serializable]
	public class LogItem
	{
		private readonly DateTime eventTime;
		private readonly string message;
		private readonly Log.MessageType messageType;

		/// <summary>
		/// Stores the arguments as given, with no checks, so a null message is kept as null.
		/// </summary>
		public LogItem(DateTime eventTime, string message, Log.MessageType messageType)
		{
			this.eventTime = eventTime;
			this.message = message;
			this.messageType = messageType;
		}

		/// <summary>Время записи</summary>
		public DateTime EventTime
		{
			get { return this.eventTime; }
		}

		/// <summary>Текст сообщения</summary>
		public string Message
		{
			get { return this.message; }
		}

		/// <summary>Тип сообщения</summary>
		public Log.MessageType MessageType
		{
			get { return this.messageType; }
		}
	}
}
