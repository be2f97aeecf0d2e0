/*
 * Runs one end-to-end sale on the till with the processing center running in the same process.
 * StartCenter recreates the center's PostgreSQL database, seeds the currency, client, card and
 * payment scheme rows, writes the settings file, and starts ProcessingManager. It then opens a
 * bonus account through the center's account port and posts 500.00 to it. The test builds a till
 * database whose pinpad subsystem uses a bank terminal pointed at that port, and drives the
 * SaleForm by keys. After each payment step it checks the account balance at the center, and the
 * finally block always stops the center.
 */
using System;
using System.Data;
using System.IO;
using System.Windows.Forms;
using Npgsql;
using QuaneRen.Devices;
using QuaneRen.Globals;
using QuaneRen.MP2003.CashDesk.CashDeskGUI;
using QuaneRen.MP2003.CashDesk.CashDeskSys;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.CashDesk.Globals;
using QuaneRen.MP2003.CashDesk.Globals.UserInterface;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.DataProviders.PostgreDataProvider;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.MP2003.ProcessingCenter;
using QuaneRen.MP2003.ProcessingCenter.AccountManagement;
using QuaneRen.MP2003.ProcessingCenter.Service;
using Xunit;
using CashProfile = QuaneRen.MP2003.CashDesk.Globals.CashProfile;

namespace CashDesk.Tests
{
	/// <summary>
	/// The till's terminal in subsystem 7 is 053 (the processing center's account terminal, bonus mode)
	/// on the processing center started in-process (wt_card_processing: currency 933, client 100 with card P100 and an
	/// account of 500.00, payment scheme 1 in 933). F4 pays from the card's account in the till's currency (SAREA 933).
	/// </summary>
	public class AccountTerminalTests
	{
		const string DbName = "wt_card_processing";

		/// <summary>
		/// Binds port 0 so the system picks a free loopback port, reads it, and releases it for the
		/// center to use.
		/// </summary>
		static int FreePort()
		{
			System.Net.Sockets.TcpListener probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
			probe.Start();
			int port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}

		/// <summary>The center as its program starts it (its settings file), with an account of 500.00 on card P100.</summary>
		static Guid StartCenter(int accountPort)
		{
			DBParam p = new DBParam();
			p.DBType = DBType.PostgreSQL;
			p.ServerLocation = "127.0.0.1:54329";
			p.DBName = DbName;
			p.Login = "quaneren";
			p.Password = "quaneren";
			using (NpgsqlConnection conn = new NpgsqlConnection(PostgrePublicHelper.BuildConnectionString(p) + "Database = postgres;"))
			{
				conn.Open();
				// FORCE drops the database even while connections from an earlier run remain.
				new NpgsqlCommand("DROP DATABASE IF EXISTS " + DbName + " WITH (FORCE)", conn).ExecuteNonQuery();
			}
			PostgrePublicHelper.CreateDb(p, SystemType.ProcessingServer);
			using (NpgsqlConnection conn = new NpgsqlConnection(PostgrePublicHelper.BuildConnectionString(p) + "Database = " + DbName + ";"))
			{
				conn.Open();
				// PCSERVERCFG is emptied and refilled, so the center runs with system id 5 as
				// root, serves accounts on accountPort, and has run-on-startup set.
				new NpgsqlCommand(string.Format(
					"DELETE FROM PCSERVERCFG;" +
					"INSERT INTO PCSERVERCFG (KEY, VALUE) VALUES ({0}, '5'), ({1}, '1'), ({2}, '{3}'), ({4}, '1');",
					SyncConst.PCServerCfg.SystemID, SyncConst.PCServerCfg.IsRootPC, SyncConst.PCServerCfg.PCServicePort, accountPort,
					SyncConst.PCServerCfg.RunOnStartup) +
					"INSERT INTO CURRENCY (CURRENCYID, CURRENCYNAME, CURRENCYRATE) VALUES (933, 'BYN', 1);" +
					"INSERT INTO ACCOUNTTYPE (ACCOUNTTYPEID, ACCOUNTTYPENAME, ACCOUNTTYPEVALUE, ACCOUNTKINDVALUE, MAXCREDIT) VALUES (10, 'Бонусный', 4, 1, 0);" +
					"INSERT INTO CLNTGRP (CLNTGRPID, CLNTGRPNAME, CLNTGRPTYPE) VALUES (1, 'Persons', 1);" +
					"INSERT INTO CLNT (CLNTID, CLNTGRPID, CLNTNAME, ISLOCKED) VALUES (100, 1, 'Ivanov', 0);" +
					"INSERT INTO DCARD (DCARDID, CLNTID, DCARDCODE, ISPAYMENT, LOCKED) VALUES ('P100', 100, 'P100', 1, 0);" +
					"INSERT INTO FIRM (FIRMID, FIRMNAME) VALUES (1, 'Shop');" +
					"INSERT INTO SAREA (SAREAID, SAREANAME, FIRMID) VALUES (1, 'Hall', 1);" +
					"INSERT INTO PAYMENTSCHEME (PAYMENTSCHEMEID, ITEMORDER, ACCOUNTTYPEID, CURRENCYID) VALUES (1, 1, 10, 933);", conn).ExecuteNonQuery();
			}
			string settingsPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ProcessingServer.xml");
			// Deleting the settings file before Init leaves only the parameters set below in it.
			File.Delete(settingsPath);
			FileSettings.Init(settingsPath);
			FileSettings.SetParameter("ProcessingManagerPort", FreePort());
			FileSettings.SetParameter(DBConst.dbType, DBType.PostgreSQL.ToString());
			FileSettings.SetParameter(DBConst.srvLocation, p.ServerLocation);
			FileSettings.SetParameter(DBConst.dbName, DbName);
			FileSettings.SetParameter(DBConst.login, p.Login);
			FileSettings.SetParameter(DBConst.psw, p.Password);
			ProcessingManager.Instance.Start();
			IAccountService accounts = AccountFactory.CreateRemoteService("127.0.0.1:" + accountPort, 30);
			// Opens an account of type 10 in currency 933 for client 100, matching the seeded
			// account type and payment scheme.
			Guid account = accounts.OpenAccount(10, 933, 100, "bonus P100", false);
			// Amounts are in hundredths: 50000 is the 500.00 balance, as the later checks show.
			accounts.ProcessDocument(new AddDocument(AccountDocSource.Posting, Guid.NewGuid(), account, 50000m), true);
			return account;
		}

