using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Remoting.Activation;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Threading;
using Npgsql;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.DataProviders.PostgreDataProvider;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Mask;
using QuaneRen.MP2003.ProcessingCenter;
using QuaneRen.MP2003.SyncService.DataSync;
using Xunit;

namespace DataSync.Tests
{
	/// <summary>
	/// The data server (230) and the processing center (173) as they are run here: each service under mono-service,
	/// both in one folder of their own holding the programs' DLLs. The data server (qr_services_dataserver) listens on a
	/// free SyncPort and runs the SAM loop every second; the center (qr_services_center) delivers from 127.0.0.1:SyncPort
	/// (RunDelivery on, ping time 1 s). Both databases sync CLNT; the data server also counts SAMREQUESTSYNC, and its
	/// pump takes ART from the goods of a back database (qr_services_back) through a mask file.
	/// </summary>
	public class DataServerFixture : IDisposable
	{
		public const string DataServerDb = "qr_services_dataserver";
		public const string CenterDb = "qr_services_center";
		public const string BackDb = "qr_services_back";

		public readonly int SyncPort = FreePort();
		public readonly int ManagerPort = FreePort();
		public readonly string Folder = Path.Combine(Path.GetTempPath(), "qr-services-dataserver-" + Guid.NewGuid().ToString("N"));
		readonly Process dataServer;
		readonly Process center;

		public DataServerFixture()
		{
			CreateDb(DataServerDb, SystemType.CenterServer);
			Execute(DataServerDb,
				"INSERT INTO DATASYNCDIRS (DIRNAME, SYNCDIR, SYNCPRIORITY, UPDATENUM) VALUES " +
				"('CLNT', 1, 1, 0), ('SAMREQUESTSYNC', 1, 2, 0), ('SAMREQUESTITEMSSYNC', 1, 3, 0), ('ART', 1, 4, 0);" +
				"INSERT INTO DATAPUMPDIRS (DIRNAME, SOURCETYPE, PUMPDIR, PUMPPRIORITY, PUMPUPDATENUM) VALUES ('ART', 0, 1, 1, 0);");
			Execute("postgres", "DROP DATABASE IF EXISTS " + BackDb + " WITH (FORCE)");
			Execute("postgres", "CREATE DATABASE " + BackDb);
			Execute(BackDb,
				"CREATE TABLE GOODS (CODE integer PRIMARY KEY, NAME varchar(100), GROUPCODE integer, RECNUM integer NOT NULL);" +
				"CREATE TABLE DATAPUMP (DIRNAME varchar(64) PRIMARY KEY, RECORDNUM integer NOT NULL);" +
				"INSERT INTO DATAPUMP (DIRNAME, RECORDNUM) VALUES ('GOODS', 0);" +
				// the back's sales tables the pump writes on an export request (EXPORTCMD, as 098 DataServer's)
				"CREATE TABLE BSALES (SAREAID integer, SYSTEMID integer, SESSID integer, SALESNUM integer, SALESTAG integer, " +
				"SALESPOS integer, SALESCODE integer, SALESSUM numeric(15,2), SALESTIME varchar(14));" +
				"CREATE TABLE BSALESEXT (SAREAID integer, SYSTEMID integer, SESSID integer, SALESNUM integer, SALESEXTKEY integer, " +
				"SALESEXTVALUE varchar(255));" +
				"CREATE TABLE EXPORTCMD (EXPORTTYPE integer, EXPORTMASK integer, WORKDAYBEGIN integer, WORKDAYEND integer, " +
				"DATEBEGIN varchar(8), DATEEND varchar(8), EXPORTED integer, SAREAID integer, FIRMID integer);");
			CreateDb(CenterDb, SystemType.ProcessingServer);
			Execute(CenterDb, string.Format(
				"DELETE FROM PCSERVERCFG;" +
				"INSERT INTO PCSERVERCFG (KEY, VALUE) VALUES ({0}, '5'), ({1}, '1'), ({2}, '{3}'), ({4}, '1'), ({5}, '1'), ({6}, '127.0.0.1:{7}'), ({8}, '0');" +
				"INSERT INTO DATAPUMPCONFIG (PROFILEID, KEY, VALUE) VALUES (0, '{9}', '1000'), (0, '{10}', '1000');" +
				"INSERT INTO DATASYNCDIRS (DIRNAME, SYNCDIR, SYNCPRIORITY, UPDATENUM) VALUES ('CLNT', 1, 1, 0);",
				SyncConst.PCServerCfg.SystemID, SyncConst.PCServerCfg.IsRootPC, SyncConst.PCServerCfg.PCServicePort, FreePort(),
				SyncConst.PCServerCfg.RunOnStartup, SyncConst.PCServerCfg.UseDataPump, SyncConst.PCServerCfg.PumpDSLocation,
				SyncPort, SyncConst.PCServerCfg.DataPumpProfileID, SyncConst.DataPumpConfig.PingTime,
				SyncConst.DataPumpConfig.ErrorBlockingTime));

			Directory.CreateDirectory(Folder);
			foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory))
			{
				string extension = Path.GetExtension(file);
				if (extension == ".dll" || extension == ".exe" || extension == ".config")
					File.Copy(file, Path.Combine(Folder, Path.GetFileName(file)));
			}
			string maskFile = Path.Combine(Folder, "goods.mask");
			GoodsToArtMask().Save(maskFile);
			File.WriteAllText(Path.Combine(Folder, "DataServer.xml"), Settings(DataServerDb,
				Parameter(DBConst.SyncPort, SyncPort) + Parameter(DBConst.SAMRequestDataProcessPeriod, 1000) +
				Parameter(DBConst.MaskFileName, maskFile) + Parameter(DBConst.PumpPingTime, 1000) +
				Parameter(DBConst.PumpErrorTime, 1000) + Parameter(DBConst.PumpExportType, (int)PumpExportType.QueryCommand) +
				Parameter("Pump" + DBConst.dbType, DBType.PostgreSQL) +
				Parameter("Pump" + DBConst.srvLocation, DataSyncFixture.Server) + Parameter("Pump" + DBConst.dbName, BackDb) +
				Parameter("Pump" + DBConst.login, DataSyncFixture.Login) + Parameter("Pump" + DBConst.psw, DataSyncFixture.Password)));
			File.WriteAllText(Path.Combine(Folder, "ProcessingServer.xml"), Settings(CenterDb,
				Parameter("ProcessingManagerPort", ManagerPort)));

