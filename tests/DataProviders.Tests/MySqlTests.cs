/*
 * Recreates a MySQL database for the test class and runs the provider tests against it through
 * MPBaseMediator. MyDatabase connects without naming a database, then drops it, recreates it,
 * switches to it and builds the tables; xUnit makes one MyDatabase for the whole class and hands
 * it to every test instance. Each instance opens its own mediator and empties UNIT in the
 * constructor, and closes the mediator in Dispose. Besides directory reads, merges, keys,
 * transactions and log rows, the tests check a table of tinyint, date, char and double columns, a
 * table of key columns only, a longblob column, and opening from a full connection string alone.
 */
using System;
using System.Collections;
using System.Data;
using MySql.Data.MySqlClient;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;
using Xunit;

namespace DataProviders.Tests
{
	/// <summary>
	/// A fresh MariaDB database (start-fb-mysql.sh's server) with the system tables and a directory, made with the
	/// DDL of 098's DataServer scripts (090 has no CreateDb of its own); SEQ is AUTO_INCREMENT, as 090's inserts
	/// pass null for it. Table names are upper case, as the provider writes them.
	/// </summary>
	public class MyDatabase
	{
		/// <summary>A server on a port other than 3306 gets the port after the host, as MySql.Data reads "Server".</summary>
		public const string Server = "127.0.0.1; Port=33069";
		public const string Login = "quaneren";
		public const string Password = "quaneren";
		public const string DbName = "qr_dataproviders";

		/// <summary>
		/// Starts with DROP and CREATE, so each run begins from an empty database, and USE puts the
		/// remaining statements in it. KINDS, LINKS and CASHSLOT serve only the column-type,
		/// key-only and blob tests.
		/// </summary>
		static readonly string[] Schema = new string[]
		{
			"DROP DATABASE IF EXISTS " + DbName,
			"CREATE DATABASE " + DbName + " CHARACTER SET utf8mb4",
			"USE " + DbName,
			"CREATE TABLE SYSLOG (SEQ integer NOT NULL AUTO_INCREMENT PRIMARY KEY, SYSTEMID integer NOT NULL, SAREAID integer NOT NULL, "
				+ "CASHIERID integer NOT NULL, EVENTTIME varchar(14) NOT NULL, EVENTCODE integer NOT NULL, EVENTDATA varchar(1024), "
				+ "DELFLAG integer NOT NULL DEFAULT 0, UPDATENUM integer NOT NULL DEFAULT 0)",
			"CREATE TABLE DATASYNCLOG (SEQ integer NOT NULL AUTO_INCREMENT PRIMARY KEY, SYSTEMID integer NOT NULL, "
				+ "EVENTTIME varchar(14) NOT NULL, SYNCACTION integer NOT NULL, EVENTDATA varchar(1024))",
			"CREATE TABLE PKHOLDER (PKTABLENAME varchar(64) NOT NULL, PKFIELDNAME varchar(64) NOT NULL, "
				+ "LASTPK integer NOT NULL DEFAULT 0, PRIMARY KEY (PKTABLENAME, PKFIELDNAME))",
			"CREATE TABLE DATASYNCDIRS (DIRNAME varchar(64) NOT NULL PRIMARY KEY, SYNCDIR integer NOT NULL DEFAULT 0, "
				+ "SYNCPRIORITY integer NOT NULL DEFAULT 0, UPDATENUM integer NOT NULL DEFAULT 0)",
			"CREATE TABLE UNIT (UNITID integer NOT NULL PRIMARY KEY, UNITNAME varchar(40), UNITFULLNAME varchar(100), "
				+ "DELFLAG integer NOT NULL DEFAULT 0, UPDATENUM integer NOT NULL DEFAULT 0)",
			"CREATE TABLE KINDS (ID integer NOT NULL PRIMARY KEY, T tinyint, D date, C char(3), F double)",
			"CREATE TABLE LINKS (A integer NOT NULL, B integer NOT NULL, PRIMARY KEY (A, B))",
			"CREATE TABLE CASHSLOT (SLOTNUM integer NOT NULL PRIMARY KEY, SLOTDATA longblob)",
			"INSERT INTO PKHOLDER (PKTABLENAME, PKFIELDNAME, LASTPK) VALUES ('UNIT', 'UNITID', 0)",
		};

