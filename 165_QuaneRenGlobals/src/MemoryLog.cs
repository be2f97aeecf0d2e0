using System;
using System.Collections.Generic;
using System.Reflection;

namespace QuaneRen.Globals
{
	/// <summary>
	/// Приёмник журнала в память: хранит последние maxRecords записей,
	/// более старые вытесняются.
	/// </summary>
	public class MemoryLog : ILogWriter
	{
		private readonly object syncRoot = new object();
		private readonly Queue<LogItem> items = new Queue<LogItem>();
		private readonly int maxRecords;

		/// <param name="maxRecords">Сколько последних записей хранить (не меньше одной)</param>
		public MemoryLog(int maxRecords)
		{
			this.maxRecords = maxRecords > 0 ? maxRecords : 1;
		}

		/// <summary>
		/// Копия хранимых записей, от старых к новым.
		/// </summary>
		public LogItem[] LogItems
		{
			get
			{
				lock (this.syncRoot)
				{
					return this.items.ToArray();
				}
			}
		}

		public void Write(Log.MessageType inputLogLevel,
			string methodName,
			string fileName,
			int lineNumber,
			string message,
			Assembly asmCalledFrom,
			object extInfo)
		{
			LogItem item = new LogItem(DateTime.Now, message, inputLogLevel);
			lock (this.syncRoot)
			{
				this.items.Enqueue(item);
				while (this.items.Count > this.maxRecords)
				{
					this.items.Dequeue();
				}
			}
		}

		public void Close()
		{
		}

		/// <summary>
		/// В памяти нет файлов: записи остаются до вытеснения новыми.
		/// </summary>
		public void SplitLog()
		{
		}
	}
}
