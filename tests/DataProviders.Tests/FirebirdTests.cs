/*
 * Builds a fresh Firebird database file for the test class and runs the provider tests against it
 * through MPBaseMediator. xUnit creates one FbDatabase for all of FirebirdTests and passes it into
 * each test's constructor. Every test gets a new instance whose constructor opens its own mediator
 * from ConParam and empties UNIT, and whose Dispose closes it. The tests cover directory reads,
 * batched reads, the merge rules of UpdateDir and WriteRecords, key reservation, parameterized
 * queries, transactions, log writes and open failures. Only UNIT is emptied per test, so checks on
 * PKHOLDER, SYSLOG and DATASYNCDIRS reset those tables or count relative to the rows already
 * there.
 */
using System;
using System.Collections;
using System.Data;
using FirebirdSql.Data.FirebirdClient;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;
using Xunit;

namespace DataProviders.Tests
{
	/// <summary>
	/// A fresh Firebird database (start-fb-mysql.sh's server) with the system tables and a directory, made with the
	/// DDL of 098's DataServer scripts (059 has no CreateDb of its own). SEQ of SYSLOG/DATASYNCLOG comes from the
	/// generator SEQGEN, as 059's inserts take it.
	/// </summary>
	public class FbDatabase
	{
		/// <summary>
		/// Host only; the port is carried inside DbName instead.
		/// </summary>
		public const string Server = "127.0.0.1";
		public const string Login = "SYSDBA";
		public const string Password = "masterkey";
		/// <summary>
		/// A path on the server's file system; the constructor overwrites any file an earlier run
		/// left here.
		/// </summary>
		public const string File = "/var/tmp/quaneren-fb/data/qr_dataproviders.fdb";
		/// <summary>A server on a port other than 3050 is named in the database, as "host/port:file".</summary>
		public const string DbName = "127.0.0.1/30503:" + File;

		/// <summary>
		/// Run in order on one connection. The PKHOLDER row for UNIT starts at LASTPK 0, and
		/// because that row survives between tests, the key test sets it back to 0.
		/// </summary>
		static readonly string[] Schema = new string[]
		{
			"CREATE GENERATOR SEQGEN",
			"CREATE TABLE SYSLOG (SEQ integer NOT NULL PRIMARY KEY, SYSTEMID integer NOT NULL, SAREAID integer NOT NULL, "
				+ "CASHIERID integer NOT NULL, EVENTTIME varchar(14) NOT NULL, EVENTCODE integer NOT NULL, EVENTDATA varchar(1024), "
				+ "DELFLAG integer DEFAULT 0 NOT NULL, UPDATENUM integer DEFAULT 0 NOT NULL)",
			"CREATE TABLE DATASYNCLOG (SEQ integer NOT NULL PRIMARY KEY, SYSTEMID integer NOT NULL, EVENTTIME varchar(14) NOT NULL, "
				+ "SYNCACTION integer NOT NULL, EVENTDATA varchar(1024))",
			"CREATE TABLE PKHOLDER (PKTABLENAME varchar(64) NOT NULL, PKFIELDNAME varchar(64) NOT NULL, "
				+ "LASTPK integer DEFAULT 0 NOT NULL, PRIMARY KEY (PKTABLENAME, PKFIELDNAME))",
			"CREATE TABLE DATASYNCDIRS (DIRNAME varchar(64) NOT NULL PRIMARY KEY, SYNCDIR integer DEFAULT 0 NOT NULL, "
				+ "SYNCPRIORITY integer DEFAULT 0 NOT NULL, UPDATENUM integer DEFAULT 0 NOT NULL)",
			"CREATE TABLE UNIT (UNITID integer NOT NULL PRIMARY KEY, UNITNAME varchar(40), UNITFULLNAME varchar(100), "
				+ "DELFLAG integer DEFAULT 0 NOT NULL, UPDATENUM integer DEFAULT 0 NOT NULL)",
			"INSERT INTO PKHOLDER (PKTABLENAME, PKFIELDNAME, LASTPK) VALUES ('UNIT', 'UNITID', 0)",
		};

