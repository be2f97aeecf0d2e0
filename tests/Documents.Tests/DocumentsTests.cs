/*
 * Runs the document layer end to end on the one Seller database that SellerFixture builds for the
 * class. Each test opens a session by a user's password, works on invoices, article requests,
 * tasks, permissions, station activity, database settings or the workstation profile, and checks
 * what reads back. Sessions are disposed by using blocks. A test that switches the process-wide
 * settings to another database switches them back in finally, because every later test reads the
 * same settings.
 */
using System;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003;
using QuaneRen.MP2003.DBManager.Updater;
using QuaneRen.MP2003.DocManager.Enviroment;
using QuaneRen.MP2003.Documents;
using QuaneRen.MP2003.Documents.Domain;
using QuaneRen.MP2003.Documents.Services;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.UserPermission;
using Xunit;

namespace Documents.Tests
{
	/// <summary>
	/// xUnit creates SellerFixture once before the first test here, so all tests share one database
	/// and rows saved by one test stay for the next; tests therefore find their own rows by ID
	/// rather than by counting.
	/// </summary>
	public class DocumentsTests : IClassFixture<SellerFixture>
	{
		[Fact]
		public void InvoiceWithTwoItemsSavedReadsBackWithTheSameSums()
		{
			using (Session session = ManagementService.GetUniqueInstance().OpenSession("1234", false))
			{
				Invoice invoice = Invoice.Create(session);
				invoice.SArea = SArea.Find(1, session);
				invoice.Supplier = Company.Find(10, session);
				invoice.Warehouse = Warehouse.Find(1, session);
				GoodItem milk = invoice.CreateDocumentItem(Pack.FindByID(1000, session));
				milk.PackQuantity = new Quantity(2, Quantity.QuantityTypes.Piece);
				milk.PriceVAT = new Money(1200L);
				GoodItem cheese = invoice.CreateDocumentItem(Pack.FindByID(1010, session));
				cheese.PackQuantity = new Quantity(1.5m, Quantity.QuantityTypes.Weight);
				cheese.PriceVAT = new Money(30000L);
				invoice.Save();

				// Money is in hundredths: milk 2 x 12.00 = 24.00 and cheese 1.5 x 300.00 = 450.00,
				// which gives 474.00 with VAT.
				Assert.Equal(new Money(2400L + 45000L), invoice.SumTotalVAT);
				// 20 % VAT inside 474.00 is 79.00.
				Assert.Equal(new Money(47400L - 7900L), invoice.SumTotal);
				Assert.False(invoice.HasChanges);

				// The registry search must find the new invoice among all invoices of supplier 10,
				// and earlier runs of this test may have saved others.
				DocumentFilter filter = new DocumentFilter();
				filter.DocumentType = new DocumentType[] { DocumentType.Invoice };
				filter.CompanyID = 10;
				Document[] registry = Document.Find(filter, false, session);
				Assert.Contains(registry, d => d.DocID == invoice.DocID);
				invoice.CheckRequiredFieldsValue();

				// Only the sale area is set, so warehouse and supplier are both missing; the test
				// checks only that the message contains the word for warehouse.
				Invoice incomplete = Invoice.Create(session);
				incomplete.SArea = SArea.Find(1, session);
				DocumentException missing = Assert.Throws<DocumentException>(() => incomplete.CheckRequiredFieldsValue());
				Assert.Contains("склад", missing.Message);

				// Load takes only the ID and returns the concrete document type, which is why the
				// cast to Invoice holds.
				Invoice loaded = (Invoice)Document.Load(invoice.DocID, session);
				Assert.Equal(invoice.DocNumber, loaded.DocNumber);
				Assert.Equal("Dairy Farm", loaded.Supplier.CompanyName);
				// Firm was never assigned; it reaches the loaded invoice through sale area 1,
				// whose FIRMID is 1.
				Assert.Equal("Shop Ltd", loaded.Firm.FirmName);
				Assert.Equal("Main store", loaded.Warehouse.WarehouseName);
				Assert.Equal(2, loaded.DocumentItems.Count);
				Assert.Equal(invoice.SumTotal, loaded.SumTotal);
				Assert.Equal(invoice.SumTotalVAT, loaded.SumTotalVAT);
				// Items come back in the order they were created, so index 1 is the cheese line,
				// and its 1.5 by weight reads back as Amount 1500.
				Assert.Equal("Cheese", loaded.DocumentItems[1].ArtName);
				Assert.Equal(new Money(45000L), loaded.DocumentItems[1].SumVAT);
				Assert.Equal(1500, loaded.DocumentItems[1].PackQuantity.Amount);
			}
		}

