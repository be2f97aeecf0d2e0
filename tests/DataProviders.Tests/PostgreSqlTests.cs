/*
 * Runs MPBaseMediator against a live PostgreSQL server through Npgsql. Unlike the other engines,
 * the database comes from the provider's own PostgrePublicHelper.CreateDb, so these tests also
 * cover database creation. An xUnit class fixture builds it once per class. Each test opens a
 * mediator, empties UNIT, and closes the mediator in Dispose. Reads, UpdateDir change detection,
 * key reservation, prepared queries, transactions, the log tables and connection errors are
 * checked as for the other engines.
 */
using System;
using System.Collections;
using System.Data;
using Npgsql;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.DataProviders.PostgreDataProvider;
using QuaneRen.MP2003.Globals;
using Xunit;

namespace DataProviders.Tests
{
	/// <summary>
	/// A fresh database made by PostgrePublicHelper.CreateDb from the scripts 098 ships (DataServer).
	/// </summary>
	public class PostgreDatabase
	{
		public const string Server = "127.0.0.1:54329";
		public const string Login = "quaneren";
		public const string Password = "quaneren";
		public const string DbName = "qr_dataproviders";

		public PostgreDatabase()
		{
			// The class database is made for SystemType.CenterServer. The CreateDb test below
			// makes a second database for ScaleManager.
			Create(DbName, SystemType.CenterServer);
		}

		public static DBParam Param(string dbName)
		{
			// DBParam carries the same five values as ConParam's hashtable. The helper takes this
			// form and the mediator takes the hashtable.
			DBParam p = new DBParam();
			p.DBType = DBType.PostgreSQL;
			p.ServerLocation = Server;
			p.DBName = dbName;
			p.Login = Login;
			p.Password = Password;
			return p;
		}

		public static void Create(string dbName, SystemType systemType)
		{
			// A database cannot be dropped from a connection to itself, so the helper's string
			// gets a Database key for postgres added at the end. WITH (FORCE) ends other sessions
			// still attached, so the drop does not fail on them.
			using (NpgsqlConnection conn = new NpgsqlConnection(PostgrePublicHelper.BuildConnectionString(Param(dbName)) + "Database = postgres;"))
			{
				conn.Open();
				new NpgsqlCommand("DROP DATABASE IF EXISTS " + dbName + " WITH (FORCE)", conn).ExecuteNonQuery();
			}
			// CreateDb runs after the drop, so it always starts without an existing database of
			// that name.
			PostgrePublicHelper.CreateDb(Param(dbName), systemType);
		}

		/// <summary>
		/// Connection parameters as the programs pass them to MPBaseMediator.Open.
		/// </summary>
		public static Hashtable ConParam(string dbName)
		{
			Hashtable h = new Hashtable();
			h[DBConst.dbType] = DBType.PostgreSQL.ToString();
			h[DBConst.srvLocation] = Server;
			h[DBConst.dbName] = dbName;
			h[DBConst.login] = Login;
			h[DBConst.psw] = Password;
			return h;
		}
	}

	public class PostgreSqlTests : IClassFixture<PostgreDatabase>, IDisposable
	{
		readonly MPBaseMediator db = new MPBaseMediator();

		public PostgreSqlTests(PostgreDatabase database)
		{
			db.Open(PostgreDatabase.ConParam(PostgreDatabase.DbName));
			db.ClearDir(SyncConst.Unit.TableName, true);
		}

		public void Dispose()
		{
			db.Close();
		}

		/// <summary>
		/// Fills columns by name rather than by position and returns the added row.
		/// </summary>
		static DataRow AddUnit(DataTable t, int id, string name, int delFlag, int updateNum)
		{
			DataRow r = t.NewRow();
			r["UNITID"] = id;
			r["UNITNAME"] = name;
			r["UNITFULLNAME"] = name + " full";
			r["DELFLAG"] = delFlag;
			r["UPDATENUM"] = updateNum;
			t.Rows.Add(r);
			return r;
		}

		DataTable Unit(int id)
		{
			return db.GetDir("UNIT", 0, "UNITID=" + id, "");
		}

		[Fact]
		public void OpenPicksThePostgreProviderFromTheDllScan()
		{
			Assert.True(db.IsOpened());
			Assert.Equal(DBType.PostgreSQL, db.GetEngineType());
			Assert.Equal("dbPostgre", db.GetRDMSName());

			// a blank full connection string falls back to the separate keys
			MPBaseMediator other = new MPBaseMediator();
			Hashtable p = PostgreDatabase.ConParam(PostgreDatabase.DbName);
			p[DBConst.fullConnection] = "   ";
			other.Open(p);
			Assert.True(other.IsOpened());
			other.Close();
		}

