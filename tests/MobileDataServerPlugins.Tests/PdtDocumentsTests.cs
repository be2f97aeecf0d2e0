/*
 * Drives the documents plug-in through PdtTerminal connections and checks the database after each
 * step with DocumentsFixture.Scalar. Every test works on the one task document and the one order
 * that the shared fixture supplies, so a test that blocks the task must leave it unblocked for the
 * next test. Requests are strings made of a request kind, a data type and space-separated
 * NAME=value pairs, where a :int suffix marks an integer value. Task and Item build the pairs that
 * several requests share. The import test seeds the request tables directly and calls ImportData
 * twice to check that each request becomes a document only once.
 */
using System;
using System.Collections.Generic;
using QuaneRen.MP2003.Documents;
using Xunit;

namespace MobileDataServerPlugins.Tests
{
	/// <summary>
	/// The PDT documents (080's DocumentsRead = 2 and ServerTaskWriter = 3 over 126's gateways), asked by the PDT
	/// stand-in. Data types are 080's DocReaderDataType: 3 user by password, 6 opened tasks, 9 document items, 14 block
	/// the task for the terminal, 22/24 postpone (prepare, data), 23/25 finish, 31 invoice by delivery order.
	/// </summary>
	public class PdtDocumentsTests : IClassFixture<DocumentsFixture>, IDisposable
	{
		/// <summary>
		/// Shared by every test of the class: it owns the port, the task document and the order
		/// that these tests read and change.
		/// </summary>
		private readonly DocumentsFixture fixture;
		/// <summary>
		/// Made anew for each test, since xUnit builds a new instance of the class per test, and
		/// disposed in Dispose.
		/// </summary>
		private readonly SellerSettings settings = new SellerSettings();

		public PdtDocumentsTests(DocumentsFixture fixture)
		{
			this.fixture = fixture;
		}

		public void Dispose()
		{
			settings.Dispose();
		}

		/// <summary>
		/// Builds the pairs that name the fixture's task for one user and station; block, postpone
		/// and finish all take this same set, and the station given here is the one the block is
		/// recorded under.
		/// </summary>
		private string Task(int userID, string station)
		{
			return "SAUSERID:int=" + userID + " DOCID:int=" + fixture.TaskDocID + " BLOCKSTATION=" + station +
				" SYSTEMIDALIAS:int=" + DocumentsFixture.SystemID;
		}

		/// <summary>
		/// One item line of the task, item 1 of pack 1000 with fixed prices; the finish data step
		/// writes the given quantity over that line's quantity, as the check for 9 shows.
		/// </summary>
		private string Item(int quantity)
		{
			return "DOCID:int=" + fixture.TaskDocID + " ITEMNUM:int=1 PACKID:int=1000 QUANTITY:int=" + quantity +
				" PRICE:int=1000 PRICEVAT:int=1200 DISCOUNTSUM:int=0";
		}

