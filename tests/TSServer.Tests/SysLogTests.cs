using System.Collections.Generic;
using System.Reflection;
using QuaneRen.Globals;
using QuaneRen.MP2003.CashDesk.CashDeskSys;
using QuaneRen.MP2003.Globals.CashDesk;
using Xunit;

namespace TSServer.Tests
{
	/// <summary>
	/// 027's journal client, found by 181's event center beside the engine, on an event with no receipt and no cashier
	/// logged in (the TS engine logs none in): it journals the event instead of failing.
	/// </summary>
	public class SysLogTests
	{
		private sealed class Failures : ILogWriter
		{
			public readonly List<string> Methods = new List<string>();

			public void Write(Log.MessageType inputLogLevel, string methodName, string fileName, int lineNumber, string message,
				Assembly asmCalledFrom, object extInfo)
			{
				if (inputLogLevel >= Log.MessageType.Error)
					lock (Methods)
						Methods.Add(methodName + " " + message);
			}

			public void Close()
			{
			}

			public void SplitLog()
			{
			}
		}

		[Fact]
		public void AnEventBeforeACashierLogsInIsJournalledWithoutFailure()
		{
			Failures failures = new Failures();
			Log.AddWriterToList(failures);
			Assert.Contains(EventCenter.Clients, c => c.GetType().Name == "ECCSysLog");
			EventCenter.SendEvent(CashDeskEvents.LoginFailed);
			lock (failures.Methods)
				Assert.DoesNotContain(failures.Methods, m => m.Contains("ECCSysLog"));
		}
	}
}