		[Fact]
		public void ReadsADirectoryWholeAndInBatches()
		{
			// A single multi-row insert adds units 1 to 3.
			db.ExecuteNonQuery("insert into UNIT values (1, 'kg', 'kilogram', 0, 0), (2, 'pc', 'piece', 0, 0), (3, 'l', 'litre', 0, 0)");

			DataTable all = db.GetDir("UNIT");
			Assert.Equal(3, all.Rows.Count);
			Assert.Equal("UNITNAME", all.Columns[1].ColumnName);

			// The stream covers UNITID 2 and 3 in order. A batch of 1 leaves isEof false, and a
			// batch of 5 returns the last row and sets it true.
			db.OpenReadStream("UNIT", "UNITID>1", "UNITID", "", false);
			bool isEof;
			DataTable first = db.ReadRecords(1, out isEof);
			Assert.False(isEof);
			DataTable rest = db.ReadRecords(5, out isEof);
			db.FinishReading();
			Assert.True(isEof);
			Assert.Equal(2, Convert.ToInt32(first.Rows[0]["UNITID"]));
			Assert.Equal(1, rest.Rows.Count);
			Assert.Equal("litre", rest.Rows[0]["UNITFULLNAME"]);
		}

		[Fact]
		public void UpdateDirInsertsChangedRowsOnlyAndClearDirDropsMarkedOnes()
		{
			DataTable t = db.GetDirSchema("UNIT");
			AddUnit(t, 1, "kg", 0, 1);
			AddUnit(t, 2, "pc", 0, 1);
			// Both rows are new, so 2 are written.
			Assert.Equal(2, db.UpdateDir(t));

			// an UPDATENUM change alone is no change
			t.Rows[0]["UPDATENUM"] = 5;
			Assert.Equal(0, db.UpdateDir(t));
			t.Rows[0]["UNITNAME"] = "kilo";
			Assert.Equal(1, db.UpdateDir(t));
			// The name change writes the whole row, so UPDATENUM 5 arrives with it.
			Assert.Equal(5, Convert.ToInt32(Unit(1).Rows[0]["UPDATENUM"]));

			// ...except in DATASYNCDIRS, where UPDATENUM is the data
			db.ClearDir(SyncConst.DataSyncDirs.TableName, true);
			DataTable dirs = db.GetDirSchema(SyncConst.DataSyncDirs.TableName);
			dirs.Rows.Add("UNIT", 1, 0, 1);
			db.UpdateDir(dirs);
			dirs.Rows[0]["UPDATENUM"] = 2;
			// The UPDATENUM step from 1 to 2 counts as one changed row here.
			Assert.Equal(1, db.UpdateDir(dirs));

			// a row marked deleted keeps its data and takes only DELFLAG and UPDATENUM
			DataTable d = db.GetDirSchema("UNIT");
			AddUnit(d, 2, "changed", 1, 7);
			db.OpenWriteStream(d);
			// WriteRecords runs between OpenWriteStream and FinishWriting, and it reports the one
			// row.
			Assert.Equal(1, db.WriteRecords(d, null, true));
			db.FinishWriting();
			DataRow two = Unit(2).Rows[0];
			Assert.Equal("pc", two["UNITNAME"]);
			Assert.Equal(1, Convert.ToInt32(two["DELFLAG"]));
			Assert.Equal(7, Convert.ToInt32(two["UPDATENUM"]));

			// with DELFLAG among the ignored fields a deleted row is skipped
			Hashtable ignore = new Hashtable();
			// Only the key matters in the ignore table.
			ignore[SyncConst.DelFlagField] = null;
			d.Rows[0]["UNITNAME"] = "skipped";
			Assert.Equal(0, db.UpdateDir(d, ignore));

			Hashtable fields = new Hashtable();
			fields["UNITFULLNAME"] = "'kilo'gram'";
			// The value is an SQL literal with outer quotes, and the inner quote is stored as
			// data: kilo'gram.
			Assert.Equal(1, db.ModifyDir("UNIT", fields, "UNITID=1"));
			Assert.Equal("kilo'gram", Unit(1).Rows[0]["UNITFULLNAME"]);

			// Only unit 2 has DELFLAG 1, so passing false removes that row alone.
			Assert.Equal(1, db.ClearDir("UNIT", false));
			Assert.Equal(1, db.GetDir("UNIT").Rows.Count);
		}

		[Fact]
		public void ReservePKHandsOutKeysAndSyncKeysCatchesUpWithTheTable()
		{
			db.ExecuteNonQuery("update PKHOLDER set LASTPK=0 where PKTABLENAME='UNIT'");

			// From LASTPK 0, three keys come out as 1, 2 and 3. After SyncKeys sees key 100, the
			// next key is 101, and lower-case names still match.
			Assert.Equal(new int[] { 1, 2, 3 }, db.ReservePK("UNIT", "UNITID", 3));
			db.ExecuteNonQuery("insert into UNIT values (100, 'x', 'x', 0, 0)");
			db.SyncKeys();
			Assert.Equal(101, db.ReservePK("unit", "unitid"));
		}

