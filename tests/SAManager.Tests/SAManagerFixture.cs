using System;
using System.Globalization;
using System.IO;
using System.Threading;
using Npgsql;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.SAManager.Domain;
using QuaneRen.MP2003.SAManager.GUI;
using Xunit;

// FileSettings and the domain's connection are process-wide: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SAManager.Tests
{
	/// <summary>
	/// A fresh SA manager database from the shipped scripts (098 SAManager/CreateShema.sql, CommonScript/SAManagerData.sql),
	/// the program's settings file pointing at it, the domain connected and the administrator (password admin) logged in.
	/// </summary>
	public class SAManagerFixture : IDisposable
	{
		public const string Server = "127.0.0.1:54329";
		public const string Login = "quaneren";
		public const string Password = "quaneren";
		public readonly string DbName = "qr_samanager_" + Guid.NewGuid().ToString("N").Substring(0, 8);

		static SAManagerFixture()
		{
			// The presenters show their progress window from pool threads; a window's synchronization context left on
			// such a thread is what Mono's SmtpClient and Npgsql then post to and wait on, until they time out.
			System.Windows.Forms.WindowsFormsSynchronizationContext.AutoInstall = false;
		}

		public SAManagerFixture()
		{
			CreateDatabase(DbName, File.ReadAllText(Script("SAManager/CreateShema.sql")) + File.ReadAllText(Script("CommonScript/SAManagerData.sql")));

			string settingsPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SAManager.Tests.settings.xml");
			File.Delete(settingsPath);
			FileSettings.Init(settingsPath);
			FileSettings.SetParameter(DBConst.dbType, "PostgreDB");
			FileSettings.SetParameter(DBConst.srvLocation, Server);
			FileSettings.SetParameter(DBConst.dbName, DbName);
			FileSettings.SetParameter(DBConst.login, Login);
			FileSettings.SetParameter(DBConst.psw, Password, true);

			CultureInfo culture = new CultureInfo("ru-RU");
			Thread.CurrentThread.CurrentCulture = culture;
			UIResourceManager.SetCultureInfo(culture);

			DomainsManager manager = DomainsManager.GetInstance();
			manager.Connect();
			Assert.True(manager.Login("admin"));
			manager.SyncKeys();
		}

		public DomainsManager Manager
		{
			get { return DomainsManager.GetInstance(); }
		}

		public static string Script(string name)
		{
			string dir = AppDomain.CurrentDomain.BaseDirectory;
			while (!Directory.Exists(Path.Combine(dir, "098_QuaneRen")))
				dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
			return Path.Combine(dir, "098_QuaneRen", "Data", "PostgreSQL", name);
		}

		public static string ConnectionString(string dbName)
		{
			return "Host=127.0.0.1;Port=54329;Username=" + Login + ";Password=" + Password + ";Database=" + dbName;
		}

		public static void CreateDatabase(string dbName, string sql)
		{
			using (NpgsqlConnection conn = new NpgsqlConnection(ConnectionString("postgres")))
			{
				conn.Open();
				new NpgsqlCommand("DROP DATABASE IF EXISTS " + dbName + " WITH (FORCE)", conn).ExecuteNonQuery();
				new NpgsqlCommand("CREATE DATABASE " + dbName, conn).ExecuteNonQuery();
			}
			if (sql.Length > 0)
				Execute(dbName, sql);
		}

		public static void DropDatabase(string dbName)
		{
			NpgsqlConnection.ClearAllPools();
			using (NpgsqlConnection conn = new NpgsqlConnection(ConnectionString("postgres")))
			{
				conn.Open();
				new NpgsqlCommand("DROP DATABASE IF EXISTS " + dbName + " WITH (FORCE)", conn).ExecuteNonQuery();
			}
		}

		public static void Execute(string dbName, string sql)
		{
			// Npgsql writes a long script in a task while it reads the answers; a window's synchronization context left
			// on this thread by a screen would hold that task back until the command times out.
			SynchronizationContext context = SynchronizationContext.Current;
			SynchronizationContext.SetSynchronizationContext(null);
			try
			{
				using (NpgsqlConnection conn = new NpgsqlConnection(ConnectionString(dbName)))
				{
					conn.Open();
					new NpgsqlCommand(sql, conn).ExecuteNonQuery();
				}
			}
			finally
			{
				SynchronizationContext.SetSynchronizationContext(context);
			}
		}

		public object Scalar(string sql)
		{
			using (NpgsqlConnection conn = new NpgsqlConnection(ConnectionString(DbName)))
			{
				conn.Open();
				return new NpgsqlCommand(sql, conn).ExecuteScalar();
			}
		}

		public void Execute(string sql)
		{
			Execute(DbName, sql);
		}

		public void Dispose()
		{
			try { Manager.Disconnect(); } catch { }
			DropDatabase(DbName);
		}
	}

	[CollectionDefinition("SAManager")]
	public class SAManagerCollection : ICollectionFixture<SAManagerFixture>
	{
	}
}
