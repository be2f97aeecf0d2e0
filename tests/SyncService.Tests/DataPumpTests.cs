/*
 * Runs MPDataPump against the two PumpDatabases databases and checks what reaches ART in the MP
 * database. PumpParams builds the parameter table a run needs, SaveMask writes the GOODS-to-ART
 * mask the table names, and CycleCounter subscribes to EndCycle before Run so no cycle end is
 * missed. Each running test waits on the counter, stops the pump in finally and only then queries
 * ART and the directory tables. The last test expects Run to throw when the update type is missing
 * and to leave the pump stopped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.SyncService.DataPump;
using Xunit;

namespace SyncService.Tests
{
	/// <summary>
	/// MPDataPump as the data server's sync manager runs it: the back database and the mask in its
	/// parameters, the MP database from the program's settings.
	/// </summary>
	public class DataPumpTests
	{
		static Hashtable PumpParams(string maskFile)
		{
			Hashtable p = new Hashtable();
			p[DBConst.dbType] = DBType.PostgreSQL.ToString();
			p[DBConst.srvLocation] = PumpDatabases.Server;
			p[DBConst.dbName] = PumpDatabases.BackDb;
			p[DBConst.login] = PumpDatabases.Login;
			p[DBConst.psw] = PumpDatabases.Password;
			p[DBConst.MaskFileName] = maskFile;
			// NewRecords is the mode whose rule the second test checks: only back rows above the
			// record number already received come over.
			p[DBConst.PumpUpdateType] = PumpUpdateType.NewRecords;
			p[DBConst.PumpPingTime] = 100;
			p[DBConst.PumpErrorTime] = 300;
			p[DBConst.PacketSize] = 100;
			p[DBConst.PumpExportType] = PumpExportType.Stream;
			p[DBConst.PumpPacketsInterval] = 0;
			p[DBConst.PumpDirMaxPackets] = 0;
			p[DBConst.SalesArea] = "";
			p[DBConst.RoleType] = RoleType.Terminal;
			p[DBConst.PumpSendOnlySales] = false;
			p[DBConst.UseSAreaMgr] = false;
			p[DBConst.UseLoyaltyIntegration] = false;
			return p;
		}

		static string SaveMask()
		{
			// Written beside the test binaries and overwritten by each test that saves it.
			string maskFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "qr_datapump_goods.msk");
			PumpDatabases.GoodsToArtMask().Save(maskFile);
			return maskFile;
		}

		/// <summary>
		/// Counts the pump's cycles and whether each ended well.
		/// </summary>
		class CycleCounter
		{
			/// <summary>
			/// One entry per ended cycle, true when it succeeded; every access locks the list,
			/// since the handler and the polling test may run at the same time.
			/// </summary>
			readonly List<bool> ends = new List<bool>();

			public CycleCounter(IMPDataPump pump)
			{
				pump.EndCycle += delegate(object sender, EndCycleEventArgs args)
				{
					lock (ends) ends.Add(args.IsSuccessful);
				};
			}

			public int Count
			{
				get { lock (ends) return ends.Count; }
			}

			/// <summary>
			/// Waits for cycles beyond the first <paramref name="after"/>; all of them must have succeeded.
			/// </summary>
			public void WaitFor(int after, int cycles)
			{
				// Polls every 50 ms for up to 60 seconds; WaitFor(1, 2), for example, waits until
				// 3 cycles have ended, and on timeout the assertion reports how many did.
				DateTime until = DateTime.Now.AddSeconds(60);
				while (Count < after + cycles && DateTime.Now < until)
					Thread.Sleep(50);
				lock (ends)
				{
					Assert.True(ends.Count >= after + cycles, "the pump ended " + ends.Count + " cycles");
					// A failed cycle anywhere in the list fails the test, including cycles before
					// after.
					Assert.DoesNotContain(false, ends);
				}
			}
		}

		static long Count(string sql)
		{
			return Convert.ToInt64(PumpDatabases.Scalar(PumpDatabases.MpDb, sql));
		}

		[Fact]
		public void RowsOfTheBackTableArriveInArt()
		{
			PumpDatabases.Create("(1, 'Milk', 10, 1), (2, 'Bread', 10, 2)", 2);
			MPDataPump pump = new MPDataPump();
			CycleCounter cycles = new CycleCounter(pump);
			// The counter was attached before Run, so the first cycle's end is counted.
			pump.Run(PumpParams(SaveMask()));
			try
			{
				cycles.WaitFor(0, 1);
			}
			finally
			{
				// Stopped even when the wait fails, so no pump keeps working on databases the next
				// test drops.
				pump.Stop();
			}

			Assert.Equal(2L, Count("select count(*) from ART"));
			Assert.Equal(1L, Count("select count(*) from ART where ARTID = 2 and ARTCODE = 2 and ARTNAME = 'Bread' and ARTSNAME = 'Bread' and GRPID = 10 and TAXGRPID = 1 and DELFLAG = 0 and OFFERID is null"));
			// The received rows take the next update number of ART, and the pump keeps the back's record number.
			Assert.Equal(2L, Count("select count(*) from ART where UPDATENUM = 1"));
			// ART's sync update number moves from 0 to 1 for this first receive.
			Assert.Equal(1L, Count("select UPDATENUM from DATASYNCDIRS where DIRNAME = 'ART'"));
			// Takes the back's DATAPUMP record number for GOODS, 2.
			Assert.Equal(2L, Count("select PUMPUPDATENUM from DATAPUMPDIRS where DIRNAME = 'ART'"));
		}

		[Fact]
		public void NewRecordsTakesOnlyRowsAboveTheRecordNumberReceived()
		{
			PumpDatabases.Create("(1, 'Milk', 10, 1), (2, 'Bread', 10, 2)", 2);
			MPDataPump pump = new MPDataPump();
			CycleCounter cycles = new CycleCounter(pump);
			pump.Run(PumpParams(SaveMask()));
			try
			{
				cycles.WaitFor(0, 1);
				// An old row changed without a new record number stays as received; a new row comes.
				PumpDatabases.Execute(PumpDatabases.BackDb,
					"UPDATE GOODS SET NAME = 'Milk 2' WHERE CODE = 1;" +
					"INSERT INTO GOODS (CODE, NAME, GROUPCODE, RECNUM) VALUES (3, 'Salt', 20, 3);" +
					"UPDATE DATAPUMP SET RECORDNUM = 3 WHERE DIRNAME = 'GOODS';");
				// Two more cycles, not one: the cycle running while the back changed may have read
				// it beforehand, so the second is sure to start after the change.
				cycles.WaitFor(cycles.Count, 2);
			}
			finally
			{
				pump.Stop();
			}

			Assert.Equal(3L, Count("select count(*) from ART"));
			// Milk's RECNUM stayed 1, not above the 2 received, so its renamed row is not taken.
			Assert.Equal(1L, Count("select count(*) from ART where ARTID = 1 and ARTNAME = 'Milk'"));
			// Salt arrives in the second receive, so it takes ART's next update number, 2.
			Assert.Equal(2L, Count("select UPDATENUM from ART where ARTID = 3"));
			Assert.Equal(3L, Count("select PUMPUPDATENUM from DATAPUMPDIRS where DIRNAME = 'ART'"));
		}

		[Fact]
		public void RunWithoutTheUpdateTypeIsRefused()
		{
			Hashtable p = PumpParams("none.msk");
			p.Remove(DBConst.PumpUpdateType);
			MPDataPump pump = new MPDataPump();

			PumpServiceException e = Assert.Throws<PumpServiceException>(() => pump.Run(p));

			Assert.Contains(DBConst.PumpUpdateType, e.Message);
			// The refused run leaves the pump not running.
			Assert.False(pump.IsRunning);
		}
	}
}