		[Fact]
		public void UserLogsInBySauserPasswordWithTheRightsOfTheProfile()
		{
			using (Session session = ManagementService.GetUniqueInstance().OpenSession("1234", false))
			{
				Assert.Equal("Petrenko", session.CurUser.FullName);
				Invoice invoice = Invoice.Create(session);
				// The profile's one privilege row allows invoice view and create together but not
				// delete, and nothing on expenditures or article requests; DemandPermission throws
				// where CheckPermission would return false.
				Assert.True(session.CheckPermission(invoice, Permission.View | Permission.Create));
				Assert.False(session.CheckPermission(invoice, Permission.Delete));
				Assert.Throws<PermissionException>(() => session.DemandPermission(Expenditure.Create(session), Permission.View));
				Assert.False(session.CheckPermission(PermissionObject.ArtRequest, Permission.View));
			}
		}

		[Fact]
		public void WrongPasswordIsNotFoundAndABlockedUserIsRefused()
		{
			// An unknown password gives NotFoundException, while user 2's password is found but
			// the fixture disabled that user, which gives PermissionException.
			Assert.Throws<NotFoundException>(() => ManagementService.GetUniqueInstance().OpenSession("4321", false));
			Assert.Throws<PermissionException>(() => ManagementService.GetUniqueInstance().OpenSession("999", false));
		}

		[Fact]
		public void ArticleRequestSavedIsListedToSendAndSentAfterSending()
		{
			using (Session session = ManagementService.GetUniqueInstance().OpenSession("1234", false))
			{
				// The article request is the parent and the pack request its child; saving the
				// parent saves both, as the reload shows.
				ArtRequest request = ArtRequest.Create(session);
				request.ArtName = "Kefir";
				request.TaxGrpID = 1;
				request.SAreaID = 1;
				ArtRequest pack = ArtRequest.Create(session);
				pack.PackName = "Kefir 0.5 l";
				pack.PackPriceVAT = new Money(4550L);
				request.ChildRequests.Add(pack);
				request.Save();

				ArtRequest listed = Array.Find(ArtRequest.LoadToSend(session), r => r.RequestID == request.RequestID);
				Assert.NotNull(listed);
				// LoadToSend returns the parent with its child attached, and the child points back
				// to that same parent instance.
				Assert.Null(listed.ParentRequest);
				Assert.Equal("Kefir", listed.ArtName);
				Assert.Single(listed.ChildRequests);
				Assert.Equal(new Money(4550L), listed.ChildRequests[0].PackPriceVAT);
				Assert.Same(listed, listed.ChildRequests[0].ParentRequest);

				// Sending moves the request from the to-send list to the sent list and stamps a
				// send time; after that Save throws, so a sent request can no longer change.
				listed.SaveAndSend();
				Assert.DoesNotContain(ArtRequest.LoadToSend(session), r => r.RequestID == request.RequestID);
				ArtRequest sent = Array.Find(ArtRequest.LoadSent(session), r => r.RequestID == request.RequestID);
				Assert.True(sent.IsSent);
				Assert.NotNull(sent.SendTime);
				Assert.Throws<DocumentException>(() => sent.Save());
			}
		}

