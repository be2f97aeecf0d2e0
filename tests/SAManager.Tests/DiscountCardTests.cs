/*
 * Runs a discount card through its domains against the fixture database: a client row is inserted,
 * a card is added and saved, and a second card with the same code is refused on save. The update
 * domain is then fetched again from the main domain, and the card is reloaded by code and
 * modified. Finally the list domain finds it by client, and it is deleted through the main domain.
 */
using QuaneRen.MP2003.SAManager.Domain;
using Xunit;

namespace SAManager.Tests
{
	/// <summary>
	/// Discount cards through the domains as DCardForm and UpdateDCardForm call them.
	/// </summary>
	[Collection("SAManager")]
	public class DiscountCardTests
	{
		/// <summary>
		/// Shared by every class in the "SAManager" collection, so rows inserted here go into the
		/// same database the other test classes use.
		/// </summary>
		private readonly SAManagerFixture fixture;

		public DiscountCardTests(SAManagerFixture fixture)
		{
			this.fixture = fixture;
		}

		[Fact]
		public void CardIsAddedForAClientModifiedFoundAndDeleted()
		{
			fixture.Execute("INSERT INTO CLNT (CLNTID, CLNTNAME) VALUES (971, 'Сидоров')");
			IDCardFormDomain main = fixture.Manager.DCardFormDomain;

			// UpdateDCardForm adds a card under its code as its key.
			IUpdateDCardFormDomain update = main.IUpdateDCardFormDomain;
			Assert.Equal("Сидоров", update.IDCardDomain.GetClntName(971));
			update.IDCardDomain.IAddDomain.Add("3000001", "3000001", "Золотая", 971, false, false, "1234");
			update.Save();
			IUpdateDCardFormShowDCardDomain show = update.IDCardDomain.IShowDomain;
			// Built from the show domain's column names, it matches a live card with this code; a
			// count of 1 shows the first save wrote exactly one such row.
			string codeTaken = string.Format("{0} = '{1}' AND {2} = 0", show.DCardCodeColumnName, "3000001", show.DelflagColumnName);
			Assert.Equal(1, update.IDCardDomain.GetData(codeTaken).Rows.Count);
			// Same code again, with a null pin: the save that follows throws
			// ServerPolicyException, so duplicate codes are refused.
			update.IDCardDomain.IAddDomain.Add("3000001", "3000001", "Ещё одна", 971, false, false, null);
			Assert.Throws<ServerPolicyException>(() => update.Save());

			update = main.IUpdateDCardFormDomain;
			update.IDCardDomain.IShowDomain.LoadDataIntoDataSet("3000001");
			DCardInfo info = update.IDCardDomain.IShowDomain.Source;
			Assert.Equal(971, info.ClntId);
			Assert.Equal("1234", info.PinCode);
			// One of the two true flags reaches the LOCKED column, which the scalar check below
			// reads as 1.
			update.IDCardDomain.IModifyDomain.Modify("3000001", "3000001", "Золотая+", 971, true, true, "4321");
			update.Save();
			Assert.Equal(1, fixture.Scalar("SELECT LOCKED FROM DCARD WHERE DCARDID = '3000001'"));

			// DCardForm: the client's cards, then deletion.
			IDCardFormShowDCardDomain list = main.IDCardDomain.IShow;
			// Filters by delete flag 0 and client id; LoadData returns the number of rows loaded,
			// here 1.
			string byClient = string.Format("{0} = {1} AND {2} = {3} ", list.DCardDelflagColumnName, 0, list.DCardClntIdColumnName, 971);
			Assert.Equal(1, list.LoadData(100, byClient));
			Assert.Equal("Золотая+", list.Source.Rows[0][list.DCardNameColumnName]);
			main.IDCardDomain.IDelete.Delete("3000001");
			main.Save();
			// The same filter requires a delete flag of 0, so the count drops to 0 once the
			// deletion is saved.
			Assert.Equal(0, main.IDCardDomain.GetNumberOfDCardRecords(byClient));
			main.Clear();
		}
	}
}
