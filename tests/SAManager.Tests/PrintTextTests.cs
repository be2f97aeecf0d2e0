/*
 * Drives the print-text domains the way the two windows do. One update session adds a text and
 * links it to two sales areas. A second session reloads it, edits the text and unlinks one area.
 * The main domain then deletes the text. Each stage saves before the next one reads, and the
 * assertions check the database through the fixture.
 */
using System.Data;
using QuaneRen.MP2003.SAManager.Domain;
using Xunit;

namespace SAManager.Tests
{
	/// <summary>
	/// Texts for printing through the domains as TxtBinForm and UpdateTxtBinForm call them.
	/// </summary>
	[Collection("SAManager")]
	public class PrintTextTests
	{
		/// <summary>
		/// Shared by every class in the "SAManager" collection, so inserted rows stay for later
		/// tests; each test uses its own ids to keep them apart.
		/// </summary>
		private readonly SAManagerFixture fixture;

		public PrintTextTests(SAManagerFixture fixture)
		{
			this.fixture = fixture;
		}

		[Fact]
		public void TextIsAddedForASalesAreaThenModifiedAndDeleted()
		{
			fixture.Execute("INSERT INTO SAREA (SAREAID, SAREANAME) VALUES (981, 'Магазин 981'), (982, 'Магазин 982')");
			ITxtBinFormDomain main = fixture.Manager.TxtBinFormDomain;

			// UpdateTxtBinForm: a new id, the text, then the areas marked in the grid.
			IUpdateTxtBinFormDomain update = main.IUpdateTxtBinFormDomain;
			update.ISareaDomain.IShowDomain.LoadNotDeletedRecords();
			DataRow area = update.ISareaDomain.IShowDomain.Source.Rows.Find(981);
			// Before any link exists, the used-flag column of area 981 reads 0.
			Assert.Equal(0, (int)area[update.ISareaDomain.IShowDomain.SareaIsUsedColumnName]);
			// The id is fetched before the text is added because the area links below need the
			// same id.
			int id = update.ITxtBinDomain.IUpdateDomain.GetLatestTxtBinId();
			TxtBinInfo info = new TxtBinInfo();
			info.TxtBinId = id;
			info.TxtBinCls = 1;
			info.TxtBinKey = 5;
			info.TxtBinText = "Оплата за доставку";
			update.ITxtBinDomain.IUpdateDomain.Add(info);
			update.ISareaTxtBinDomain.IUpdateDomain.Add(id, new[] { 981, 982 });
			update.Save();

			update = main.IUpdateTxtBinFormDomain;
			update.ITxtBinDomain.IShowDomain.LoadRecordIntoDataSet(id);
			update.ISareaTxtBinDomain.IShowDomain.LoadNotDeletedRecords(id);
			Assert.Equal(2, update.ISareaTxtBinDomain.IShowDomain.Source.Rows.Count);
			info = update.ITxtBinDomain.IShowDomain.Source;
			Assert.Equal(5, info.TxtBinKey);
			info.TxtBinText = "Доставка";
			update.ITxtBinDomain.IUpdateDomain.Modify(info);
			// Unlinking keeps the SAREATXTBIN row and sets its DELFLAG, which the check below
			// reads as 1.
			update.ISareaTxtBinDomain.IUpdateDomain.Delete(id, new[] { 982 });
			update.Save();
			Assert.Equal("Доставка", fixture.Scalar("SELECT TXTBINTEXT FROM TXTBIN WHERE TXTBINID = " + id));
			Assert.Equal(1, fixture.Scalar("SELECT DELFLAG FROM SAREATXTBIN WHERE TXTBINID = " + id + " AND SAREAID = 982"));

			// Deletion goes through the main domain, and the text then shows among the deleted
			// data.
			main.ITxtBinDomain.IUpdateDomain.Delete(id);
			main.Save();
			main.ITxtBinDomain.IShowDomain.LoadDeletedData();
			Assert.Equal(1, main.ITxtBinDomain.IShowDomain.Source.Select("TXTBINID = " + id).Length);
			main.Clear();
		}
	}
}