		[Fact]
		public void PdtFindsItsUserListsTasksReadsItemsPostponesAndFinishesTheTaskAndMakesAnInvoiceFromAnOrder()
		{
			using (PdtTerminal pdt = new PdtTerminal(fixture.Port, "PDT1", "ST1"))
			{
				// The user is found by the password alone, and the answer row carries the user's
				// id and name.
				Dictionary<string, string> user = pdt.Row("2 3 SAUSERPASSWORD=1234");
				Assert.Equal("1", user["SAUSERID"]);
				Assert.Equal("Petrenko", user["SAUSERNAME"]);

				// The task list for user 1 under system alias 7; the next test shows that alias 8
				// is refused.
				List<Dictionary<string, string>> tasks = pdt.Rows("2 6 SAUSERID:int=1 SYSTEMIDALIAS:int=7");
				Assert.Contains(tasks, t => t["DOCID"] == fixture.TaskDocID.ToString());

				Dictionary<string, string> item = pdt.Row("2 9 DOCID:int=" + fixture.TaskDocID);
				Assert.Equal("Milk", item["ARTNAME"]);
				// The item comes with a remaining quantity of 10 and a counted quantity that is
				// still 0.
				Assert.Equal("10", item["RESTQUANTITY"]);
				Assert.Equal("0", item["QUANTITY"]);

				// Blocking answers IsBlocked True, and the postpone prepare step then answers with
				// a line naming data type 1.
				Assert.Equal("True", pdt.Row("2 14 " + Task(1, "ST1"))["IsBlocked"]);
				Assert.Contains("data type 1", pdt.Ask("3 22 " + Task(1, "ST1"))[0]);
				// An item the terminal knows only by its barcode is the pack of that barcode (cheese, 1.5 kg).
				Assert.Contains("data type 1", pdt.Ask("3 24 DOCID:int=" + fixture.TaskDocID +
					" ITEMNUM:int=1 BARCODE=4820000000017 QUANTITY:int=1500 PRICE:int=25000 PRICEVAT:int=30000 DISCOUNTSUM:int=0")[0]);
				// Postponing wrote the barcode's pack, name and quantity into the task's items,
				// left the task New and cleared the block station.
				Assert.Equal(1010, Convert.ToInt32(DocumentsFixture.Scalar("SELECT PACKID FROM LOCALDOCITEMS WHERE DOCID = " + fixture.TaskDocID)));
				Assert.Equal("Cheese", DocumentsFixture.Scalar("SELECT ARTNAME FROM LOCALDOCITEMS WHERE DOCID = " + fixture.TaskDocID));
				Assert.Equal(1500, Convert.ToInt32(DocumentsFixture.Scalar("SELECT QUANTITY FROM LOCALDOCITEMS WHERE DOCID = " + fixture.TaskDocID)));
				Assert.Equal((int)TaskStatus.New, Convert.ToInt32(DocumentsFixture.Scalar("SELECT TASKSTATUS FROM TASK WHERE DOCID = " + fixture.TaskDocID)));
				Assert.Null(DocumentsFixture.Scalar("SELECT BLOCKSTATION FROM LOCALDOC WHERE DOCID = " + fixture.TaskDocID));

				// Postponing released the block, so the task is blocked again before the finish
				// prepare and finish data steps.
				pdt.Rows("2 14 " + Task(1, "ST1"));
				pdt.Ask("3 23 " + Task(1, "ST1"));
				Assert.Contains("data type 1", pdt.Ask("3 25 " + Item(9))[0]);
				// The finish data step writes quantity 9 onto pack 1000's line and marks the task
				// Finished.
				Assert.Equal(9, Convert.ToInt32(DocumentsFixture.Scalar("SELECT QUANTITY FROM LOCALDOCITEMS WHERE DOCID = " + fixture.TaskDocID + " AND PACKID = 1000")));
				Assert.Equal((int)TaskStatus.Finished, Convert.ToInt32(DocumentsFixture.Scalar("SELECT TASKSTATUS FROM TASK WHERE DOCID = " + fixture.TaskDocID)));

				// Data type 31 makes an invoice from the fixture's order, and the DOCID of the
				// answer row is the new document.
				Dictionary<string, string> invoice = pdt.Row("2 31 SAUSERID:int=1 DOCID:int=" + fixture.OrderID + " SYSTEMIDALIAS:int=7");
				int invoiceID = Convert.ToInt32(invoice["DOCID"]);
				Assert.Equal((int)DocumentType.Invoice, Convert.ToInt32(DocumentsFixture.Scalar("SELECT DOCTYPE FROM LOCALDOC WHERE DOCID = " + invoiceID)));
				Assert.Equal(fixture.OrderID, Convert.ToInt32(DocumentsFixture.Scalar("SELECT PARENTDOCID FROM LOCALDOC WHERE DOCID = " + invoiceID)));
				// string_agg lists the invoice's items as pack:quantity ordered by pack, so both
				// lines and their quantities are checked in one value.
				Assert.Equal("1000:10 1010:2500", DocumentsFixture.Scalar("SELECT string_agg(PACKID || ':' || QUANTITY, ' ' ORDER BY PACKID) FROM LOCALDOCITEMS WHERE DOCID = " + invoiceID));
			}
		}

		[Fact]
		public void TaskBlockedFromAnotherStationIsNotWrittenAndAnotherSystemIsRefused()
		{
			using (PdtTerminal first = new PdtTerminal(fixture.Port, "PDT1", "ST1"))
			using (PdtTerminal second = new PdtTerminal(fixture.Port, "PDT2", "ST2"))
			{
				// System alias 8 gets an answer line starting with message: instead of rows.
				Assert.Contains(first.Ask("2 6 SAUSERID:int=1 SYSTEMIDALIAS:int=8"), l => l.StartsWith("message:"));

				// The first terminal blocks the task from ST1, and the quantity is read before the
				// second terminal tries to write.
				first.Rows("2 14 " + Task(1, "ST1"));
				object before = DocumentsFixture.Scalar("SELECT QUANTITY FROM LOCALDOCITEMS WHERE DOCID = " + fixture.TaskDocID);
				second.Ask("3 22 " + Task(3, "ST2"));
				List<string> refused = second.Ask("3 24 " + Item(3));
				// The second terminal, user 3 at ST2, is refused with a message naming the
				// blocking station, and neither the quantity nor the block changes.
				Assert.Contains(refused, l => l.StartsWith("message:") && l.Contains("ST1"));
				Assert.Equal(before, DocumentsFixture.Scalar("SELECT QUANTITY FROM LOCALDOCITEMS WHERE DOCID = " + fixture.TaskDocID));
				Assert.Equal("ST1", DocumentsFixture.Scalar("SELECT BLOCKSTATION FROM LOCALDOC WHERE DOCID = " + fixture.TaskDocID));
				// Clears the block directly in the database so that the other tests, which use the
				// same task, don't find it blocked by ST1.
				DocumentsFixture.Execute("UPDATE LOCALDOC SET BLOCKSAUSERID = NULL, BLOCKSTATION = NULL WHERE DOCID = " + fixture.TaskDocID);
			}
		}