		public FbDatabase()
		{
			// The builder names host and port separately, unlike the host/port:file form that
			// DbName gives the provider.
			FbConnectionStringBuilder b = new FbConnectionStringBuilder();
			b.DataSource = "127.0.0.1";
			b.Port = 30503;
			b.Database = File;
			b.UserID = Login;
			b.Password = Password;
			b.Charset = "UTF8";
			// With pooling off, the schema connection really closes at the end of the using block.
			b.Pooling = false;
			// Page size 4096 and forced writes on. Overwrite is set, so a leftover file from a
			// previous run is replaced and the create does not fail.
			FbConnection.CreateDatabase(b.ConnectionString, 4096, true, true);
			using (FbConnection conn = new FbConnection(b.ConnectionString))
			{
				conn.Open();
				// Each statement runs alone; if one fails, the constructor throws and none of the
				// class's tests run.
				foreach (string sql in Schema)
				{
					new FbCommand(sql, conn).ExecuteNonQuery();
				}
			}
		}

		/// <summary>
		/// Connection parameters as the programs pass them to MPBaseMediator.Open.
		/// </summary>
		public static Hashtable ConParam()
		{
			Hashtable h = new Hashtable();
			// The engine goes in as the enum's name string.
			h[DBConst.dbType] = DBType.Firebird.ToString();
			h[DBConst.srvLocation] = Server;
			h[DBConst.dbName] = DbName;
			h[DBConst.login] = Login;
			h[DBConst.psw] = Password;
			return h;
		}
	}

	public class FirebirdTests : IClassFixture<FbDatabase>, IDisposable
	{
		/// <summary>
		/// xUnit builds a new test-class instance per test, so each test has its own mediator and
		/// connection.
		/// </summary>
		readonly MPBaseMediator db = new MPBaseMediator();

		public FirebirdTests(FbDatabase database)
		{
			db.Open(FbDatabase.ConParam());
			// Every test starts from an empty UNIT; for example, the batch test expects exactly
			// three rows after inserting three.
			db.ClearDir(SyncConst.Unit.TableName, true);
		}

		public void Dispose()
		{
			db.Close();
		}

		static void AddUnit(DataTable t, int id, string name, int delFlag, int updateNum)
		{
			// Values follow UNIT's column order: UNITID, UNITNAME, UNITFULLNAME, DELFLAG,
			// UPDATENUM. The full name is the name plus " full".
			t.Rows.Add(id, name, name + " full", delFlag, updateNum);
		}

		DataTable Unit(int id)
		{
			return db.GetDir("UNIT", 0, "UNITID=" + id, "");
		}

		void Insert(int id, string name)
		{
			// Positional insert of all five columns, with DELFLAG and UPDATENUM both 0.
			db.ExecuteNonQuery("insert into UNIT values (" + id + ", '" + name + "', '" + name + " full', 0, 0)");
		}

		[Fact]
		public void OpenPicksTheFirebirdProviderFromTheDllScan()
		{
			Assert.True(db.IsOpened());
			Assert.Equal(DBType.Firebird, db.GetEngineType());
			Assert.Equal("Firebird", db.GetRDMSName());

			// a blank full connection string falls back to the separate keys
			MPBaseMediator other = new MPBaseMediator();
			Hashtable p = FbDatabase.ConParam();
			// Whitespace only: the test expects Open to ignore it and connect from the separate
			// keys.
			p[DBConst.fullConnection] = "   ";
			other.Open(p);
			Assert.True(other.IsOpened());
			other.Close();
		}

		[Fact]
		public void ReadsADirectoryWholeAndInBatches()
		{
			Insert(1, "kg");
			Insert(2, "pc");
			Insert(3, "l");

			DataTable all = db.GetDir("UNIT");
			Assert.Equal(3, all.Rows.Count);
			Assert.Equal("UNITNAME", all.Columns[1].ColumnName);
			// The second argument caps the rows returned: two of the three.
			Assert.Equal(2, db.GetDir("UNIT", 2).Rows.Count);

			// Streams the rows with UNITID>1 in UNITID order, here units 2 and 3; FinishReading
			// closes the stream after the reads.
			db.OpenReadStream("UNIT", "UNITID>1", "UNITID", "", false);
			bool isEof;
			// Asking for one row yields unit 2 with more left. The next call asks for five, gets
			// only unit 3 and reports end of data.
			DataTable first = db.ReadRecords(1, out isEof);
			Assert.False(isEof);
			DataTable rest = db.ReadRecords(5, out isEof);
			db.FinishReading();
			Assert.True(isEof);
			Assert.Equal(2, Convert.ToInt32(first.Rows[0]["UNITID"]));
			Assert.Equal(1, rest.Rows.Count);
			Assert.Equal("l full", rest.Rows[0]["UNITFULLNAME"]);
		}

