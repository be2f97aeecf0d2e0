using System;
using System.IO;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using Npgsql;
using QuaneRen.Globals;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.DataProviders.PostgreDataProvider;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.ServiceInterfaces;
using QuaneRen.MP2003.MobileDataServer.Service;
using QuaneRen.MP2003.OnlineServices;
using ServiceProvider = QuaneRen.MP2003.MobileDataServer.Service.Restaurant.ServiceProvider;
using Xunit;

// FileSettings, the remoting channel and the services' singletons are process-wide: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PriceCheckers.Tests
{
	/// <summary>
	/// The data server's restaurant service (134) as the mobile data server hosts it: its database (a fresh
	/// MobileDataServer database), the online channel on a free port of 127.0.0.1, the plug-in started.
	/// </summary>
	public class RestaurantHost : IDisposable
	{
		const string DbName = "qr_pc_mds";
		readonly TcpServerChannel channel;
		public readonly IMDSServiceProvider Provider = new ServiceProvider();
		public readonly int Port;

		public RestaurantHost()
		{
			DBParam p = new DBParam();
			p.DBType = DBType.PostgreSQL;
			p.ServerLocation = "127.0.0.1:54329";
			p.DBName = DbName;
			p.Login = "quaneren";
			p.Password = "quaneren";
			using (NpgsqlConnection conn = new NpgsqlConnection(PostgrePublicHelper.BuildConnectionString(p) + "Database = postgres;"))
			{
				conn.Open();
				new NpgsqlCommand("DROP DATABASE IF EXISTS " + DbName + " WITH (FORCE)", conn).ExecuteNonQuery();
			}
			PostgrePublicHelper.CreateDb(p, SystemType.MobileDataServer);
			FileSettings.Init(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MobileDataServer.xml"));
			FileSettings.SetParameter(DBConst.dbType, DBType.PostgreSQL.ToString());
			FileSettings.SetParameter(DBConst.srvLocation, p.ServerLocation);
			FileSettings.SetParameter(DBConst.dbName, DbName);
			FileSettings.SetParameter(DBConst.login, p.Login);
			FileSettings.SetParameter(DBConst.psw, p.Password, true);

			channel = new TcpServerChannel("qr_pc_online", 0, null);
			ChannelServices.RegisterChannel(channel, false);
			Port = new Uri(channel.GetChannelUri()).Port;
			Provider.RegisterServiceContainer(new ServiceContainer());
			Provider.RunableService.Start();
		}

		public void Dispose()
		{
			Provider.RunableService.Stop();
			ChannelServices.UnregisterChannel(channel);
		}
	}

	/// <summary>
	/// 093's RestaurantServiceProxy, the client the web gate's cash-desk plug-in (155) calls, against 134.
	/// </summary>
	public class RestaurantProxyTests : IClassFixture<RestaurantHost>
	{
		readonly RestaurantServiceProxy proxy;

		public RestaurantProxyTests(RestaurantHost host)
		{
			proxy = new RestaurantServiceProxy("127.0.0.1:" + host.Port, 10000);
		}

		static Order NewOrder(int hall, int place, int number, long sum)
		{
			return new Order(new byte[] { 4, 5 }, place, hall, number, 7, new Money(sum), new Money(0), 1, false,
				new DateTime(2026, 12, 13, 12, 0, 0), new DateTime(2026, 12, 13, 12, 5, 0));
		}

		[Fact]
		public void AnOrderSavedThroughTheProxyIsReadLockedReleasedAndDeleted()
		{
			int number = proxy.SaveOrder(1, NewOrder(3, 2, 0, 4200), false);
			Assert.True(number > 0);
			Assert.Equal(number, Assert.Single(proxy.GetOrders(1, 3, 2)).OrderNum);
			// desk 1 holds the place; desk 2 sees it blocked until desk 1 releases it
			Assert.Equal(PlaceStatus.Blocked, proxy.GetPlacesStatus(2, 3)[2]);
			proxy.ReleaseBlock(1, 3, 2);
			Assert.Equal(4200m, proxy.GetOrder(2, 3, 2, number).OrderSum.DecimalAmount);

			proxy.DeleteOrder(2, NewOrder(3, 2, number, 4200));
			Assert.Null(proxy.GetOrder(2, 3, 2, number));
			Assert.Equal(PlaceStatus.Free, proxy.GetPlacesStatus(2, 3)[2]);
		}

		[Fact]
		public void AServiceRefusalAndAMissingServerReachTheCallerAsMPExceptions()
		{
			// another desk's lock: the service's own refusal comes back through the proxy
			int number = proxy.SaveOrder(5, NewOrder(4, 1, 0, 100), false);
			proxy.GetOrders(5, 4, 1);
			MPException ex = Assert.Throws<MPException>(() => proxy.GetOrder(6, 4, 1, number));
			Assert.Contains("кассой 5", ex.Message);
			// no server at the address: the failed call is an MPException too
			Assert.Throws<MPException>(() => new RestaurantServiceProxy("127.0.0.1:1", 2000).GetOrders(5, 4, 1));
		}
	}
}
