using System;
using System.Globalization;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.OnlineServices;
using QuaneRen.MP2003.OnlineServices;
using QuaneRen.MP2003.ProcessingCashDesk.OnlineServices;
using Xunit;

namespace DataSync.Tests
{
	/// <summary>
	/// The data server's refund service (054 RefundRec at tcp://127.0.0.1:SyncPort/RefundService) as its callers reach
	/// it: the processing till's client (097 RefundRecOnlineService: statement and invoices; its refund search runs in
	/// ProcessingCashDesk.Tests/DataServerRefundTests) and the doc manager's (093 RefundRecServiceProxy, under 024's
	/// ReceiptRepository); and the pump's sales export. The till
	/// receipts are put into SALES/SALESEXT by SQL as a till's sync sends them (181's rows: lines SALESTAG 0, payments 1,
	/// the receipt row 2; a processing payment's account document in its SALESBARC).
	/// </summary>
	[Collection("dataserver")]
	public class RefundServiceTests
	{
		readonly DataServerFixture fixture;

		public RefundServiceTests(DataServerFixture fixture)
		{
			this.fixture = fixture;
		}

		string Address
		{
			get { return "127.0.0.1:" + fixture.SyncPort; }
		}

		/// <summary>
		/// A receipt of two articles (kettle 1 pc × 250.00, cups 2 pcs × 40.00) paid by one payment (SALESBARC of the
		/// payment row: the account document, or empty), as 181 writes it, with its fiscal number in SALESEXT.
		/// </summary>
		static void Receipt(int systemId, int salesNum, int srecNum, string frecNum, string time, string paymentBarc)
		{
			string keys = string.Format(CultureInfo.InvariantCulture, "2, {0}, 1, {1}", systemId, salesNum);
			string tail = string.Format(CultureInfo.InvariantCulture, "'{0}', '{1}', {2}", time, frecNum, srecNum);
			DataServerFixture.Execute(DataServerFixture.DataServerDb,
				"INSERT INTO ART (ARTID, ARTCODE, ARTNAME, TAXGRPID) VALUES (4401, 4401, 'Чайник', 1), (4402, 4402, 'Чашки', 1) ON CONFLICT DO NOTHING;" +
				"INSERT INTO SALES (SAREAID, SYSTEMID, SESSID, SALESNUM, SALESTAG, SALESPOS, SALESCODE, PACKID, SALESCOUNT, SALESPRICE, " +
				"SALESSUM, SALESDISC, SALESCANC, SALESREFUND, CASHIERID, SALESBARC, PACKCOUNT, SALESTYPE, SALESTIME, FRECNUM, SRECNUM) VALUES " +
				"(" + keys + ", 0, 1, 4401, 4401, 1, 25000, 25000, 0, 0, 0, 1, '4810000000011', 1, 1, " + tail + ")," +
				"(" + keys + ", 0, 2, 4402, 4402, 2, 4000, 8000, 0, 0, 0, 1, '4810000000028', 1, 1, " + tail + ")," +
				"(" + keys + ", 1, 1, 0, 0, 0, 0, 33000, 0, 0, 0, 1, '" + paymentBarc + "', 1, 8, " + tail + ")," +
				"(" + keys + ", 2, 0, 0, 0, 0, 0, 33000, 0, 0, 0, 1, '', 1, 0, " + tail + ");" +
				"INSERT INTO SALESEXT (SAREAID, SYSTEMID, SESSID, SALESNUM, SALESEXTKEY, SALESEXTVALUE) VALUES (" + keys + ", 2, '" + frecNum + "')");
		}

		[Fact]
		public void ReceiptsPaidFromOneDepositAccountComeWithTheirLinesForTheStatementAndTheInvoices()
		{
			Guid first = Guid.NewGuid(), second = Guid.NewGuid();
			Receipt(32, 1, 1, "3201", "20260106100000", first.ToString());
			Receipt(32, 2, 2, "3202", "20260106110000", second.ToString());
			Receipt(32, 3, 3, "3203", "20260106120000", Guid.NewGuid().ToString());
			RefundRecOnlineService service = new RefundRecOnlineService(Address, 20000);

			RefundServiceDataSet statement = service.GetReceiptDataExt(new Guid[] { first, second });
			Assert.Equal(2, statement.ReceiptHeader.Count);
			foreach (RefundServiceDataSet.ReceiptHeaderRow header in statement.ReceiptHeader)
			{
				// the statement prints a receipt's lines when its payments by these documents make its sum
				RefundServiceDataSet.ReceiptPaymentRow payment = header.GetReceiptPaymentRows()[0];
				Assert.Contains(payment.CardTransactionInfo, new string[] { first.ToString(), second.ToString() });
				Assert.Equal(header.ReceiptSum, payment.PaymentSum);
				Assert.Equal(2, header.GetReceiptPositionRows().Length);
			}
			Assert.Equal("Чайник", statement.ReceiptHeader[0].GetReceiptPositionRows()[0].ArtName);

			OfflineReceiptDataSet invoices = service.GetReceiptData(new Guid[] { first, second });
			Assert.Equal(4, invoices.SALES.Select("SALESTAG = " + (int)EnSALESTAG.sal_Goods).Length);
		}

		[Fact]
		public void DocManagerFindsAReceiptByCashDeskAndFiscalNumber()
		{
			Receipt(33, 1, 7, "3301", "20260107093000", "");
			RefundRecServiceProxy proxy = new RefundRecServiceProxy(Address, 20000);

			RefundServiceDataSet found = proxy.GetReceiptFDataExt(33, "3301");

			Assert.Equal(1, found.ReceiptHeader.Count);
			Assert.Equal(7, found.ReceiptHeader[0].SRecNum);
			Assert.Equal(33000m, found.ReceiptHeader[0].ReceiptSum);
			Assert.Equal(2, found.ReceiptHeader[0].GetReceiptPositionRows().Length);
			Assert.Equal(0, proxy.GetReceiptFDataExt(33, "9999").ReceiptHeader.Count);
		}

		[Fact]
		public void ExportCommandForADateRangeSendsThoseSalesAndTheirExtToTheBack()
		{
			Receipt(34, 1, 1, "3401", "20260110120000", "");
			Receipt(34, 2, 2, "3402", "20260112120000", "");

			DataServerFixture.Execute(DataServerFixture.BackDb,
				"INSERT INTO EXPORTCMD (EXPORTTYPE, EXPORTMASK, DATEBEGIN, DATEEND, EXPORTED) VALUES (2, 1, '20260110', '20260111', 1)");

			Assert.True(fixture.WaitFor(DataServerFixture.BackDb, "SELECT COUNT(*) = 0 FROM EXPORTCMD", 60), fixture.Logs());
			Assert.Equal(4L, DataServerFixture.Scalar(DataServerFixture.BackDb, "SELECT COUNT(*) FROM BSALES WHERE SYSTEMID = 34 AND SALESNUM = 1"));
			Assert.Equal(0L, DataServerFixture.Scalar(DataServerFixture.BackDb, "SELECT COUNT(*) FROM BSALES WHERE SYSTEMID = 34 AND SALESNUM = 2"));
			Assert.Equal(33000m, DataServerFixture.Scalar(DataServerFixture.BackDb, "SELECT SALESSUM FROM BSALES WHERE SYSTEMID = 34 AND SALESTAG = 2"));
			Assert.Equal("3401", DataServerFixture.Scalar(DataServerFixture.BackDb,
				"SELECT MIN(SALESEXTVALUE) FROM BSALESEXT WHERE SYSTEMID = 34 AND SALESNUM = 1 AND SALESEXTKEY = 2"));
		}
	}
}
