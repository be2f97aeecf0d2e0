using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Npgsql;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;

// FileSettings and the program's singletons are process-wide: the tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace DocManager.Tests
{
	/// <summary>
	/// A fresh Seller database from the shipped scripts (firm 1, sale area 1 with warehouse 1 and price
	/// level 1, supplier 10, articles 100 Milk (pieces, pack 1000) and 101 Cheese (weight, pack 1010), user
	/// Petrenko with password 1234 who may view and create invoices and article requests and make invoices, relocations
	/// and tax bills (by expenditure and by receipt) on a basis, user Sidorenko with password 5678 who may only view
	/// invoices), a database of another system
	/// (MPDBINFO APPL ScaleManager), and the program's DocManager.xml beside the test host.
	/// </summary>
	public class SellerDb : IDisposable
	{
		public static readonly string DbName = "qr_docmanager_seller" + Environment.GetEnvironmentVariable("QR_TEST_DB_SUFFIX");
		public static readonly string OtherDbName = "qr_docmanager_other" + Environment.GetEnvironmentVariable("QR_TEST_DB_SUFFIX");

		public SellerDb()
		{
			CreateDb(DbName, "Seller");
			CreateDb(OtherDbName, "ScaleManager");
			Execute(DbName,
				"INSERT INTO FIRM (FIRMID, FIRMNAME, JURIDICALADDR, TAXIDENTNUM) VALUES (1, 'Shop Ltd', 'Main st. 1', 'T1');" +
				"INSERT INTO PRCLEVEL (PRCLEVELID, PRCLEVELNAME) VALUES (1, 'Retail');" +
				"INSERT INTO WAREHOUSE (WAREHOUSEID, WAREHOUSENAME) VALUES (1, 'Main store');" +
				"INSERT INTO SAREA (SAREAID, SAREANAME, FIRMID, PRCLEVELID, WAREHOUSEID) VALUES (1, 'Shop 1', 1, 1, 1);" +
				"INSERT INTO COMPANY (COMPANYID, COMPANYNAME, COMPANYSNAME, TAXIDENTNUM) VALUES (10, 'Dairy Farm', 'Dairy', 'T10');" +
				"INSERT INTO UNIT (UNITID, UNITNAME) VALUES (1, 'pcs'), (2, 'kg');" +
				"INSERT INTO TAXGRP (TAXGRPID, TAXGRPNAME, TAXGRPRATE) VALUES (1, 'VAT 20', 2000);" +
				"INSERT INTO GRP (GRPID, GRPNAME) VALUES (1, 'Dairy');" +
				"INSERT INTO ART (ARTID, ARTCODE, ARTNAME, TAXGRPID) VALUES (100, 100, 'Milk', 1), (101, 101, 'Cheese', 1);" +
				"INSERT INTO PACK (PACKID, ARTID, UNITID, PACKNAME, PACKDTYPE, ISDEFAULT) VALUES (1000, 100, 1, 'Milk 1 l', 1, 1), (1010, 101, 2, 'Cheese kg', 0, 1);" +
				"INSERT INTO SAUSERPROFILE (SAUSERPROFILEID, SAUSERPROFILENAME) VALUES (1, 'Storekeeper'), (2, 'Viewer');" +
				"INSERT INTO SAUSER (SAUSERID, SAUSERNAME, SAUSERPASSWORD, SAUSERPROFILEID) VALUES (1, 'Petrenko', '1234', 1), (2, 'Sidorenko', '5678', 2);" +
				// rights: 1000 + document type, View 1, Create 2, CreateOnBasis 64, CreateOwn 128, CreateOpID 512
				"INSERT INTO SAUSERPVG (SAUSERPROFILEID, SAUSERPVGKEY, SAUSERPVGVALUE) VALUES (1, 1001, 67), (1, 58, 3), (1, 61, 1), " +
				"(1, 1004, 1), (1, 1007, 1), (1, 1008, 641), (1, 1011, 65), (2, 1001, 1);");
			UseDatabase(DbName);
		}

		/// <summary>The settings file is in the test host's folder, not ours: it goes with the tests.</summary>
		public void Dispose()
		{
			File.Delete(SettingsPath);
		}

		/// <summary>The program's settings file: DocManager.xml in the folder it starts from.</summary>
		public static string SettingsPath
		{
			get { return Path.Combine(Application.StartupPath, "DocManager.xml"); }
		}

		/// <summary>Points DocManager.xml at the database.</summary>
		public static void UseDatabase(string dbName)
		{
			File.Delete(SettingsPath);
			FileSettings.Init(SettingsPath);
			FileSettings.SetParameter(DBConst.dbType, DBType.PostgreSQL.ToString());
			FileSettings.SetParameter(DBConst.srvLocation, "127.0.0.1:54329");
			FileSettings.SetParameter(DBConst.dbName, dbName);
			FileSettings.SetParameter(DBConst.login, "quaneren");
			FileSettings.SetParameter(DBConst.psw, "quaneren", true);
		}

		static void CreateDb(string dbName, string application)
		{
			using (NpgsqlConnection conn = new NpgsqlConnection(ConnectionString("postgres")))
			{
				conn.Open();
				new NpgsqlCommand("DROP DATABASE IF EXISTS " + dbName + " WITH (FORCE)", conn).ExecuteNonQuery();
				new NpgsqlCommand("CREATE DATABASE " + dbName + " ENCODING 'UTF8' TEMPLATE template0", conn).ExecuteNonQuery();
			}
			// another test class's database of this name was dropped under its pooled connections
			NpgsqlConnection.ClearAllPools();
			string scripts = Path.Combine(RepositoryRoot(), "098_QuaneRen", "Data", "PostgreSQL", "Seller");
			Execute(dbName, File.ReadAllText(Path.Combine(scripts, "CreateShema.sql"), Encoding.GetEncoding(1251)));
			if (application == "Seller")
				Execute(dbName, File.ReadAllText(Path.Combine(scripts, "SellerData.sql"), Encoding.GetEncoding(1251)));
			else
				Execute(dbName, "INSERT INTO MPDBINFO (INFOKEY, INFOVAL) VALUES ('APPL', '" + application + "'), ('VER', '4.17');");
		}

		static string RepositoryRoot()
		{
			DirectoryInfo dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
			while (dir != null && !Directory.Exists(Path.Combine(dir.FullName, "098_QuaneRen")))
				dir = dir.Parent;
			return dir.FullName;
		}

		static string ConnectionString(string dbName)
		{
			return "Host=127.0.0.1;Port=54329;Username=quaneren;Password=quaneren;Database=" + dbName;
		}

		public static void Execute(string dbName, string sql)
		{
			using (NpgsqlConnection conn = new NpgsqlConnection(ConnectionString(dbName)))
			{
				conn.Open();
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
