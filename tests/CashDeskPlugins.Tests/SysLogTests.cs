using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Linq;
using QuaneRen.Globals;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.CashDesk.CashDeskSys;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.MP2003.MPLog;
using Xunit;

namespace CashDeskPlugins.Tests
{
	/// <summary>
	/// 027's part: the till's events go through the event center to ECCSysLog, which writes a
	/// SYSLOG row of the till's database through MPDatabaseLog, as 033 sets it up (028's part: EventTests).
	/// </summary>
	public class SysLogTests
	{
		const string Milk = "4600000000017";

		static readonly Lazy<CashDeskDatabase> Database = new Lazy<CashDeskDatabase>(() => new CashDeskDatabase("qr_plug_syslog", Till.Rows(
			"INSERT INTO CASHPROFILESPVG (CASHPROFILEID, CASHPROFILESPVGKEY, CASHPROFILESPVGVALUE) VALUES (1, " + (int)CashSPvg.DiscountName + ", 'Стандартная скидка')",
			"INSERT INTO ART (ARTID, ARTCODE, ARTNAME, ARTSNAME, GRPID, OFFERID) VALUES (1, 100, 'Молоко', 'Молоко', 1, NULL)",
			"INSERT INTO PACK (PACKID, ARTID, PACKNAME, ISDEFAULT, UNITID) VALUES (10, 1, 'бут.', 1, 1)",
			"INSERT INTO EXBARC (EXBARCID, EXBARCBODY, PACKID) VALUES (1, '" + Milk + "', 10)",
			"INSERT INTO PACKPRC (PACKID, PRCLEVELID, PACKPRICE, PACKMINPRICE) VALUES (10, 1, 5000, 0)")));

		/// <summary>The journal writer 033 adds at its start, on the till's database named in the program's settings.</summary>
		static MPDatabaseLog StartJournal()
		{
			FileSettings.Init(Path.Combine(Path.GetTempPath(), "qr_plug_syslog-" + Guid.NewGuid().ToString("N") + ".xml"));
			foreach (DictionaryEntry de in Database.Value.ConParam())
			{
				FileSettings.SetParameter((string)de.Key, (string)de.Value);
			}
			MPDatabaseLog writer = new MPDatabaseLog();
			Log.AddWriterToList(writer);
			return writer;
		}

		static DataRow[] Rows(CashDeskEvents code)
		{
			IMPDataBase db = Database.Value.Open();
			try
			{
				return db.GetDir("SYSLOG", 0, "EVENTCODE=" + (int)code, "SEQ").Rows.Cast<DataRow>().ToArray();
			}
			finally
			{
				db.Close();
			}
		}

		[Fact]
		public void ALoginAndACommittedReceiptGiveSysLogRows()
		{
			MPDatabaseLog writer = StartJournal();
			Receipt receipt;
			try
			{
				Till till = Till.Start(Database.Value);
				try
				{
					receipt = new Receipt(till, Receipt.ReceiptType.Sale, 2);
					Assert.True(receipt.AddReceiptItem(Milk, null, ArticleInputType.Scanner, false, true));
					receipt.CurrentPaymentType = CashDeskPaymentType.Cash;
					Assert.True(receipt.Payment(new Money(5000), null, null, null));
				}
				finally
				{
					till.Stop();
				}
			}
			finally
			{
				Log.ClearWritersList();
				writer.Close();
			}

			// login: the cashier's code and name, under the profile's till and sales area
			DataRow login = Rows(CashDeskEvents.APP_CashierLogin).Single();
			Assert.Equal("10:Иванова:", login["EVENTDATA"]);
			Assert.Equal(3, Convert.ToInt32(login["SYSTEMID"]));
			Assert.Equal(7, Convert.ToInt32(login["SAREAID"]));
			Assert.Equal(10, Convert.ToInt32(login["CASHIERID"]));
			// the committed receipt: its number and slot (one-based); the receipt-only tail adds a separator
			DataRow committed = Rows(CashDeskEvents.APP_ReceiptCommited).Single();
			Assert.Equal(receipt.SystemNumber + ":3:", committed["EVENTDATA"]);
			Assert.Equal(10, Convert.ToInt32(committed["CASHIERID"]));
			// the logout is journalled before the profile forgets its cashier
			Assert.Equal("10:Иванова:", Rows(CashDeskEvents.APP_CashierLogout).Single()["EVENTDATA"]);
		}
	}
}
