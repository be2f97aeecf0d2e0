using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Npgsql;
using QuaneRen.Devices;
using QuaneRen.Globals;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.DataProviders.PostgreDataProvider;
using QuaneRen.MP2003.DeviceSupport.Entities;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.TSServer.DeviceDbAccess;
using Xunit;

namespace TSServer.Tests
{
	/// <summary>
	/// 149's device gateway on a fresh PostgreSQL DataServer database (qr_t1_devices): a device added with a
	/// parameter comes back by its kind, port and parameter; unused by any virtual device, it is offered as free.
	/// </summary>
	public class StoredDeviceGatewayTests
	{
		const string DbName = "qr_t1_devices";

		static DBParam Param(string dbName)
		{
			DBParam p = new DBParam();
			p.DBType = DBType.PostgreSQL;
			p.ServerLocation = "127.0.0.1:54329";
			p.DBName = dbName;
			p.Login = "quaneren";
			p.Password = "quaneren";
			return p;
		}

		static Hashtable ConParam()
		{
			Hashtable h = new Hashtable();
			h[DBConst.dbType] = DBType.PostgreSQL.ToString();
			h[DBConst.srvLocation] = "127.0.0.1:54329";
			h[DBConst.dbName] = DbName;
			h[DBConst.login] = "quaneren";
			h[DBConst.psw] = "quaneren";
			return h;
		}

		[Fact]
		public void AddedGateDeviceLoadsBackWithItsKindPortAndParameter()
		{
			using (NpgsqlConnection conn = new NpgsqlConnection(PostgrePublicHelper.BuildConnectionString(Param(DbName)) + "Database = postgres;"))
			{
				conn.Open();
				new NpgsqlCommand("DROP DATABASE IF EXISTS " + DbName + " WITH (FORCE)", conn).ExecuteNonQuery();
			}
			PostgrePublicHelper.CreateDb(Param(DbName), SystemType.CenterServer);

			Hashtable parameters = ConParam();
			DbPrimaryKeyHolder keys = new DbPrimaryKeyHolder(parameters);
			DbContextManager contextManager = new DbContextManager(new DbDataProvider(parameters), keys, true);
			StoredDeviceGateway gateway = new StoredDeviceGateway(keys, contextManager);

			int id = gateway.GetNewDeviceId();
			StoredDevice stored = new StoredDevice(id, "GateStub", "Gate 1", DeviceType.Action, 1, PortType.Serial, 3, "",
				new StoredParameter[0]);
			Device device = new Device(stored, "Gate", new[] { new Parameter(1, "9600", 0, 16, "Baud") },
				new Port(PortType.Serial, 3), new Dictionary<PortType, List<int>>(), new[] { PortType.Serial });
			gateway.AddDevice(device);

			StoredDevice loaded = gateway.LoadDevice(id);
			Assert.Equal("GateStub", loaded.Guid);
			Assert.Equal(DeviceType.Action, loaded.DeviceType);
			Assert.Equal(PortType.Serial, loaded.PortType);
			Assert.Equal(3, loaded.PortNumber);
			StoredParameter parameter = loaded.StoredParameters.Single();
			Assert.Equal(1, parameter.Key);
			Assert.Equal("9600", parameter.Value);
			Assert.Contains(gateway.LoadNotInUseDevices(), d => d.DbId == id);
		}
	}
}
