using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Threading;
using QuaneRen.Devices;
using QuaneRen.Devices.Scales.MassaK.MassaKVPM;
using QuaneRen.Globals;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.DataProviders.PostgreDataProvider;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.ScaleManager.Domain;
using QuaneRen.MP2003.ScaleManager.Globals;
using QuaneRen.MP2003.SyncService.ScalesSyncManager;
using ScaleStandIn;
using Xunit;

namespace ScaleManager.Tests
{
	/// <summary>
	/// 122's sync, headless: goods of a department in the local database (made from the ScaleManager scripts) reach
	/// a Massa-K VPM scale (the stand-in) through SyncManager, the parser and the scale's sync thread.
	/// </summary>
	[Collection("FileSettings")]
	public class ScaleSyncTests
	{
		/// <summary>
		/// Returns a new table on every call, so MakeDatabase can swap the database name in one
		/// copy without touching the copy it writes to FileSettings.
		/// </summary>
		static Hashtable Connection(string dbName)
		{
			Hashtable p = new Hashtable();
			p[DBConst.dbType] = DBType.PostgreSQL.ToString();
			p[DBConst.srvLocation] = "127.0.0.1:54329";
			p[DBConst.dbName] = dbName;
			p[DBConst.login] = "quaneren";
			p[DBConst.psw] = "quaneren";
			return p;
		}

		/// <summary>
		/// Resets ScaleManager.xml, drops any database left by an earlier run, creates the
		/// ScaleManager schema and returns an open connection. The settings are written first
		/// because the final Open is given null parameters.
		/// </summary>
		internal static IMPDataBase MakeDatabase(string dbName)
		{
			string settings = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ScaleManager.xml");
			File.Delete(settings);
			FileSettings.Init(settings);
			foreach (DictionaryEntry entry in Connection(dbName))
				FileSettings.SetParameter((string)entry.Key, (string)entry.Value);

			MPBaseMediator admin = new MPBaseMediator();
			Hashtable postgres = Connection(dbName);
			// The drop runs from the postgres maintenance database, because PostgreSQL refuses to
			// drop the database a session is connected to.
			postgres[DBConst.dbName] = "postgres";
			admin.Open(postgres, false, false);
			((IMPDbCommandExecuter)admin).ExecuteNonQuery("drop database if exists " + dbName);
			admin.Close();

			DBParam param = new DBParam();
			param.DBType = DBType.PostgreSQL;
			param.ServerLocation = "127.0.0.1:54329";
			param.DBName = dbName;
			param.Login = "quaneren";
			param.Password = "quaneren";
			PostgrePublicHelper.CreateDb(param, SystemType.ScaleManager);

			MPBaseMediator db = new MPBaseMediator();
			db.Open(null, false, false);
			return db;
		}

		static void Sql(IMPDataBase db, string sql)
		{
			((IMPDbCommandExecuter)db).ExecuteNonQuery(sql);
		}

		/// <summary>
		/// Gives up silently after 60 s. A timeout therefore shows up as a failed assert after the
		/// call, not as an exception here.
		/// </summary>
		internal static void WaitFor(Func<bool> done)
		{
			DateTime end = DateTime.Now.AddSeconds(60);
			while (!done() && DateTime.Now < end)
				Thread.Sleep(200);
		}

