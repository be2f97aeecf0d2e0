/*
 * Builds two PostgreSQL databases from scratch for the document tests and seeds the Seller one
 * with a firm, a sale area, a supplier, articles, packs, users and one rights profile. It then
 * points the program's process-wide settings file at that database. The constructor runs once per
 * test class. UseDatabase lets a test swap the settings to the other database and back, while
 * Execute and Scalar give tests direct SQL on short-lived connections.
 */
using System;
using System.IO;
using System.Text;
using Npgsql;
using QuaneRen.Globals;
using QuaneRen.MP2003.DataProviders.PostgreDataProvider;
using QuaneRen.MP2003.Globals;
using Xunit;

// FileSettings is process-wide: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Documents.Tests
{
	/// <summary>
	/// A fresh Seller database from the shipped scripts, and the program's settings file pointing at it.
	/// Firm 1 with sale area 1 (price level 1, warehouse 1), supplier 10, articles 100 (pieces, pack 1000)
	/// and 101 (weight, pack 1010) in tax group 1 (20 %), user 1 "Petrenko" (password 1234) whose profile may
	/// view and create invoices.
	/// </summary>
	public class SellerFixture
	{
		/// <summary>
		/// ConnectionString repeats this host and port in its own text, so the two must be changed
		/// together.
		/// </summary>
		public const string Server = "127.0.0.1:54329";
		public const string Login = "quaneren";
		public const string Password = "quaneren";
		public const string DbName = "qr_docdomain_documents";
		public const string OtherDbName = "qr_docdomain_other";

		public SellerFixture()
		{
			CreateDb(DbName, "Seller");
			CreateDb(OtherDbName, "ScaleManager");
			// User 2 is inserted and then disabled by the UPDATE, which the blocked-user test
			// relies on; the single SAUSERPVG row is all the rights profile 1 has.
			Execute(DbName,
				"INSERT INTO FIRM (FIRMID, FIRMNAME, JURIDICALADDR, TAXIDENTNUM) VALUES (1, 'Shop Ltd', 'Main st. 1', 'T1');" +
				"INSERT INTO PRCLEVEL (PRCLEVELID, PRCLEVELNAME) VALUES (1, 'Retail');" +
				"INSERT INTO WAREHOUSE (WAREHOUSEID, WAREHOUSENAME) VALUES (1, 'Main store');" +
				"INSERT INTO SAREA (SAREAID, SAREANAME, FIRMID, PRCLEVELID, WAREHOUSEID) VALUES (1, 'Shop 1', 1, 1, 1);" +
				"INSERT INTO COMPANY (COMPANYID, COMPANYNAME, COMPANYSNAME, TAXIDENTNUM) VALUES (10, 'Dairy Farm', 'Dairy', 'T10');" +
				"INSERT INTO UNIT (UNITID, UNITNAME) VALUES (1, 'pcs'), (2, 'kg');" +
				"INSERT INTO TAXGRP (TAXGRPID, TAXGRPNAME, TAXGRPRATE) VALUES (1, 'VAT 20', 2000);" +
				"INSERT INTO ART (ARTID, ARTCODE, ARTNAME, TAXGRPID) VALUES (100, 100, 'Milk', 1), (101, 101, 'Cheese', 1);" +
				"INSERT INTO PACK (PACKID, ARTID, UNITID, PACKNAME, PACKDTYPE, ISDEFAULT) VALUES (1000, 100, 1, 'Milk 1 l', 1, 1), (1010, 101, 2, 'Cheese kg', 0, 1);" +
				"INSERT INTO SAUSERPROFILE (SAUSERPROFILEID, SAUSERPROFILENAME) VALUES (1, 'Storekeeper');" +
				"INSERT INTO SAUSER (SAUSERID, SAUSERNAME, SAUSERPASSWORD, SAUSERPROFILEID) VALUES (1, 'Petrenko', '1234', 1), (2, 'Blocked', '999', 1), (3, 'Sidorenko', '555', 1);" +
				"UPDATE SAUSER SET SAUSERDISABLED = 1 WHERE SAUSERID = 2;" +
				"INSERT INTO SAUSERPVG (SAUSERPROFILEID, SAUSERPVGKEY, SAUSERPVGVALUE) VALUES (1, 1001, 3);");

			// The settings file is deleted before Init so no value from an earlier run survives,
			// and UseDatabase then fills it.
			string settingsPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DocManager.xml");
			File.Delete(settingsPath);
			FileSettings.Init(settingsPath);
			UseDatabase(DbName);
		}

		public static void UseDatabase(string dbName)
		{
			FileSettings.SetParameter(DBConst.dbType, DBType.PostgreSQL.ToString());
			FileSettings.SetParameter(DBConst.srvLocation, Server);
			FileSettings.SetParameter(DBConst.dbName, dbName);
			FileSettings.SetParameter(DBConst.login, Login);
			FileSettings.SetParameter(DBConst.psw, Password, true);
		}

		/// <summary>
		/// The Seller scripts as shipped (098_QuaneRen/Data/PostgreSQL/Seller), or for another system
		/// the DataServer schema with that system in MPDBINFO.
		/// </summary>
		static void CreateDb(string dbName, string application)
		{
			// Dropping and creating go through the postgres maintenance database because a
			// database cannot be dropped while connected to it; WITH (FORCE) ends any sessions
			// still open on it.
			using (NpgsqlConnection conn = new NpgsqlConnection(ConnectionString("postgres")))
			{
				conn.Open();
				new NpgsqlCommand("DROP DATABASE IF EXISTS " + dbName + " WITH (FORCE)", conn).ExecuteNonQuery();
				// Using TEMPLATE template0 lets PostgreSQL accept the explicit UTF8 encoding
				// whatever template1's encoding is.
				new NpgsqlCommand("CREATE DATABASE " + dbName + " ENCODING 'UTF8' TEMPLATE template0", conn).ExecuteNonQuery();
			}
			string scripts = Path.Combine(RepositoryRoot(), "098_QuaneRen", "Data", "PostgreSQL", "Seller");
			// The scripts are decoded as code page 1251, so they must be stored in that encoding.
			Execute(dbName, File.ReadAllText(Path.Combine(scripts, "CreateShema.sql"), Encoding.GetEncoding(1251)));
			// Only Seller gets its data script; any other application gets just the MPDBINFO rows
			// naming it and version 4.17, which is what the system-type test reads.
			if (application == "Seller")
				Execute(dbName, File.ReadAllText(Path.Combine(scripts, "SellerData.sql"), Encoding.GetEncoding(1251)));
			else
				Execute(dbName, "INSERT INTO MPDBINFO (INFOKEY, INFOVAL) VALUES ('APPL', '" + application + "'), ('VER', '4.17');");
		}

		static string RepositoryRoot()
		{
			DirectoryInfo dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
			// Walks up from the test output folder to the first folder that holds 098_QuaneRen; if
			// no ancestor has it, dir ends up null and the return throws.
			while (dir != null && !Directory.Exists(Path.Combine(dir.FullName, "098_QuaneRen")))
				dir = dir.Parent;
			return dir.FullName;
		}

		static string ConnectionString(string dbName)
		{
			return "Host=127.0.0.1;Port=54329;Username=" + Login + ";Password=" + Password + ";Database=" + dbName;
		}

		public static void Execute(string dbName, string sql)
		{
			using (NpgsqlConnection conn = new NpgsqlConnection(ConnectionString(dbName)))
			{
				conn.Open();
				// A string with several statements runs as one batch on a connection opened for
				// this call only.
				new NpgsqlCommand(sql, conn).ExecuteNonQuery();
			}
		}

		public static object Scalar(string sql)
		{
			using (NpgsqlConnection conn = new NpgsqlConnection(ConnectionString(DbName)))
			{
				conn.Open();
				return new NpgsqlCommand(sql, conn).ExecuteScalar();
			}
		}
	}
}
