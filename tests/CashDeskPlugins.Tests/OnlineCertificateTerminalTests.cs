/*
 * Drives certificate payments through bank-terminal drivers fetched by id from DeviceInfo and
 * opened over a WiFi port to the CertificateGate. Each step is checked by querying the gate's
 * CERTPAYMENT and CERTIFICATE tables. Every till test first opens a session with a cash receipt,
 * then sells two loaves at 40000 each and pays them wholly or partly by certificate. Annulments
 * run under a Nulabel receipt linked to the paid receipt through RefundReasonSystemReceipt, and
 * finally blocks cancel these and any unpaid receipts before the till stops. The
 * online-certificate test instead starts a till whose WEXServerPath points at the gate and calls
 * an IOnlineArticleService directly.
 */
using System;
using System.Collections.Generic;
using QuaneRen.Devices;
using QuaneRen.Devices.BankTerminals;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.CashDesk.Globals.Exceptions;
using QuaneRen.MP2003.CashDesk.Globals.OnlineArticleServices;
using QuaneRen.MP2003.Globals.CashDesk;
using Xunit;

namespace CashDeskPlugins.Tests
{
	/// <summary>
	/// The online-certificate terminals found by the till as bank terminals, 040 at the till and 052 at
	/// the self-checkout, over HTTP to the web gate's SQL functions plug-in (CertificateGate): certificates pay a
	/// receipt, an annulment receipt records a negative payment, its cancel deletes it. 044: an online
	/// certificate sold through the same plug-in.
	/// </summary>
	[Collection("certificates")]
	public class OnlineCertificateTerminalTests
	{
		const string Bread = "4600000000031";
		/// <summary>
		/// Currency code passed to the driver on Init and on every transaction.
		/// </summary>
		const int Byn = 933;
		/// <summary>
		/// Empty extended parameters, used by transactions that need no typed input.
		/// </summary>
		static readonly TransactionInfoParameter[] NoExt = new TransactionInfoParameter[0];

		static readonly Lazy<CashDeskDatabase> Database = new Lazy<CashDeskDatabase>(() => new CashDeskDatabase("qr_pay_certterm", Till.Rows(
			"INSERT INTO ART (ARTID, ARTCODE, ARTNAME, ARTSNAME, GRPID, OFFERID) VALUES (1, 100, 'Торт', 'Торт', 1, NULL)",
			"INSERT INTO PACK (PACKID, ARTID, PACKNAME, ISDEFAULT, UNITID) VALUES (10, 1, 'шт.', 1, 1)",
			"INSERT INTO EXBARC (EXBARCID, EXBARCBODY, PACKID) VALUES (1, '" + Bread + "', 10)",
			"INSERT INTO PACKPRC (PACKID, PRCLEVELID, PACKPRICE, PACKMINPRICE) VALUES (10, 1, 40000, 0)")));

		/// <summary>
		/// Supplied by xUnit through the constructor for the "certificates" collection, so all
		/// tests of that collection share one gate, its port and its tables.
		/// </summary>
		readonly CertificateGate gate;

		public OnlineCertificateTerminalTests(CertificateGate gate)
		{
			this.gate = gate;
		}

		static Receipt Sell(Till till, int count)
		{
			Receipt receipt = new Receipt(till, Receipt.ReceiptType.Sale, 0);
			// Each scan adds one loaf at 40000, so a count of 2 gives 80000.
			for (int i = 0; i < count; i++)
				Assert.True(receipt.AddReceiptItem(Bread, null, ArticleInputType.Scanner, false, true));
			return receipt;
		}

		/// <summary>The till's session: its first receipt of the day paid in cash.</summary>
		static void OpenSession(Till till)
		{
			Receipt first = Sell(till, 1);
			Assert.True(first.Payment(new Money(40000), null, null, null));
			Assert.True(first.IsClosed);
		}

		IBankTerminal Terminal(string name)
		{
			IBankTerminal driver = (IBankTerminal)DeviceInfo.GetDriver(DeviceType.BankTerminal, name);
			driver.Init(7, 3, Byn, 1);
			driver.Open(new Port(PortType.WiFi, gate.Port, "127.0.0.1"));
			return driver;
		}

		static object Payment(string column, string paymentId)
		{
			// The ACode is parsed as an int first, so a non-numeric code throws FormatException
			// before any query runs; the tests expect null when no row matches.
			return CertificateGate.Scalar("SELECT " + column + " FROM CERTPAYMENT WHERE PAYMENTID = " + int.Parse(paymentId));
		}

