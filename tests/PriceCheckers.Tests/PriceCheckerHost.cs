using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using Npgsql;
using QuaneRen.Globals;
using QuaneRen.MP2003.DataProviders.PostgreDataProvider;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.ServiceInterfaces;
using QuaneRen.MP2003.MobileDataServer.Service;

namespace PriceCheckers.Tests
{
	/// <summary>
	/// The mobile data server's price checkers as it hosts them: a fresh database (qr_pricechecker_mds) named in the settings
	/// file with the directories the checkers read: the till's (the CashDesk script: goods, cash profile and its display
	/// flags, the local profile the receipt wrappers take), the cards' (their tables as in the Seller script: a discount
	/// card of a client in a loyalty club) and the server's own (the MobileDataServer script's MDSCLIENT: the checker at
	/// 127.0.0.1 is a device of sales area 1; MDSICHECKCFG: each service's port and cash profile). The plug-ins are
	/// started as 082's Plugin starts them.
	/// </summary>
	public class PriceCheckerHost : IDisposable
	{
		public const string DbName = "qr_pricechecker_mds";
		public const string CardCode = "7770001";
		public const string Milk = "4600000000017";
		public const string MilkName = "Молоко пастеризованное отборное 3,2% 930 мл";
		public const string MilkShortName = "Молоко пастеризованное 3,2%";

		static readonly string[] SellerTables = {
			"FIRM", "LOYALTYCLUB", "DCARD", "CLNT", "CLNTGRP", "SAREACLNTGRP", "BONUS", "CLNTSUM" };

		public readonly int NewlandPort = FreePort();
		public readonly int ScantechPort = FreePort();
		public readonly int ICheckPort = FreePort();
		public readonly int AndroidPort = FreePort();
		readonly List<IMDSServiceProvider> providers = new List<IMDSServiceProvider>();
		readonly DBParam db = new DBParam();

