/*
 * Checks that DBCleaner, run for the data server role, deletes log rows and back requests older
 * than a day limit and keeps the rows the sync still needs. Every test starts from emptied SYSLOG,
 * DATASYNCLOG, BACKREQUEST and BACKREQUESTITEMS tables. It writes rows stamped 40 and 5 days back
 * and cleans with a 30-day limit, so only the 40-day rows are candidates. Clean waits up to 60
 * seconds for BaseCleaningFinished before anything is counted.
 */
using System;
using System.Collections;
using System.Threading;
using QuaneRen.Globals;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.DBManager.Cleaner;
using QuaneRen.MP2003.Globals;
using Xunit;

namespace DBManager.Tests
{
	/// <summary>
	/// xUnit never runs tests of the same collection in parallel, so the database tests in "db" do
	/// not interfere on the shared database.
	/// </summary>
	[Collection("db")]
	public class DBCleanerTests : IDisposable
	{
		readonly MPBaseMediator db = DBManagerDatabase.Open();
		/// <summary>
		/// Both stamps are made once per test instance. A stamp 40 days old falls past the 30-day
		/// limit used below, and one 5 days old does not.
		/// </summary>
		readonly string old = DateTimeHelper.ToLogDate(DateTime.Now.AddDays(-40));
		readonly string recent = DateTimeHelper.ToLogDate(DateTime.Now.AddDays(-5));

		public DBCleanerTests()
		{
			foreach (string t in new string[] { "SYSLOG", "DATASYNCLOG", "BACKREQUEST", "BACKREQUESTITEMS" })
				db.ClearDir(t, true);
		}

		public void Dispose()
		{
			db.Close();
		}

		void Clean(int days)
		{
			ManualResetEvent finished = new ManualResetEvent(false);
			DBCleaner cleaner = new DBCleaner(RoleType.DataServer);
			cleaner.BaseCleaningFinished += delegate { finished.Set(); };
			// Both day limits get the same value, so which limit governs which table makes no
			// difference to these tests.
			cleaner.Start(days, days, db, new ArrayList());
			// WaitOne returns false after 60 seconds without the event, which fails the test
			// instead of letting it hang.
			Assert.True(finished.WaitOne(60000));
		}

		int Count(string table, string where)
		{
			return Convert.ToInt32(db.GetScalar("select count(*) from " + table + " where " + where));
		}

		void SysLog(int code, string time, int updateNum, string text)
		{
			db.ExecuteNonQuery(string.Format("insert into SYSLOG (SYSTEMID, SAREAID, CASHIERID, EVENTTIME, EVENTCODE, EVENTDATA, UPDATENUM) values (1, 1, 0, '{0}', {1}, '{2}', {3})", time, code, text, updateNum));
		}

		[Fact]
		public void DeletesLogRowsOlderThanTheGivenDaysAndKeepsTheRest()
		{
			SysLog(5, old, 0, "old");
			SysLog(5, recent, 0, "recent");
			// sync event codes stay until they are sent
			SysLog(120001, old, 0, "old unsent");
			// UPDATENUM 1 marks this old row as sent, so it is removed like a plain old row, while
			// the one with 0 stays.
			SysLog(120001, old, 1, "old sent");
			db.ExecuteNonQuery(string.Format("insert into DATASYNCLOG (SYSTEMID, EVENTTIME, SYNCACTION, EVENTDATA) values (1, '{0}', 1, 'old'), (1, '{1}', 1, 'recent')", old, recent));

			Clean(30);

			// Of the four SYSLOG rows only 'recent' and 'old unsent' remain, which makes 2.
			Assert.Equal(2, Count("SYSLOG", "1=1"));
			Assert.Equal(1, Count("SYSLOG", "EVENTDATA='recent'"));
			Assert.Equal(1, Count("SYSLOG", "EVENTDATA='old unsent'"));
			Assert.Equal(1, Count("DATASYNCLOG", "1=1"));
			Assert.Equal(1, Count("DATASYNCLOG", "EVENTDATA='recent'"));
		}

		[Fact]
		public void DeletesOldSentRequestsWithTheirItemsAndKeepsThoseWithUnsentItems()
		{
			db.ExecuteNonQuery(string.Format("insert into BACKREQUEST (SAREAID, SYSTEMID, REQUESTID, REQUESTTIME, UPDATENUM) values (1, 1, 1, '{0}', 1), (1, 1, 2, '{0}', 1), (1, 1, 3, '{1}', 1)", old, recent));
			// Request 1 has only sent items. Request 2 has one item with UPDATENUM 0. Request 3 is
			// recent.
			db.ExecuteNonQuery("insert into BACKREQUESTITEMS (SAREAID, SYSTEMID, REQUESTID, REQUESTKEY, UPDATENUM) values (1, 1, 1, 1, 1), (1, 1, 2, 1, 1), (1, 1, 2, 2, 0), (1, 1, 3, 1, 1)");

			Clean(30);

			Assert.Equal(0, Count("BACKREQUEST", "REQUESTID=1"));
			Assert.Equal(0, Count("BACKREQUESTITEMS", "REQUESTID=1"));
			// Request 2 is old, but it keeps both of its items, the sent one included, because one
			// of them is still unsent.
			Assert.Equal(1, Count("BACKREQUEST", "REQUESTID=2"));
			Assert.Equal(2, Count("BACKREQUESTITEMS", "REQUESTID=2"));
			Assert.Equal(1, Count("BACKREQUEST", "REQUESTID=3"));
		}
	}
}
