/*
 * Exercises the tax-group and price-level domains against the database shared through the
 * SAManager fixture, checking results both in the domains' loaded DataSets and with direct SQL
 * scalars. Each test stages changes through the add, modify, delete or restore domains, commits
 * them with Save, and ends with Clear on the form domain. The price-level test calls SyncKeys
 * first, and inserts and updates SAREA rows with plain SQL, outside any domain, to control whether
 * a sales area uses the level.
 */
using System.Data;
using QuaneRen.MP2003.SAManager.Domain;
using Xunit;

namespace SAManager.Tests
{
	/// <summary>
	/// Tax groups (TaxGrpForm) and price levels (PrcLevelForm, UpdatePrcLevelForm) through their domains.
	/// </summary>
	[Collection("SAManager")]
	public class TaxAndPriceLevelTests
	{
		/// <summary>
		/// The xUnit collection "SAManager" shares one fixture, so these tests run one after
		/// another against the same Manager and database as the other tests in that collection.
		/// </summary>
		private readonly SAManagerFixture fixture;

		public TaxAndPriceLevelTests(SAManagerFixture fixture)
		{
			this.fixture = fixture;
		}

		[Fact]
		public void TaxGroupsAreAddedThenModifiedFromTheGrid()
		{
			ITaxGrpFormDomain main = fixture.Manager.TaxGrpFormDomain;
			TaxGrpInfo a = new TaxGrpInfo();
			a.TaxGrpId = 1;
			a.TaxGrpName = "A";
			a.TaxGrpRate = 2000;
			// The row reaches the database at Save, and that is also where server-side checks
			// fire, as the duplicate-name case below shows.
			main.ITaxGrpDomain.IAddDomain.Add(a);
			main.Save();

			main.ITaxGrpDomain.IShowDomain.LoadRecordsIntoDataSet();
			// DataTable.Rows.Find searches by primary key, so Source must have TaxGrpId set as its
			// key, or Find throws.
			DataRow row = main.ITaxGrpDomain.IShowDomain.Source.Rows.Find(1);
			// The window reads DELFLAG as Int16 and the rate as Int32.
			Assert.Equal((short)0, (short)row[main.ITaxGrpDomain.IShowDomain.DelflagColumnName]);
			Assert.Equal(2000, (int)row[main.ITaxGrpDomain.IShowDomain.TaxGrpRateColumnName]);

			// The same info object is reused: the new rate and Delflag true are written over the
			// stored row, and DELFLAG then reads 1 in SQL.
			a.TaxGrpRate = 1000;
			a.Delflag = true;
			main.ITaxGrpDomain.IModifyDomain.Modify(a);
			main.Save();
			Assert.Equal(1000, fixture.Scalar("SELECT TAXGRPRATE FROM TAXGRP WHERE TAXGRPID = 1"));
			Assert.Equal(1, fixture.Scalar("SELECT DELFLAG FROM TAXGRP WHERE TAXGRPID = 1"));
			main.Clear();
		}

		[Fact]
		public void PriceLevelIsAddedModifiedAndStaysWhileASalesAreaUsesIt()
		{
			fixture.Manager.SyncKeys();
			IPrcLevelFormDomain main = fixture.Manager.PrcLevelFormDomain;
			IUpdatePrcLevelFormDomain update = main.IUpdatePrcLevelFormDomain;
			update.Add(3, "Оптовый");
			update.Save();
			// The stored name is "Оптовый", yet " оптовый " finds it with key 3, so the lookup
			// ignores surrounding spaces and letter case.
			PrcLevelInfo info = update.GetPrcLevelInfoByName(" оптовый ");
			Assert.True(info.RecordWasFound);
			Assert.Equal(3, info.PrcLevelKey);

			// A null key clears PrcLevelKey, as the next assertion shows.
			update.Modify(info.PrcLevelId, null, "Оптовый 2");
			update.Save();
			Assert.Null(update.GetPrcLevelInfo(info.PrcLevelId).PrcLevelKey);
			// "ОПТОВЫЙ 2" differs from the stored "Оптовый 2" only in case, and Save refuses it
			// with ServerPolicyException.
			update.Add(null, "ОПТОВЫЙ 2");
			Assert.Throws<ServerPolicyException>(() => update.Save());

			// Inserting sales area 951 directly makes the level used by one area that is not
			// deleted, so the count is 1 and the first delete is refused on Save.
			fixture.Execute("INSERT INTO SAREA (SAREAID, SAREANAME, PRCLEVELID) VALUES (951, 'Магазин 951', " + info.PrcLevelId + ")");
			Assert.Equal(1, main.IPrcLevelDomain.GetNumberNotDeletedSareaRecords(info.PrcLevelId));
			main.IPrcLevelDomain.IDeleteDomain.Delete(info.PrcLevelId);
			Assert.Throws<ServerPolicyException>(() => main.Save());
			// Once the area has DELFLAG 1 it no longer counts, so the same delete, issued again,
			// now saves, and the level appears among the deleted data until Restore sets DELFLAG
			// back to 0.
			fixture.Execute("UPDATE SAREA SET DELFLAG = 1 WHERE SAREAID = 951");
			main.IPrcLevelDomain.IDeleteDomain.Delete(info.PrcLevelId);
			main.Save();
			main.IPrcLevelDomain.IShowDomain.LoadDeletedData();
			Assert.Equal(1, main.IPrcLevelDomain.IShowDomain.Source.Select("PRCLEVELID = " + info.PrcLevelId).Length);
			main.IPrcLevelDomain.IRestoreDomain.Restore(info.PrcLevelId);
			main.Save();
			Assert.Equal(0, fixture.Scalar("SELECT DELFLAG FROM PRCLEVEL WHERE PRCLEVELID = " + info.PrcLevelId));
			main.Clear();
		}
	}
}
