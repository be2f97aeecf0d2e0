using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using FirebirdSql.Data.FirebirdClient;
using QuaneRen.Devices;
using QuaneRen.Devices.BankTerminals;
using QuaneRen.Globals;
using QuaneRen.MP2003.CashDesk.CashDeskSys;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.Globals;

namespace BankTerminals.Tests
{
	/// <summary>
	/// The till the drivers run in: its Firebird database made by 098's CashDesk script (qr_bank_till) with a current
	/// profile, loaded as the cash desk loads it, and its settings file naming that database (dbType dbFirebird,
	/// as the drivers' counters read it).
	/// </summary>
	public static class Till
	{
		public const string Folder = "/var/tmp/quaneren-fb/data/";
		public static readonly string File = Folder + "qr_bank_till.fdb";

		static readonly Lazy<bool> Made = new Lazy<bool>(Make);
		static readonly string Settings = Path.Combine(Path.GetTempPath(), "qr_bank_bankterminals_" + Guid.NewGuid().ToString("N") + ".xml");

		/// <summary>The till is there and its settings file is the program's (a server started in the tests reads its own).</summary>
		public static void Ensure()
		{
			bool made = Made.Value;
			FileSettings.Init(Settings);
		}

		static bool Make()
		{
			string cs = ConnectionString();
			FbConnection.CreateDatabase(cs, 4096, true, true);
			using (FbConnection conn = new FbConnection(cs))
			{
				conn.Open();
				List<string> statements = ScriptStatements(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Scripts", "CreateShema.sql"));
				statements.Add("INSERT INTO CASHPROFILE (CASHPROFILEID, CASHPROFILENAME) VALUES (1, 'Касса')");
				statements.Add("INSERT INTO LOCALPROFILE (PROFILEID, PROFILENAME, ISCURRENT, SAREAID, CASHDESKID, CASHDESKNAME, CASHPROFILEID, GUINAME) "
					+ "VALUES (1, 'Основной', 1, 1, 5, 'Касса 5', 1, 'Simple')");
				foreach (string sql in statements)
				{
					using (FbCommand cmd = new FbCommand(sql, conn))
					{
						cmd.ExecuteNonQuery();
					}
				}
			}

			FileSettings.Init(Settings);
			FileSettings.SetParameter("dbType", "dbFirebird");
			FileSettings.SetParameter("srvLocation", "127.0.0.1");
			FileSettings.SetParameter("dbName", "127.0.0.1/30503:" + File);
			FileSettings.SetParameter("login", "SYSDBA");
			FileSettings.SetParameter("psw", "masterkey");

			Hashtable h = new Hashtable();
			h[DBConst.dbType] = DBType.Firebird.ToString();
			h[DBConst.srvLocation] = "127.0.0.1";
			h[DBConst.dbName] = "127.0.0.1/30503:" + File;
			h[DBConst.login] = "SYSDBA";
			h[DBConst.psw] = "masterkey";
			DataBaseGateway.DataHolder holder = DataBaseGateway.DataHolder.GetUniqueInstance();
			holder.Connect(h);
			CashDeskDomainService.GetUniqueInstance().CurrentCashProfile.LoadSettings(holder.LocalDB);
			return true;
		}

		static string ConnectionString()
		{
			FbConnectionStringBuilder b = new FbConnectionStringBuilder();
			b.DataSource = "127.0.0.1";
			b.Port = 30503;
			b.Database = File;
			b.UserID = "SYSDBA";
			b.Password = "masterkey";
			b.Charset = "UTF8";
			b.Pooling = false;
			return b.ConnectionString;
		}

		/// <summary>A new sale receipt of the till, its current one (the drivers read it while they pay).</summary>
		public static Receipt OpenReceipt()
		{
			return new Receipt(new TestDomain(), Receipt.ReceiptType.Sale, 0);
		}

		/// <summary>A single value the till's database answers.</summary>
		public static object Scalar(string sql)
		{
			using (FbConnection conn = new FbConnection(ConnectionString()))
			{
				conn.Open();
				using (FbCommand cmd = new FbCommand(sql, conn))
				{
					return cmd.ExecuteScalar();
				}
			}
		}

		/// <summary>The script's statements: comments dropped, split at ';', COMMIT left to autocommit.</summary>
		static List<string> ScriptStatements(string path)
		{
			string text = System.IO.File.ReadAllText(path, Encoding.UTF8);
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < text.Length; i++)
			{
				if (text[i] == '/' && i + 1 < text.Length && text[i + 1] == '*')
				{
					i = text.IndexOf("*/", i + 2, StringComparison.Ordinal) + 1;
					continue;
				}
				sb.Append(text[i]);
			}
			List<string> result = new List<string>();
			foreach (string part in sb.ToString().Split(';'))
			{
				string sql = part.Trim();
				if (sql.Length > 0 && !sql.Equals("COMMIT", StringComparison.OrdinalIgnoreCase))
				{
					result.Add(sql);
				}
			}
			return result;
		}

		/// <summary>
		/// The bank terminal driver the till finds under its name, with the settings given by their keys (strings or
		/// numbers) over its defaults.
		/// </summary>
		public static IBankTerminal Driver(string name, params object[] keysAndValues)
		{
			IBankTerminal driver = (IBankTerminal)DeviceInfo.GetDriver(DeviceType.BankTerminal, name);
			if (driver == null)
				throw new InvalidOperationException("no bank terminal driver " + name);
			Parameter[] parameters = driver.Parameters;
			for (int i = 0; i < keysAndValues.Length; i += 2)
			{
				int key = (int)keysAndValues[i];
				foreach (Parameter p in parameters)
				{
					if (p.Key == key)
					{
						if (keysAndValues[i + 1] is int)
							p.IntValue = (int)keysAndValues[i + 1];
						else
							p.StringValue = (string)keysAndValues[i + 1];
					}
				}
			}
			driver.Parameters = parameters;
			return driver;
		}

		/// <summary>A free TCP port of 127.0.0.1 (for a driver that listens itself).</summary>
		public static int FreePort()
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}
	}
}