		[Fact]
		public void F4PaysFromTheCardsAccountAtTheRunningCenterInTheTillsCurrency()
		{
			int accountPort = FreePort();
			Guid account = StartCenter(accountPort);
			IAccountService center = AccountFactory.CreateRemoteService("127.0.0.1:" + accountPort, 30);
			// Deleting this file lets the run start without one.
			File.Delete(AppDomain.CurrentDomain.BaseDirectory + "MpCpTerminalCancel_2.xml");
			SaleForm form = null;
			try
			{
				// Device 2 is a bank terminal selected by its driver id; parameter keys 4 and 5
				// carry the center's address and account port. The SAREA row gives the till
				// currency 933, the same as the account's.
				CashDeskDatabase till = TillDatabase.Create("wt_card_account",
					"INSERT INTO LOCALDEVICE (PROFILEID, DEVICEID, DEVICETYPE, DEVICENAME, PORTTYPE, PORTNUMBER, PORTADDRESS) VALUES (1, 2, "
						+ (int)DeviceType.BankTerminal + ", '65D65AA2-00BA-4a26-BAE9-AF684DDDED6D', " + (int)PortType.None + ", 0, '')",
					"INSERT INTO LOCALDEVICEPARAM (PROFILEID, DEVICEID, PARAMKEY, PARAMVALUE) VALUES (1, 2, 4, '127.0.0.1')",
					"INSERT INTO LOCALDEVICEPARAM (PROFILEID, DEVICEID, PARAMKEY, PARAMVALUE) VALUES (1, 2, 5, '" + accountPort + "')",
					"INSERT INTO LOCALSUBSYSTEM (PROFILEID, SUBSYSTEM, DEVICEID) VALUES (1, " + (int)Const.Subsystems.Pinpad + ", 2)",
					"INSERT INTO SAREA (SAREAID, SAREANAME, CURRENCYID) VALUES (1, 'Магазин', 933)");
				TillDatabase.UseSettings(till);
				IMPDataBase db = till.Open();
				// The cash profile must be loaded from the till database before the GUI starts,
				// because the GUI reads it.
				CashProfile.GetUniqueInstance().LoadSettings(db);
				db.Close();
				IUserInterface gui = new SimpleUserInterface();
				gui.InitGUI();
				gui.Start();
				form = (SaleForm)gui.MainGUIForm;
				form.InputText = "1";
				// Each key must be handled (ExecuteKey returns true) before the next input is set,
				// or the steps after it act on the wrong state.
				Assert.True(form.ExecuteKey(Keys.Enter));
				form.InputText = "2";
				Assert.True(form.ExecuteKey(Keys.F3));
				form.InputText = TillDatabase.Barcode;
				Assert.True(form.ExecuteKey(Keys.Enter));
				Receipt receipt = form.Receipt;
				// the receipt's client card, as F2 leaves it when the profile's discount module knows the card
				receipt.ReceiptDiscount = new DiscValues(0, "Ivanov", "", "", "", "", true) { Client = new Client(100, 1, null) { CardCode = "P100" } };

				// Paying 30 by F4 takes 3000 from 50000, leaving 47000.
				form.InputText = "30";
				Assert.True(form.ExecuteKey(Keys.F4));
				PaymentData paid = Assert.Single(receipt.Payments);
				Assert.Equal("P100", paid.CardPaymentParameters.CardNumber);
				Assert.Equal(47000m, center.GetAccountData(account).AccountSum.DecimalAmount);

				// F11 gives it back at the center
				Assert.True(form.ExecuteKey(Keys.F11));
				Assert.Empty(receipt.Payments);
				Assert.Equal(50000m, center.GetAccountData(account).AccountSum.DecimalAmount);

				// An empty input pays the rest and closes the receipt. The balance falls from
				// 50000 to 41000, so the rest was 90.00.
				form.InputText = "";
				Assert.True(form.ExecuteKey(Keys.F4));
				Assert.True(receipt.IsClosed);
				Assert.Equal(41000m, center.GetAccountData(account).AccountSum.DecimalAmount);
				// the payment row keeps the account document's id (TransactionInfo) in SALESBARC
				DataTable rows = form.DataHolder.LocalDB.GetDir(new PrepQuery("SELECT SALESBARC FROM SALES WHERE SALESTAG = 1 AND SALESNUM = "
					+ receipt.SystemNumber, new QueryParamCollection()), false);
				Assert.Equal(1, rows.Rows.Count);
				Assert.Equal(Assert.Single(receipt.Payments).CardPaymentParameters.TransactionInfo, Convert.ToString(rows.Rows[0]["SALESBARC"]));
			}
			finally
			{
				// Logout and device close run only when the form was created; the center is
				// stopped in every case.
				if (form != null)
				{
					CashDeskDomainService.GetUniqueInstance().Logout();
					DeviceManager.GetUniqueInstance().Close();
					form.Dispose();
				}
				ProcessingManager.Instance.Stop();
			}
		}
	}
}