		[Fact]
		public void TaskGivenOnAnInvoiceIsListedAndItsDocumentBlocksForOneUser()
		{
			using (Session session = ManagementService.GetUniqueInstance().OpenSession("1234", false))
			using (Session other = ManagementService.GetUniqueInstance().OpenSession("555", false))
			{
				Invoice invoice = Invoice.Create(session);
				invoice.SArea = SArea.Find(1, session);
				invoice.Save();
				// A task on a saved invoice is a separate document of type Invoice2Do, assigned to
				// the other session's user.
				Task task = Task.Create(invoice, other.CurUser, session);

				Task[] tasks = Task.LoadTasks(invoice, session);
				Assert.Single(tasks);
				Assert.Equal(DocumentType.Invoice2Do, tasks[0].TaskDocument.DocType);
				Assert.Equal("Sidorenko", tasks[0].TaskUserFullName);
				Assert.Contains(other.CurUser.LoadUserTasks(), t => t.TaskDocument.DocID == task.TaskDocument.DocID);

				Document mine = Document.Load(task.TaskDocument.DocID, session);
				Document theirs = Document.Load(task.TaskDocument.DocID, other);
				// Both sessions load the same task document, and the block belongs to the
				// document, so the second TryBlock fails until the first is released; a fresh load
				// from the other session names the blocking user.
				Assert.True(mine.TryBlock("station-1"));
				Assert.False(theirs.TryBlock("station-2"));
				Assert.Equal("Petrenko", Document.Load(mine.DocID, other).BlockingUser.FullName);
				mine.ReleaseBlock();
				Assert.True(theirs.TryBlock("station-2"));
			}
		}

		[Fact]
		public void ActivityServiceCountsTheStationWhileItWorks()
		{
			QuaneRen.MP2003.DataProviders.MPBaseMediator dataBase = new QuaneRen.MP2003.DataProviders.MPBaseMediator();
			dataBase.Open(null, false, false);
			try
			{
				ActivityService service = new ActivityService(dataBase, SystemType.Seller, "00-11-22-33-44-55");
				service.Start();
				// Start registers this station under Seller only, so the ScaleManager count stays
				// 0, and Stop removes it again.
				Assert.Equal(1, ActivityService.GetStationsCount(dataBase, SystemType.Seller));
				Assert.Equal(0, ActivityService.GetStationsCount(dataBase, SystemType.ScaleManager));
				service.Stop();
				Assert.Equal(0, ActivityService.GetStationsCount(dataBase, SystemType.Seller));
			}
			finally
			{
				dataBase.Close();
			}
		}

		[Fact]
		public void DatabaseSettingsTellTheSystemTypeAndVersionOfTheDatabase()
		{
			// Both getters read the database that FileSettings names at the moment of the call, so
			// switching the settings changes the answer without a new object.
			TestDBSettings settings = new TestDBSettings();
			Assert.Equal(SystemType.Seller, settings.GetBaseSystemType());
			Assert.Equal(0, settings.GetBaseVersion().CompareTo(settings.LocalDBMinVersion));
			try
			{
				SellerFixture.UseDatabase(SellerFixture.OtherDbName);
				Assert.Equal(SystemType.ScaleManager, settings.GetBaseSystemType());
			}
			finally
			{
				// Restoring the Seller database in finally matters because every other test reads
				// the same process-wide settings.
				SellerFixture.UseDatabase(SellerFixture.DbName);
			}
		}

		[Fact]
		public void WorkstationProfileIsSavedAndLoadedBack()
		{
			ProfileSettings profile = ProfileSettings.GetUniqueInstance();
			profile.LoadProfile();
			profile.FastReportPath = "/opt/reports/designer";
			profile.RootGrpID = 12;
			profile.EditInvoiceTask = false;
			profile.SaveProfile();

			// Clearing the path before LoadProfile shows that the value comes back from the saved
			// profile and not from the object that still held it.
			profile.FastReportPath = "";
			profile.LoadProfile();
			Assert.Equal("/opt/reports/designer", profile.FastReportPath);
			Assert.Equal(12, profile.RootGrpID);
			// EditInvoiceTask set to false turns EditTask off for invoices only; inventory stays
			// on, and a type EditTask does not handle, such as TaxBill, throws MPException.
			Assert.False(profile.EditTask(DocumentType.Invoice));
			Assert.True(profile.EditTask(DocumentType.Inventory));
			Assert.Throws<MPException>(() => profile.EditTask(DocumentType.TaxBill));
			Assert.Equal(3, profile.Subsystems.Length);
		}

		/// <summary>
		/// Fixes the minimum version at 4.17, the value the version test compares the database's
		/// version with.
		/// </summary>
		class TestDBSettings : DBSettingsBase
		{
			public override BaseVersion LocalDBMinVersion
			{
				get { return new BaseVersion(4, 17); }
			}
		}
	}
}