		[Fact]
		public void TwoCertificatesPayOneReceiptAndAnAnnulmentIsRecordedThenCancelled()
		{
			Till till = Till.Start(Database.Value);
			try
			{
				OpenSession(till);
				IBankTerminal driver = Terminal("7ED25E93-8458-4F43-8CB6-4AF7F1764FC6");
				List<string> printed = new List<string>();
				driver.PrintMessage += delegate(object sender, MessageEventArgs e) { printed.Add(e.Message); };

				Receipt receipt = Sell(till, 2);
				// A Deposit asks for the certificate number through the first extended parameter,
				// and the same array is filled and checked repeatedly.
				TransactionInfoParameter[] ext = driver.GetExtendedParameters(TransactionType.Deposit);
				ext[0].Value = "CERT-A";
				// After a first valid certificate, the check throws a DeviceWarning asking for
				// another and relabels the parameter as the second certificate.
				DeviceWarning next = Assert.Throws<DeviceWarning>(() => driver.CheckExtendedParameters(ext, TransactionType.Deposit));
				Assert.StartsWith("Введите следующий сертификат.", next.Message);
				Assert.Equal("Сертификат №2", ext[0].Description);
				ext[0].Value = "CERT-A";
				// A number already collected for this payment is refused with a DeviceException,
				// and so is one the gate will not accept (CERT-X).
				Assert.Equal("По данному номеру сертификат уже загружен!",
					Assert.Throws<DeviceException>(() => driver.CheckExtendedParameters(ext, TransactionType.Deposit)).Message);
				ext[0].Value = "CERT-X";
				Assert.Equal("Данный сертификат не может быть использован!",
					Assert.Throws<DeviceException>(() => driver.CheckExtendedParameters(ext, TransactionType.Deposit)).Message);
				ext[0].Value = "CERT-B";
				// CERT-B passes without an exception, which ends the collection at two
				// certificates.
				driver.CheckExtendedParameters(ext, TransactionType.Deposit);

				// The 80000 is split over both certificates, with one child PaymentParameters
				// each, found below by their RCode.
				PaymentParameters paid = driver.ExecuteTransaction(new Money(80000), null, TransactionType.Deposit, ext, 800m, Byn, 2);
				Assert.Equal(2, paid.ChildPaymentParameters.Count);
				PaymentParameters a = paid.ChildPaymentParameters.Find(p => p.RCode == "CERT-A");
				PaymentParameters b = paid.ChildPaymentParameters.Find(p => p.RCode == "CERT-B");
				// 50000 on CERT-A plus 30000 on CERT-B make up the 80000; each ACode is the gate's
				// PAYMENTID.
				Assert.Equal(50000, Payment("PAYSUM", a.ACode));
				Assert.Equal(30000, Payment("PAYSUM", b.ACode));
				// The payment row carries the sale receipt's system number.
				Assert.Equal(receipt.SystemNumber, Payment("SRECNUM", b.ACode));
				Assert.Contains(printed, m => m.StartsWith("Оплата\u001aCERT-"));
				// The certificate PaymentParameters, not cash, pay the full 80000.
				Assert.True(receipt.Payment(new Money(80000), null, paid, null));
				Assert.True(receipt.IsClosed);

				Receipt nulabel = new Receipt(till, Receipt.ReceiptType.Nulabel, 0);
				nulabel.RefundReasonSystemReceipt = receipt.SystemNumber;
				try
				{
					// a sum other than the one paid is refused before anything is written
					Assert.Throws<DeviceException>(() => driver.ExecuteTransaction(new Money(20000), b, TransactionType.DepositCancellation, NoExt, 200m, Byn, 2));
					// Cancelling with b and its own Summa writes a new row and leaves b's row
					// untouched.
					PaymentParameters annulled = driver.ExecuteTransaction(b.Summa, b, TransactionType.DepositCancellation, NoExt, 300m, Byn, 2);
					Assert.Equal(-30000, Payment("PAYSUM", annulled.ACode));
					Assert.Equal(nulabel.SystemNumber, Payment("SRECNUM", annulled.ACode));
					// CERT-B now has two rows: the 30000 payment and the -30000 annulment.
					Assert.Equal(2L, CertificateGate.Scalar("SELECT COUNT(*) FROM CERTPAYMENT WHERE CERTKEY = 'CERT-B'"));

					// Refunding the annulment deletes its row and leaves the original payment at
					// 30000.
					driver.ExecuteTransaction(b.Summa, annulled, TransactionType.RefundDeposit, NoExt, 300m, Byn, 2);
					Assert.Null(Payment("PAYSUM", annulled.ACode));
					Assert.Equal(30000, Payment("PAYSUM", b.ACode));
				}
				finally
				{
					// The Nulabel receipt is cancelled whatever happens, so the till can stop
					// cleanly.
					nulabel.CancelReceipt();
				}
				driver.Close();
			}
			finally
			{
				till.Stop();
			}
		}