		public PriceCheckerHost()
		{
			db.DBType = DBType.PostgreSQL;
			db.ServerLocation = "127.0.0.1:54329";
			db.DBName = DbName;
			db.Login = "quaneren";
			db.Password = "quaneren";
			using (NpgsqlConnection conn = new NpgsqlConnection(PostgrePublicHelper.BuildConnectionString(db) + "Database = postgres;"))
			{
				conn.Open();
				new NpgsqlCommand("DROP DATABASE IF EXISTS " + DbName + " WITH (FORCE)", conn).ExecuteNonQuery();
				new NpgsqlCommand("CREATE DATABASE " + DbName + " ENCODING 'UTF8' TEMPLATE template0", conn).ExecuteNonQuery();
			}
			string scripts = Path.Combine(RepositoryRoot(), "098_QuaneRen", "Data", "PostgreSQL");
			Execute(File.ReadAllText(Path.Combine(scripts, "CashDesk", "CreateShema.sql")));
			string seller = File.ReadAllText(Path.Combine(scripts, "Seller", "CreateShema.sql"), Encoding.GetEncoding(1251));
			foreach (string table in SellerTables)
				Execute(Table(seller, table));
			string mds = File.ReadAllText(Path.Combine(scripts, "MobileDataServer", "CreateShema.sql"), Encoding.GetEncoding(1251));
			Execute(Table(mds, "MDSCLIENT") + Table(mds, "MDSICHECKCFG"));

			Execute(
				"INSERT INTO LOYALTYCLUB (LOYALTYCLUBID, LOYALTYCLUBNAME, CURRENCYID) VALUES (1, 'Club', 1);" +
				"INSERT INTO FIRM (FIRMID, FIRMNAME, LOYALTYCLUBID) VALUES (1, 'Shop Ltd', 1), (2, 'Kiosk Ltd', NULL);" +
				"INSERT INTO SAREA (SAREAID, SAREANAME, FIRMID, PRCLEVELID, CASHPROFILEID) VALUES (1, 'Shop 1', 1, 1, 1), (2, 'Kiosk 2', 2, 1, 1);" +
				"INSERT INTO CASHPROFILE (CASHPROFILEID, CASHPROFILENAME) VALUES (1, 'Checkers');" +
				// the display flags: Newland's PrintClientInfo* (260-267), iCheck's and Android's Show* (380-392), Scantech's pvgView* (453-459)
				"INSERT INTO CASHPROFILEPVG (CASHPROFILEID, CASHPROFILEPVGKEY, CASHPROFILEPVGVALUE) VALUES " +
				"(1, 260, 1), (1, 261, 1), (1, 262, 1), (1, 263, 1), (1, 264, 1), (1, 266, 1), (1, 267, 1)," +
				"(1, 389, 1), (1, 390, 1), (1, 385, 1), (1, 381, 1), (1, 391, 1), (1, 380, 1), (1, 392, 1)," +
				"(1, 382, 1), (1, 386, 1), (1, 383, 1), (1, 384, 1), (1, 387, 1), (1, 388, 1)," +
				"(1, 456, 1), (1, 454, 1), (1, 458, 1);" +
				"INSERT INTO BONUS (BONUSID, BONUSNAME) VALUES (1, 'Bonus 3%'), (2, 'Bonus 10%');" +
				"INSERT INTO DISC (DISCID, DISCNAME) VALUES (1, 'Discount 5%');" +
				"INSERT INTO CLNTGRP (CLNTGRPID, CLNTGRPNAME, BONUSID, DISCID) VALUES (1, 'Gold', 1, 1);" +
				// in sales area 1 the group earns its own bonus
				"INSERT INTO SAREACLNTGRP (SAREAID, CLNTGRPID, BONUSID) VALUES (1, 1, 2);" +
				"INSERT INTO CLNT (CLNTID, CLNTNAME, CLNTGRPID) VALUES (1, 'Ivanov Ivan Ivanovich', 1);" +
				"INSERT INTO DCARD (DCARDID, CLNTID, DCARDCODE, DCARDNAME) VALUES ('C1', 1, '" + CardCode + "', 'Gold card');" +
				"INSERT INTO CLNTSUM (CLNTID, LOYALTYCLUBID, CURRENCYID, SUM, CLNTBONUS) VALUES (1, 1, 1, 123400, 5600);" +
				"INSERT INTO LOCALPROFILE (PROFILEID, PROFILENAME, ISCURRENT, SAREAID, CASHDESKID, CASHDESKNAME, CASHPROFILEID) VALUES (1, 'Checkers', 1, 1, 7, 'Checker 7', 1);" +
				"INSERT INTO UNIT (UNITID, UNITNAME) VALUES (1, 'шт');" +
				"INSERT INTO ART (ARTID, ARTCODE, ARTNAME, ARTSNAME, GRPID) VALUES (1, 100, '" + MilkName + "', '" + MilkShortName + "', 1);" +
				"INSERT INTO PACK (PACKID, ARTID, PACKNAME, ISDEFAULT, UNITID) VALUES (10, 1, 'бут.', 1, 1);" +
				"INSERT INTO EXBARC (EXBARCID, EXBARCBODY, PACKID) VALUES (1, '" + Milk + "', 10);" +
				"INSERT INTO PACKPRC (PACKID, PRCLEVELID, PACKPRICE, PACKMINPRICE) VALUES (10, 1, 8990, 0);" +
				"INSERT INTO MDSCLIENT (MDSCLIENTID, CLIENTNAME, CLIENTSAREAID) VALUES ('127.0.0.1', 'Price checker', 1);" +
				"INSERT INTO MDSICHECKCFG (KEY, VALUE) VALUES " +
				"('NEWLANDSERVERPORT', '" + NewlandPort + "'), ('NEWLANDCASHPROFILEID', '1'), ('NEWLANDISCHECKDIGIT', 'True')," +
				"('SCANTECHSERVERPORT', '" + ScantechPort + "'), ('SCANTECHCASHPROFILEID', '1'), ('SCANTECHISCHECKDIGIT', 'True')," +
				"('ICHECKSERVERPORT', '" + ICheckPort + "'), ('ICHECKCASHPROFILEID', '1')," +
				"('ANDROIDSCANSERVERPORT', '" + AndroidPort + "'), ('ANDROIDSCANCASHPROFILEID', '1');");

			FileSettings.Init(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MobileDataServer.xml"));
			FileSettings.SetParameter(DBConst.dbType, DBType.PostgreSQL.ToString());
			FileSettings.SetParameter(DBConst.srvLocation, db.ServerLocation);
			FileSettings.SetParameter(DBConst.dbName, DbName);
			FileSettings.SetParameter(DBConst.login, db.Login);
			FileSettings.SetParameter(DBConst.psw, db.Password, true);

			Start(new ServerNewlandService.ServiceProvider());
			Start(new ServerScantechService.ServiceProvider());
			Start(new QuaneRen.MP2003.MobileDataServer.Service.iCheck.ServiceProvider());
			Start(new ServerAndroidScannerService.ServiceProvider());
		}

		/// <summary>A table's CREATE statement as a script writes it.</summary>
		static string Table(string script, string table)
		{
			return Regex.Match(script, @"CREATE TABLE (IF NOT EXISTS )?" + table + @" \(.*?\n\);", RegexOptions.Singleline).Value;
		}

		void Start(IMDSServiceProvider provider)
		{
			provider.RegisterServiceContainer(new ServiceContainer());
			provider.RunableService.Start();
			providers.Add(provider);
		}

		public void Execute(string sql)
		{
			using (NpgsqlConnection conn = new NpgsqlConnection(PostgrePublicHelper.BuildConnectionString(db) + "Database = " + DbName + ";"))
			{
				conn.Open();
				new NpgsqlCommand(sql, conn).ExecuteNonQuery();
			}
		}

		public void Dispose()
		{
			foreach (IMDSServiceProvider provider in providers)
				provider.RunableService.Stop();
		}

		static readonly System.Collections.Generic.HashSet<int> given = new System.Collections.Generic.HashSet<int>();

		// a port free on every address (the checkers listen on all), never the same one twice
		static int FreePort()
		{
			while (true)
			{
				TcpListener listener = new TcpListener(IPAddress.Any, 0);
				listener.Start();
				int port = ((IPEndPoint)listener.LocalEndpoint).Port;
				listener.Stop();
				if (given.Add(port))
					return port;
			}
		}

		static string RepositoryRoot()
		{
			DirectoryInfo dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
			while (dir != null && !Directory.Exists(Path.Combine(dir.FullName, "098_QuaneRen")))
				dir = dir.Parent;
			return dir.FullName;
		}
	}

