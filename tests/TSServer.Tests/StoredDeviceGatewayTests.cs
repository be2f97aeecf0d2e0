/*
 * Tests StoredDeviceGateway against PostgreSQL databases that are recreated per test. FreshGateway
 * drops and recreates the named database with the DataServer schema, builds a key holder and a
 * context manager from one Hashtable of connection settings, and hands both to the gateway. One
 * test stores a serial device with one parameter and loads it back. The other inserts raw TSDEVICE
 * rows whose PORTTYPE text is written as a script writes it, and checks the PortType each row
 * becomes. Each test uses its own database, so neither sees the other's rows.
 */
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
	/// 149's device gateway on a fresh PostgreSQL DataServer database (qr_devicegateway_devices, qr_devicegateway_porttypes): a device added with a
	/// parameter comes back by its kind, port and parameter; unused by any virtual device, it is offered as free.
	/// </summary>
	public class StoredDeviceGatewayTests
	{
		/// <summary>
		/// Each name takes the optional environment suffix, so runs that set different suffixes use
		/// different databases.
		/// </summary>
		static readonly string DbName = "qr_devicegateway_devices" + Environment.GetEnvironmentVariable("QR_TEST_DB_SUFFIX");
		static readonly string PortDbName = "qr_devicegateway_porttypes" + Environment.GetEnvironmentVariable("QR_TEST_DB_SUFFIX");

		/// <summary>
		/// Builds the connection settings as a DBParam, the shape the PostgreSQL helper takes.
		/// </summary>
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

		/// <summary>
		/// Gives the same settings as a Hashtable keyed by DBConst names for the data-access
		/// classes, with the database type stored as its enum name.
		/// </summary>
		static Hashtable ConParam(string dbName)
		{
			Hashtable h = new Hashtable();
			h[DBConst.dbType] = DBType.PostgreSQL.ToString();
			h[DBConst.srvLocation] = "127.0.0.1:54329";
			h[DBConst.dbName] = dbName;
			h[DBConst.login] = "quaneren";
			h[DBConst.psw] = "quaneren";
			return h;
		}

		/// <summary>
		/// The drop runs on the postgres maintenance database before CreateDb. The key holder and
		/// the data provider are built from one parameters table, so both point at the fresh
		/// database.
		/// </summary>
		static StoredDeviceGateway FreshGateway(string dbName)
		{
			using (NpgsqlConnection conn = new NpgsqlConnection(PostgrePublicHelper.BuildConnectionString(Param(dbName)) + "Database = postgres;"))
			{
				conn.Open();
				new NpgsqlCommand("DROP DATABASE IF EXISTS " + dbName + " WITH (FORCE)", conn).ExecuteNonQuery();
			}
			PostgrePublicHelper.CreateDb(Param(dbName), SystemType.CenterServer);

			Hashtable parameters = ConParam(dbName);
			DbPrimaryKeyHolder keys = new DbPrimaryKeyHolder(parameters);
			DbContextManager contextManager = new DbContextManager(new DbDataProvider(parameters), keys, true);
			return new StoredDeviceGateway(keys, contextManager);
		}

		[Fact]
		public void AddedGateDeviceLoadsBackWithItsKindPortAndParameter()
		{
			StoredDeviceGateway gateway = FreshGateway(DbName);
			// GetNewDeviceId supplies the id that LoadDevice uses below.
			int id = gateway.GetNewDeviceId();
			StoredDevice stored = new StoredDevice(id, "GateStub", "Gate 1", DeviceType.Action, 1, PortType.Serial, 3, "",
				new StoredParameter[0]);
			// The StoredDevice is built with no parameters, so the single StoredParameter that
			// loads back, key 1 with value '9600', must come from the Device's Parameter list.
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
			// The fresh database holds no virtual devices, so the new device must be among those
			// not in use.
			Assert.Contains(gateway.LoadNotInUseDevices(), d => d.DbId == id);
		}

		/// <summary>A row that names its port kind by another of 168's names (a script's ETHERNET, COM, None) loads.</summary>
		[Fact]
		public void AStoredPortKindLoadsByAnyOfItsNames()
		{
			StoredDeviceGateway gateway = FreshGateway(PortDbName);
			// Writes rows straight into the test database, so the ids 1 to 3 are set by hand
			// rather than by the gateway's key holder.
			using (NpgsqlConnection conn = new NpgsqlConnection(PostgrePublicHelper.BuildConnectionString(Param(PortDbName)) + "Database = " + PortDbName + ";"))
			{
				conn.Open();
				new NpgsqlCommand("INSERT INTO TSDEVICE (DEVICEID, DEVICENAME, DEVICETYPE, DESCRIPTION, GROUPMASK, PORTTYPE, PORTNUMBER, PORTADDRESS) VALUES " +
					"(1, 'GateStandIn', 'Action', 'gate', 0, 'ETHERNET', 7001, '127.0.0.1'), (2, 'X2Reader', 'ProximityReader', 'reader', 0, 'COM', 1, '')," +
					"(3, 'Mp_pTerminal', 'BankTerminal', 'terminal', 0, 'None', 0, '')", conn).ExecuteNonQuery();
			}
			// Ordering by DbId lines the rows up with the expected list: ETHERNET loads as
			// Network, COM as Serial and None as None.
			Assert.Equal(new[] { PortType.Network, PortType.Serial, PortType.None },
				gateway.LoadDevices().OrderBy(d => d.DbId).Select(d => d.PortType).ToArray());
		}
	}
}