		[Fact]
		public void APaymentWhoseSecondCertificateFailsLeavesTheFirstUncharged()
		{
			// Two fresh certificates whose 30000 and 50000 together cover exactly the 80000 for
			// two loaves.
			CertificateGate.Execute("INSERT INTO CERTIFICATE (CERTKEY, CERTSUM, LOCKED) VALUES ('CERT-P1', 30000, 0), ('CERT-P2', 50000, 0)");
			Till till = Till.Start(Database.Value);
			try
			{
				OpenSession(till);
				IBankTerminal driver = Terminal("7ED25E93-8458-4F43-8CB6-4AF7F1764FC6");
				Receipt receipt = Sell(till, 2);
				try
				{
					TransactionInfoParameter[] ext = driver.GetExtendedParameters(TransactionType.Deposit);
					ext[0].Value = "CERT-P1";
					// The first certificate makes the check ask for a second one; the second is
					// then accepted.
					Assert.Throws<DeviceWarning>(() => driver.CheckExtendedParameters(ext, TransactionType.Deposit));
					ext[0].Value = "CERT-P2";
					driver.CheckExtendedParameters(ext, TransactionType.Deposit);
					// the second certificate is gone from the service before the payment posts it
					CertificateGate.Execute("DELETE FROM CERTIFICATE WHERE CERTKEY = 'CERT-P2'");

					// Posting fails on CERT-P2, which was deleted from the gate.
					Assert.Throws<DeviceException>(() => driver.ExecuteTransaction(new Money(80000), null, TransactionType.Deposit, ext, 800m, Byn, 2));
					// CERT-P1 has no row either, so the payment posts both certificates or none.
					Assert.Equal(0L, CertificateGate.Scalar("SELECT COUNT(*) FROM CERTPAYMENT WHERE CERTKEY = 'CERT-P1'"));
				}
				finally
				{
					receipt.CancelReceipt();
				}
				driver.Close();
			}
			finally
			{
				till.Stop();
				// Payment rows are deleted before certificate rows, so the test can run again on
				// the same gate.
				CertificateGate.Execute("DELETE FROM CERTPAYMENT WHERE CERTKEY IN ('CERT-P1', 'CERT-P2')");
				CertificateGate.Execute("DELETE FROM CERTIFICATE WHERE CERTKEY IN ('CERT-P1', 'CERT-P2')");
			}
		}

		[Fact]
		public void AnOnlineCertificateIsValidatedSoldAndItsSaleCancelled()
		{
			// Only WEXServerPath is added to the base rows, pointing the online-certificate
			// service at the gate; this test opens no session.
			Till till = Till.Start(new CashDeskDatabase("qr_pay_cert044", Till.Rows(
				"INSERT INTO CASHPROFILESPVG (CASHPROFILEID, CASHPROFILESPVGKEY, CASHPROFILESPVGVALUE) VALUES (1, " + (int)CashSPvg.WEXServerPath
					+ ", '127.0.0.1:" + gate.Port + "')")));
			try
			{
				IOnlineArticleService service = new OnlineCertificate.OnlineCertificate();
				OnlineArticleTransactionInfo info = service.GetTransactionInfo("ActivateOnlineCertificate");
				info.Parameters[0].Value = "CERT-S";
				// The check fills in the price from the gate, 150000 for CERT-S.
				service.CheckTransactionInfo(info);
				Assert.Equal(new Money(150000), info.ExtParameters[ExtParameterKey.Price]);
				OnlineArticleTransactionResult sold = service.RunTransaction(info);
				// Running the transaction marks the certificate SOLD = 1.
				Assert.Equal((short)1, CertificateGate.Scalar("SELECT SOLD FROM CERTIFICATE WHERE CERTKEY = 'CERT-S'"));
				// a sold certificate is neither valid for sale nor sold again
				Assert.Throws<MPCashDeskException>(() => service.CheckTransactionInfo(info));
				Assert.Equal("Не удалось произвести оплату сертификата", Assert.Throws<MPCashDeskException>(() => service.RunTransaction(info)).Message);

				// Cancelling with the returned result sets SOLD back to 0.
				service.CancelTransaction(sold);
				Assert.Equal((short)0, CertificateGate.Scalar("SELECT SOLD FROM CERTIFICATE WHERE CERTKEY = 'CERT-S'"));
			}
			finally
			{
				till.Stop();
			}
		}