	/// <summary>
	/// A price checker at 127.0.0.1: sends what its scanner read and gets the bytes its display shows.
	/// </summary>
	public static class CheckerClient
	{
		/// <summary>The answer to one request: all bytes up to the last end byte of its packets.</summary>
		public static byte[] Ask(int port, byte[] request, byte end, int ends)
		{
			using (TcpClient client = new TcpClient())
			{
				client.Connect(IPAddress.Loopback, port);
				client.ReceiveTimeout = 30000;
				NetworkStream stream = client.GetStream();
				stream.Write(request, 0, request.Length);
				MemoryStream answer = new MemoryStream();
				int found = 0;
				while (found < ends)
				{
					int b = stream.ReadByte();
					if (b < 0)
						break;
					answer.WriteByte((byte)b);
					if (b == end)
						found++;
				}
				return answer.ToArray();
			}
		}

		/// <summary>The display's text lines: the ESC commands dropped, lines split at LF and the packet ends.</summary>
		public static List<string> Lines(string display, params string[] escapes)
		{
			foreach (string escape in escapes)
				display = display.Replace(escape, "\n");
			List<string> lines = new List<string>();
			foreach (string line in display.Split('\n', '\x03'))
				if (line.Trim().Length != 0)
					lines.Add(line.Trim());
			return lines;
		}
	}
}
