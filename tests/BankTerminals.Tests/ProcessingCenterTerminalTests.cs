using System;
using System.IO;
using Npgsql;
using QuaneRen.Devices;
using QuaneRen.Devices.BankTerminals;
using QuaneRen.Globals;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.CashDesk.CashDeskSys;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.CashDesk.Globals;
using QuaneRen.MP2003.DataProviders.PostgreDataProvider;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.MP2003.ProcessingCenter;
using QuaneRen.MP2003.ProcessingCenter.AccountManagement;
using QuaneRen.MP2003.ProcessingCenter.Service;
using Xunit;

namespace BankTerminals.Tests
{
	/// <summary>
	/// The processing center (173 → 109) started in-process on a fresh ProcessingServer database (qr_bank_processing),
	/// as tests/ProcessingCenter.Tests starts it: a root center (system 5), currency 1, the deposit account type 10,
	/// client 100 with payment card P100 and an account of 500.00 on it, payment scheme 1.
	/// </summary>
	public class ProcessingCenterRunning : IDisposable
	{
		public const string DbName = "qr_bank_processing";
		public readonly int AccountPort = Till.FreePort();
		public readonly Guid AccountId;

		public ProcessingCenterRunning()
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
				new NpgsqlCommand("DROP DATABASE IF EXISTS " + DbName + " WITH (FORCE)", conn).ExecuteNonQuery();
			}
			PostgrePublicHelper.CreateDb(p, SystemType.ProcessingServer);
			using (NpgsqlConnection conn = new NpgsqlConnection(PostgrePublicHelper.BuildConnectionString(p) + "Database = " + DbName + ";"))
			{
				conn.Open();
				new NpgsqlCommand(string.Format(
					"DELETE FROM PCSERVERCFG;" +
					"INSERT INTO PCSERVERCFG (KEY, VALUE) VALUES ({0}, '5'), ({1}, '1'), ({2}, '{3}'), ({4}, '1');",
					SyncConst.PCServerCfg.SystemID, SyncConst.PCServerCfg.IsRootPC, SyncConst.PCServerCfg.PCServicePort, AccountPort,
					SyncConst.PCServerCfg.RunOnStartup) +
					"INSERT INTO CURRENCY (CURRENCYID, CURRENCYNAME, CURRENCYRATE) VALUES (1, 'RUB', 1);" +
					"INSERT INTO ACCOUNTTYPE (ACCOUNTTYPEID, ACCOUNTTYPENAME, ACCOUNTTYPEVALUE, ACCOUNTKINDVALUE, MAXCREDIT) VALUES (10, 'Бонусный', 4, 1, 0);" +
					"INSERT INTO CLNTGRP (CLNTGRPID, CLNTGRPNAME, CLNTGRPTYPE) VALUES (1, 'Persons', 1);" +
					"INSERT INTO CLNT (CLNTID, CLNTGRPID, CLNTNAME, ISLOCKED) VALUES (100, 1, 'Ivanov', 0);" +
					"INSERT INTO DCARD (DCARDID, CLNTID, DCARDCODE, ISPAYMENT, LOCKED) VALUES ('P100', 100, 'P100', 1, 0);" +
					"INSERT INTO FIRM (FIRMID, FIRMNAME) VALUES (1, 'Shop');" +
					"INSERT INTO SAREA (SAREAID, SAREANAME, FIRMID) VALUES (1, 'Hall', 1);" +
					"INSERT INTO PAYMENTSCHEME (PAYMENTSCHEMEID, ITEMORDER, ACCOUNTTYPEID, CURRENCYID) VALUES (1, 1, 10, 1);", conn).ExecuteNonQuery();
			}

			// The server reads its own settings file when it starts; the till's is the program's again afterwards.
			string settingsPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ProcessingServer.xml");
			File.Delete(settingsPath);
			FileSettings.Init(settingsPath);
			FileSettings.SetParameter("ProcessingManagerPort", Till.FreePort());
			FileSettings.SetParameter(DBConst.dbType, DBType.PostgreSQL.ToString());
			FileSettings.SetParameter(DBConst.srvLocation, p.ServerLocation);
			FileSettings.SetParameter(DBConst.dbName, DbName);
			FileSettings.SetParameter(DBConst.login, p.Login);
			FileSettings.SetParameter(DBConst.psw, p.Password);
			ProcessingManager.Instance.Start();