		[Fact]
		public void ImportMakesDocumentsOfTheOrdersOnceAndKeepsAnOrderWithAnUnknownPackAsAProblem()
		{
			// Request 5 has header field 14 and two items of known packs; request 6 has one item
			// with pack 999.
			DocumentsFixture.Execute(
				"INSERT INTO DOCREQUEST (DOCID, SAREAID, DOCTYPE, DOCNUM, DOCDATE) VALUES (5, 2, 4, 'R-5', '20261201100000'), (6, 2, 4, 'R-6', '20261201110000');" +
				"INSERT INTO DOCREQUESTHEADER (DOCID, SAREAID, FIELDKEY, FIELDVALUE) VALUES (5, 2, 14, '1');" +
				"INSERT INTO DOCREQUESTITEMS (DOCID, SAREAID, ITEMNUM, ARTID, PACKID, QUANTITY, PRICE) VALUES " +
				"(5, 2, 1, 100, 1000, 3, 1200), (5, 2, 2, 101, 1010, 500, 30000), (6, 2, 1, 100, 999, 1, 1200);");

			// Run twice: the second run must not make a second document from request 5.
			new QuaneRen.MP2003.MobileDataServer.Service.Documents.ServiceProvider().ServiceExportProvider.ImportData();
			new QuaneRen.MP2003.MobileDataServer.Service.Documents.ServiceProvider().ServiceExportProvider.ImportData();

			Assert.Equal(1L, DocumentsFixture.Scalar("SELECT COUNT(*) FROM LOCALDOC WHERE DOCNUM = 'R-5'"));
			// The document keeps the request's number, type 4 and area 2, with status 0.
			int docID = Convert.ToInt32(DocumentsFixture.Scalar("SELECT DOCID FROM LOCALDOC WHERE DOCNUM = 'R-5' AND DOCTYPE = 4 AND SAREAID = 2 AND DOCSTATUS = 0"));
			Assert.Equal("1", DocumentsFixture.Scalar("SELECT FIELDVALUE FROM LOCALDOCHEADER WHERE FIELDKEY = 14 AND DOCID = " + docID));
			Assert.Equal("Cheese kg", DocumentsFixture.Scalar("SELECT PACKNAME FROM LOCALDOCITEMS WHERE ITEMNUM = 2 AND DOCID = " + docID));
			// 3 x 12.00 and 0.5 kg x 300.00 with VAT; without its 20 % VAT 186.00 is 155.00.
			Assert.Equal(18600L, DocumentsFixture.Scalar("SELECT SUM(ITEMSUMVAT) FROM LOCALDOCITEMS WHERE DOCID = " + docID));
			Assert.Equal(15500L, DocumentsFixture.Scalar("SELECT SUM(ITEMSUM) FROM LOCALDOCITEMS WHERE DOCID = " + docID));
			// A request that became a document gets UPDATENUM -1. Request 6 stays at 0 and is
			// recorded in PROBLEMDOC with a text naming pack 999.
			Assert.Equal(-1, DocumentsFixture.Scalar("SELECT UPDATENUM FROM DOCREQUEST WHERE DOCID = 5"));

			Assert.Equal(0L, DocumentsFixture.Scalar("SELECT COUNT(*) FROM LOCALDOC WHERE DOCNUM = 'R-6'"));
			Assert.Contains("999", (string)DocumentsFixture.Scalar("SELECT PROBLEMTEXT FROM PROBLEMDOC WHERE DOCID = 6 AND SAREAID = 2"));
			Assert.Equal(0, DocumentsFixture.Scalar("SELECT UPDATENUM FROM DOCREQUEST WHERE DOCID = 6"));
		}
	}
}