		[Fact]
		public void UpdateDirInsertsChangedRowsOnlyAndClearDirDropsMarkedOnes()
		{
			DataTable t = db.GetDirSchema("UNIT");
			AddUnit(t, 1, "kg", 0, 1);
			AddUnit(t, 2, "pc", 0, 1);
			// Both rows are new, so both are written.
			Assert.Equal(2, db.UpdateDir(t));

			// an UPDATENUM change alone is no change
			t.Rows[0]["UPDATENUM"] = 5;
			// Nothing is written here, yet the 5 is not lost. Once UNITNAME changes too, the row
			// goes out carrying UPDATENUM 5, as the read-back of unit 1 shows.
			Assert.Equal(0, db.UpdateDir(t));
			t.Rows[0]["UNITNAME"] = "kilo";
			Assert.Equal(1, db.UpdateDir(t));
			Assert.Equal(5, Convert.ToInt32(Unit(1).Rows[0]["UPDATENUM"]));

			// ...except in DATASYNCDIRS, where UPDATENUM is the data
			db.ClearDir(SyncConst.DataSyncDirs.TableName, true);
			DataTable dirs = db.GetDirSchema(SyncConst.DataSyncDirs.TableName);
			// Values in column order: DIRNAME, SYNCDIR, SYNCPRIORITY, UPDATENUM. After the first
			// write, raising UPDATENUM from 1 to 2 alone is written.
			dirs.Rows.Add("UNIT", 1, 0, 1);
			db.UpdateDir(dirs);
			dirs.Rows[0]["UPDATENUM"] = 2;
			Assert.Equal(1, db.UpdateDir(dirs));

			// a row marked deleted keeps its data and takes only DELFLAG and UPDATENUM
			DataTable d = db.GetDirSchema("UNIT");
			AddUnit(d, 2, "changed", 1, 7);
			db.OpenWriteStream(d);
			// Unit 2 already holds "pc". The incoming row says "changed" with DELFLAG 1 and
			// UPDATENUM 7; one row is counted as written, but the stored name stays.
			Assert.Equal(1, db.WriteRecords(d, null, true));
			db.FinishWriting();
			DataRow two = Unit(2).Rows[0];
			Assert.Equal("pc", two["UNITNAME"]);
			Assert.Equal(1, Convert.ToInt32(two["DELFLAG"]));
			Assert.Equal(7, Convert.ToInt32(two["UPDATENUM"]));

			// with DELFLAG among the ignored fields a deleted row is skipped
			Hashtable ignore = new Hashtable();
			// Only the key counts; its value is left null.
			ignore[SyncConst.DelFlagField] = null;
			d.Rows[0]["UNITNAME"] = "skipped";
			// The row is still marked deleted and now has a new name, yet nothing is written.
			Assert.Equal(0, db.UpdateDir(d, ignore));

			Hashtable fields = new Hashtable();
			// Passed as a quoted SQL literal with a quote inside; the test expects the outer
			// quotes dropped and the inner one stored.
			fields["UNITFULLNAME"] = "'kilo'gram'";
			Assert.Equal(1, db.ModifyDir("UNIT", fields, "UNITID=1"));
			Assert.Equal("kilo'gram", Unit(1).Rows[0]["UNITFULLNAME"]);

			// False removes only rows marked deleted: unit 2 with DELFLAG 1 goes, and unit 1
			// stays.
			Assert.Equal(1, db.ClearDir("UNIT", false));
			Assert.Equal(1, db.GetDir("UNIT").Rows.Count);
		}

		[Fact]
		public void ReservePKHandsOutKeysAndSyncKeysCatchesUpWithTheTable()
		{
			// PKHOLDER is not cleared between tests, so its UNIT counter is put back to 0 first.
			db.ExecuteNonQuery("update PKHOLDER set LASTPK=0 where PKTABLENAME='UNIT'");

			// Starting from LASTPK 0, three keys give 1, 2 and 3.
			Assert.Equal(new int[] { 1, 2, 3 }, db.ReservePK("UNIT", "UNITID", 3));
			Insert(100, "x");
			// Unit 100 is above the counter's 3, so SyncKeys moves the counter to 100 and the next
			// key is 101. Lower-case table and field names still find the row.
			db.SyncKeys();
			Assert.Equal(101, db.ReservePK("unit", "unitid"));
		}