			IAccountService accounts = Accounts();
			AccountId = accounts.OpenAccount(10, 1, 100, "bonus P100", false);
			accounts.ProcessDocument(new AddDocument(AccountDocSource.Posting, Guid.NewGuid(), AccountId, 50000m), true);
		}

		public IAccountService Accounts()
		{
			return AccountFactory.CreateRemoteService("127.0.0.1:" + AccountPort, 30);
		}

		public decimal Balance()
		{
			return Accounts().GetAccountData(AccountId).AccountSum.DecimalAmount;
		}

		public void Dispose()
		{
			ProcessingManager.Instance.Stop();
		}
	}

	/// <summary>
	/// 053 (the processing-center terminal) on the running processing center: a bonus payment by the
	/// receipt's client card, its refund, the card's accounts; a payment the center did not answer is kept and its
	/// cancel sent at the next Init.
	/// </summary>
	public class ProcessingCenterTerminalTests : IClassFixture<ProcessingCenterRunning>
	{
		const string DriverName = "65D65AA2-00BA-4a26-BAE9-AF684DDDED6D";
		static readonly TransactionInfoParameter[] NoExt = new TransactionInfoParameter[0];
		readonly ProcessingCenterRunning center;

		public ProcessingCenterTerminalTests(ProcessingCenterRunning center)
		{
			this.center = center;
		}

		IBankTerminal Driver(int port)
		{
			return Till.Driver(DriverName, 10, BankTerminalTransactionMode.Bonus.BankTerminalTransactionModeToString(), 2, "PC-1",
				4, "127.0.0.1", 5, port, 7, 10, 8, 1);
		}

		[Fact]
		public void BonusPaymentRefundAccountsAndAKeptCancelSentAtTheNextInit()
		{
			Till.Ensure();
			Receipt receipt = Till.OpenReceipt();
			receipt.ReceiptDiscount = new DiscValues(1, "Карта клиента", "", "", "", "", false) { Client = new Client(100, 1, null) { CardCode = "P100" } };
			// the driver keeps it as the program's folder name followed by the file's
			string keptCancel = AppDomain.CurrentDomain.BaseDirectory + "MpCpTerminalCancel_77.xml";
			File.Delete(keptCancel);
			try
			{
				IBankTerminal driver = Driver(center.AccountPort);
				driver.Open(new Port(PortType.None));
				driver.Init(1, 5, 1, 77);

				PaymentParameters paid = driver.ExecuteTransaction(new Money(12000L), null, TransactionType.BonusPayment, NoExt, 120m, 1, 2);
				Assert.Equal("P100", paid.CardNumber);
				Assert.Equal("PC-1", paid.MFO);
				Assert.Equal(38000m, center.Balance());

				driver.ExecuteTransaction(new Money(2000L), paid, TransactionType.BonusPaymentRefund, NoExt, 20m, 1, 2);
				Assert.Equal(40000m, center.Balance());

				AccountInfo info = Assert.Single(driver.GetAccountsInfo("P100"));
				Assert.Equal("Бонусный", info.AccountName);
				Assert.Equal(new Money(40000L), info.AccountSumma);

				// the center is not reached: the payment is kept for cancelling, and the next Init sends the cancel
				IBankTerminal unreachable = Driver(Till.FreePort());
				unreachable.Open(new Port(PortType.None));
				unreachable.Init(1, 5, 1, 77);
				Assert.Throws<DeviceException>(() => unreachable.ExecuteTransaction(new Money(1000L), null, TransactionType.BonusPayment, NoExt, 10m, 1, 2));
				Assert.True(File.Exists(keptCancel));

				driver.Init(1, 5, 1, 77);
				Assert.False(File.Exists(keptCancel));
				Assert.Equal(40000m, center.Balance());
			}
			finally
			{
				receipt.CancelReceipt();
				File.Delete(keptCancel);
			}
		}
	}
}
