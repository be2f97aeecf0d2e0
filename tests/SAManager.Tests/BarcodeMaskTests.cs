/*
 * Takes a barcode mask through its life on the manager domains: add, read back, modify, a refused
 * duplicate, a refused delete while a pack refers to it, and the final delete. Changes are queued
 * in a domain's sub-domains and reach the database only on Save. Save raises ServerPolicyException
 * when a rule refuses them.
 */
using QuaneRen.MP2003.SAManager.Domain;
using Xunit;

namespace SAManager.Tests
{
	/// <summary>
	/// Barcode masks through the domains as BarcForm and UpdateBarcForm call them.
	/// </summary>
	[Collection("SAManager")]
	public class BarcodeMaskTests
	{
		private readonly SAManagerFixture fixture;

		public BarcodeMaskTests(SAManagerFixture fixture)
		{
			this.fixture = fixture;
		}

		[Fact]
		public void MaskIsAddedModifiedAndStaysWhileAPackUsesIt()
		{
			IBarcFormDomain main = fixture.Manager.BarcFormDomain;
			IUpdateBarcFormDomain update = main.IUpdateBarcFormDomain;
			update.IBarc.IAddDomain.Add("Весовой", "22CCCCCWWWWWK", 2);
			update.Save();
			BarcInfo info = update.IBarc.GetBarcMaskInfo("22CCCCCWWWWWK");
			Assert.True(info.RecordWasFound);
			Assert.Equal(2, info.PrefixLen);

			update = main.IUpdateBarcFormDomain;
			update.IBarc.IShowDomain.LoadRecordIntoDataSet(info.BarcId);
			Assert.Equal("Весовой", update.IBarc.IShowDomain.Source.BarcName);
			update.IBarc.IModifyDomain.Modify(info.BarcId, "Весовой товар", "23CCCCCWWWWWK", 2);
			update.Save();
			Assert.Equal("Весовой товар", update.IBarc.GetBarcMaskInfo("23CCCCCWWWWWK").BarcName);
			// A second mask with the same pattern is refused on Save.
			update.IBarc.IAddDomain.Add("Другой", "23CCCCCWWWWWK", 2);
			Assert.Throws<ServerPolicyException>(() => update.Save());

			// A pack referring to the mask makes its delete refused until the pack is gone.
			fixture.Execute("INSERT INTO PACK (PACKID, PACKNAME, BARCID) VALUES (961, 'шт', " + info.BarcId + ")");
			Assert.Equal(1, main.IBarc.GetNumberNotDeletedPackRecords(info.BarcId));
			main.IBarc.IDelete.Delete(info.BarcId);
			Assert.Throws<ServerPolicyException>(() => main.Save());
			fixture.Execute("DELETE FROM PACK WHERE PACKID = 961");
			main.IBarc.IDelete.Delete(info.BarcId);
			main.Save();
			// Deleted rows are still loadable, so the delete marks the mask instead of removing
			// the row.
			main.IBarc.IShow.LoadDeletedData();
			Assert.Equal(1, main.IBarc.IShow.Source.Rows.Count);
			main.Clear();
		}
	}
}
