using System;
using System.Collections;
using System.Collections.Generic;
using QuaneRen.MP2003.CashDesk.CashDeskSys;
using QuaneRen.MP2003.CashDesk.Globals;
using QuaneRen.MP2003.Globals.CashDesk;
using Xunit;

namespace CashDesk.Tests
{
	/// <summary>An event-center client of this folder that fails on every event.</summary>
	public class FailingEventClient : IEventCenterClient
	{
		public string ClientName { get { return "failing"; } }

		public void OnEvent(CashDeskEvents eventCode, Hashtable parameters)
		{
			throw new InvalidOperationException("client failed");
		}
	}

	/// <summary>An event-center client of this folder that keeps what it gets.</summary>
	public class RecordingEventClient : IEventCenterClient
	{
		public static readonly List<KeyValuePair<CashDeskEvents, Hashtable>> Received = new List<KeyValuePair<CashDeskEvents, Hashtable>>();

		public string ClientName { get { return "recording"; } }

		public void OnEvent(CashDeskEvents eventCode, Hashtable parameters)
		{
			lock (Received)
			{
				Received.Add(new KeyValuePair<CashDeskEvents, Hashtable>(eventCode, parameters));
			}
		}
	}

	public class EventCenterTests
	{
		[Fact]
		public void AnEventReachesTheClientsOfTheFolderThoughOneFails()
		{
			// The till's own start in another test sends its events to this folder's clients too.
			lock (RecordingEventClient.Received)
				RecordingEventClient.Received.Clear();
			Hashtable info = new Hashtable();
			info.Add(CashDeskEventInfo.InfoVersion, "test");
			EventCenter.SendEvent(CashDeskEvents.OnStart, info);

			Assert.Contains(EventCenter.Clients, c => c is FailingEventClient);
			lock (RecordingEventClient.Received)
			{
				KeyValuePair<CashDeskEvents, Hashtable> got = Assert.Single(RecordingEventClient.Received.FindAll(r => r.Key == CashDeskEvents.OnStart));
				Assert.Equal("test", got.Value[CashDeskEventInfo.InfoVersion]);
			}
		}
	}
}
