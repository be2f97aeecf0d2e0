/*
 * Closes sales on a Firebird till database through the cash-desk domain, with a register started
 * by TsrvClientsTests as the till's printer. It then prints the register's extended reports and
 * reads back the printed lines and the REPORTINFO numbers. Each test starts the register, sets
 * DbFile to its own file, builds the till with CreateTill, opens it with OpenTill and logs the
 * cashier in, in that order. In finally it logs out, closes the devices and moves the settings off
 * the till's file, because all of these are process-wide singletons.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using FirebirdSql.Data.FirebirdClient;
using QuaneRen.Devices;
using QuaneRen.Devices.Printers;
using QuaneRen.Globals;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.CashDesk.CashDeskSys;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.CashDesk.CashDeskSys.MessageService;
using QuaneRen.MP2003.CashDesk.Globals;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.MP2003.Globals.CashDesk.MessageService;
using TsrvRegister;
using Xunit;

// The till's singletons (profile, devices, settings file) are shared by the driver tests: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FiscalRegisters.Tests
{
	/// <summary>
	/// A sale closed through the till's domain on its Firebird database (098's script), printed on the
	/// software register 065 that the till's profile names, then the register's extended reports 1-3 (goods, cashiers,
	/// departments) that 065 builds through 099 from the till's SALES/SESS/CASHIER tables, their numbers kept in
	/// REPORTINFO.
	/// </summary>
	public class ExtReportsTests
	{
		const string Barcode = "4600000000017";
		const string Barcode2 = "4600000000024";
		// one database per test: the till keeps the last one connected
		static string DbFile = "/var/tmp/quaneren-fb/data/qr_fiscal_report.fdb";

		/// <summary>The interface the domain runs in: the logged-in cashier, messages kept.</summary>
		class TestDomain : IDomainCommon
		{
			/// <summary>
			/// Every domain message lands here and ShowDomainMessage returns false; tests assert
			/// the list is empty to show that the sale raised no message.
			/// </summary>
			public readonly List<string> Messages = new List<string>();
			CashDeskDomainService Domain { get { return CashDeskDomainService.GetUniqueInstance(); } }
			public int CurrentCashierId { get { return Domain.CurrentCashier.CashierId; } }
			public string CurrentCashierName { get { return Domain.CurrentCashier.CashierName; } }
			public bool CheckPermission(CashierPermissions pvg) { return Domain.CheckPermission(pvg); }
			/// <summary>
			/// Both permission checks go to the same domain check.
			/// </summary>
			public bool CheckPermissionNotRisePermissions(CashierPermissions pvg) { return Domain.CheckPermission(pvg); }
			public bool ShowDomainMessage(MessageType msgType, string message) { Messages.Add(message); return false; }
			public bool ShowDomainMessage(MessageType msgType, bool useStackMsg, string message) { return ShowDomainMessage(msgType, message); }
			public void CloseAllMessageForm() { }
			public void RunDomainAction(DomainActions action) { }
			/// <summary>
			/// Domain actions do nothing, and the variant that takes data returns null.
			/// </summary>
			public object[] RunDomainAction(DomainActions action, object extData) { return null; }
			public void ShowWait(string message) { }
			public void HideWait() { }
			public SessionInfo SessionInfo { get { return Domain.SessionInfo; } }
			public IDiscount DiscountLib { get { return Domain.DiscountLib; } }
			public DataBaseGateway.DataHolder DataHolder { get { return DataBaseGateway.DataHolder.GetUniqueInstance(); } }
			public DeviceManager DeviceManager { get { return DeviceManager.GetUniqueInstance(); } }
			public CashProfile CurrentCashProfile { get { return Domain.CurrentCashProfile; } }
		}

		/// <summary>The till's database: profile with 065 on the register as its printer, a cashier, one article.</summary>
		static void CreateTill(TsrvServer register, string driver = "JalveVik")
		{
			// Pooling is off, so each connection really closes; CreateDatabase with page size 4096
			// and its last argument true overwrites any file left at DbFile.
			FbConnectionStringBuilder b = new FbConnectionStringBuilder { DataSource = "127.0.0.1", Port = 30503, Database = DbFile, UserID = "SYSDBA", Password = "masterkey", Charset = "UTF8", Pooling = false };
			FbConnection.CreateDatabase(b.ConnectionString, 4096, true, true);
			List<string> statements = new List<string>();
			string script = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Scripts", "Firebird", "CreateShema.sql"), Encoding.UTF8);
			StringBuilder sql = new StringBuilder();
			// Block comments are stripped before splitting: on a comment opener the index jumps to
			// the slash of the closing mark, and the loop's increment steps past it.
			for (int i = 0; i < script.Length; i++)
			{
				if (script[i] == '/' && i + 1 < script.Length && script[i + 1] == '*')
				{
					i = script.IndexOf("*/", i + 2, StringComparison.Ordinal) + 1;
					continue;
				}
				sql.Append(script[i]);
			}
			// Statements are split on semicolons, so the script must have none inside a statement;
			// empty pieces and the script's COMMIT lines are dropped.
			statements.AddRange(sql.ToString().Split(';').Select(s => s.Trim()).Where(s => s.Length > 0 && !s.Equals("COMMIT", StringComparison.OrdinalIgnoreCase)));
			// The profile gets one printer device on the register's port over Ethernet, with the
			// register's serial and PIN under parameter keys 1 and 2, bound to the printer
			// subsystem; the two articles cost 45.00 and 62.50.
			statements.AddRange(new[]
			{
				"INSERT INTO CASHPROFILE (CASHPROFILEID, CASHPROFILENAME) VALUES (1, 'Касса')",
				"INSERT INTO LOCALPROFILE (PROFILEID, PROFILENAME, ISCURRENT, SAREAID, CASHDESKID, CASHDESKNAME, CASHPROFILEID, GUINAME) VALUES (1, 'Основной', 1, 1, 1, 'Касса 1', 1, 'Simple')",
				"INSERT INTO LOCALDEVICE (PROFILEID, DEVICEID, DEVICETYPE, DEVICENAME, PORTTYPE, PORTNUMBER, PORTADDRESS) VALUES (1, 1, "
					+ (int)DeviceType.Printer + ", '" + driver + "', " + (int)PortType.Ethernet + ", " + register.Port + ", '127.0.0.1')",
				"INSERT INTO LOCALDEVICEPARAM (PROFILEID, DEVICEID, PARAMKEY, PARAMVALUE) VALUES (1, 1, 1, '" + register.Serial + "')",
				"INSERT INTO LOCALDEVICEPARAM (PROFILEID, DEVICEID, PARAMKEY, PARAMVALUE) VALUES (1, 1, 2, '" + register.Pin + "')",
				"INSERT INTO LOCALSUBSYSTEM (PROFILEID, SUBSYSTEM, DEVICEID) VALUES (1, " + (int)Const.Subsystems.Printer + ", 1)",
				"INSERT INTO CASHIERGRP (CASHIERGRPID, CASHIERGRPNAME, CASHIERGRPDISABLED) VALUES (1, 'Кассиры', 0)",
				"INSERT INTO CASHIER (CASHIERID, CASHIERGRPID, CASHIERNAME, CASHIERKEY, CASHIERDISABLED, CASHIERSAREACONTROL) VALUES (10, 1, 'Иванова', '111', 0, 0)",
				"INSERT INTO ART (ARTID, ARTCODE, ARTNAME, ARTSNAME, GRPID) VALUES (1, 100, 'Молоко', 'Молоко', 1)",
				"INSERT INTO PACK (PACKID, ARTID, PACKNAME, ISDEFAULT, UNITID) VALUES (10, 1, 'бут.', 1, 1)",
				"INSERT INTO EXBARC (EXBARCID, EXBARCBODY, PACKID) VALUES (1, '" + Barcode + "', 10)",
				"INSERT INTO PACKPRC (PACKID, PRCLEVELID, PACKPRICE, PACKMINPRICE) VALUES (10, 1, 4500, 0)",
				"INSERT INTO ART (ARTID, ARTCODE, ARTNAME, ARTSNAME, GRPID) VALUES (2, 200, 'Хлеб', 'Хлеб', 1)",
				"INSERT INTO PACK (PACKID, ARTID, PACKNAME, ISDEFAULT, UNITID) VALUES (20, 2, 'шт.', 1, 1)",
				"INSERT INTO EXBARC (EXBARCID, EXBARCBODY, PACKID) VALUES (2, '" + Barcode2 + "', 20)",
				"INSERT INTO PACKPRC (PACKID, PRCLEVELID, PACKPRICE, PACKMINPRICE) VALUES (20, 1, 6250, 0)",
				// both articles in the sales area's department 5, as the data server syncs them
				"INSERT INTO SDEPT (SDEPTID, SAREAID, SDEPTNAME) VALUES (5, 1, 'Бакалея')",
				"INSERT INTO ARTSDEPT (ARTID, SDEPTID) VALUES (1, 5)",
				"INSERT INTO ARTSDEPT (ARTID, SDEPTID) VALUES (2, 5)"
			});
			using (FbConnection conn = new FbConnection(b.ConnectionString))
			{
				// All statements run in order on one connection, because later inserts refer to
				// rows that earlier ones create.
				conn.Open();
				foreach (string statement in statements)
				{
					using (FbCommand cmd = new FbCommand(statement, conn))
					{
						cmd.ExecuteNonQuery();
					}
				}
			}
		}

		/// <summary>REPORTINFO's number of a report (none yet: null).</summary>
		static object ReportNumber(int reportId)
		{
			// Builds its own connection string from the same values; with no REPORTINFO row
			// ExecuteScalar gives null, which Convert.ToInt32 would turn into 0.
			using (FbConnection conn = new FbConnection("data source=127.0.0.1;port number=30503;initial catalog=" + DbFile + ";user id=SYSDBA;password=masterkey;pooling=false"))
			{
				conn.Open();
				using (FbCommand cmd = new FbCommand("SELECT REPORTNUMBER FROM REPORTINFO WHERE REPORTID = " + reportId, conn))
				{
					return cmd.ExecuteScalar();
				}
			}
		}

		/// <summary>The till as 033 starts it on that database: settings, connection, profile, devices.</summary>
		static CashDeskDomainService OpenTill(out string settings)
		{
			// the settings 033 writes: the till's database, where 065 reads its reports through 099
			settings = Path.Combine(Path.GetTempPath(), "qr_fiscal_settings.xml");
			// The settings file is recreated so that the values below are the only ones in it.
			File.Delete(settings);
			FileSettings.Init(settings);
			FileSettings.SetParameter("dbTypeCashDesk", "dbFirebird");
			FileSettings.SetParameter("srvLocation", "127.0.0.1");
			FileSettings.SetParameter("dbName", "127.0.0.1/30503:" + DbFile);
			FileSettings.SetParameter("login", "SYSDBA");
			FileSettings.SetParameter("psw", "masterkey");

			// The same connection values go to the data holder directly, and it must connect
			// before LoadSettings reads the profile through holder.LocalDB.
			Hashtable con = new Hashtable();
			con[DBConst.dbType] = DBType.Firebird.ToString();
			con[DBConst.srvLocation] = "127.0.0.1";
			con[DBConst.dbName] = "127.0.0.1/30503:" + DbFile;
			con[DBConst.login] = "SYSDBA";
			con[DBConst.psw] = "masterkey";
			DataBaseGateway.DataHolder holder = DataBaseGateway.DataHolder.GetUniqueInstance();
			holder.Connect(con);
			CashDeskDomainService service = CashDeskDomainService.GetUniqueInstance();
			service.CurrentCashProfile.LoadSettings(holder.LocalDB);
			// 033's InitProfileInfo: the profile's printer is a software register
			service.CurrentCashProfile.IsRunLicensePks = true;
			// DeviceManager builds its devices from the loaded profile, so Init must come after
			// LoadSettings and after the flag above.
			DeviceManager.GetUniqueInstance().Init(service.CurrentCashProfile);
			return service;
		}

		[Fact]
		public void ExtReportsOfTheRegisterPrintTheTillsSaleAndCountTheirNumbers()
		{
			using (TsrvServer register = TsrvClientsTests.StartRegister(false))
			{
				// DbFile is set before CreateTill and OpenTill, which both read it, and
				// ReportNumber reads it again at the end.
				DbFile = "/var/tmp/quaneren-fb/data/qr_fiscal_report.fdb";
				CreateTill(register);
				string settings;
				CashDeskDomainService service = OpenTill(out settings);
				try
				{
					// Logs in cashier 10 by the CASHIERKEY inserted in CreateTill.
					service.Login("111", null);
					TestDomain ui = new TestDomain();
					// The report period starts a minute before the sale and, below, ends a minute
					// after it, leaving a minute to spare on each side.
					DateTime start = DateTime.Now.AddMinutes(-1);

					Receipt receipt = new Receipt(ui, Receipt.ReceiptType.Sale, 0);
					Assert.True(receipt.AddReceiptItem(Barcode, null, ArticleInputType.Scanner, false, true));
					Assert.True(receipt.AddReceiptItem(Barcode, null, ArticleInputType.Scanner, false, true));
					Assert.True(receipt.AddReceiptItem(Barcode2, null, ArticleInputType.Scanner, false, true));
					receipt.CurrentPaymentType = CashDeskPaymentType.Cash;
					// 2 x 45.00 + 62.50 = 152.50, paid 200.00 in cash
					Assert.True(receipt.Payment(new Money(20000), null, null, null));
					// 200.00 covers 152.50 with 47.50 change, so one payment closes the receipt;
					// the empty message list shows the domain reported nothing along the way.
					Assert.Empty(ui.Messages);
					Assert.True(receipt.IsClosed);
					Assert.Equal("1", receipt.FiscalNumber);                 // the register's first receipt

					IFiscalPrinter printer = DeviceManager.GetUniqueInstance().PrintManager.PrimaryPrinter;
					DateTime[] period = { start, DateTime.Now.AddMinutes(1) };
					// Report 1 is printed twice, so it appears as number 1 and then number 2;
					// reports 2 and 3 are printed once each.
					printer.PrintExtReport(1, period);
					printer.PrintExtReport(1, period);
					printer.PrintExtReport(2, period);
					printer.PrintExtReport(3, period);

					string[] printed = register.Printed;
					Assert.Contains(printed, l => l.Contains("ОТЧЕТ ПО ТОВАРАМ №1"));
					Assert.Contains(printed, l => l.Contains("ОТЧЕТ ПО ТОВАРАМ №2"));
					// the sale's two lines, read back from SALES as one goods line: name and count, barcode
					Assert.Contains(printed, l => l.StartsWith("LINE Молоко") && l.TrimEnd().EndsWith(" 2"));
					Assert.Contains(printed, l => l.StartsWith("LINE " + Barcode));
					Assert.Contains(printed, l => l.Contains("Иванова"));
					// the department report: the sale under its articles' department (SALESEXT 37), with its sum
					int department = Array.FindIndex(printed, l => l.Contains("Отдел 5"));
					Assert.True(department >= 0);
					Assert.Contains(printed.Skip(department + 1).Take(2), l => l.Contains("СУММА") && l.TrimEnd().EndsWith(" 152.50"));
					Assert.DoesNotContain(printed, l => l.Contains("Без отдела"));
					// the sums in roubles, one sale receipt, its cash payment (net of the change)
					Assert.Contains(printed, l => l.Contains("ОБЩАЯ СУММА") && l.TrimEnd().EndsWith(" 152.50"));
					Assert.Contains(printed, l => l.Contains("Чеков продаж:") && l.TrimEnd().EndsWith(" 1"));
					Assert.Contains(printed, l => l.Contains("Наличные:") && l.TrimEnd().EndsWith(" 152.50"));
					// No line may show 1.52, which is what 152.50 would become if the sum were
					// divided by 100 once more.
					Assert.DoesNotContain(printed, l => l.Contains("1.52"));
					// the next numbers are kept: goods 3, cashiers 2, departments 2
					Assert.Equal(3, Convert.ToInt32(ReportNumber(1)));
					Assert.Equal(2, Convert.ToInt32(ReportNumber(2)));
					Assert.Equal(2, Convert.ToInt32(ReportNumber(3)));
				}
				finally
				{
					// Cleanup runs even after a failed assertion: the cashier is logged out and
					// the devices are closed so the next test can open them again.
					service.Logout();
					DeviceManager.GetUniqueInstance().Close();
					// FileSettings is pointed at a path nothing here writes, so the next test no
					// longer reads this till's settings.
					FileSettings.Init(settings + ".none");
				}
			}
		}

		/// <summary>A sale paid partly by card; 065's cashier report takes the card off the waybill remainder.</summary>
		[Fact]
		public void TheCashierReportCountsACardPaymentOnlyOnce()
		{
			using (TsrvServer register = TsrvClientsTests.StartRegister(false))
			{
				// This test gets its own database file, as the field's comment requires.
				DbFile = "/var/tmp/quaneren-fb/data/qr_fiscal_cashiers.fdb";
				CreateTill(register);
				string settings;
				CashDeskDomainService service = OpenTill(out settings);
				try
				{
					service.Login("111", null);
					TestDomain ui = new TestDomain();
					DateTime start = DateTime.Now.AddMinutes(-1);

					Receipt receipt = new Receipt(ui, Receipt.ReceiptType.Sale, 0);
					Assert.True(receipt.AddReceiptItem(Barcode, null, ArticleInputType.Scanner, false, true));
					Assert.True(receipt.AddReceiptItem(Barcode, null, ArticleInputType.Scanner, false, true));
					Assert.True(receipt.AddReceiptItem(Barcode2, null, ArticleInputType.Scanner, false, true));
					// 152.50: 52.50 in cash, 100.00 by card
					receipt.CurrentPaymentType = CashDeskPaymentType.Cash;
					// 52.50 in cash leaves 100.00 open, and a card payment of exactly 100.00
					// closes the receipt with no change.
					Assert.True(receipt.Payment(new Money(5250), null, null, null));
					receipt.CurrentPaymentType = CashDeskPaymentType.Card;
					Assert.True(receipt.Payment(new Money(10000), null, null, null));
					Assert.Empty(ui.Messages);
					Assert.True(receipt.IsClosed);

					IFiscalPrinter printer = DeviceManager.GetUniqueInstance().PrintManager.PrimaryPrinter;
					// Only report 2, the cashier report, is printed here.
					printer.PrintExtReport(2, new DateTime[] { start, DateTime.Now.AddMinutes(1) });

					string[] printed = register.Printed;
					// Turnover is the full 152.50, and cash shows only the 52.50 actually paid in
					// cash.
					Assert.Contains(printed, l => l.Contains("Оборот:") && l.TrimEnd().EndsWith(" 152.50"));
					Assert.Contains(printed, l => l.Contains("Наличные:") && l.TrimEnd().EndsWith(" 52.50"));
					// the card's 100.00 is not counted again as a waybill remainder (labelled as cash)
					Assert.DoesNotContain(printed, l => l.Contains("Наличные:") && l.TrimEnd().EndsWith(" 100.00"));
					Assert.DoesNotContain(printed, l => l.Contains("ВСЕГО НАЛИЧНЫЕ") && l.TrimEnd().EndsWith(" 100.00"));
				}
				finally
				{
					service.Logout();
					DeviceManager.GetUniqueInstance().Close();
					FileSettings.Init(settings + ".none");
				}
			}
		}

		/// <summary>The till's sale on 064 (the v1 register) closes with the register's number.</summary>
		[Fact]
		public void TheTillsSaleOnTheV1RegisterClosesWithItsNumber()
		{
			// StartRegister(true) runs the other register variant, and the device row names a
			// different driver from the default.
			using (TsrvServer register = TsrvClientsTests.StartRegister(true))
			{
				DbFile = "/var/tmp/quaneren-fb/data/wt_till_register_v1.fdb";
				CreateTill(register, "MidaRex");
				string settings;
				CashDeskDomainService service = OpenTill(out settings);
				try
				{
					service.Login("111", null);
					TestDomain ui = new TestDomain();
					Receipt receipt = new Receipt(ui, Receipt.ReceiptType.Sale, 0);
					Assert.True(receipt.AddReceiptItem(Barcode, null, ArticleInputType.Scanner, false, true));
					receipt.CurrentPaymentType = CashDeskPaymentType.Cash;
					// 50.00 in cash for one milk at 45.00 closes the receipt with 5.00 change, and
					// the receipt gets the register's first number.
					Assert.True(receipt.Payment(new Money(5000), null, null, null));
					Assert.Empty(ui.Messages);
					Assert.True(receipt.IsClosed);
					Assert.Equal("1", receipt.FiscalNumber);
				}
				finally
				{
					service.Logout();
					DeviceManager.GetUniqueInstance().Close();
					FileSettings.Init(settings + ".none");
				}
			}
		}
	}
}
