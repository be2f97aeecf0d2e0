using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using Npgsql;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.DataProviders.PostgreDataProvider;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.ProcessingCenter.AccountManagement;
using QuaneRen.MP2003.ProcessingCenter.Service;

namespace TSServer.Tests
{
	/// <summary>
	/// The processing center as 173 starts it (mono-service, in a folder of its own holding the test's DLLs, settings
	/// ProcessingServer.xml there) on a fresh ProcessingServer database (qr_ts_centerN and QR_TEST_DB_SUFFIX, 127.0.0.1:54329): a root
	/// center (system 5) whose account service starts with it on a free port; currency 1, the deposit account type 10,
	/// payment scheme 1, sales area 1, client 100 with the payment card 0001 and a deposit account holding the given sum.
	/// </summary>
	public sealed class CenterService : IDisposable
	{
		public const int ClientId = 100;
		private static int databases;
		private static bool clientChannel;
		public readonly string DbName = "qr_ts_center" + System.Threading.Interlocked.Increment(ref databases)
			+ Environment.GetEnvironmentVariable("QR_TEST_DB_SUFFIX");
		public readonly int AccountPort = GatePassTests.FreePort();
		private readonly string folder = Path.Combine(Path.GetTempPath(), "qr-ts-center-" + Guid.NewGuid().ToString("N"));
		private int pid;
		private readonly string cardCode;

		public CenterService(decimal sum) : this(sum, "0001")
		{
		}

		/// <param name="cardCode">The code card 0001 answers to (DCARDCODE).</param>
		public CenterService(decimal sum, string cardCode)
		{
			this.cardCode = cardCode;
			string connection = "Host=127.0.0.1;Port=54329;Username=quaneren;Password=quaneren;Database=";
			using (NpgsqlConnection conn = new NpgsqlConnection(connection + "postgres"))
			{
				conn.Open();
				new NpgsqlCommand("DROP DATABASE IF EXISTS " + DbName + " WITH (FORCE)", conn).ExecuteNonQuery();
			}
			DBParam p = new DBParam();
			p.DBType = DBType.PostgreSQL;
			p.ServerLocation = "127.0.0.1:54329";
			p.DBName = DbName;
			p.Login = "quaneren";
			p.Password = "quaneren";
			PostgrePublicHelper.CreateDb(p, SystemType.ProcessingServer);
			using (NpgsqlConnection conn = new NpgsqlConnection(connection + DbName))
			{
				conn.Open();
				new NpgsqlCommand(string.Format(
					"DELETE FROM PCSERVERCFG;" +
					"INSERT INTO PCSERVERCFG (KEY, VALUE) VALUES ({0}, '5'), ({1}, '1'), ({2}, '{3}'), ({4}, '1');",
					SyncConst.PCServerCfg.SystemID, SyncConst.PCServerCfg.IsRootPC, SyncConst.PCServerCfg.PCServicePort, AccountPort,
					SyncConst.PCServerCfg.RunOnStartup) +
					"INSERT INTO CURRENCY (CURRENCYID, CURRENCYNAME, CURRENCYRATE) VALUES (1, 'RUB', 1);" +
					"INSERT INTO ACCOUNTTYPE (ACCOUNTTYPEID, ACCOUNTTYPENAME, ACCOUNTTYPEVALUE, ACCOUNTKINDVALUE, MAXCREDIT) VALUES (10, 'Deposit', 4, 1, 0);" +
					"INSERT INTO CLNTGRP (CLNTGRPID, CLNTGRPNAME, CLNTGRPTYPE) VALUES (1, 'Persons', 1);" +
					"INSERT INTO CLNT (CLNTID, CLNTGRPID, CLNTNAME, ISLOCKED) VALUES (100, 1, 'Ivanov', 0);" +
					"INSERT INTO DCARD (DCARDID, CLNTID, DCARDCODE, ISPAYMENT, LOCKED) VALUES ('0001', 100, '" + cardCode + "', 1, 0);" +
					"INSERT INTO FIRM (FIRMID, FIRMNAME) VALUES (1, 'Shop');" +
					"INSERT INTO SAREA (SAREAID, SAREANAME, FIRMID) VALUES (1, 'Hall', 1);" +
					"INSERT INTO PAYMENTSCHEME (PAYMENTSCHEMEID, ITEMORDER, ACCOUNTTYPEID, CURRENCYID) VALUES (1, 1, 10, 1);", conn).ExecuteNonQuery();
			}

			Directory.CreateDirectory(folder);
			foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory))
			{
				string extension = Path.GetExtension(file);
				if (extension == ".dll" || extension == ".exe" || extension == ".config")
					File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
			}
			File.WriteAllText(Path.Combine(folder, "ProcessingServer.xml"), "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<Settings>\n" +
				GatePassTests.Parameter("ProcessingManagerPort", GatePassTests.FreePort()) + GatePassTests.Parameter(DBConst.dbType, DBType.PostgreSQL) +
				GatePassTests.Parameter(DBConst.srvLocation, p.ServerLocation) + GatePassTests.Parameter(DBConst.dbName, DbName) +
				GatePassTests.Parameter(DBConst.login, p.Login) + GatePassTests.Parameter(DBConst.psw, p.Password) + "</Settings>\n");
			lock (typeof(CenterService))
			{
				// A client channel of its own name: TsService registers the unnamed one.
				if (!clientChannel)
					ChannelServices.RegisterChannel(new TcpClientChannel(new Hashtable { { "name", "qr-ts-center" } }, null), false);
				clientChannel = true;
			}

