/*
 * Checks the firm screens' domains against the shared fixture's database, reading FIRM directly by
 * SQL after each step. AddFirm replays the update form's add sequence and returns the new firm's
 * id. The main domain then deletes, lists and restores that firm. Every test in the collection
 * shares one database, so each uses its own firm name.
 */
using System.Collections.Generic;
using System.Data;
using QuaneRen.MP2003.SAManager.Domain;
using QuaneRen.MP2003.SAManager.Domain.Gates;
using QuaneRen.MP2003.SAManager.Domain.Objects;
using Xunit;

namespace SAManager.Tests
{
	/// <summary>
	/// The firm window's domains as FirmForm and UpdateFirmForm call them.
	/// </summary>
	[Collection("SAManager")]
	public class FirmTests
	{
		/// <summary>
		/// xUnit creates this once for the whole "SAManager" collection, so every class in it sees
		/// the same database and domains.
		/// </summary>
		private readonly SAManagerFixture fixture;

		public FirmTests(SAManagerFixture fixture)
		{
			this.fixture = fixture;
		}

		/// <summary>
		/// The sequence AddNew, Add, Save, Clear matches the update form's. The id is looked up by
		/// name only after Save, because the firm has no id until it is stored. A name already in
		/// use makes Save throw, and the lookup is then never reached.
		/// </summary>
		private int AddFirm(string name)
		{
			IUpdateFirmFormDomain update = fixture.Manager.FirmFormDomain.IUpdateFirmFormDomain;
			update.IFirmDomain.IShow.AddNew();
			update.IFirmDomain.IAdd.Add(name, "ул. Ленина, 1", "F", "7701", "R1", "+7 495", "firm@shop.local", "C1",
				null, null, true, new List<Warehouse>());
			update.Save();
			update.Clear();
			return update.IFirmDomain.GetFirmInfo(name).FirmId;
		}

		[Fact]
		public void FirmIsAddedDeletedShownAmongDeletedAndRestored()
		{
			IFirmFormDomain main = fixture.Manager.FirmFormDomain;
			// Counts raises of InterfaceNeedToUpdateSource so the test can prove that the main
			// list was told to reload after the add.
			int refreshes = 0;
			main.IFirmDomain.InterfaceNeedToUpdateSource += delegate { refreshes++; };

			int firmId = AddFirm("Ромашка");

			Assert.Equal("Ромашка", fixture.Scalar("SELECT FIRMNAME FROM FIRM WHERE FIRMID = " + firmId + " AND DELFLAG = 0"));
			Assert.Equal("firm@shop.local", fixture.Scalar("SELECT MAILADDR FROM FIRM WHERE FIRMID = " + firmId));
			Assert.True(refreshes > 0);

			// Delete only queues the change; DELFLAG becomes 1 once Save runs.
			main.IFirmDomain.IDelete.Delete(firmId);
			main.Save();
			Assert.Equal(1, fixture.Scalar("SELECT DELFLAG FROM FIRM WHERE FIRMID = " + firmId));

			IFirmFormShowFirmDomain show = main.IFirmDomain.IShow;
			// Both loads refill the same Source table, so each check has to come right after its
			// own load.
			show.LoadDeletedData();
			Assert.Contains(firmId, Ids(show.Source, show.FirmIdColumnName));
			show.LoadNotDeletedData();
			Assert.DoesNotContain(firmId, Ids(show.Source, show.FirmIdColumnName));

			main.IFirmDomain.IRestore.Restore(firmId);
			main.Save();
			Assert.Equal(0, fixture.Scalar("SELECT DELFLAG FROM FIRM WHERE FIRMID = " + firmId));
			main.Clear();
		}

		[Fact]
		public void FirmNameIsUniqueAndAFirmWithSalesAreasStays()
		{
			int firmId = AddFirm("Василёк");
			// The sales area's id is the firm id plus 1000; for example, firm 7 gets sales area
			// 1007.
			fixture.Execute("INSERT INTO SAREA (SAREAID, SAREANAME, FIRMID) VALUES (" + (firmId + 1000) + ", 'Магазин 1', " + firmId + ")");

			IUpdateFirmFormFirmDomain update = fixture.Manager.FirmFormDomain.IUpdateFirmFormDomain.IFirmDomain;
			// The lookup ignores case and the surrounding spaces, so "  василёк " finds the firm
			// stored as "Василёк".
			FirmInfo found = update.GetFirmInfo("  василёк ");
			Assert.True(found.RecordWasFound);
			Assert.Equal(firmId, found.FirmId);
			Assert.Throws<ServerPolicyException>(() => AddFirm("Василёк"));

			IFirmFormDomain main = fixture.Manager.FirmFormDomain;
			Assert.Equal(1, main.IFirmDomain.GetNumberNotDeletedSareas(firmId));
			main.IFirmDomain.IDelete.Delete(firmId);
			// The firm still has one live sales area, so Save refuses the deletion and DELFLAG
			// stays 0.
			Assert.Throws<ServerPolicyException>(() => main.Save());
			Assert.Equal(0, fixture.Scalar("SELECT DELFLAG FROM FIRM WHERE FIRMID = " + firmId));
		}

		/// <summary>A warehouse given to a firm leaves the free list, and stays while the firm is there.</summary>
		[Fact]
		public void FirmsWarehouseIsItsOwnAndStays()
		{
			// The warehouse is stored before AddNew so that it is already on the free list that
			// AddNew loads.
			WarehouseGate gate = new WarehouseGate();
			Warehouse warehouse = new Warehouse();
			warehouse.Name = "Склад 1";
			gate.Add(warehouse);

			IUpdateFirmFormDomain update = fixture.Manager.FirmFormDomain.IUpdateFirmFormDomain;
			update.IFirmDomain.IShow.AddNew();
			Assert.Contains(warehouse, update.IFirmDomain.IShow.WarehouseSource);
			update.IFirmDomain.IAdd.Add("Лютик", null, null, null, null, null, null, null, null, null, null,
				new List<Warehouse> { warehouse });
			update.Save();
			int firmId = update.IFirmDomain.GetFirmInfo("Лютик").FirmId;

			update.IFirmDomain.IShow.LoadRecordIntoDataSet(firmId);
			Assert.Equal(new[] { warehouse }, update.IFirmDomain.IShow.Source.Warehouses.ToArray());
			Assert.DoesNotContain(warehouse, update.IFirmDomain.IShow.WarehouseSource);
			// The gate refuses to delete a warehouse that belongs to a firm that is still there.
			Assert.Throws<ServerPolicyException>(() => gate.Delete(warehouse));
		}

		/// <summary>
		/// Convert.ToInt32 accepts whatever numeric type the provider returns for the id column.
		/// </summary>
		private static List<int> Ids(DataTable table, string column)
		{
			List<int> ids = new List<int>();
			foreach (DataRow row in table.Rows)
				ids.Add(System.Convert.ToInt32(row[column]));
			return ids;
		}
	}
}
