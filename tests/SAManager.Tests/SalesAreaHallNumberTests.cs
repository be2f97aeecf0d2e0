/*
 * Exercises the sales area, number value, hall and place, alternative group, modifier group,
 * article group and article search domains in the order their windows call them, and checks the
 * results with the fixture's SQL. Each test seeds its own rows with ids from 9301 upward in steps
 * of ten. It saves through an update domain, reads the data back through a fresh one, and then
 * provokes the server-side rules: unique names, no delete while in use, no cycles in a tree. These
 * rules surface as ServerPolicyException from Save. A separate STA thread builds the windows
 * themselves and checks their add-mode titles.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Windows.Forms;
using QuaneRen.MP2003.SAManager.GUI.ChildForms;
using QuaneRen.MP2003.SAManager.Domain;
using QuaneRen.MP2003.SAManager.Domain.Helpers;
using Xunit;

namespace SAManager.Tests
{
	/// <summary>
	/// Sales areas (SareaForm, UpdateSareaForm), halls (HallForm, UpdateHallForm, UpdatePlaceForm) and number values (NumbersForm, UpdateNumbersForm) through
	/// their domains as the windows call them.
	/// </summary>
	[Collection("SAManager")]
	public class SalesAreaHallNumberTests
	{
		private readonly SAManagerFixture fixture;

		public SalesAreaHallNumberTests(SAManagerFixture fixture)
		{
			this.fixture = fixture;
		}

		/// <summary>
		/// Scans the rows by a column value, so it works whether or not the table has a primary
		/// key, unlike Rows.Find. Convert.ToInt32 accepts int, long or decimal ids alike. Returns
		/// null when no row matches.
		/// </summary>
		private static DataRow Find(DataTable table, string column, int id)
		{
			foreach (DataRow row in table.Rows)
				if (Convert.ToInt32(row[column]) == id)
					return row;
			return null;
		}

		[Fact]
		public void SalesAreaIsSavedWithItsPriceLevelsAndItsNameStaysUnique()
		{
			// A firm, a cash profile and two price levels are seeded in SQL so the new area has
			// something to reference.
			fixture.Execute("INSERT INTO FIRM (FIRMID, FIRMNAME) VALUES (9301, 'Фирма ТП');" +
				"INSERT INTO CASHPROFILE (CASHPROFILEID, CASHPROFILENAME) VALUES (9301, 'Профиль ТП');" +
				"INSERT INTO PRCLEVEL (PRCLEVELID, PRCLEVELNAME) VALUES (9301, 'Розница ТП'), (9302, 'Опт ТП');");

			// What UpdateSareaForm._SaveData does for a new area: the area, then its used price levels.
			IUpdateSareaFormDomain update = fixture.Manager.SareaFormDomain.IUpdateSareaFormDomain;
			update.IPrclevelDomain.IShowDomain.LoadNotDeletedData();
			// Level 9302 must be among the levels the form offers.
			Assert.NotNull(update.IPrclevelDomain.IShowDomain.Source.Rows.Find(9302));
			SareaInfo info = new SareaInfo();
			info.SareaName = "Магазин ТП";
			info.FirmId = 9301;
			info.CashierProfileId = 9301;
			info.PrcLevelId = 9301;
			info.ReceiptHeader = "Добро пожаловать";
			// The id is fetched before Add so the price-level links below can use it.
			info.SareaId = update.ISareaDomain.IAddDomain.GetLatestSareaId();
			update.ISareaDomain.IAddDomain.Add(info);
			update.ISareaPrcDomain.IAddDomain.Add(info.SareaId, 9301);
			update.ISareaPrcDomain.IAddDomain.Add(info.SareaId, 9302);
			update.Save();
			// One undeleted SAREAPRC row is expected per added level; COUNT(*) comes back as a
			// long, hence 2L.
			Assert.Equal(2L, fixture.Scalar("SELECT COUNT(*) FROM SAREAPRC WHERE DELFLAG = 0 AND SAREAID = " + info.SareaId));

			// Editing drops the wholesale level; the area reads back as saved.
			IUpdateSareaFormDomain edit = fixture.Manager.SareaFormDomain.IUpdateSareaFormDomain;
			edit.ISareaDomain.IShowDomain.LoadRecordIntoDataSet(info.SareaId);
			Assert.Equal("Добро пожаловать", edit.ISareaDomain.IShowDomain.Source.ReceiptHeader);
			// Deleting 9302 leaves only 9301, so the reload below shows one row.
			edit.ISareaPrcDomain.IDeleteDomain.Delete(info.SareaId, 9302);
			edit.Save();
			edit.ISareaPrcDomain.IShowDomain.LoadDataIntoDataSet(info.SareaId);
			Assert.Equal(1, edit.ISareaPrcDomain.IShowDomain.Source.Rows.Count);

			// Another area may not take the name (any case); the list shows the area with its firm.
			SareaInfo same = edit.ISareaDomain.GetSareaInfo("магазин тп");
			// The lookup by name ignores case, so the lowercase name finds the area just saved.
			Assert.Equal(info.SareaId, same.SareaId);
			SareaInfo other = new SareaInfo();
			other.SareaName = "МАГАЗИН ТП";
			other.FirmId = 9301;
			other.CashierProfileId = 9301;
			other.PrcLevelId = 9301;
			other.SareaId = edit.ISareaDomain.IAddDomain.GetLatestSareaId();
			edit.ISareaDomain.IAddDomain.Add(other);
			// The uppercase duplicate passes Add and is refused only at Save.
			Assert.Throws<ServerPolicyException>(() => edit.Save());

			ISareaFormDomain list = fixture.Manager.SareaFormDomain;
			list.ISareaDomain.IShowDomain.LoadNotDeletedData();
			// List rows carry the FIRMNAME of the area's firm, so 9301 reads as "Фирма ТП".
			Assert.Equal("Фирма ТП", Find(list.ISareaDomain.IShowDomain.Source, "SAREAID", info.SareaId)["FIRMNAME"]);
			list.Clear();
		}

		[Fact]
		public void NumberValueIsAddedAndOneInUseIsNotDeleted()
		{
			IUpdateNumbersFormDomain update = fixture.Manager.NumbersFormDomain.IUpdateNumbersFormDomain;
			// The name and value are added together. GetNumberInfo then finds the record by the
			// lowercased name and reports it through RecordWasFound.
			update.INumbersDomain.Add("Коэффициент ТП", 1.25m);
			update.Save();
			NumberInfo info = update.INumbersDomain.GetNumberInfo("коэффициент тп");
			Assert.True(info.RecordWasFound);
			Assert.Equal(1.25m, info.NumberValue);

			INumbersFormDomain main = fixture.Manager.NumbersFormDomain;
			INumbersFormShowNumbersDomain show = main.INumbersDomain.IShowDomain;
			// LoadData returns the number of rows loaded; the prefix "Коэфф" matches only the
			// value just added.
			Assert.Equal(1, show.LoadData(100, false, "Коэфф"));
			Assert.Equal(1.25m, (decimal)show.Source.Rows[0][show.NumberValueColumnName]);

			// A NUMPROPERTY row pointing at the number puts it in use. The count of undeleted
			// references becomes 1, and the delete is refused at Save.
			fixture.Execute("INSERT INTO NUMPROPERTY (NUMBERID, NUMPROPERTYKEY, PROPERTYGRPID) VALUES (" + info.NumberId + ", 1, 9301)");
			Assert.Equal(1, main.INumbersDomain.GetQuantityNotDeletedNumPropertyRecords(info.NumberId));
			main.INumbersDomain.IDeleteDomain.Delete(info.NumberId);
			Assert.Throws<ServerPolicyException>(() => main.Save());

			// Marking the reference deleted lifts the block, so the same Delete now saves.
			fixture.Execute("UPDATE NUMPROPERTY SET DELFLAG = 1 WHERE NUMBERID = " + info.NumberId);
			main.INumbersDomain.IDeleteDomain.Delete(info.NumberId);
			main.Save();
			// The list without deleted rows no longer shows the value, while the count called with
			// true still finds one.
			Assert.Equal(0, show.LoadData(100, false, "Коэфф"));
			Assert.Equal(1, main.INumbersDomain.GetQuantityNumbersRecords(true, "Коэфф"));
			main.Clear();
		}

		[Fact]
		public void SalesAreaAndNumberScreensAreBuilt()
		{
			QuaneRen.MP2003.SAManager.GUI.SAManagerProfile.GetInstance().LoadSettings();
			Exception error = null;
			// Windows Forms controls need a single-threaded apartment, so the forms are built on a
			// dedicated thread. Any exception is caught into error and reported by the Assert.Null
			// after Join.
			Thread thread = new Thread(delegate()
			{
				try
				{
					// Each dialog gets the list form it belongs to, and the nested usings dispose
					// them in reverse order of creation.
					using (SareaForm sareas = new SareaForm(fixture.Manager.SareaFormDomain))
					using (NumbersForm numbers = new NumbersForm(fixture.Manager.NumbersFormDomain))
					using (Form area = new UpdateSareaForm(sareas, UserActionType.Add, fixture.Manager.SareaFormDomain.IUpdateSareaFormDomain, -1))
					using (Form number = new UpdateNumbersForm(numbers, fixture.Manager.NumbersFormDomain.IUpdateNumbersFormDomain, UserActionType.Add, -1))
					using (HallForm halls = new HallForm(fixture.Manager.HallFormDomain, null))
					using (Form hall = new UpdateHallForm(halls, fixture.Manager.HallFormDomain.IUpdateHallFormDomain, UserActionType.Add, null))
					using (Form place = new UpdatePlaceForm(hall, fixture.Manager.HallFormDomain.IUpdateHallFormDomain.IUpdatePlaceFormDomain))
					using (ExtGrpForm extGrps = new ExtGrpForm(fixture.Manager.ExtGrpFormDomain, null))
					using (Form extGrp = new UpdateExtGrpForm(extGrps, fixture.Manager.ExtGrpFormDomain.IUpdateExtGrpFormDomain, UserActionType.Add, null, null, 1))
					using (ModGrpForm modGrps = new ModGrpForm(fixture.Manager.ModGrpFormDomain))
					using (Form modGrp = new UpdateModGrpForm(modGrps, fixture.Manager.ModGrpFormDomain.IUpdateModGrpFormDomain, UserActionType.Add, -1))
					using (Form group = new UpdateGroupForm(modGrps, NewUpdateGroupFormDomain(), UserActionType.Added, null, null))
					using (ChooseOfferForm offers = new ChooseOfferForm(NewUpdateGroupFormDomain().IChooseOfferFormDomain))
					using (Form search = new ArtSearchingForm(fixture.Manager.HallFormDomain.IUpdateHallFormDomain.IUpdatePlaceFormDomain.IArtSearchingDomain))
					{
						// The titles show that each dialog took the add mode.
						Assert.Equal("Добавление точки продаж", area.Text);
						Assert.Equal("Добавление значения", number.Text);
						Assert.Equal("Добавление зала", hall.Text);
						Assert.Equal("Добавление альтернативной группы", extGrp.Text);
						Assert.Equal("Добавление группы модификаторов", modGrp.Text);
						Assert.Equal("Добавление группы товаров", group.Text);
					}
				}
				catch (Exception ex)
				{
					error = ex;
				}
			});
			// The apartment state has to be set before Start.
			thread.SetApartmentState(ApartmentState.STA);
			thread.Start();
			// Join waits at most 60 seconds; false means the thread is stuck, for example in a
			// modal loop.
			Assert.True(thread.Join(60000));
			Assert.Null(error);
		}

		/// <summary>
		/// Builds a place with a fixed 50 by 50 size and font size 8, so callers vary only the id
		/// and name.
		/// </summary>
		private static PlaceInfo Place(int placeId, string name)
		{
			PlaceInfo place = new PlaceInfo();
			place.PlaceId = placeId;
			place.PlaceName = name;
			place.PlaceSizeX = 50;
			place.PlaceSizeY = 50;
			place.PlaceFontSize = 8;
			return place;
		}

		[Fact]
		public void HallIsSavedWithItsPlacesAndARemovedPlaceIsMarkedDeleted()
		{
			fixture.Execute("INSERT INTO SAREA (SAREAID, SAREANAME) VALUES (9311, 'Кафе ТП')");

			// What UpdateHallForm does for a new hall: an id at once, places from UpdatePlaceForm, then save.
			IUpdateHallFormDomain update = fixture.Manager.HallFormDomain.IUpdateHallFormDomain;
			HallInfo hall = new HallInfo();
			// The hall id is taken at once because the places are tied to it.
			hall.HallId = update.IHallDomain.IUpdateDomain.GetLatestHallId();
			hall.SareaId = 9311;
			hall.HallName = "Веранда";
			hall.HallPicture = new byte[] { 1, 2, 3 };
			update.IHallDomain.IUpdateDomain.Add(hall);
			// A hall with no places is refused at Save.
			Assert.Throws<ServerPolicyException>(() => update.Save());

			// PlaceIdIsUsed sees pending, unsaved places: it is false before Add and true right
			// after it.
			Assert.False(update.IUpdatePlaceFormDomain.PlaceIdIsUsed(1, null));
			update.IPlaceDomain.IUpdateDomain.Add(new List<PlaceInfo> { Place(1, "Стол 1"), Place(2, "Стол 2") });
			Assert.True(update.IUpdatePlaceFormDomain.PlaceIdIsUsed(1, null));
			// The hall is added again after the refused Save, now with the places queued, and this
			// Save goes through.
			update.IHallDomain.IUpdateDomain.Add(hall);
			update.Save();
			// 2L means both places were saved undeleted.
			Assert.Equal(2L, fixture.Scalar("SELECT COUNT(*) FROM PLACE WHERE DELFLAG = 0 AND HALLID = " + hall.HallId));

			// Editing: the hall and its places read back; dropping place 2 marks it deleted.
			IUpdateHallFormDomain edit = fixture.Manager.HallFormDomain.IUpdateHallFormDomain;
			edit.IHallDomain.IShowDomain.LoadRecordIntoDataSet(hall.HallId);
			Assert.Equal(new byte[] { 1, 2, 3 }, edit.IHallDomain.IShowDomain.Source.HallPicture);
			// Loading with Modify brings back the saved places; index 1 is the second place
			// loaded.
			edit.IPlaceDomain.IShowDomain.LoadRecordsIntoDataSet(hall.HallId, UserActionType.Modify);
			Assert.Equal(2, edit.IPlaceDomain.IShowDomain.Source.Count);
			edit.IPlaceDomain.IUpdateDomain.Delete(edit.IPlaceDomain.IShowDomain.Source[1]);
			edit.IHallDomain.IUpdateDomain.Modify(edit.IHallDomain.IShowDomain.Source);
			edit.Save();
			// The dropped place stays in PLACE with DELFLAG 1.
			Assert.Equal(1L, fixture.Scalar("SELECT COUNT(*) FROM PLACE WHERE DELFLAG = 1 AND HALLID = " + hall.HallId));

			// Another hall of the same area may not take the name; the list shows the area's halls.
			IUpdateHallFormDomain other = fixture.Manager.HallFormDomain.IUpdateHallFormDomain;
			HallInfo same = new HallInfo();
			same.HallId = other.IHallDomain.IUpdateDomain.GetLatestHallId();
			same.SareaId = 9311;
			same.HallName = "ВЕРАНДА";
			// The duplicate hall gets a place, so only the name rule can refuse it.
			other.IPlaceDomain.IUpdateDomain.Add(new List<PlaceInfo> { Place(1, "Стол 1") });
			other.IHallDomain.IUpdateDomain.Add(same);
			Assert.Throws<ServerPolicyException>(() => other.Save());

			IHallFormDomain list = fixture.Manager.HallFormDomain;
			// Only "Веранда" is in area 9311 because the duplicate was refused.
			list.IHallDomain.IShowDomain.LoadNotDeletedData(9311);
			Assert.Equal(1, list.IHallDomain.IShowDomain.Source.Rows.Count);
			list.Clear();
		}

		[Fact]
		public void AlternativeGroupTakesArticlesAndKeepsItsTreeSound()
		{
			fixture.Execute("INSERT INTO SAREA (SAREAID, SAREANAME) VALUES (9321, 'Магазин АГ');" +
				"INSERT INTO GRP (GRPID, GRPNAME) VALUES (9321, 'Напитки АГ');" +
				"INSERT INTO ART (ARTID, ARTCODE, ARTNAME, GRPID) VALUES (9321, 101, 'Сок', 9321), (9322, 102, 'Вода', 9321), (9323, 103, 'Чай', 9321);");

			// UpdateExtGrpForm adds a root group and a subgroup of the sales area.
			IUpdateExtGrpFormDomain update = fixture.Manager.ExtGrpFormDomain.IUpdateExtGrpFormDomain;
			// root.ExtGrpId is read only after Save, when it serves as the child's parent; Save
			// must therefore come before the child is built.
			ExtGrpInfo root = new ExtGrpInfo { ExtGrpName = "Акция", SareaId = 9321 };
			update.IExtGrpDomain.IUpdateDomain.Add(root);
			update.Save();
			ExtGrpInfo child = new ExtGrpInfo { ExtGrpName = "Летняя", SareaId = 9321, ParentExtGrpId = root.ExtGrpId };
			update.IExtGrpDomain.IUpdateDomain.Add(child);
			update.Save();
			Assert.Equal(child.ExtGrpId, update.IExtGrpDomain.GetExtGrpInfo("летняя", 9321).ExtGrpId);
			// The lookup is per sales area, so the same name in area 9999 gives null.
			Assert.Null(update.IExtGrpDomain.GetExtGrpInfo("летняя", 9999));

			// ExtGrpForm puts two articles into the subgroup; the group's list without them keeps the third.
			IExtGrpFormDomain main = fixture.Manager.ExtGrpFormDomain;
			bool needSave;
			// needSave tells whether the call changed anything. The first add of 9321 and 9322
			// does; repeating 9321 does not.
			main.IArtExtGrpDomain.IUpdateDomain.Add(child.ExtGrpId, new[] { 9321, 9322 }, out needSave);
			Assert.True(needSave);
			main.Save();
			main.IArtExtGrpDomain.IUpdateDomain.Add(child.ExtGrpId, new[] { 9321 }, out needSave);
			Assert.False(needSave);
			main.IArtExtGrpDomain.IShowDomain.LoadData(child.ExtGrpId);
			Assert.Equal(2, main.IArtExtGrpDomain.IShowDomain.Source.Rows.Count);
			// The area's article list for the subgroup leaves out its members, so 9323 comes
			// first.
			main.IArtDomain.IShowDomain.LoadDataAndSightData(9321, child.ExtGrpId);
			Assert.Equal(9323, (int)main.IArtDomain.IShowDomain.Source.Rows[0]["ARTID"]);
			main.IArtExtGrpDomain.IUpdateDomain.Delete(child.ExtGrpId, new[] { 9322 }, out needSave);
			main.Save();
			Assert.Equal(1L, fixture.Scalar("SELECT COUNT(*) FROM ARTEXTGRP WHERE DELFLAG = 0 AND EXTGRPID = " + child.ExtGrpId));

			// A group does not move under its own subgroup, and one with a subgroup is not deleted.
			main.IExtGrpDomain.IUpdateDomain.SetGroupParent(root.ExtGrpId, child.ExtGrpId);
			Assert.Throws<ServerPolicyException>(() => main.Save());
			// Root still has a subgroup, so its delete is refused as well.
			main.IExtGrpDomain.IUpdateDomain.Delete(root.ExtGrpId);
			Assert.Throws<ServerPolicyException>(() => main.Save());
			// Deleting the subgroup also drops its article links; none stay undeleted afterwards.
			main.IExtGrpDomain.IUpdateDomain.Delete(child.ExtGrpId);
			main.Save();
			Assert.Equal(0L, fixture.Scalar("SELECT COUNT(*) FROM ARTEXTGRP WHERE DELFLAG = 0 AND EXTGRPID = " + child.ExtGrpId));
			main.IExtGrpDomain.IShowDomain.LoadData();
			// LoadData still returns both groups of area 9321 after the delete.
			Assert.Equal(2, main.IExtGrpDomain.IShowDomain.Source.Select("SAREAID = 9321").Length);
			main.Clear();
		}

		[Fact]
		public void ModifierGroupTakesArticlesAndOneInUseIsNotDeleted()
		{
			fixture.Execute("INSERT INTO GRP (GRPID, GRPNAME) VALUES (9331, 'Блюда МГ');" +
				"INSERT INTO ART (ARTID, ARTCODE, ARTNAME, GRPID) VALUES (9331, 201, 'Стейк', 9331), (9332, 202, 'Салат', 9331);");

			IUpdateModGrpFormDomain update = fixture.Manager.ModGrpFormDomain.IUpdateModGrpFormDomain;
			update.IModGrpDomain.Add("Прожарка");
			update.Save();
			// The group is found by its uppercase name, so adding the lowercase name is refused at
			// Save.
			ModGrpInfo info = update.IModGrpDomain.GetModGrpInfo("ПРОЖАРКА");
			Assert.True(info.RecordWasFound);
			update.IModGrpDomain.Add("прожарка");
			Assert.Throws<ServerPolicyException>(() => update.Save());

			IModGrpFormDomain main = fixture.Manager.ModGrpFormDomain;
			bool needSave;
			// Linking writes the group id into ART.MODGRPID of article 9331, as the SQL read below
			// shows.
			main.IArtModGrpDomain.IUpdateDomain.Add(info.ModGrpId, new[] { 9331 }, out needSave);
			Assert.True(needSave);
			main.Save();
			Assert.Equal(info.ModGrpId, fixture.Scalar("SELECT MODGRPID FROM ART WHERE ARTID = 9331"));
			main.IArtDomain.IShowDomain.LoadDataAndSightDataFromModGrp(9331, info.ModGrpId);
			Assert.Equal(1, main.IArtDomain.IShowDomain.Source.Rows.Count);

			// A group linked to an article cannot be deleted.
			main.IModGrpDomain.IUpdateDomain.Delete(info.ModGrpId);
			Assert.Throws<ServerPolicyException>(() => main.Save());
			// Unlinking 9331 and 9332, although only 9331 is linked, sets its MODGRPID back to
			// NULL. The delete then succeeds and marks DELFLAG 1.
			main.IArtModGrpDomain.IUpdateDomain.Delete(info.ModGrpId, new[] { 9331, 9332 }, out needSave);
			main.Save();
			Assert.Equal(DBNull.Value, fixture.Scalar("SELECT MODGRPID FROM ART WHERE ARTID = 9331"));
			main.IModGrpDomain.IUpdateDomain.Delete(info.ModGrpId);
			main.Save();
			Assert.Equal(1, fixture.Scalar("SELECT DELFLAG FROM MODGRP WHERE MODGRPID = " + info.ModGrpId));
			main.Clear();
		}

		/// <summary>The article group dialog's domain, as the nomenclature window's domain hands it out.</summary>
		private static IUpdateGroupFormDomain NewUpdateGroupFormDomain()
		{
			// Finds the class by its full name in the domain assembly and builds it through a
			// constructor that may be non-public. GetType with true throws if the name is not
			// found.
			Type type = typeof(IUpdateGroupFormDomain).Assembly.GetType("QuaneRen.MP2003.SAManager.Domain.UpdateGroupFormDomain", true);
			return (IUpdateGroupFormDomain)Activator.CreateInstance(type, true);
		}

		[Fact]
		public void ArticleGroupIsSavedWithItsOfferAndRestoredWithItsParent()
		{
			fixture.Execute("INSERT INTO OFFER (OFFERID, OFFERNAME) VALUES (9341, 'Скидка недели')");

			IUpdateGroupFormDomain update = NewUpdateGroupFormDomain();
			// The offer seeded above must be listed exactly once by the offer chooser.
			Assert.Equal(1, Rows(update.IChooseOfferFormDomain, 9341));
			GroupInfo parent = new GroupInfo { GroupName = "Молочное ГТ" };
			update.IGroupDomain.IAddDomain.Add(parent);
			update.Save();
			// parent.GroupId has been filled by the first Save.
			GroupInfo child = new GroupInfo { GroupName = "Сыры ГТ", ParentGroupId = parent.GroupId, OfferId = 9341 };
			update.IGroupDomain.IAddDomain.Add(child);
			update.Save();
			// This name repeats the child's name in another case and is refused.
			update.IGroupDomain.IAddDomain.Add(new GroupInfo { GroupName = "сыры гт" });
			Assert.Throws<ServerPolicyException>(() => update.Save());

			update.IGroupDomain.IShowDomain.LoadRecordIntoDataSet(child.GroupId);
			// OfferId is nullable, and .Value throws unless the child was saved with its offer.
			Assert.Equal("Скидка недели", update.IGroupDomain.GetOfferInfo(update.IGroupDomain.IShowDomain.Source.OfferId.Value).OfferName);

			// Both groups are marked deleted in SQL. Restoring the child by name brings the parent
			// back too, so the DELFLAG sum of the two falls to 0.
			fixture.Execute("UPDATE GRP SET DELFLAG = 1 WHERE GRPID IN (" + parent.GroupId + ", " + child.GroupId + ")");
			update.IGroupDomain.IRestoreDomain.Restore(update.IGroupDomain.GetGroupInfo("СЫРЫ ГТ"));
			update.Save();
			Assert.Equal(0L, fixture.Scalar("SELECT SUM(DELFLAG) FROM GRP WHERE GRPID IN (" + parent.GroupId + ", " + child.GroupId + ")"));
			update.Clear();
		}

		/// <summary>
		/// Reloads the offers and counts the rows that have the given id, using a DataTable.Select
		/// filter on the domain's id column.
		/// </summary>
		private static int Rows(IChooseOfferFormDomain offers, int offerId)
		{
			offers.LoadData();
			return offers.Source.Select(offers.OfferIdColumnName + " = " + offerId).Length;
		}

		[Fact]
		public void ArticleSearchFindsByNameCodeAndBarcode()
		{
			fixture.Execute("INSERT INTO ART (ARTID, ARTCODE, ARTNAME) VALUES (9351, 9351, 'Кофе зерновой ПТ'), (9352, 9352, 'Кофейник ПТ');" +
				"INSERT INTO PACK (PACKID, ARTID) VALUES (9351, 9351);" +
				"INSERT INTO EXBARC (EXBARCID, PACKID, EXBARCBODY) VALUES (9351, 9351, '4600000093510');");

			// The discount editor and the cash profile reach the search through the hall window's place dialog.
			IArtSearchingFormDomain search = fixture.Manager.HallFormDomain.IUpdateHallFormDomain.IUpdatePlaceFormDomain.IArtSearchingDomain;
			// The name search ignores case: "кофе" finds both "Кофе зерновой ПТ" and "Кофейник
			// ПТ".
			Assert.Equal(2, search.Search(ArtSearchField.ArtName, "кофе", false));
			Assert.Equal(1, search.Search(ArtSearchField.ArtCode, "9352", false));
			// The barcode search goes from EXBARC through PACK to article 9351.
			Assert.Equal(1, search.Search(ArtSearchField.ExBarc, "4600000093510", false));
			Assert.Equal(9351, (int)search.Source.Rows[0][search.ArtIdColumnName]);
			// Searching all fields with the barcode string also matches only 9351.
			Assert.Equal(1, search.Search(ArtSearchField.All, "4600000093510", false));
			// With true as the last argument, the same name search finds nothing.
			Assert.Equal(0, search.Search(ArtSearchField.ArtName, "кофе", true));
		}
	}
}
