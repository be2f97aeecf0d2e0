/*
 * Checks cashier login against a till database built once from its script rows. A Cashier built
 * from a password and a sales area either takes its id, name and group permissions or throws
 * MPDomainException. The domain service keeps the logged-in cashier until Logout. The direct
 * Cashier tests use a fresh holder from Holder(), the domain test connects the shared one, and
 * every test disconnects its holder in finally.
 */
using System;
using System.Collections;
using QuaneRen.MP2003.CashDesk.CashDeskSys;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.CashDesk.Globals;
using QuaneRen.MP2003.CashDesk.Globals.Exceptions;
using QuaneRen.MP2003.Globals.CashDesk;
using Xunit;

namespace CashDesk.Tests
{
	/// <summary>
	/// The cashier logs in by password (CASHIER, CASHIERGRP, CASHIERPVG, SAREACASHIER
	/// of a till database made by the script).
	/// </summary>
	public class LoginTests
	{
		static readonly Lazy<CashDeskDatabase> Till = new Lazy<CashDeskDatabase>(() => new CashDeskDatabase("qr_tillcore_cashdesk_login",
			"INSERT INTO CASHIERGRP (CASHIERGRPID, CASHIERGRPNAME, CASHIERGRPDISABLED) VALUES (1, 'Кассиры', 0)",
			"INSERT INTO CASHIERPVG (CASHIERGRPID, CASHIERPVGKEY, CASHIERPVGVALUE) VALUES (1, " + (int)CashierPermissions.Sale + ", 1)",
			"INSERT INTO CASHIERPVG (CASHIERGRPID, CASHIERPVGKEY, CASHIERPVGVALUE) VALUES (1, " + (int)CashierPermissions.ReturnCheck + ", 0)",
			"INSERT INTO CASHIER (CASHIERID, CASHIERGRPID, CASHIERNAME, CASHIERKEY, CASHIERDISABLED, CASHIERSAREACONTROL) VALUES (10, 1, 'Иванова', '111', 0, 1)",
			"INSERT INTO CASHIER (CASHIERID, CASHIERGRPID, CASHIERNAME, CASHIERKEY, CASHIERDISABLED, CASHIERSAREACONTROL) VALUES (11, 1, 'Петров', '222', 1, 0)",
			"INSERT INTO SAREACASHIER (CASHIERID, SAREAID) VALUES (10, 7)"));

		/// <summary>
		/// Returns a new, connected holder that the caller must disconnect.
		/// </summary>
		static DataBaseGateway.DataHolder Holder()
		{
			DataBaseGateway.DataHolder holder = new DataBaseGateway.DataHolder();
			holder.Connect(Till.Value.ConParam());
			return holder;
		}

		[Fact]
		public void ACashierLogsInByPasswordWithTheGroupsPermissions()
		{
			DataBaseGateway.DataHolder holder = Holder();
			try
			{
				// Password 111 in area 7: cashier 10 has area control on and SAREACASHIER links it
				// to area 7, so the login passes.
				Cashier cashier = new Cashier(holder, "111", 7);
				Assert.Equal(10, cashier.CashierId);
				Assert.Equal("Иванова", cashier.CashierName);
				Assert.True(cashier.ChekPermission(CashierPermissions.Sale));
				Assert.False(cashier.ChekPermission(CashierPermissions.ReturnCheck));
				// CancelCheck has no CASHIERPVG row for group 1, so a missing permission reads as
				// not granted, just like ReturnCheck's stored value 0.
				Assert.False(cashier.ChekPermission(CashierPermissions.CancelCheck));
			}
			finally
			{
				holder.Disconnect();
			}
		}

		[Fact]
		public void AWrongPasswordADisabledCashierAndAnotherSalesAreaAreRefused()
		{
			DataBaseGateway.DataHolder holder = Holder();
			try
			{
				Assert.Throws<MPDomainException>(() => new Cashier(holder, "999", 7));
				// Password 222 matches cashier 11, which is disabled, and the message names that
				// cashier.
				MPDomainException disabled = Assert.Throws<MPDomainException>(() => new Cashier(holder, "222", 7));
				Assert.Contains("Петров", disabled.Message);
				// under area control only the areas of SAREACASHIER
				MPDomainException area = Assert.Throws<MPDomainException>(() => new Cashier(holder, "111", 8));
				Assert.Contains("8", area.Message);
			}
			finally
			{
				holder.Disconnect();
			}
		}

		[Fact]
		public void TheDomainServiceKeepsTheLoggedInCashierAndReportsAFailedLogin()
		{
			DataBaseGateway.DataHolder holder = DataBaseGateway.DataHolder.GetUniqueInstance();
			holder.Connect(Till.Value.ConParam());
			try
			{
				CashDeskDomainService domain = CashDeskDomainService.GetUniqueInstance();
				CashProfile.GetUniqueInstance().AddNewProfile();
				// Area 7 is set on a new profile so that cashier 10's area check passes.
				CashProfile.GetUniqueInstance().SareaId = 7;

				Assert.Throws<MPDomainException>(() => domain.Login("000", null));
				// Received is locked around the read because it is shared with the event client
				// that fills it.
				lock (RecordingEventClient.Received)
					Assert.Contains(RecordingEventClient.Received, r => r.Key == CashDeskEvents.LoginFailed);
				Assert.False(domain.CheckPermission(CashierPermissions.Sale));

				domain.Login("111", null);
				Assert.Equal(10, domain.CurrentCashier.CashierId);
				Assert.True(domain.CheckPermission(CashierPermissions.Sale));
				domain.Logout();
				Assert.Null(domain.CurrentCashier);
			}
			finally
			{
				holder.Disconnect();
			}
		}
	}
}
