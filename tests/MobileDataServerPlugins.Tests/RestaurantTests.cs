/*
 * Calls the restaurant plug-in through a remote IRestaurantService proxy while RestaurantFixture
 * runs the plug-in in this process. Each test starts the runnable service in its constructor
 * because one test stops it, and the fixture is shared by the whole class. The tests use separate
 * halls so that their orders and place locks don't meet.
 */
using System;
using System.Collections.Generic;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.ServiceInterfaces;
using QuaneRen.MP2003.MobileDataServer.Service;
using ServiceProvider = QuaneRen.MP2003.MobileDataServer.Service.Restaurant.ServiceProvider;
using Xunit;

namespace MobileDataServerPlugins.Tests
{
	public class RestaurantFixture
	{
		public readonly IMDSServiceProvider Provider;

		public RestaurantFixture()
		{
			// The database and the online channel are made ready first, then the plug-in is
			// started and its provider is kept so the tests can start and stop its service.
			MdsHost.EnsureDatabase();
			MdsHost.OpenOnlineChannel();
			Provider = MdsHost.StartPlugin(new ServiceProvider());
		}
	}

	public class RestaurantTests : IClassFixture<RestaurantFixture>
	{
		private readonly RestaurantFixture fixture;
		private readonly IRestaurantService service = MdsHost.Remote<IRestaurantService>(ServiceInterfaceNames.RestaurantService);

		public RestaurantTests(RestaurantFixture fixture)
		{
			this.fixture = fixture;
			// Started for every test, since AStoppedServiceRefusesCalls leaves the service
			// stopped.
			fixture.Provider.RunableService.Start();
		}

		/// <summary>
		/// Arguments follow the constructor's order: order data, place, hall, then the order
		/// number, where 0 gets a new number from SaveOrder, as the first test shows.
		/// </summary>
		private static Order NewOrder(int hall, int place, int number, long sum)
		{
			return new Order(new byte[] { 1, 2, 3 }, place, hall, number, 7, new Money(sum), new Money(100), 2, true,
				new DateTime(2026, 12, 13, 12, 0, 0), new DateTime(2026, 12, 13, 12, 30, 0));
		}

		[Fact]
		public void CashDeskSavesAnOrderReadsItSeesThePlaceLockedAndReleasesIt()
		{
			int number = service.SaveOrder(1, NewOrder(1, 5, 0, 2550), false);
			Assert.True(number > 0);

			Order[] orders = service.GetOrders(1, 1, 5);
			Order order = Assert.Single(orders);
			Assert.Equal(number, order.OrderNum);
			// A Money built from 2550 reads back as 2550 in DecimalAmount, so the sums here are
			// not in hundredths.
			Assert.Equal(2550m, order.OrderSum.DecimalAmount);
			Assert.Equal(new byte[] { 1, 2, 3 }, order.OrderData);
			Assert.True(order.PrintOrder);
			Assert.Equal(new DateTime(2026, 12, 13, 12, 30, 0), order.ChangeTime);

			// GetOrders locked the place for desk 1: desk 2 sees it blocked and can't read it.
			Assert.Equal(PlaceStatus.Blocked, service.GetPlacesStatus(2, 1)[5]);
			Assert.Equal(PlaceStatus.Unreleased, service.GetPlacesStatus(1, 1)[5]);
			Exception ex = Assert.ThrowsAny<Exception>(() => service.GetOrder(2, 1, 5, number));
			Assert.Contains("кассой 1", ex.Message);

			// After the release, desk 2 sees the place as Unreleased rather than Blocked and can
			// read the order.
			service.ReleaseBlock(1, 1, 5);
			Assert.Equal(PlaceStatus.Unreleased, service.GetPlacesStatus(2, 1)[5]);
			Assert.Equal(number, service.GetOrder(2, 1, 5, number).OrderNum);
		}

		[Fact]
		public void SavingAgainKeepsTheNumberAndDeletingFreesThePlace()
		{
			int number = service.SaveOrder(3, NewOrder(2, 1, 0, 1000), true);
			// Saving with the returned number updates that order: hall 2 still holds a single
			// RSORDER row, now carrying the new sum.
			Assert.Equal(number, service.SaveOrder(3, NewOrder(2, 1, number, 1200), true));
			Assert.Equal(1200m, service.GetOrder(3, 2, 1, number).OrderSum.DecimalAmount);
			Assert.Equal(1L, Convert.ToInt64(MdsHost.Scalar("select count(*) from RSORDER where RSHALLID = 2")));

			service.DeleteOrder(3, NewOrder(2, 1, number, 1200));
			Assert.Null(service.GetOrder(3, 2, 1, number));
			Assert.Equal(PlaceStatus.Free, service.GetPlacesStatus(3, 2)[1]);
		}

		[Fact]
		public void AStoppedServiceRefusesCalls()
		{
			// The constructor of the next test undoes this stop.
			fixture.Provider.RunableService.Stop();
			Assert.False(service.IsRunning());
			Assert.ThrowsAny<Exception>(() => service.GetOrders(1, 9, 9));
		}
	}
}
