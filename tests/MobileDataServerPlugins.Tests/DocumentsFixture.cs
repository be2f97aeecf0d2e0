/*
 * Builds the shared ground for the plug-in tests. It creates a fresh PostgreSQL database from the
 * repository's Seller scripts plus a small set of rows, creates documents through the domain
 * layer, and starts a session manager with a socket listener. SellerSettings points the program's
 * settings file at that database while the domain needs it and puts the old name back afterwards.
 * PdtTerminal drives an external terminal program through its standard input and output, and turns
 * its printed tables into dictionaries keyed by column name. Execute and Scalar let tests change
 * and inspect the database directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using Npgsql;
using QuaneRen.Globals;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.Documents.Domain;
using QuaneRen.MP2003.Documents.Services;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.MobileDataServer.Devices.IO.SocketDevice;
using QuaneRen.MP2003.MobileDataServer.ProxyManager;
using QuaneRen.MP2003.MobileDataServer.Service.Common;
using Xunit;

namespace MobileDataServerPlugins.Tests
{
	/// <summary>
	/// A fresh Seller database (the shipped scripts) with a shop, a supplier, milk and cheese, the storekeeper (password
	/// 1234, every right) and another user (555); a delivery order of 10 milk, an invoice of 10 milk and the
	/// storekeeper's task on it made by the domain (Task.Create with the invoice's goods). The PDT server: 078's session
	/// manager with the services' common settings (system 7) and a socket listener on a free 127.0.0.1 port, PDT1 and
	/// PDT2 known; 077 finds 080's operations among the assemblies of the test's folder.
	/// </summary>
	public sealed class DocumentsFixture : IDisposable
	{
		public const string DbName = "qr_mds_docs";
		public const int SystemID = 7;

		public readonly SessionManager Manager;
		public readonly int Port;
		public readonly int OrderID;
		public readonly int InvoiceID;
		public readonly int TaskDocID;

		public DocumentsFixture()
		{
			using (NpgsqlConnection conn = new NpgsqlConnection(ConnectionString("postgres")))
			{
				conn.Open();
				// FORCE ends any connections still open to a database left by an earlier run, so
				// the drop does not wait on them. template0 lets the new database be UTF8 whatever
				// encoding template1 has.
				new NpgsqlCommand("DROP DATABASE IF EXISTS " + DbName + " WITH (FORCE)", conn).ExecuteNonQuery();
				new NpgsqlCommand("CREATE DATABASE " + DbName + " ENCODING 'UTF8' TEMPLATE template0", conn).ExecuteNonQuery();
			}
			string scripts = Path.Combine(RepositoryRoot(), "098_QuaneRen", "Data", "PostgreSQL", "Seller");
			// The schema must exist before the data script and the rows below can run. Both
			// scripts are read as code page 1251, not as UTF-8.
			Execute(File.ReadAllText(Path.Combine(scripts, "CreateShema.sql"), Encoding.GetEncoding(1251)));
			Execute(File.ReadAllText(Path.Combine(scripts, "SellerData.sql"), Encoding.GetEncoding(1251)));
			// The fixed IDs here are the ones the code below looks up: sales area 1, warehouse 1,
			// packs 1000 and 1010, and the user whose password opens the session.
			Execute(
				"INSERT INTO FIRM (FIRMID, FIRMNAME) VALUES (1, 'Shop Ltd');" +
				"INSERT INTO WAREHOUSE (WAREHOUSEID, WAREHOUSENAME) VALUES (1, 'Main store');" +
				"INSERT INTO SAREA (SAREAID, SAREANAME, FIRMID, WAREHOUSEID) VALUES (1, 'Shop 1', 1, 1);" +
				"INSERT INTO COMPANY (COMPANYID, COMPANYNAME, COMPANYSNAME) VALUES (10, 'Dairy Farm', 'Dairy');" +
				"INSERT INTO UNIT (UNITID, UNITNAME) VALUES (1, 'pcs'), (2, 'kg');" +
				"INSERT INTO TAXGRP (TAXGRPID, TAXGRPNAME, TAXGRPRATE) VALUES (1, 'VAT 20', 2000);" +
				"INSERT INTO ART (ARTID, ARTCODE, ARTNAME, TAXGRPID) VALUES (100, 100, 'Milk', 1), (101, 101, 'Cheese', 1);" +
				"INSERT INTO PACK (PACKID, ARTID, UNITID, PACKNAME, PACKDTYPE, ISDEFAULT) VALUES (1000, 100, 1, 'Milk 1 l', 1, 1), (1010, 101, 2, 'Cheese kg', 0, 1);" +
				"INSERT INTO EXBARC (EXBARCID, EXBARCBODY, PACKID) VALUES (1, '4820000000017', 1010);" +
				"INSERT INTO SAUSERPROFILE (SAUSERPROFILEID, SAUSERPROFILENAME) VALUES (1, 'Storekeeper');" +
				"INSERT INTO SAUSER (SAUSERID, SAUSERNAME, SAUSERPASSWORD, SAUSERPROFILEID) VALUES (1, 'Petrenko', '1234', 1), (3, 'Sidorenko', '555', 1);" +
				"INSERT INTO SAUSERPVG (SAUSERPROFILEID, SAUSERPVGKEY, SAUSERPVGVALUE) VALUES (1, 1001, 65535), (1, 1004, 65535);");

			// The settings are changed first so that the session's gateways open this database.
			// The using blocks dispose the session before the settings are put back.
			using (new SellerSettings())
			using (Session session = ManagementService.GetUniqueInstance().OpenSession("1234", false))
			{
				DeliveryOrder order = DeliveryOrder.Create(session);
				order.SArea = SArea.Find(1, session);
				order.Warehouse = Warehouse.Find(1, session);
				order.DocNumber = "DO-77";
				// The order gets 10 milk at 1200 plus a cheese line by weight, while the invoice
				// gets only the milk.
				AddMilk(order, session);
				GoodItem cheese = order.CreateDocumentItem(Pack.FindByID(1010, session));
				cheese.PackQuantity = new Quantity(2500, Quantity.QuantityTypes.Weight);
				cheese.PriceVAT = new Money(30000L);
				order.Save();
				OrderID = order.DocID;

				Invoice invoice = Invoice.Create(session);
				invoice.SArea = SArea.Find(1, session);
				invoice.Warehouse = Warehouse.Find(1, session);
				AddMilk(invoice, session);
				invoice.Save();
				InvoiceID = invoice.DocID;
				// The task is created from the invoice after Save, when the invoice has its DocID.
				TaskDocID = QuaneRen.MP2003.Documents.Domain.Task.Create(invoice, true, session.CurUser, session).TaskDocumentID;
			}

			Manager = new SessionManager(SessionManagerModeEnum.eMobileDataServer);
			Hashtable settings = new Hashtable();
			ServiceSettingsCommon common = new ServiceSettingsCommon(SystemID);
			// The settings table is keyed by the type's full name as a string.
			settings[common.GetType().ToString()] = common;
			Manager.Settings = settings;
			// Both terminals are registered with 1, which matches sales area 1 seeded above.
			Manager.SessionClientIDList["PDT1"] = new SessionClientIDList.ClientInfo(1);
			Manager.SessionClientIDList["PDT2"] = new SessionClientIDList.ClientInfo(1);
			SocketServer server = new SocketServer("127.0.0.1", 0);
			Manager.DeviceManager.Add(server);
			Manager.Start();
			Manager.DeviceManager.StartService();
			Port = server.LocalPort;
		}

		/// <summary>
		/// Adds one line of pack 1000, 10 pieces at 1200, the same for every document that gets
		/// milk.
		/// </summary>
		private static void AddMilk(GoodDocument document, Session session)
		{
			GoodItem milk = document.CreateDocumentItem(Pack.FindByID(1000, session));
			milk.PackQuantity = new Quantity(10, Quantity.QuantityTypes.Piece);
			milk.PriceVAT = new Money(1200L);
		}

		public void Dispose()
		{
			Manager.Stop();
		}

		/// <summary>
		/// Walks up from the test's output folder until it finds a folder that holds 098_QuaneRen,
		/// and takes that folder as the repository root.
		/// </summary>
		static string RepositoryRoot()
		{
			DirectoryInfo dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
			while (dir != null && !Directory.Exists(Path.Combine(dir.FullName, "098_QuaneRen")))
				dir = dir.Parent;
			return dir.FullName;
		}

		static string ConnectionString(string dbName)
		{
			// Uses port 54329 and the credentials from MdsHost. dbName selects either the
			// maintenance database postgres or the test database.
			return "Host=127.0.0.1;Port=54329;Username=" + MdsHost.Login + ";Password=" + MdsHost.Password + ";Database=" + dbName;
		}

		public static void Execute(string sql)
		{
			// Each call opens and closes a connection of its own.
			using (NpgsqlConnection conn = new NpgsqlConnection(ConnectionString(DbName)))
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
				object value = new NpgsqlCommand(sql, conn).ExecuteScalar();
				// DBNull becomes null so that callers can compare a missing value with null. A
				// query that returns no row also gives null from ExecuteScalar.
				return value is DBNull ? null : value;
			}
		}
	}

	/// <summary>
	/// While it lives, the program's settings file (the server's, MobileDataServer.xml) names the Seller database the
	/// documents' gateways open; then it names again the database it named before (the other plug-ins' tests share it).
	/// </summary>
	public sealed class SellerSettings : IDisposable
	{
		private readonly string previous;

		public SellerSettings()
		{
			FileSettings.Init(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MobileDataServer.xml"));
			// The old database name is read before it is overwritten, so Dispose can restore it.
			previous = FileSettings.GetString(DBConst.dbName, "");
			FileSettings.SetParameter(DBConst.dbType, DBType.PostgreSQL.ToString());
			FileSettings.SetParameter(DBConst.srvLocation, MdsHost.Server);
			FileSettings.SetParameter(DBConst.dbName, DocumentsFixture.DbName);
			FileSettings.SetParameter(DBConst.login, MdsHost.Login);
			FileSettings.SetParameter(DBConst.psw, MdsHost.Password, true);
		}

		public void Dispose()
		{
			// Only the database name is put back. The type, server, login and password keep the
			// values set above.
			FileSettings.SetParameter(DBConst.dbName, previous);
		}
	}

	/// <summary>
	/// The PDT stand-in (stubs/PdtTerminal) run as the terminal PDT-ID at a station: each request is a line typed at it;
	/// its printed answer is read up to the marker that a line it refuses ("sync") prints after it.
	/// </summary>
	public sealed class PdtTerminal : IDisposable
	{
		private readonly Process process;
		private readonly List<string> transcript = new List<string>();

		public PdtTerminal(int port, string pdtId, string station)
		{
			// Runs PdtTerminal.exe under mono with host, port, terminal ID and station as
			// arguments.
			ProcessStartInfo start = new ProcessStartInfo("mono",
				Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PdtTerminal.exe") + " 127.0.0.1 " + port + " " + pdtId + " " + station);
			start.UseShellExecute = false;
			start.RedirectStandardInput = true;
			start.RedirectStandardOutput = true;
			start.StandardOutputEncoding = Encoding.UTF8;
			process = Process.Start(start);
			// AutoFlush sends each request to the terminal at once instead of leaving it in the
			// writer's buffer.
			process.StandardInput.AutoFlush = true;
			string connected = process.StandardOutput.ReadLine();
			// The first printed line must start with "connected", so a terminal that failed to
			// connect stops the test here.
			Assert.StartsWith("connected", connected);
		}

		/// <summary>The lines printed for one request.</summary>
		public List<string> Ask(string request)
		{
			transcript.Add("> " + request);
			try
			{
				// The terminal refuses the extra "sync" line, and the "? " line it prints for that
				// refusal marks where this request's output ends.
				process.StandardInput.WriteLine(request);
				process.StandardInput.WriteLine("sync");
			}
			catch (IOException)
			{
				transcript.Add(process.StandardOutput.ReadToEnd());
				Assert.True(false, "the terminal has ended:\n" + string.Join("\n", transcript.ToArray()));
			}
			List<string> lines = new List<string>();
			string line;
			// A null line means standard output closed before the marker arrived, so the terminal
			// ended in the middle of an answer.
			while ((line = process.StandardOutput.ReadLine()) != null && !line.StartsWith("? "))
				lines.Add(line);
			transcript.AddRange(lines);
			if (line == null)
				Assert.True(false, "the terminal has ended:\n" + string.Join("\n", transcript.ToArray()));
			return lines;
		}

		/// <summary>The first row of the answer's table, by column name.</summary>
		public Dictionary<string, string> Row(string request)
		{
			List<string> lines = Ask(request);
			List<Dictionary<string, string>> rows = Rows(lines);
			// Row needs at least one row and puts the printed lines into the failure message
			// otherwise.
			Assert.True(rows.Count > 0, string.Join("\n", lines.ToArray()));
			return rows[0];
		}

		/// <summary>The rows of the answer's table, by column name.</summary>
		public List<Dictionary<string, string>> Rows(string request)
		{
			return Rows(Ask(request));
		}

		/// <summary>
		/// Any line holding ": " that is not an answer:, message: or row: line is a header, and its
		/// names follow the ": ", split on '|'. Each later "row: " line is split the same way and
		/// paired with those names. For example, "table: ID|NAME" followed by "row: 5|Milk" gives
		/// {ID=5, NAME=Milk}, and keys ignore case. A newer header replaces the names.
		/// </summary>
		private static List<Dictionary<string, string>> Rows(List<string> lines)
		{
			List<Dictionary<string, string>> rows = new List<Dictionary<string, string>>();
			string[] names = null;
			foreach (string line in lines)
			{
				if (line.StartsWith("row: ") && names != null)
				{
					string[] cells = line.Substring(5).Split('|');
					Dictionary<string, string> row = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
					for (int i = 0; i < names.Length; i++)
						row[names[i]] = cells[i];
					rows.Add(row);
				}
				else if (!line.StartsWith("answer:") && !line.StartsWith("message:") && line.IndexOf(": ", StringComparison.Ordinal) >= 0)
				{
					names = line.Substring(line.IndexOf(": ", StringComparison.Ordinal) + 2).Split('|');
				}
			}
			// An answer without a header fails the test, while a header with no rows returns an
			// empty list.
			Assert.True(names != null, string.Join("\n", lines.ToArray()));
			return rows;
		}

		public void Dispose()
		{
			try
			{
				// quit asks the terminal to end. If it has not exited after 5000 ms it is killed,
				// and the process object is disposed even if writing quit throws.
				process.StandardInput.WriteLine("quit");
				if (!process.WaitForExit(5000))
					process.Kill();
			}
			finally
			{
				process.Dispose();
			}
		}
	}
}
