/*
 * Builds a new, empty till database for one of three DBMSs from the schema script copied beside
 * the tests, then adds the rows a test passes in. The constructor does all the work: it recreates
 * the database, runs the script's statements and then the rows on one connection. After that,
 * ConParam gives the connection keys the product's data layer expects, and Open returns a
 * connected MPBaseMediator. Database names and servers are fixed, so two instances with the same
 * name on the same DBMS replace each other's data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using FirebirdSql.Data.FirebirdClient;
using MySql.Data.MySqlClient;
using Npgsql;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;

namespace CashDesk.Tests
{
	/// <summary>The DBMS a till's database runs on (the servers the README names).</summary>
	public enum Dbms
	{
		Firebird,
		PostgreSQL,
		MySql
	}

	/// <summary>
	/// A fresh database of the till made by 098's script for its DBMS (Data/&lt;DBMS&gt;/CashDesk/CreateShema.sql, copied
	/// beside the tests under Scripts/&lt;DBMS&gt;), with sample rows a test gives.
	/// </summary>
	public class CashDeskDatabase
	{
		/// <summary>
		/// Folder on the Firebird server where each database file, name plus ".fdb", is created.
		/// </summary>
		public const string Folder = "/var/tmp/quaneren-fb/data/";
		const string PgServer = "127.0.0.1:54329";
		const string MyServer = "127.0.0.1; Port=33069";
		const string Login = "quaneren";
		const string Password = "quaneren";

		public readonly Dbms Dbms;
		readonly string name;
		readonly string file;

		/// <summary>
		/// Without a DBMS argument the database is made on Firebird.
		/// </summary>
		public CashDeskDatabase(string name, params string[] rows)
			: this(Dbms.Firebird, name, rows)
		{
		}

		public CashDeskDatabase(Dbms dbms, string name, params string[] rows)
		{
			Dbms = dbms;
			this.name = name;
			file = Folder + name + ".fdb";
			// Test rows are appended after the script's statements, so they run against a finished
			// schema.
			List<string> statements = ScriptStatements(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Scripts", dbms.ToString(), "CreateShema.sql"));
			statements.AddRange(rows);
			switch (dbms)
			{
				case Dbms.Firebird:
					string cs = ConnectionString();
					// Page size 4096, forced writes on, and overwrite on, so an existing file of
					// the same name is replaced.
					FbConnection.CreateDatabase(cs, 4096, true, true);
					using (FbConnection conn = new FbConnection(cs))
					{
						conn.Open();
						foreach (string sql in statements)
						{
							using (FbCommand cmd = new FbCommand(sql, conn))
							{
								cmd.ExecuteNonQuery();
							}
						}
					}
					break;
				case Dbms.PostgreSQL:
					// Pooling is off, so disposing a connection really closes it.
					string server = "Host=127.0.0.1;Port=54329;Username=" + Login + ";Password=" + Password + ";Pooling=false;";
					using (NpgsqlConnection conn = new NpgsqlConnection(server + "Database=postgres"))
					{
						conn.Open();
						new NpgsqlCommand("DROP DATABASE IF EXISTS " + name + " WITH (FORCE)", conn).ExecuteNonQuery();
						// template0 is used because the database is created with UTF8 encoding.
						new NpgsqlCommand("CREATE DATABASE " + name + " ENCODING 'UTF8' TEMPLATE template0", conn).ExecuteNonQuery();
					}
					using (NpgsqlConnection conn = new NpgsqlConnection(server + "Database=" + name))
					{
						conn.Open();
						foreach (string sql in statements)
						{
							new NpgsqlCommand(sql, conn).ExecuteNonQuery();
						}
					}
					break;
				case Dbms.MySql:
					using (MySqlConnection conn = new MySqlConnection("Server=" + MyServer + "; UID=" + Login + "; Pwd=" + Password + "; CharSet=utf8mb4; Pooling=false;"))
					{
						conn.Open();
						new MySqlCommand("DROP DATABASE IF EXISTS " + name, conn).ExecuteNonQuery();
						new MySqlCommand("CREATE DATABASE " + name + " CHARACTER SET utf8mb4", conn).ExecuteNonQuery();
						// Switches the connection to the new database so the following statements
						// run there.
						new MySqlCommand("USE " + name, conn).ExecuteNonQuery();
						foreach (string sql in statements)
						{
							new MySqlCommand(sql, conn).ExecuteNonQuery();
						}
					}
					break;
			}
		}

		/// <summary>
		/// Used only to create and fill the Firebird file; the product connects through ConParam
		/// instead.
		/// </summary>
		string ConnectionString()
		{
			FbConnectionStringBuilder b = new FbConnectionStringBuilder();
			b.DataSource = "127.0.0.1";
			b.Port = 30503;
			b.Database = file;
			b.UserID = "SYSDBA";
			b.Password = "masterkey";
			b.Charset = "UTF8";
			b.Pooling = false;
			return b.ConnectionString;
		}

		/// <summary>
		/// The script's statements: comments dropped, split at ';', COMMIT left to the connection's autocommit.
		/// </summary>
		static List<string> ScriptStatements(string path)
		{
			string text = File.ReadAllText(path, Encoding.UTF8);
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < text.Length; i++)
			{
				if (text[i] == '/' && i + 1 < text.Length && text[i + 1] == '*')
				{
					int end = text.IndexOf("*/", i + 2, StringComparison.Ordinal);
					i = end + 1;
					continue;
				}
				sb.Append(text[i]);
			}
			List<string> result = new List<string>();
			// Splitting at every ';' yields one statement per part. Blank parts and COMMIT are
			// dropped, because each statement commits on its own.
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
		/// Connection keys as 033 gives them to MPBaseMediator.Open (on Firebird a port other than 3050 goes into
		/// dbName; 055 picks the provider of dbType among the DLLs beside the tests: 059, 098, 090).
		/// </summary>
		public Hashtable ConParam()
		{
			Hashtable h = new Hashtable();
			switch (Dbms)
			{
				case Dbms.Firebird:
					h[DBConst.dbType] = DBType.Firebird.ToString();
					h[DBConst.srvLocation] = "127.0.0.1";
					// The non-default Firebird port goes into dbName as host/port:file.
					h[DBConst.dbName] = "127.0.0.1/30503:" + file;
					h[DBConst.login] = "SYSDBA";
					h[DBConst.psw] = "masterkey";
					break;
				case Dbms.PostgreSQL:
					h[DBConst.dbType] = DBType.PostgreSQL.ToString();
					h[DBConst.srvLocation] = PgServer;
					h[DBConst.dbName] = name;
					h[DBConst.login] = Login;
					h[DBConst.psw] = Password;
					break;
				case Dbms.MySql:
					h[DBConst.dbType] = DBType.MySql.ToString();
					h[DBConst.srvLocation] = MyServer;
					h[DBConst.dbName] = name;
					h[DBConst.login] = Login;
					h[DBConst.psw] = Password;
					break;
			}
			return h;
		}

		/// <summary>
		/// The caller owns the opened mediator and must close it.
		/// </summary>
		public IMPDataBase Open()
		{
			MPBaseMediator db = new MPBaseMediator();
			db.Open(ConParam());
			return db;
		}
	}
}
