/*
 * Builds a fresh PostgreSQL till database, opens it through MPBaseMediator and drives one
 * SimpleReceipt through two milk scans, a failed postponement and two payments, then checks the
 * till tables directly. CreateDatabase has to run first: it drops and recreates the database,
 * loads the cash-desk schema and inserts the profile, printer device and priced milk rows the
 * receipt looks up. Scalar reads the results over its own connection, so the assertions see only
 * what the receipt has written to the database.
 */
using System;
using System.Collections;
using System.IO;
using Npgsql;
using QuaneRen.Globals;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Wrappers;
using Xunit;

namespace ScoPlugin.Tests
{
	/// <summary>
	/// A receipt as the SCO kiosk's plug-in runs it through 113's SimpleReceipt: a fresh till database
	/// (qr_recv_sco: the PostgreSQL till script) whose current local profile has 038's emulator as primary printer,
	/// cash profile 1, cashier 1, milk (45.00) by barcode.
	/// </summary>
	public class WrapperSaleTests
	{
		private const string DbName = "qr_recv_sco";
		private const string Milk = "4600000000017";
		private const string Server = "Host=127.0.0.1;Port=54329;Username=quaneren;Password=quaneren;Pooling=false;";

		/// <summary>
		/// Drops with FORCE so sessions left open by an earlier run cannot block the drop;
		/// template0 gives an empty UTF8 database whatever the server's default template holds.
		/// </summary>
		private static void CreateDatabase()
		{
			using (NpgsqlConnection conn = new NpgsqlConnection(Server + "Database=postgres"))
			{
				conn.Open();
				new NpgsqlCommand("DROP DATABASE IF EXISTS " + DbName + " WITH (FORCE)", conn).ExecuteNonQuery();
				new NpgsqlCommand("CREATE DATABASE " + DbName + " ENCODING 'UTF8' TEMPLATE template0", conn).ExecuteNonQuery();
			}
			DirectoryInfo root = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
			// Walks up from the test binaries until a folder holding 098_QuaneRen appears; if none
			// exists, Parent ends as null and the loop throws.
			while (!Directory.Exists(Path.Combine(root.FullName, "098_QuaneRen")))
				root = root.Parent;
			using (NpgsqlConnection conn = new NpgsqlConnection(Server + "Database=" + DbName))
			{
				conn.Open();
				new NpgsqlCommand(File.ReadAllText(Path.Combine(root.FullName, "098_QuaneRen", "Data", "PostgreSQL", "CashDesk", "CreateShema.sql")), conn).ExecuteNonQuery();
				// The current local profile points its subsystem 1 at device 1, the emulator, and
				// uses cash profile 1; milk is found by its EXBARC barcode and priced at 4500 at
				// price level 1.
				new NpgsqlCommand(
					"INSERT INTO CASHPROFILE (CASHPROFILEID, CASHPROFILENAME) VALUES (1, 'SCO');" +
					"INSERT INTO LOCALPROFILE (PROFILEID, PROFILENAME, ISCURRENT, SAREAID, CASHDESKID, CASHDESKNAME, CASHPROFILEID) VALUES (1, 'SCO', 1, 1, 5, 'SCO 5', 1);" +
					"INSERT INTO LOCALDEVICE (PROFILEID, DEVICEID, DEVICETYPE, DEVICENAME) VALUES (1, 1, 1, 'BDA1C227-3FE0-4156-8929-00B5AF8CC025');" +
					"INSERT INTO LOCALSUBSYSTEM (PROFILEID, SUBSYSTEM, DEVICEID) VALUES (1, 1, 1);" +
					"INSERT INTO ART (ARTID, ARTCODE, ARTNAME, ARTSNAME, GRPID) VALUES (1, 100, 'Молоко', 'Молоко', 1);" +
					"INSERT INTO PACK (PACKID, ARTID, PACKNAME, ISDEFAULT, UNITID) VALUES (10, 1, 'бут.', 1, 1);" +
					"INSERT INTO EXBARC (EXBARCID, EXBARCBODY, PACKID) VALUES (1, '" + Milk + "', 10);" +
					"INSERT INTO PACKPRC (PACKID, PRCLEVELID, PACKPRICE, PACKMINPRICE) VALUES (10, 1, 4500, 0);", conn).ExecuteNonQuery();
			}
		}

		private static object Scalar(string sql)
		{
			using (NpgsqlConnection conn = new NpgsqlConnection(Server + "Database=" + DbName))
			{
				conn.Open();
				return new NpgsqlCommand(sql, conn).ExecuteScalar();
			}
		}

		[Fact]
		public void KioskOpensTheWorkDayAddsAnItemPaysAndClosesTheReceipt()
		{
			CreateDatabase();
			// The connection is described as the same DBConst keys the program's settings use.
			Hashtable con = new Hashtable();
			con[DBConst.dbType] = DBType.PostgreSQL.ToString();
			con[DBConst.srvLocation] = "127.0.0.1:54329";
			con[DBConst.dbName] = DbName;
			con[DBConst.login] = "quaneren";
			con[DBConst.psw] = "quaneren";
			MPBaseMediator db = new MPBaseMediator();
			db.Open(con, false, false);

			SimpleReceipt receipt = new SimpleReceipt(0, 1, 5, 1, "SCO", 0, db, SystemType.CashDesk, 1);
			Assert.True(receipt.Open());
			Assert.True(receipt.AddReceiptItem(Milk));
			Assert.True(receipt.AddReceiptItem(Milk));
			// Two scans of the same barcode at 4500 each: 2 × 4500 = 9000.
			Assert.Equal(new Money(9000L), receipt.ReceiptSum);

			// the discount date the host sets is the one the discounts see
			DateTime day = new DateTime(2020, 3, 1, 10, 0, 0);
			receipt.DiscountDateTime = day;
			Assert.Equal(day, receipt.DiscountDateTime);

			// postponing to a data server that can't be reached fails aloud, the receipt stays
			Assert.ThrowsAny<Exception>(() => receipt.SavePostponedRec("127.0.0.1:1", "s1"));
			Assert.True(receipt.IsOpen);

			// paying less keeps the receipt open for the rest
			receipt.Payment(new Money(5000L));
			Assert.True(receipt.IsOpen);
			// 9000 due − 5000 paid = 4000 still to pay.
			Assert.Equal(new Money(4000L), receipt.ReceiptRestSum);

			receipt.Payment(new Money(5000L));
			Assert.False(receipt.IsOpen);
			// 10000 paid against 9000 due closes the receipt and leaves 1000 as the rest.
			Assert.Equal(new Money(1000L), receipt.ReceiptRestSum);
			Assert.Equal(1L, Convert.ToInt64(Scalar("SELECT COUNT(*) FROM WORKDAY WHERE SAREAID = 1 AND SYSTEMID = 5")));
			// Closing wrote one SALES row per scan, two in all, under cashier 1 and the till's
			// work day.
			Assert.Equal(2L, Convert.ToInt64(Scalar("SELECT COUNT(*) FROM SALES WHERE SAREAID = 1 AND SYSTEMID = 5 AND CASHIERID = 1 AND SALESTAG = 0")));
			Assert.Equal(9000m, Convert.ToDecimal(Scalar("SELECT SUM(SALESSUM) FROM SALES WHERE SALESTAG = 0")));
		}
	}
}