			string lockFile = Path.Combine(folder, "center.lock");
			ProcessStartInfo start = new ProcessStartInfo("mono-service", "-l:" + lockFile + " -d:" + folder + " " +
				Path.Combine(folder, "QuaneRen.MP2003.ProcessingServer.exe"));
			start.UseShellExecute = false;
			start.EnvironmentVariables["MONO_IOMAP"] = "all";
			Process.Start(start).WaitForExit(20000);
			if (!TsService.WaitFor(() => File.Exists(lockFile), 20))
				throw new InvalidOperationException("the processing center did not start");
			pid = int.Parse(File.ReadAllText(lockFile).Trim());

			// Ready when its account service takes the client's account.
			Guid account = Guid.Empty;
			if (!TsService.WaitFor(() => Try(() => account = Accounts().OpenAccount(10, 1, ClientId, "deposit 0001", false)), 60))
				throw new InvalidOperationException("the account service does not answer");
			Accounts().ProcessDocument(new AddDocument(AccountDocSource.Posting, Guid.NewGuid(), account, sum), true);
		}

		public IAccountService Accounts()
		{
			return AccountFactory.CreateRemoteService("127.0.0.1:" + AccountPort, 30);
		}

		/// <summary>
		/// What card 0001's deposit account holds (057, the accounts of its payment scheme). 057 GetAccountSum gives the
		/// account's credit and debit turnover: ACCOUNTTRANS rows of ACTIONTYPE 1 and 2, and a payment's row is 3 (Sale).
		/// </summary>
		public decimal Sum()
		{
			return Accounts().LoadAccounts(cardCode, 1, true).Single().AccountSum.DecimalAmount;
		}

		public long Scalar(string sql)
		{
			using (NpgsqlConnection conn = new NpgsqlConnection("Host=127.0.0.1;Port=54329;Username=quaneren;Password=quaneren;Database=" + DbName))
			{
				conn.Open();
				return Convert.ToInt64(new NpgsqlCommand(sql, conn).ExecuteScalar());
			}
		}

		public void Dispose()
		{
			if (pid != 0)
			{
				Process.Start("kill", "-TERM " + pid).WaitForExit();
				TsService.WaitFor(() => !Directory.Exists("/proc/" + pid), 40);
			}
			Directory.Delete(folder, true);
		}

		private static bool Try(Action action)
		{
			try
			{
				action();
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}
	}
}