		[Fact]
		public void GoodsOfTheScalesDepartmentReachTheScaleAndAreWrittenAgainAfterAClear()
		{
			IMPDataBase db = MakeDatabase("qr_sc_sync");
			// The seed is one good: article 100 with ARTCODE 4 and a default pack priced 1990 at
			// price level 1, linked to department 10. The asserts later expect exactly this name,
			// number and price on the scale.
			Sql(db, "insert into PRCLEVEL (PRCLEVELID, PRCLEVELNAME, UPDATENUM) values (1, 'Розница', 1)");
			Sql(db, "insert into SAREA (SAREAID, SAREANAME, PRCLEVELID, UPDATENUM) values (1, 'Магазин', 1, 1)");
			Sql(db, "insert into SDEPT (SDEPTID, SAREAID, SDEPTNAME, UPDATENUM) values (10, 1, 'Фрукты', 1)");
			Sql(db, "insert into ART (ARTID, ARTCODE, ARTNAME, ARTSNAME, UPDATENUM) values (100, 4, 'Яблоки', 'Яблоки', 1)");
			Sql(db, "insert into PACK (PACKID, ARTID, ISDEFAULT, PACKDTYPE, PACKSHELFLIFE, UPDATENUM) values (1000, 100, 1, 1, 48, 1)");
			Sql(db, "insert into PACKPRC (PACKID, PRCLEVELID, PACKPRICE, UPDATENUM) values (1000, 1, 1990, 1)");
			Sql(db, "insert into ARTSDEPT (ARTID, SDEPTID, UPDATENUM) values (100, 10, 1)");
			Sql(db, "update DATASYNCDIRS set UPDATENUM=1");
			// The scale-side area and department mirror the shop rows. The department numbers
			// articles by article code and asks for a reload, which is why the scale's article
			// number is 4.
			Sql(db, "insert into SCALESAREA (SAREAID, SAREANAME, PRCLEVELID) values (1, 'Магазин', 1)");
			Sql(db, "insert into SCALESDEPT (SDEPTID, SAREAID, SDEPTNAME, ARTFORCENUM, RELOADDATA) values (10, 1, 'Фрукты', "
				+ (int)ForceNum.artCode + ", " + (int)ReloadType.Reload + ")");

			MassaKVpmProtocol scaleProtocol = new MassaKVpmProtocol();
			System.Collections.Generic.List<string> scaleLines = new System.Collections.Generic.List<string>();
			scaleProtocol.Message += delegate(string text) { lock (scaleLines) scaleLines.Add(text); };
			using (StandIn standIn = StandIn.Network(scaleProtocol, 0))
			{
				Scale scale = Scale.CreateNew(db, new MassaKVPMScale().DeviceName);
				scale.ScaleName = "Весы 1";
				scale.SDeptID = 10;
				scale.Port = new Port(PortType.TcpIpPort, standIn.TcpPort, "127.0.0.1");
				scale.IsActive = true;
				scale.Save();

				SyncManager syncManager = new SyncManager();
				// As 120's main form: its status line listens for RoleType.ScaleSyncManager, its sync tab reads SYSLOG's 300-699
				bool statusShown = false;
				syncManager.InfoChanged += delegate(object sender, InfoEventArgs args) { statusShown |= args.Role == RoleType.ScaleSyncManager; };
				Log.AddWriterToList(new QuaneRen.MP2003.MPLog.MPDatabaseLog());
				Hashtable syncParam = new Hashtable();
				// The same four sync parameters are built in every test: sales area "0", no manual
				// sync, 3 halt reload cycles and no scale statistics.
				syncParam[DBConst.SalesArea] = "0";
				syncParam[DBConst.ScaleSyncManual] = false;
				syncParam[DBConst.ScaleHaltReloadCycles] = 3;
				syncParam[DBConst.CollectScalesStat] = false;
				syncManager.Start(syncParam, null, 1, new ScaleMailMessageParams(), SyncStartType.Periodic);
				try
				{
					WaitFor(delegate { return scaleProtocol.Articles.Length > 0; });
					// Assert.Single requires exactly one article on the scale, not just the first
					// one to arrive.
					MassaKVpmProtocol.Article article = Assert.Single(scaleProtocol.Articles);
					Assert.Equal("Яблоки", article.Name);
					Assert.Equal(4, article.Number);
					Assert.Equal(1990, article.Price);

					// "sync with clear": the scale is cleared and every row is written again
					lock (scaleLines) scaleLines.Clear();
					Hashtable command = new Hashtable();
					// The true flag on this scale's command item requests the clear. The test then
					// waits until article 4 is written again.
					command[SyncCommands.ScaleSyncCmd] = new ScaleSyncCmdItem[] { new ScaleSyncCmdItem(scale.ScaleID, true) };
					syncManager.PostCommand(SyncManager.SyncCommandType.cmdScaleSyncMgr, command);
					WaitFor(delegate { lock (scaleLines) return scaleLines.Exists(l => l.StartsWith("article 4 ")); });
					lock (scaleLines)
					{
						// If either line is missing, FindIndex gives -1 and the ordering check
						// fails. The failure message carries all collected lines.
						int cleared = scaleLines.FindIndex(l => l.StartsWith("files cleared"));
						Assert.True(cleared >= 0 && cleared < scaleLines.FindIndex(l => l.StartsWith("article 4 ")), string.Join("\n", scaleLines.ToArray()));
					}
					// After the rewrite the scale holds exactly one article, so the clear left no
					// duplicate.
					Assert.Equal("Яблоки", Assert.Single(scaleProtocol.Articles).Name);
					Assert.True(statusShown);
					// Event codes 300 to 699 in SYSLOG must have at least one row, written through
					// the database log writer added before Start.
					Assert.NotEqual(0, db.GetDir(SyncConst.SysLog.TableName, SyncConst.SysLog.EventCode + ">=300 and " + SyncConst.SysLog.EventCode + "<=699", "", "", false).Rows.Count);
				}
				finally
				{
					// Clearing the log writers here keeps the database writer from logging into
					// later tests.
					syncManager.Stop();
					Log.ClearWritersList();
				}
			}
		}
	
