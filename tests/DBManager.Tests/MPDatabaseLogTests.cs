/*
 * Checks where MPDatabaseLog, installed as the only writer of the Log facade, puts messages. The
 * constructor fills a temporary settings file with the test database's parameters, then empties
 * SYSLOG and DATASYNCLOG. Each test sets the logging context through LogAs, writes through
 * Log.Write and finds the rows by their EVENTDATA text. Dispose undoes the shared state: the
 * writer list, the writer, MPLogInfoHolder.LogParam, and then the test's own connection.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using QuaneRen.Globals;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.MPLog;
using Xunit;

namespace DBManager.Tests
{
	[Collection("db")]
	public class MPDatabaseLogTests : IDisposable
	{
		readonly MPBaseMediator db = DBManagerDatabase.Open();
		readonly MPDatabaseLog writer;

		public MPDatabaseLogTests()
		{
			// MPDatabaseLog opens the database the program's settings file names
			FileSettings.Init(Path.Combine(Path.GetTempPath(), "dbmgr-" + Guid.NewGuid().ToString("N") + ".xml"));
			foreach (DictionaryEntry de in DBManagerDatabase.ConParam())
				FileSettings.SetParameter((string)de.Key, (string)de.Value);
			db.ClearDir(SyncConst.SysLog.TableName, true);
			db.ClearDir(SyncConst.DataSyncLog.TableName, true);

			// The writer is made only after the settings are filled. ClearWritersList drops any
			// other registered writer, so this one alone receives the messages.
			writer = new MPDatabaseLog();
			Log.ClearWritersList();
			Log.AddWriterToList(writer);
		}

		public void Dispose()
		{
			Log.ClearWritersList();
			writer.Close();
			MPLogInfoHolder.LogParam = null;
			db.Close();
		}

		/// <summary>
		/// LogParam is static, so this context holds for every later write until Dispose sets it to
		/// null. The ids 7, 3 and 2 let the rows be matched back.
		/// </summary>
		static void LogAs(SystemType sysType)
		{
			MPLogInfo info = new MPLogInfo();
			info.SystemID = 7;
			info.SAreaID = 3;
			info.CashierID = 2;
			info.SysType = sysType;
			MPLogInfoHolder.LogParam = info;
		}

		DataTable Rows(string table, string text)
		{
			return db.GetDir(table, 0, "EVENTDATA='" + text + "'", "");
		}

		[Fact]
		public void LogWriteWithDBLogDataGoesIntoSysLog()
		{
			LogAs(SystemType.DataServer);
			Log.Write("dbmgr warning", Log.MessageType.Warning, MPLogInfoHolder.GetLogInfo(120002));
			// A message written without the info argument leaves no SYSLOG row.
			Log.Write("dbmgr no data", Log.MessageType.Warning);

			DataTable t = Rows(SyncConst.SysLog.TableName, "dbmgr warning");
			Assert.Equal(1, t.Rows.Count);
			Assert.Equal(7, Convert.ToInt32(t.Rows[0]["SYSTEMID"]));
			Assert.Equal(3, Convert.ToInt32(t.Rows[0]["SAREAID"]));
			Assert.Equal(120002, Convert.ToInt32(t.Rows[0]["EVENTCODE"]));
			Assert.Equal(0, Rows(SyncConst.SysLog.TableName, "dbmgr no data").Rows.Count);
		}

		[Fact]
		public void TerminalSyncMessagesGoToDataSyncLogAndItsErrorsToBothLogs()
		{
			LogAs(SystemType.Terminal);
			// For a terminal, code 300 is written only to DATASYNCLOG, while code 550 goes to both
			// tables.
			Log.Write("dbmgr sync msg", Log.MessageType.Message, MPLogInfoHolder.GetLogInfo(300));
			Log.Write("dbmgr sync err", Log.MessageType.Message, MPLogInfoHolder.GetLogInfo(550));

			Assert.Equal(1, Rows(SyncConst.DataSyncLog.TableName, "dbmgr sync msg").Rows.Count);
			Assert.Equal(0, Rows(SyncConst.SysLog.TableName, "dbmgr sync msg").Rows.Count);
			Assert.Equal(1, Rows(SyncConst.DataSyncLog.TableName, "dbmgr sync err").Rows.Count);
			Assert.Equal(1, Rows(SyncConst.SysLog.TableName, "dbmgr sync err").Rows.Count);
		}

		[Fact]
		public void ErrorsGoIntoSysLog()
		{
			LogAs(SystemType.DataServer);
			// The error code is computed per role by LogEventCodes.ErrCommon, and the message
			// reaches SYSLOG.
			Log.Write("dbmgr error", Log.MessageType.Error, MPLogInfoHolder.GetLogInfo(LogEventCodes.ErrCommon(RoleType.DataServer)));
			Assert.Equal(1, Rows(SyncConst.SysLog.TableName, "dbmgr error").Rows.Count);
		}
	}
}