		public MyDatabase()
		{
			// The string names no database, because the first statements drop and create it.
			using (MySqlConnection conn = new MySqlConnection("Server=" + Server + "; UID=" + Login + "; Pwd=" + Password + ";"))
			{
				conn.Open();
				// Statements run in order on this one connection, which the USE statement switches
				// partway through.
				foreach (string sql in Schema)
				{
					new MySqlCommand(sql, conn).ExecuteNonQuery();
				}
			}
		}

		/// <summary>
		/// Connection parameters as the programs pass them to MPBaseMediator.Open.
		/// </summary>
		public static Hashtable ConParam()
		{
			Hashtable h = new Hashtable();
			// The engine type goes in as the enum's name. Every value is a string, including
			// Server with its port part.
			h[DBConst.dbType] = DBType.MySql.ToString();
			h[DBConst.srvLocation] = Server;
			h[DBConst.dbName] = DbName;
			h[DBConst.login] = Login;
			h[DBConst.psw] = Password;
			return h;
		}
	}

	public class MySqlTests : IClassFixture<MyDatabase>, IDisposable
	{
		/// <summary>
		/// A new instance per test gives each test its own connection.
		/// </summary>
		readonly MPBaseMediator db = new MPBaseMediator();

		public MySqlTests(MyDatabase database)
		{
			db.Open(MyDatabase.ConParam());
			// UNIT starts empty for every test; the other tables keep their rows.
			db.ClearDir(SyncConst.Unit.TableName, true);
		}

		public void Dispose()
		{
			db.Close();
		}

		static void AddUnit(DataTable t, int id, string name, int delFlag, int updateNum)
		{
			// Row values in UNIT's column order; the full name is the name plus " full".
			t.Rows.Add(id, name, name + " full", delFlag, updateNum);
		}

		DataTable Unit(int id)
		{
			return db.GetDir("UNIT", 0, "UNITID=" + id, "");
		}

		void Insert(int id, string name)
		{
			// Fills all five columns by position, with DELFLAG and UPDATENUM set to 0.
			db.ExecuteNonQuery("insert into UNIT values (" + id + ", '" + name + "', '" + name + " full', 0, 0)");
		}

