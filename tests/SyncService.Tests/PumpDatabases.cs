using System;
using System.IO;
using Npgsql;
using QuaneRen.Globals;
using QuaneRen.MP2003.DataProviders.PostgreDataProvider;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Mask;
using Xunit;

// FileSettings (the pump's own database) is process-wide: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SyncService.Tests
{
	/// <summary>
	/// The pump's two databases: the MP database (a fresh DataServer one, named in the program's
	/// settings file, as the pump opens it) and a "back" database with a goods table GOODS and the
	/// back's record numbers DATAPUMP; and a mask mapping GOODS to ART.
	/// </summary>
	public static class PumpDatabases
	{
		public const string Server = "127.0.0.1:54329";
		public const string Login = "quaneren";
		public const string Password = "quaneren";
		public const string MpDb = "qr_datapump_pump_mp";
		public const string BackDb = "qr_datapump_pump_back";

		/// <summary>
		/// Makes both databases anew: the MP one receives ART from the back (DATAPUMPDIRS, DATASYNCDIRS);
		/// the back holds the goods given and DATAPUMP's record number of GOODS.
		/// </summary>
		public static void Create(string goodsValues, int backRecordNum)
		{
			Drop(MpDb);
			Drop(BackDb);
			PostgrePublicHelper.CreateDb(Param(MpDb), SystemType.CenterServer);
			Execute(MpDb,
				"INSERT INTO DATASYNCDIRS (DIRNAME, SYNCDIR, SYNCPRIORITY, UPDATENUM) VALUES ('ART', 1, 1, 0);" +
				"INSERT INTO DATAPUMPDIRS (DIRNAME, SOURCETYPE, PUMPDIR, PUMPPRIORITY, PUMPUPDATENUM) VALUES ('ART', 0, 1, 1, 0);");

			Execute("postgres", "CREATE DATABASE " + BackDb);
			Execute(BackDb,
				"CREATE TABLE GOODS (CODE integer PRIMARY KEY, NAME varchar(100), GROUPCODE integer, RECNUM integer NOT NULL);" +
				"CREATE TABLE DATAPUMP (DIRNAME varchar(64) PRIMARY KEY, RECORDNUM integer NOT NULL);" +
				"INSERT INTO GOODS (CODE, NAME, GROUPCODE, RECNUM) VALUES " + goodsValues + ";" +
				"INSERT INTO DATAPUMP (DIRNAME, RECORDNUM) VALUES ('GOODS', " + backRecordNum + ");");

			string settingsPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SyncService.xml");
			File.Delete(settingsPath);
			FileSettings.Init(settingsPath);
			FileSettings.SetParameter(DBConst.dbType, DBType.PostgreSQL.ToString());
			FileSettings.SetParameter(DBConst.srvLocation, Server);
			FileSettings.SetParameter(DBConst.dbName, MpDb);
			FileSettings.SetParameter(DBConst.login, Login);
			FileSettings.SetParameter(DBConst.psw, Password, true);
		}

		/// <summary>
		/// A mask taking ART from GOODS: ARTID and ARTCODE from CODE, ARTNAME and ARTSNAME from NAME,
		/// GRPID from GROUPCODE, UPDATENUM linked to GOODS' record number RECNUM, TAXGRPID 1,
		/// DELFLAG 0 and OFFERID empty by default.
		/// </summary>
		public static MaskParser GoodsToArtMask()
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
			return parser;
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

		public static DBParam Param(string dbName)
		{
			DBParam p = new DBParam();
			p.DBType = DBType.PostgreSQL;
			p.ServerLocation = Server;
			p.DBName = dbName;
			p.Login = Login;
			p.Password = Password;
			return p;
		}

		static void Drop(string dbName)
		{
			Execute("postgres", "DROP DATABASE IF EXISTS " + dbName + " WITH (FORCE)");
			// The pooled connections of an earlier test to the dropped database are dead.
			NpgsqlConnection.ClearAllPools();
		}

		public static void Execute(string dbName, string sql)
		{
			using (NpgsqlConnection conn = Open(dbName))
			{
				new NpgsqlCommand(sql, conn).ExecuteNonQuery();
			}
		}

		public static object Scalar(string dbName, string sql)
		{
			using (NpgsqlConnection conn = Open(dbName))
			{
				return new NpgsqlCommand(sql, conn).ExecuteScalar();
			}
		}

		static NpgsqlConnection Open(string dbName)
		{
			NpgsqlConnection conn = new NpgsqlConnection(PostgrePublicHelper.BuildConnectionString(Param(dbName)) + "Database = " + dbName + ";");
			conn.Open();
			return conn;
		}
	}
}
