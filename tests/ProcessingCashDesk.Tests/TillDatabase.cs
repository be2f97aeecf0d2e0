using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using FirebirdSql.Data.FirebirdClient;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;

namespace ProcessingCashDesk.Tests
{
	/// <summary>
	/// A fresh Firebird database of the till (qr_pcd_NAME) made by 098's script (Data/Firebird/CashDesk/CreateShema.sql,
	/// copied beside the tests), with sample rows a test gives; a context manager on it as the program makes one.
	/// </summary>
	public class TillDatabase
	{
		public const string Folder = "/var/tmp/quaneren-fb/data/";
		readonly string file;

		public TillDatabase(string name, params string[] rows)
		{
			file = Folder + "qr_pcd_" + name + ".fdb";
			string cs = ConnectionString();
			FbConnection.CreateDatabase(cs, 4096, true, true);
			using (FbConnection conn = new FbConnection(cs))
			{
				conn.Open();
				List<string> statements = ScriptStatements(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Scripts", "CreateShema.sql"));
				statements.AddRange(rows);
				foreach (string sql in statements)
				{
					using (FbCommand cmd = new FbCommand(sql, conn))
					{
						cmd.ExecuteNonQuery();
					}
				}
			}
		}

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
		/// Connection keys as 033 gives them to MPBaseMediator.Open (a port other than 3050 goes into dbName).
		/// </summary>
		public Hashtable ConParam()
		{
			Hashtable h = new Hashtable();
			h[DBConst.dbType] = DBType.Firebird.ToString();
			h[DBConst.srvLocation] = "127.0.0.1";
			h[DBConst.dbName] = "127.0.0.1/30503:" + file;
			h[DBConst.login] = "SYSDBA";
			h[DBConst.psw] = "masterkey";
			return h;
		}

		public DbContextManager ContextManager()
		{
			Hashtable parameters = ConParam();
			return new DbContextManager(new DbDataProvider(parameters), new DbPrimaryKeyHolder(parameters), true);
		}

		/// <summary>
		/// The first column of the rows a query reads, straight from the database.
		/// </summary>
		public List<object> Column(string sql)
		{
			List<object> result = new List<object>();
			using (FbConnection conn = new FbConnection(ConnectionString()))
			{
				conn.Open();
				using (FbCommand cmd = new FbCommand(sql, conn))
				using (FbDataReader reader = cmd.ExecuteReader())
				{
					while (reader.Read())
					{
						result.Add(reader.GetValue(0));
					}
				}
			}
			return result;
		}
	}
}