		[Fact]
		public void OpenPicksTheMySqlProviderFromTheDllScan()
		{
			Assert.True(db.IsOpened());
			Assert.Equal(DBType.MySql, db.GetEngineType());

			// a full connection string alone names the database too
			MPBaseMediator other = new MPBaseMediator();
			Hashtable p = new Hashtable();
			p[DBConst.dbType] = DBType.MySql.ToString();
			// There is no DBConst.dbName key here: the database is named only in this string, and
			// Open is expected to succeed with it.
			p[DBConst.fullConnection] = "Server=" + MyDatabase.Server + "; Database=" + MyDatabase.DbName
				+ "; UID=" + MyDatabase.Login + "; Pwd=" + MyDatabase.Password + ";";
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
			// Column 1 is UNITNAME, so the table keeps the schema's column order.
			Assert.Equal("UNITNAME", all.Columns[1].ColumnName);

			// Rows with UNITID above 1, ordered by UNITID: units 2 and 3.
			db.OpenReadStream("UNIT", "UNITID>1", "UNITID", "", false);
			bool isEof;
			// A batch of one returns unit 2 and isEof stays false. The batch of five then gets
			// only unit 3 and sets isEof, and FinishReading ends the stream.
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
			// Two new rows, so two are written.
			Assert.Equal(2, db.UpdateDir(t));

			// an UPDATENUM change alone is no change
			t.Rows[0]["UPDATENUM"] = 5;
			// Zero here. The next call, after a UNITNAME change, writes the row, and the stored
			// UPDATENUM is the 5 set before.
			Assert.Equal(0, db.UpdateDir(t));
			t.Rows[0]["UNITNAME"] = "kilo";
			Assert.Equal(1, db.UpdateDir(t));
			Assert.Equal(5, Convert.ToInt32(Unit(1).Rows[0]["UPDATENUM"]));

			// ...except in DATASYNCDIRS, where UPDATENUM is the data
			db.ClearDir(SyncConst.DataSyncDirs.TableName, true);
			DataTable dirs = db.GetDirSchema(SyncConst.DataSyncDirs.TableName);
			// DIRNAME, SYNCDIR, SYNCPRIORITY and UPDATENUM, in column order. The second UpdateDir
			// writes one row even though only UPDATENUM went from 1 to 2.
			dirs.Rows.Add("UNIT", 1, 0, 1);
			db.UpdateDir(dirs);
			dirs.Rows[0]["UPDATENUM"] = 2;
			Assert.Equal(1, db.UpdateDir(dirs));

			// a row marked deleted keeps its data and takes only DELFLAG and UPDATENUM
			DataTable d = db.GetDirSchema("UNIT");
			AddUnit(d, 2, "changed", 1, 7);
			db.OpenWriteStream(d);
			// Unit 2 holds "pc", and this row brings "changed", DELFLAG 1 and UPDATENUM 7. One row
			// is written, the name is kept, and the two flag fields are taken.
			Assert.Equal(1, db.WriteRecords(d, null, true));
			db.FinishWriting();
			DataRow two = Unit(2).Rows[0];
			Assert.Equal("pc", two["UNITNAME"]);
			Assert.Equal(1, Convert.ToInt32(two["DELFLAG"]));
			Assert.Equal(7, Convert.ToInt32(two["UPDATENUM"]));

			// with DELFLAG among the ignored fields a deleted row is skipped
			Hashtable ignore = new Hashtable();
			// Only the key's presence matters; the value stays null.
			ignore[SyncConst.DelFlagField] = null;
			d.Rows[0]["UNITNAME"] = "skipped";
			// The row is still deleted and its name has changed, yet zero rows are written.
			Assert.Equal(0, db.UpdateDir(d, ignore));

			Hashtable fields = new Hashtable();
			// A quoted literal with an inner quote; it reads back as kilo'gram.
			fields["UNITFULLNAME"] = "'kilo'gram'";
			Assert.Equal(1, db.ModifyDir("UNIT", fields, "UNITID=1"));
			Assert.Equal("kilo'gram", Unit(1).Rows[0]["UNITFULLNAME"]);

			// False clears only rows marked deleted, so unit 2 goes and unit 1 is left.
			Assert.Equal(1, db.ClearDir("UNIT", false));
			Assert.Equal(1, db.GetDir("UNIT").Rows.Count);
		}

		[Fact]
		public void UpdateDirWritesTinyintDateCharAndDoubleColumns()
		{
			DataTable t = db.GetDirSchema("KINDS");
			// A tinyint, a date, a three-character char and a double. The second call must find no
			// change, so every value reads back equal to what was written.
			t.Rows.Add(1, 5, new DateTime(2024, 3, 1), "abc", 1.5);
			Assert.Equal(1, db.UpdateDir(t));
			Assert.Equal(0, db.UpdateDir(t));
		}

		[Fact]
		public void UpdateDirOfATableOfKeyColumnsOnlyCommitsAndLeavesTransactionsWorking()
		{
			DataTable t = db.GetDirSchema("LINKS");
			t.Rows.Add(1, 2);
			// LINKS has only its two key columns. The test then starts and commits a transaction
			// to show that UpdateDir did not leave one open.
			Assert.Equal(1, db.UpdateDir(t));
			db.BeginTransaction();
			db.EndTransaction(true);
		}

