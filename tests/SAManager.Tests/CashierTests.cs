/*
 * Drives one cashier group and one cashier through the same domain objects the windows use,
 * checking results both through the domains and with direct SQL on the fixture's database. A group
 * with two rights is added, read back and renamed as disabled. A cashier is then tied to sales
 * area 901, which the test inserts itself, and is later modified to lose that area. The test also
 * checks that a second cashier may not reuse its key, and that the group cannot be deleted while
 * it still has a cashier. Each step depends on grpId and cashierId from earlier ones, so the order
 * matters.
 */
using System.Data;
using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.MP2003.SAManager.Domain;
using Xunit;

namespace SAManager.Tests
{
	/// <summary>
	/// Cashiers and cashier groups through the domains as CashierGrp, UpdateCashierGrpForm, CashierForm and
	/// UpdateCashierForm call them.
	/// </summary>
	[Collection("SAManager")]
	public class CashierTests
	{
		private readonly SAManagerFixture fixture;

		public CashierTests(SAManagerFixture fixture)
		{
			this.fixture = fixture;
		}

		[Fact]
		public void GroupWithRightsAndACashierAtASalesAreaAreAddedAndModified()
		{
			fixture.Execute("INSERT INTO SAREA (SAREAID, SAREANAME) VALUES (901, 'Магазин 901')");

			// UpdateCashierGrpForm: the group, then every right of the trees, then Save.
			ICashierGrpFormDomain groups = fixture.Manager.CashierGrpFormDomain;
			IUpdateCashierGrpFormDomain updateGrp = groups.IUpdateCashierGrpFormDomain;
			int grpId = updateGrp.ICashierGrpDomain.IAddDomain.GetNewCashierGrpId();
			updateGrp.ICashierGrpDomain.IAddDomain.Add(grpId, "Старшие кассиры", false);
			updateGrp.ICashierPvgDomain.IUpdateDomain.Update(grpId, CashierPermissions.CancelCheck, true);
			updateGrp.ICashierPvgDomain.IUpdateDomain.Update(grpId, CashierPermissions.Administer, false);
			updateGrp.Save();

			updateGrp = groups.IUpdateCashierGrpFormDomain;
			updateGrp.ICashierPvgDomain.IShowDomain.LoadDataIntoDataSet(grpId);
			DataTable rights = updateGrp.ICashierPvgDomain.IShowDomain.Source;
			// The row is looked up by the CancelCheck key, and index 0 throws if Save stored no
			// such right.
			DataRow cancel = rights.Select("CASHIERPVGKEY = " + (int)CashierPermissions.CancelCheck)[0];
			// The window reads the key as int and the value as short.
			Assert.Equal((int)CashierPermissions.CancelCheck, (int)cancel["CASHIERPVGKEY"]);
			Assert.Equal((short)1, (short)cancel["CASHIERPVGVALUE"]);
			updateGrp.ICashierGrpDomain.IModifyDomain.Modify(grpId, "Старшие кассиры 1", true);
			updateGrp.Save();
			// The renamed group is looked up in lower case, so this also expects GetCashierGrpInfo
			// to match names regardless of case.
			Assert.True(updateGrp.ICashierGrpDomain.GetCashierGrpInfo("старшие кассиры 1").CashierGrpDisabled);

			// UpdateCashierForm: a new id first, an area on the second tab, then the cashier.
			ICashierFormDomain cashiers = fixture.Manager.CashierFormDomain;
			IUpdateCashierFormDomain update = cashiers.IUpdateCashierFormDomain;
			update.ISareaDomain.IShow.LoadNotDeletedData();
			// A sign of 0 means area 901 is not yet linked to any cashier on this form.
			Assert.Equal(0, update.ISareaDomain.IShow.Source.Select("SAREAID = 901")[0][update.ISareaDomain.IShow.SignColumnName]);
			// The id is taken before the cashier is added so that the area link can refer to it
			// first.
			int cashierId = update.ICashierDomain.IAddDomain.GetNewCashierId();
			update.ISareaCashierDomain.IAdd.Add(901, cashierId);
			Assert.Equal(1, update.ISareaCashierDomain.IShow.Source.Rows.Count);
			update.ICashierDomain.IAddDomain.Add(cashierId, grpId, "1234", "Петрова", false, true);
			update.Save();
			// DELFLAG 0 here and 1 after the Delete below show that removing a link marks its row
			// rather than removing it.
			Assert.Equal(0, fixture.Scalar("SELECT DELFLAG FROM SAREACASHIER WHERE CASHIERID = " + cashierId + " AND SAREAID = 901"));

			// Modify: the area is taken away; another cashier may not take the password.
			update = cashiers.IUpdateCashierFormDomain;
			update.ICashierDomain.IShowDomain.LoadRecordIntoDataSet(cashierId);
			update.ISareaCashierDomain.IShow.LoadRecordsIntoDataSet(cashierId);
			CashierInfo info = update.ICashierDomain.IShowDomain.Source;
			Assert.True(info.CashierSareaControl);
			update.ISareaCashierDomain.IDelete.Delete(901, cashierId);
			update.ICashierDomain.IModifyDomain.Modify(cashierId, grpId, "1234", "Петрова А.", true, true);
			update.Save();
			Assert.Equal(1, fixture.Scalar("SELECT DELFLAG FROM SAREACASHIER WHERE CASHIERID = " + cashierId));
			Assert.Equal("Петрова А.", update.ICashierDomain.GetCashierInfoByCashierKey("1234").CashierName);
			// The second cashier reuses key "1234", so Save is expected to be refused by the
			// server.
			int other = update.ICashierDomain.IAddDomain.GetNewCashierId();
			update.ICashierDomain.IAddDomain.Add(other, grpId, "1234", "Сидорова", false, false);
			Assert.Throws<ServerPolicyException>(() => update.Save());

			// The lists: the cashier with the group's name (CASHIERDISABLED as short); a group with cashiers stays.
			cashiers.ICashier.IShow.LoadNotDeletedData();
			DataRow row = cashiers.ICashier.IShow.Source.Select("CASHIERID = " + cashierId)[0];
			Assert.Equal("Старшие кассиры 1", row[cashiers.ICashier.IShow.CashierGrpNameColumnName]);
			Assert.Equal((short)1, (short)row[cashiers.ICashier.IShow.CashierDisabledColumnName]);
			// With one cashier still in the group, deleting the group must fail; it succeeds only
			// after the cashier is deleted, and the group's row is then marked DELFLAG 1.
			Assert.Equal(1, groups.ICashierGrpDomain.GetNumberNotDeletedCashierRecords(grpId));
			groups.ICashierGrpDomain.IDeleteDomain.Delete(grpId);
			Assert.Throws<ServerPolicyException>(() => groups.Save());
			cashiers.ICashier.IDelete.Delete(cashierId);
			cashiers.Save();
			groups.ICashierGrpDomain.IDeleteDomain.Delete(grpId);
			groups.Save();
			Assert.Equal(1, fixture.Scalar("SELECT DELFLAG FROM CASHIERGRP WHERE CASHIERGRPID = " + grpId));
			// Both form domains are cleared because every test in the collection shares the same
			// DomainsManager.
			cashiers.Clear();
			groups.Clear();
		}
	}
}