		[Fact]
		public void AScaleThatDoesNotAnswerShowsItsConnectErrorAndTheAlertIsMailed()
		{
			IMPDataBase db = MakeDatabase("qr_sc_mail");
			Sql(db, "insert into SCALESAREA (SAREAID, SAREANAME, PRCLEVELID) values (1, 'Магазин', 1)");
			Sql(db, "insert into SCALESDEPT (SDEPTID, SAREAID, SDEPTNAME) values (10, 1, 'Фрукты')");

			// a port nobody listens on: the stand-in is stopped
			System.Net.Sockets.TcpListener closed = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
			// The listener only reserves a free port number and is stopped at once, so connecting
			// to it is refused.
			closed.Start();
			int port = ((System.Net.IPEndPoint)closed.LocalEndpoint).Port;
			closed.Stop();

			Scale scale = Scale.CreateNew(db, new MassaKVPMScale().DeviceName);
			scale.ScaleName = "Весы 1";
			scale.SDeptID = 10;
			scale.Port = new Port(PortType.TcpIpPort, port, "127.0.0.1");
			scale.IsActive = true;
			scale.Save();

			// 122 mails to SmtpServer, a host name without a port (SmtpClient(host)): the listener takes port 25,
			// which needs root (the tests run as root); no other test of the tree listens there
			using (netDumbster.smtp.SimpleSmtpServer smtp = netDumbster.smtp.SimpleSmtpServer.Start(25))
			{
				ScaleMailMessageParams mail = new ScaleMailMessageParams();
				mail.SmtpServer = "127.0.0.1";
				mail.Sender = "scales@shop.local";
				mail.Receivers = new string[] { "admin@shop.local" };
				mail.Subject = "Весы";
				// The pattern carries the problem-scales tag, and the mail body is expected to
				// contain the scale name.
				mail.MessagePattern = "Нет связи: " + ScaleMailMessageParams.ProblemScalesTag;
				mail.SendPeriod = 60;

				SyncManager syncManager = new SyncManager();
				Hashtable syncParam = new Hashtable();
				syncParam[DBConst.SalesArea] = "0";
				syncParam[DBConst.ScaleSyncManual] = false;
				syncParam[DBConst.ScaleHaltReloadCycles] = 3;
				syncParam[DBConst.CollectScalesStat] = false;
				syncManager.Start(syncParam, null, 1, mail, SyncStartType.Periodic);
				try
				{
					WaitFor(delegate { return smtp.ReceivedEmailCount > 0; });
				}
				finally
				{
					syncManager.Stop();
				}

				// The mail count is read after Stop, so any mail sent while stopping is counted
				// too.
				Assert.Equal(1, smtp.ReceivedEmailCount);
				Assert.Contains("Весы 1", smtp.ReceivedEmail[0].MessageParts[0].BodyData);
				// The error is read from a Scale freshly loaded by id, so it is the value the sync
				// stored, not the in-memory object's.
				Scale stored = new Scale(db, scale.ScaleID);
				Assert.Equal(Scale.ScaleConnectErrorID, stored.ErrorNum);
			}
		}

		[Fact]
		public void TheStatusWhileTheFirstCycleReadsTheScalesShowsNoneOrAll()
		{
			IMPDataBase db = MakeDatabase("qr_sc_info");
			Sql(db, "insert into SCALESAREA (SAREAID, SAREANAME, PRCLEVELID) values (1, 'Магазин', 1)");
			Sql(db, "insert into SCALESDEPT (SDEPTID, SAREAID, SDEPTNAME) values (10, 1, 'Фрукты')");
			// inactive scales: the cycle reads them all and starts none
			for (int i = 1; i <= 100; i++)
			{
				// These scales get no port and no IsActive, so they stay inactive.
				Scale scale = Scale.CreateNew(db, new MassaKVPMScale().DeviceName);
				scale.ScaleName = "Весы " + i;
				scale.SDeptID = 10;
				scale.Save();
			}

			SyncManager syncManager = new SyncManager();
			Hashtable syncParam = new Hashtable();
			syncParam[DBConst.SalesArea] = "0";
			syncParam[DBConst.ScaleSyncManual] = false;
			syncParam[DBConst.ScaleHaltReloadCycles] = 3;
			syncParam[DBConst.CollectScalesStat] = false;
			syncManager.Start(syncParam, null, 1, new ScaleMailMessageParams(), SyncStartType.Periodic);
			try
			{
				// as 120's status tab, which polls GetScaleInfo from its own thread
				int shown = 0;
				DateTime end = DateTime.Now.AddSeconds(60);
				// GetScaleInfo is polled as fast as possible. Any sample other than 0 or 100 fails
				// at once, and the loop ends when all 100 show or after 60 s.
				while (shown < 100 && DateTime.Now < end)
				{
					shown = syncManager.GetScaleInfo().Count;
					Assert.True(shown == 0 || shown == 100, shown + " of 100 scales shown");
				}
				Assert.Equal(100, shown);
			}
			finally
			{
				syncManager.Stop();
			}
		}
	}
}