		[Fact]
		public void ReservePKHandsOutKeysAndSyncKeysCatchesUpWithTheTable()
		{
			// PKHOLDER keeps its counter across tests, so it is reset to 0.
			db.ExecuteNonQuery("update PKHOLDER set LASTPK=0 where PKTABLENAME='UNIT'");

			// A counter of 0 gives 1, 2 and 3. Unit 100 then makes SyncKeys lift the counter, so
			// the next key, asked for in lower case, is 101.
			Assert.Equal(new int[] { 1, 2, 3 }, db.ReservePK("UNIT", "UNITID", 3));
			Insert(100, "x");
			db.SyncKeys();
			Assert.Equal(101, db.ReservePK("unit", "unitid"));
		}

		[Fact]
		public void PreparedQueriesTakeTheirValuesAsParameters()
		{
			QueryParamCollection ins = new QueryParamCollection();
			ins.Add(new QueryParam("UNIT", "UNITID", "ID", 7));
			ins.Add(new QueryParam("UNIT", "UNITNAME", "NAME", "it's"));
			// Colon-marked parameters; it's is stored as given, with no quoting needed.
			Assert.Equal(1, db.ExecuteNonQuery(new PrepQuery("insert into UNIT (UNITID, UNITNAME) values (:ID, :NAME)", ins)));

			QueryParamCollection sel = new QueryParamCollection();
			sel.Add(new QueryParam("UNIT", "UNITID", "ID", 7));
			Assert.Equal("it's", db.GetScalar(new PrepQuery("select UNITNAME from UNIT where UNITID=:ID", sel)));

			// a longblob column, as the till's CASHSLOT has
			QueryParamCollection slot = new QueryParamCollection();
			slot.Add(new QueryParam("CASHSLOT", "SLOTNUM", "NUM", 7));
			// A two-byte array goes into a longblob, and GetScalar gives back the same bytes.
			slot.Add(new QueryParam("CASHSLOT", "SLOTDATA", "DATA", new byte[] { 1, 2 }));
			Assert.Equal(1, db.ExecuteNonQuery(new PrepQuery("insert into CASHSLOT values (:NUM, :DATA)", slot)));
			Assert.Equal(new byte[] { 1, 2 }, db.GetScalar("select SLOTDATA from CASHSLOT"));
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

			// The insert of 1 was rolled back and 2 was committed, so the sum is 2.
			Assert.Equal(2, Convert.ToInt32(db.GetScalar("select sum(UNITID) from UNIT")));
		}

		[Fact]
		public void SysLogGetsItsRow()
		{
			// SYSLOG keeps rows from other tests, so the check counts from here.
			long sysLog = Convert.ToInt64(db.GetScalar("select count(*) from SYSLOG"));
			// 2000 characters go in and are stored as 1024, the column's width; EVENTTIME is 14
			// characters.
			db.SaveToSysLog(40, 5, 3, 1001, new string('x', 2000));
			// SEQ is AUTO_INCREMENT, so descending order puts the new row first.
			DataTable rows = db.GetDir("SYSLOG", 0, "", "SEQ desc");
			Assert.Equal(sysLog + 1, rows.Rows.Count);
			Assert.Equal(1001, Convert.ToInt32(rows.Rows[0]["EVENTCODE"]));
			Assert.Equal(1024, ((string)rows.Rows[0]["EVENTDATA"]).Length);
			Assert.Equal(14, ((string)rows.Rows[0]["EVENTTIME"]).Length);
		}

		[Fact]
		public void WrongPasswordOrMissingDatabaseGivesMPDbException()
		{
			Hashtable p = MyDatabase.ConParam();
			p[DBConst.psw] = "wrong";
			MPBaseMediator m = new MPBaseMediator();
			// The mediator wraps the driver's MySqlException in MPDbException and stays closed,
			// and it is reused below.
			Assert.IsAssignableFrom<MySqlException>(Assert.Throws<MPDbException>(() => m.Open(p)).InnerException);
			Assert.False(m.IsOpened());

			p = MyDatabase.ConParam();
			// A database name the server does not have.
			p[DBConst.dbName] = "qr_no_such_db";
			Assert.Throws<MPDbException>(() => m.Open(p));
		}
	}
}