		[Fact]
		public void SelfCheckoutPaysByAScannedCertificateAnnulsAndCancelsTheAnnulment()
		{
			Till till = Till.Start(Database.Value);
			try
			{
				OpenSession(till);
				// The self-checkout driver asks for a scan through StatusMessage rather than
				// extended parameters, and this handler answers each prompt with CERT-C through
				// VirtualPort.
				IBankTerminal driver = Terminal("7ED25E93-8458-4F43-8CB6-4AF7F1764F16");
				driver.StatusMessage += delegate(object sender, MessageEventArgs e)
				{
					if (e.Message == "Отсканируйте сертификат!")
						driver.VirtualPort("CERT-C");
				};
				// CERT-C starts with 40000.
				Assert.Equal(new Money(40000), driver.GetAccountsInfo("CERT-C")[0].AccountSumma);

				Receipt receipt = Sell(till, 2);
				// 80000 exceeds the 40000 on CERT-C and is refused; the 30000 that follows goes
				// through and leaves 10000.
				Assert.Equal("На сертификате недостаточно средств!",
					Assert.Throws<DeviceException>(() => driver.ExecuteTransaction(new Money(80000), null, TransactionType.Pay, NoExt, 800m, Byn, 2)).Message);
				PaymentParameters paid = driver.ExecuteTransaction(new Money(30000), null, TransactionType.Pay, NoExt, 300m, Byn, 2);
				Assert.Equal("CERT-C", paid.RCode);
				Assert.Equal(30000, Payment("PAYSUM", paid.ACode));
				Assert.Equal(new Money(10000), driver.GetAccountsInfo("CERT-C")[0].AccountSumma);
				// The receipt's 80000 is given with the certificate's 30000 passed as its payment
				// parameters.
				Assert.True(receipt.Payment(new Money(80000), null, paid, null));

				Receipt nulabel = new Receipt(till, Receipt.ReceiptType.Nulabel, 0);
				nulabel.RefundReasonSystemReceipt = receipt.SystemNumber;
				try
				{
					// PartialCancel writes a -30000 row and brings the balance back to 40000.
					PaymentParameters annulled = driver.ExecuteTransaction(paid.Summa, paid, TransactionType.PartialCancel, NoExt, 300m, Byn, 2);
					Assert.Equal(-30000, Payment("PAYSUM", annulled.ACode));
					Assert.Equal(new Money(40000), driver.GetAccountsInfo("CERT-C")[0].AccountSumma);

					// CompleatCancel on the annulment deletes its row, so the balance drops back
					// to 10000.
					driver.ExecuteTransaction(paid.Summa, annulled, TransactionType.CompleatCancel, NoExt, 300m, Byn, 2);
					Assert.Null(Payment("PAYSUM", annulled.ACode));
					Assert.Equal(new Money(10000), driver.GetAccountsInfo("CERT-C")[0].AccountSumma);
				}
				finally
				{
					nulabel.CancelReceipt();
				}
				driver.Close();
			}
			finally
			{
				till.Stop();
			}
		}

		[Fact]
		public void SelfCheckoutWaitsForTheScanAgainAfterAStoppedPayment()
		{
			Till till = Till.Start(Database.Value);
			try
			{
				OpenSession(till);
				IBankTerminal driver = Terminal("7ED25E93-8458-4F43-8CB6-4AF7F1764F16");
				// Only the first prompt stops the payment, because the flag is cleared after
				// either branch.
				bool stop = true;
				driver.StatusMessage += delegate(object sender, MessageEventArgs e)
				{
					if (e.Message != "Отсканируйте сертификат!")
						return;
					if (stop)
						driver.Stop();
					else
						// scanned while the terminal waits for it
						new System.Threading.Thread(delegate()
						{
							// The delay gives the terminal time to start waiting before the scan
							// arrives.
							System.Threading.Thread.Sleep(300);
							driver.VirtualPort("CERT-C");
						}).Start();
					stop = false;
				};

				Receipt receipt = Sell(till, 2);
				try
				{
					// Stopped at the prompt, the payment ends with a DeviceException instead of
					// waiting for a scan.
					Assert.Equal("Операция прервана",
						Assert.Throws<DeviceException>(() => driver.ExecuteTransaction(new Money(80000), null, TransactionType.Pay, NoExt, 800m, Byn, 2)).Message);
					// the next payment is not stopped: the scanned certificate is checked
					Assert.Equal("На сертификате недостаточно средств!",
						Assert.Throws<DeviceException>(() => driver.ExecuteTransaction(new Money(80000), null, TransactionType.Pay, NoExt, 800m, Byn, 2)).Message);
				}
				finally
				{
					receipt.CancelReceipt();
				}
				driver.Close();
			}
			finally
			{
				till.Stop();
			}
		}
	}
}
