using System;
using System.Reflection;

namespace QuaneRen.Globals
{
	/// <summary>
	/// Приёмник журнала в консоль (для служб, запущенных из командной строки).
	/// Строки того же вида, что у FileLog.
	/// </summary>
	public class ConsoleLog : ILogWriter
	{
		private readonly object syncRoot = new object();

		public void Write(Log.MessageType inputLogLevel,
			string methodName,
			string fileName,
			int lineNumber,
			string message,
			Assembly asmCalledFrom,
			object extInfo)
		{
			string line = FileLog.FormatLine(DateTime.Now, inputLogLevel, methodName, fileName, lineNumber, message);
			lock (this.syncRoot)
			{
				Console.Out.Write(line);
				Console.Out.Flush();
			}
		}

		public void Close()
		{
		}

		public void SplitLog()
		{
		}
	}
}