			lock (typeof(DataServerFixture))
			{
				if (ChannelServices.GetChannel("DataServer.Tests client") == null)
				{
					Hashtable properties = new Hashtable();
					properties["name"] = "DataServer.Tests client";
					// Above DataSyncFixture's compressing channel: the center's management server takes plain binary.
					properties["priority"] = 300;
					ChannelServices.RegisterChannel(new TcpClientChannel(properties, null), false);
				}
			}

			dataServer = StartService("QuaneRen.MP2003.DataServer", SyncPort);
			center = StartService("QuaneRen.MP2003.ProcessingServer", ManagerPort);
		}

		/// <summary>
		/// A mediator activated on the data server as 088's client activates it.
		/// </summary>
		public IMPSyncMediator Connect()
		{
			string location = "127.0.0.1:" + SyncPort;
			return (IMPSyncMediator)Activator.CreateInstance(typeof(MPSyncMediator), new object[] { location },
				new object[] { new UrlAttribute("tcp://" + location) });
		}

		/// <summary>
		/// The center's management server, as the 110 console reaches it.
		/// </summary>
		public IRemoteServer Center()
		{
			return (IRemoteServer)Activator.GetObject(typeof(IRemoteServer), "tcp://127.0.0.1:" + ManagerPort + "/MonitorServer");
		}

		/// <summary>
		/// Waits until the query gives true.
		/// </summary>
		public bool WaitFor(string dbName, string conditionSql, int seconds)
		{
			DateTime end = DateTime.Now.AddSeconds(seconds);
			while (DateTime.Now < end)
			{
				if (Convert.ToBoolean(Scalar(dbName, conditionSql)))
					return true;
				Thread.Sleep(300);
			}
			return false;
		}

		/// <summary>
		/// The services' logs, for a failing test's message.
		/// </summary>
		public string Logs()
		{
			string text = "";
			string logFolder = Path.Combine(Folder, "Log");
			if (Directory.Exists(logFolder))
			{
				foreach (string file in Directory.GetFiles(logFolder))
				{
					using (FileStream stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
						text += file + ":\n" + new StreamReader(stream).ReadToEnd();
				}
			}
			return text;
		}

		public void Dispose()
		{
			StopService(center);
			StopService(dataServer);
			Directory.Delete(Folder, true);
		}

		Process StartService(string name, int port)
		{
			ProcessStartInfo start = new ProcessStartInfo("mono-service",
				"--debug -l:" + Path.Combine(Folder, name + ".lock") + " -d:" + Folder + " " +
				Path.Combine(Folder, name + ".exe"));
			start.UseShellExecute = false;
			start.EnvironmentVariables["MONO_IOMAP"] = "all";
			Process service = Process.Start(start);
			DateTime end = DateTime.Now.AddSeconds(40);
			while (true)
			{
				try
				{
					using (TcpClient client = new TcpClient())
						client.Connect(IPAddress.Loopback, port);
					return service;
				}
				catch (SocketException)
				{
					if (DateTime.Now > end || service.HasExited)
						throw new InvalidOperationException(name + " did not start:\n" + Logs());
					Thread.Sleep(300);
				}
			}
		}

		static void StopService(Process service)
		{
			if (service == null)
				return;
			if (!service.HasExited)
			{
				Process.Start("kill", "-TERM " + service.Id).WaitForExit();
				if (!service.WaitForExit(30000))
					service.Kill();
			}
			service.Dispose();
		}

		/// <summary>
		/// A mask taking ART from the back's GOODS: ARTID and ARTCODE from CODE, ARTNAME and ARTSNAME from NAME,
		/// GRPID from GROUPCODE, UPDATENUM linked to GOODS' record number RECNUM, TAXGRPID 1, DELFLAG 0.
		/// </summary>
		static MaskParser GoodsToArtMask()
		{
			MaskParser parser = new MaskParser();
			MaskDataset mask = parser.Mask;
			parser.AddBackDir("GOODS", false);
			int code = BackField(parser, "CODE", MaskParser.FieldTypeInteger);
			int name = BackField(parser, "NAME", MaskParser.FieldTypeString);
			int group = BackField(parser, "GROUPCODE", MaskParser.FieldTypeInteger);
			int recNum = BackField(parser, "RECNUM", MaskParser.FieldTypeInteger);

			mask.FrontDirs.AddFrontDirsRow("ART", "Товары", false, "GOODS");
			FrontField(mask, "ARTCODE", MaskParser.FieldTypeInteger, code, null);
			FrontField(mask, "ARTID", MaskParser.FieldTypeInteger, code, null);
			FrontField(mask, "ARTNAME", MaskParser.FieldTypeString, name, null);
			FrontField(mask, "ARTSNAME", MaskParser.FieldTypeString, name, null);
			FrontField(mask, "GRPID", MaskParser.FieldTypeInteger, group, null);
			FrontField(mask, "OFFERID", MaskParser.FieldTypeInteger, null, null);
			FrontField(mask, "TAXGRPID", MaskParser.FieldTypeInteger, null, "1");
			FrontField(mask, "DELFLAG", MaskParser.FieldTypeInteger, null, "0");
			FrontField(mask, "UPDATENUM", MaskParser.FieldTypeInteger, recNum, null);
			SalesDir(parser, "SALES", "BSALES", "SAREAID", "SYSTEMID", "SESSID", "SALESNUM", "SALESTAG", "SALESPOS", "SALESCODE", "SALESSUM", "SALESTIME");
			SalesDir(parser, "SALESEXT", "BSALESEXT", "SAREAID", "SYSTEMID", "SESSID", "SALESNUM", "SALESEXTKEY", "SALESEXTVALUE");
			return parser;
		}

		/// <summary>
		/// A back table that takes a front table's rows on an export (Sales set): each back field from the front field
		/// of its name.
		/// </summary>
		static void SalesDir(MaskParser parser, string frontDir, string backDir, params string[] fields)
		{
			parser.AddBackDir(backDir, true);
			parser.Mask.BackDirs.FindByBackDirName(backDir).FrontDirName = frontDir;
			parser.Mask.FrontDirs.AddFrontDirsRow(frontDir, frontDir, false, null);
			foreach (string name in fields)
			{
				int type = name == "SALESTIME" || name == "SALESEXTVALUE" ? MaskParser.FieldTypeString
					: name == "SALESSUM" ? MaskParser.FieldTypeNumeric : MaskParser.FieldTypeInteger;
				MaskDataset.FrontFieldsRow front = (MaskDataset.FrontFieldsRow)parser.Mask.FrontFields.NewRow();
				front.FrontDirName = frontDir;
				front.FieldName = name;
				front.FieldType = type;
				front.UseDefault = false;
				parser.Mask.FrontFields.Rows.Add(front);
				MaskDataset.BackFieldsRow back = parser.NewBackField(backDir);
				back.FieldName = name;
				back.FieldType = type;
				back.FrontFieldId = front.FrontFieldId;
			}
		}

		static int BackField(MaskParser parser, string name, int type)
		{
			MaskDataset.BackFieldsRow field = parser.NewBackField("GOODS");
			field.FieldName = name;
			field.FieldType = type;
			return field.BackFieldId;
		}

		static void FrontField(MaskDataset mask, string name, int type, int? backFieldId, string defaultValue)
		{
			MaskDataset.FrontFieldsRow field = (MaskDataset.FrontFieldsRow)mask.FrontFields.NewRow();
			field.FrontDirName = "ART";
			field.FieldName = name;
			field.FieldType = type;
			field.UseDefault = backFieldId == null;
			if (defaultValue != null) field.Default = defaultValue;
			if (backFieldId != null) field.BackFieldId = backFieldId.Value;
			mask.FrontFields.Rows.Add(field);
		}

		static string Settings(string dbName, string parameters)
		{
			return "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<Settings>\n" + parameters +
				Parameter(DBConst.dbType, DBType.PostgreSQL) + Parameter(DBConst.srvLocation, DataSyncFixture.Server) +
				Parameter(DBConst.dbName, dbName) + Parameter(DBConst.login, DataSyncFixture.Login) +
				Parameter(DBConst.psw, DataSyncFixture.Password) + "</Settings>\n";
		}

		static string Parameter(string name, object value)
		{
			return string.Format("  <Parameter Name=\"{0}\" Value=\"{1}\" />\n", name, value);
		}

		static DBParam DbParam(string dbName)
		{
			DBParam p = new DBParam();
			p.DBType = DBType.PostgreSQL;
			p.ServerLocation = DataSyncFixture.Server;
			p.DBName = dbName;
			p.Login = DataSyncFixture.Login;
			p.Password = DataSyncFixture.Password;
			return p;
		}

		static void CreateDb(string dbName, SystemType systemType)
		{
			DBParam p = DbParam(dbName);
			using (NpgsqlConnection conn = new NpgsqlConnection(PostgrePublicHelper.BuildConnectionString(p) + "Database = postgres;"))
			{
				conn.Open();
				new NpgsqlCommand("DROP DATABASE IF EXISTS " + dbName + " WITH (FORCE)", conn).ExecuteNonQuery();
			}
			PostgrePublicHelper.CreateDb(p, systemType);
		}

		public static void Execute(string dbName, string sql)
		{
			using (NpgsqlConnection conn = Open(dbName))
				new NpgsqlCommand(sql, conn).ExecuteNonQuery();
		}

		public static object Scalar(string dbName, string sql)
		{
			using (NpgsqlConnection conn = Open(dbName))
				return new NpgsqlCommand(sql, conn).ExecuteScalar();
		}

		static NpgsqlConnection Open(string dbName)
		{
			NpgsqlConnection conn = new NpgsqlConnection(PostgrePublicHelper.BuildConnectionString(DbParam(dbName)) + "Database = " + dbName + ";");
			conn.Open();
			return conn;
		}

		public static int FreePort()
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}
	}

	[CollectionDefinition("dataserver")]
	public class DataServerCollection : ICollectionFixture<DataServerFixture>
	{
	}
}