		[Fact]
		public void PreparedQueriesTakeTheirValuesAsParameters()
		{
			QueryParamCollection ins = new QueryParamCollection();
			ins.Add(new QueryParam("UNIT", "UNITID", "ID", 7));
			ins.Add(new QueryParam("UNIT", "UNITNAME", "NAME", "it's"));
			// Parameters are marked with a colon; the apostrophe in it's goes through as a value,
			// not as SQL text.
			Assert.Equal(1, db.ExecuteNonQuery(new PrepQuery("insert into UNIT (UNITID, UNITNAME) values (:ID, :NAME)", ins)));

			QueryParamCollection sel = new QueryParamCollection();
			sel.Add(new QueryParam("UNIT", "UNITID", "ID", 7));
			Assert.Equal("it's", db.GetScalar(new PrepQuery("select UNITNAME from UNIT where UNITID=:ID", sel)));
		}

		[Fact]
		public void RolledBackRowIsGoneCommittedRowStays()
		{
			db.BeginTransaction();
			Insert(1, "a");
			db.EndTransaction(false);
			db.BeginTransaction();
			Insert(2, "b");
			db.EndTransaction(true);

			// The rolled-back insert of 1 is gone and the committed 2 remains, so the sum is 2.
			Assert.Equal(2, Convert.ToInt32(db.GetScalar("select sum(UNITID) from UNIT")));
		}

		[Fact]
		public void SysLogAndDataSyncLogGetTheirRows()
		{
			// SYSLOG is not cleared between tests, so the count is taken before the write.
			long sysLog = Convert.ToInt64(db.GetScalar("select count(*) from SYSLOG"));
			// The data is 2000 characters; the test expects it cut to the column's 1024 and an
			// EVENTTIME of 14 characters.
			db.SaveToSysLog(40, 5, 3, 1001, new string('x', 2000));
			// Newest first by SEQ, which the generator hands out.
			DataTable rows = db.GetDir("SYSLOG", 0, "", "SEQ desc");
			Assert.Equal(sysLog + 1, rows.Rows.Count);
			Assert.Equal(1001, Convert.ToInt32(rows.Rows[0]["EVENTCODE"]));
			Assert.Equal(1024, ((string)rows.Rows[0]["EVENTDATA"]).Length);
			Assert.Equal(14, ((string)rows.Rows[0]["EVENTTIME"]).Length);

			db.SaveToDataSyncLog(40, 2, "sync 'done'");
			// The apostrophes come back intact.
			Assert.Equal("sync 'done'", db.GetScalar("select EVENTDATA from DATASYNCLOG where SYNCACTION=2"));
		}

		[Fact]
		public void ASecondOpenIsRefusedAndKeepsTheLiveConnectionAndTransaction()
		{
			// The provider class itself, constructed directly rather than through the mediator.
			QuaneRen.MP2003.DataProviders.FirebirdDataProvider.FireBirdDB fb = new QuaneRen.MP2003.DataProviders.FirebirdDataProvider.FireBirdDB();
			fb.Open(FbDatabase.ConParam());
			fb.BeginTransaction();
			fb.ExecuteNonQuery("insert into UNIT values (1, 'kg', 'kg full', 0, 0)");
			// A second Open on a live connection throws, and both the open connection and its
			// transaction survive. The commit afterwards makes the row visible through the test's
			// own mediator.
			Assert.Throws<MPDbException>(() => fb.Open(FbDatabase.ConParam()));
			Assert.True(fb.IsOpened() && fb.InTransaction());
			fb.EndTransaction(true);
			fb.Close();
			Assert.Equal(1, Unit(1).Rows.Count);
		}

		[Fact]
		public void WrongPasswordOrMissingDatabaseGivesMPDbException()
		{
			Hashtable p = FbDatabase.ConParam();
			p[DBConst.psw] = "wrong";
			MPBaseMediator m = new MPBaseMediator();
			// A bad password surfaces as MPDbException wrapping the driver's FbException. The
			// mediator stays closed, so it can be tried again below.
			Assert.IsAssignableFrom<FbException>(Assert.Throws<MPDbException>(() => m.Open(p)).InnerException);
			Assert.False(m.IsOpened());

			p = FbDatabase.ConParam();
			// Same host and port, but a file that does not exist on the server.
			p[DBConst.dbName] = "127.0.0.1/30503:/var/tmp/quaneren-fb/data/no_such.fdb";
			Assert.Throws<MPDbException>(() => m.Open(p));
		}
	}
}
