/*
 * Drives one client group through the domains in the order the group windows use them. Raw SQL
 * first seeds a sales area, a discount and a bonus. The group and its per-area discount are then
 * added, saved, reloaded and modified, and finally deleted from the list domain. Each step is
 * checked in the database through the fixture's Scalar, so the steps depend on running in sequence
 * against the shared fixture state. Names turns one DataTable column into strings for the Contains
 * checks.
 */
using System.Data;
using QuaneRen.MP2003.SAManager.Domain;
using Xunit;

namespace SAManager.Tests
{
	/// <summary>
	/// Client groups through the domains as ClntGrpForm and UpdateClntGrpForm call them.
	/// </summary>
	[Collection("SAManager")]
	public class ClientGroupTests
	{
		/// <summary>
		/// Shared by every test in the "SAManager" collection, so these tests see each other's rows
		/// in one database and one manager.
		/// </summary>
		private readonly SAManagerFixture fixture;

		public ClientGroupTests(SAManagerFixture fixture)
		{
			this.fixture = fixture;
		}

		[Fact]
		public void GroupIsAddedWithItsSalesAreaDiscountThenModifiedAndDeleted()
		{
			// The seed ids 501, 601 and 701 are the ones the group info and the per-area rows
			// refer to below, so changing one means changing all of its uses.
			fixture.Execute("INSERT INTO SAREA (SAREAID, SAREANAME) VALUES (501, 'Магазин 501'); " +
				"INSERT INTO DISC (DISCID, DISCNAME) VALUES (601, 'Скидка 5%'); INSERT INTO BONUS (BONUSID, BONUSNAME) VALUES (701, 'Бонус 1')");
			IClntGrpFormDomain main = fixture.Manager.ClntGrpFormDomain;

			// Add, as UpdateClntGrpForm.AddClntGrp does.
			IUpdateClntGrpFormDomain update = main.IUpdateClntGrpFormDomain;
			// The discount and sales-area lists are loaded before the add, and the seeded area
			// must already be in the sales-area list.
			update.IDiscDomain.IShowDomain.LoadNotDeletedData(0);
			update.ISareaDomain.IShowDomain.LoadNotDeletedData();
			Assert.Contains("Магазин 501", Names(update.ISareaDomain.IShowDomain.Source, update.ISareaDomain.IShowDomain.SareaNameColumnName));
			// Clone gives an empty table with the per-area schema, and a group not yet added has
			// no per-area rows, hence the zero count.
			DataTable perSarea = update.ISareaClntGrpDomain.Clone();
			Assert.Equal(0, perSarea.Rows.Count);
			int id = update.IClntGrpDomain.GetNewClntGrpId();
			ClntGrpInfo info = new ClntGrpInfo();
			info.ClntGrpId = id;
			info.ClntGrpName = "Постоянные";
			info.DiscId = 601;
			// The group itself has no bonus, so the reload in the modify step finds IsBonusIdNull
			// true.
			info.SetBonusIdNull();
			info.ClntGrpManual = true;
			info.ClntGrpType = ClntGrpType.Usual;
			update.IClntGrpDomain.IAddDomain.Add(info);
			// The per-area row carries discount 601 and a null bonus; the modify step passes the
			// reverse for the same group and area.
			update.ISareaClntGrpDomain.IAddDomain.Add(id, 501, 601, null);
			// Nothing is in the database before Save, and Clear drops the domain's loaded data
			// before the SQL checks.
			update.Save();
			update.Clear();
			Assert.Equal("Постоянные", fixture.Scalar("SELECT CLNTGRPNAME FROM CLNTGRP WHERE CLNTGRPID = " + id));
			Assert.Equal(601, fixture.Scalar("SELECT DISCID FROM SAREACLNTGRP WHERE CLNTGRPID = " + id + " AND SAREAID = 501"));

			// Modify: a second group may not take the name; the area's discount gives way to a bonus.
			update = main.IUpdateClntGrpFormDomain;
			update.IClntGrpDomain.IShowDomain.LoadDataIntoDataSet(id);
			update.ISareaClntGrpDomain.IShowDomain.LoadDataIntoDataSet(id);
			Assert.Equal(1, update.ISareaClntGrpDomain.IShowDomain.Source.Rows.Count);
			info = update.IClntGrpDomain.IShowDomain.Source;
			Assert.True(info.RecordWasFound);
			Assert.Equal(601, info.DiscId);
			Assert.True(info.IsBonusIdNull);
			info.ClntGrpName = "Постоянные клиенты";
			update.IClntGrpDomain.IModifyDomain.Modify(info);
			// A row for the same group and area with bonus 701 and no discount takes the place of
			// the stored one, as the BONUSID check after Save shows.
			update.ISareaClntGrpDomain.IAddDomain.Add(id, 501, null, 701);
			update.Save();
			Assert.Equal("Постоянные клиенты", fixture.Scalar("SELECT CLNTGRPNAME FROM CLNTGRP WHERE CLNTGRPID = " + id));
			Assert.Equal(701, fixture.Scalar("SELECT BONUSID FROM SAREACLNTGRP WHERE CLNTGRPID = " + id + " AND SAREAID = 501"));

			ClntGrpInfo twin = new ClntGrpInfo();
			twin.ClntGrpId = update.IClntGrpDomain.GetNewClntGrpId();
			// Differs from the stored name only in case and surrounding spaces, and the test
			// expects Save to refuse it.
			twin.ClntGrpName = " постоянные КЛИЕНТЫ ";
			update.IClntGrpDomain.IAddDomain.Add(twin);
			Assert.Throws<ServerPolicyException>(() => update.Save());

			// The list window shows it among the manual groups, then deletes it.
			main.IClntGrpDomain.IShowDomain.LoadNotDeletedData(0, true);
			Assert.Contains("Постоянные клиенты", Names(main.IClntGrpDomain.IShowDomain.Source, main.IClntGrpDomain.IShowDomain.ClntGrpNameColumnName));
			// Zero clients refer to the new group, which the delete that follows relies on.
			Assert.Equal(0, main.IClntGrpDomain.GetNumberNotDeletedClntRecords(id));
			main.IClntGrpDomain.IDeleteDomain.Delete(id);
			main.Save();
			// Delete only sets DELFLAG to 1, and the row stays in CLNTGRP.
			Assert.Equal(1, fixture.Scalar("SELECT DELFLAG FROM CLNTGRP WHERE CLNTGRPID = " + id));
			main.Clear();
		}

		/// <summary>
		/// Casts each cell to string, so a DBNull in the column throws InvalidCastException rather
		/// than being skipped.
		/// </summary>
		internal static System.Collections.Generic.List<string> Names(DataTable table, string column)
		{
			System.Collections.Generic.List<string> names = new System.Collections.Generic.List<string>();
			foreach (DataRow row in table.Rows)
				names.Add((string)row[column]);
			return names;
		}
	}
}