		[Fact]
		public void PreparedQueriesTakeTheirValuesAsParameters()
		{
			QueryParamCollection ins = new QueryParamCollection();
			ins.Add(new QueryParam("UNIT", "UNITID", "ID", 7));
			ins.Add(new QueryParam("UNIT", "UNITNAME", "NAME", "it's"));
			// Named parameters take a colon in the SQL, and the apostrophe needs no escaping.
			Assert.Equal(1, db.ExecuteNonQuery(new PrepQuery("insert into UNIT (UNITID, UNITNAME) values (:ID, :NAME)", ins)));

			QueryParamCollection sel = new QueryParamCollection();
			sel.Add(new QueryParam("UNIT", "UNITID", "ID", 7));
			Assert.Equal("it's", db.GetScalar(new PrepQuery("select UNITNAME from UNIT where UNITID=:ID", sel)));
		}

		[Fact]
		public void RolledBackRowIsGoneCommittedRowStays()
		{
			db.BeginTransaction();
			db.ExecuteNonQuery("insert into UNIT values (1, 'a', 'a', 0, 0)");
			db.EndTransaction(false);
			db.BeginTransaction();
			db.ExecuteNonQuery("insert into UNIT values (2, 'b', 'b', 0, 0)");
			db.EndTransaction(true);

			// PostgreSQL returns sum over integer as bigint, so the result is a long and is
			// compared with 2L without conversion. Only committed unit 2 counts.
			Assert.Equal(2L, db.GetScalar("select sum(UNITID) from UNIT"));
		}

		[Fact]
		public void SysLogAndDataSyncLogGetTheirRows()
		{
			// count(*) is bigint in PostgreSQL, so the cast to long holds.
			long sysLog = (long)db.GetScalar("select count(*) from SYSLOG");
			// The text is cut from 2000 to 1024 characters when stored, and EVENTTIME is 14
			// characters long.
			db.SaveToSysLog(40, 5, 3, 1001, new string('x', 2000));
			DataTable row = db.GetDir("SYSLOG", 0, "", "SEQ desc");
			Assert.Equal(sysLog + 1, row.Rows.Count);
			Assert.Equal(1001, Convert.ToInt32(row.Rows[0]["EVENTCODE"]));
			Assert.Equal(1024, ((string)row.Rows[0]["EVENTDATA"]).Length);
			Assert.Equal(14, ((string)row.Rows[0]["EVENTTIME"]).Length);

			db.SaveToDataSyncLog(40, 2, "sync 'done'");
			// Quotes inside the DATASYNCLOG text come back intact.
			Assert.Equal("sync 'done'", db.GetScalar("select EVENTDATA from DATASYNCLOG where SYNCACTION=2"));
		}

		[Fact]
		public void CreateDbMakesADatabaseTheProgramsCanOpen()
		{
			// A second database, made for ScaleManager, must open through the mediator with
			// DATASYNCLOG present and exactly one PKHOLDER row.
			PostgreDatabase.Create("qr_created", SystemType.ScaleManager);
			MPBaseMediator created = new MPBaseMediator();
			created.Open(PostgreDatabase.ConParam("qr_created"));
			try
			{
				Assert.True(created.HasDir(SyncConst.DataSyncLog.TableName));
				Assert.Equal(1, created.GetDir(DBConst.PkHolder.TableName).Rows.Count);
			}
			finally
			{
				created.Close();
			}
		}

		[Fact]
		public void WrongPasswordOrMissingDatabaseOrServerGivesMPDbException()
		{
			Hashtable p = PostgreDatabase.ConParam(PostgreDatabase.DbName);
			p[DBConst.psw] = "wrong";
			MPBaseMediator m = new MPBaseMediator();
			// Open wraps NpgsqlException in MPDbException and leaves the mediator closed.
			Assert.IsAssignableFrom<NpgsqlException>(Assert.Throws<MPDbException>(() => m.Open(p)).InnerException);
			Assert.False(m.IsOpened());

			p = PostgreDatabase.ConParam("qr_no_such_db");
			Assert.Throws<MPDbException>(() => m.Open(p));

			p = PostgreDatabase.ConParam(PostgreDatabase.DbName);
			// Without a server location, Open also fails with MPDbException.
			p.Remove(DBConst.srvLocation);
			Assert.Throws<MPDbException>(() => m.Open(p));
		}
	}
}
