/*
 * Calls the two register clients directly, V1 through MidaRex and V2 through JalveVik, against a
 * local register server started by StartRegister; the driver tests use StartRegister as well. Each
 * test creates a VelleRelManager with the register's address, port, serial and PIN, calls Init,
 * and then works through manager.Service. V1Sale and V2Sale build the same two-item sale in each
 * client's model. The tests follow sale totals, change and drawer cash, and X and Z reports with
 * their shift numbering. They also cover deposits, withdrawals, rollback and money-back, receipt
 * copies and search, a refused PIN, an offline register and V2's restaurant orders.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using TsrvRegister;
using Xunit;
using V1 = MidaRex;
using V1Enum = MidaRex.Enum;
using V1Req = MidaRex.Model.Request;
using V2 = JalveVik;
using V2Enum = JalveVik.Model.Enum;
using V2Req = JalveVik.Model.Request;

namespace FiscalRegisters.Tests
{
	/// <summary>The tsrv clients as the drivers 064 (V1) and 065 (V2) use them, against the register stand-in.</summary>
	public class TsrvClientsTests
	{
		/// <summary>
		/// One generator, shared by every register the process starts, picks the candidate ports.
		/// </summary>
		private static readonly System.Random Ports = new System.Random();

		/// <summary>
		/// The clients take the port as a short, so the register listens on a free port below 32768 (the kernel's
		/// ephemeral ports, which port 0 gives, are above it).
		/// </summary>
		internal static TsrvServer StartRegister(bool v1)
		{
			// A port already in use throws SocketException and another port is tried. Once attempt
			// reaches 50 the filter no longer matches and the exception propagates. Next's upper
			// bound is exclusive, so the highest port is 32766, which fits in a short.
			for (int attempt = 0; ; attempt++)
			{
				try
				{
					return new TsrvServer(IPAddress.Loopback, Ports.Next(20000, 32767), v1);
				}
				catch (System.Net.Sockets.SocketException) when (attempt < 50)
				{
				}
			}
		}

		private static V1Req.NewSaleReqInfo V1Sale(string unc)
		{
			// 2 x 1.50 + 0.4 x 7.25 = 5.90, paid with 2.00 cashless and 10.00 cash.
			return new V1Req.NewSaleReqInfo
			{
				Unc = unc,
				Cashier = "Кассир",
				Currency = V1Enum.CurrencyType.BYN,
				Items = new List<V1Req.ReceiptItemReqInfo>
				{
					new V1Req.ReceiptItemReqInfo { Id = "1", Name = "Хлеб", Code = "4810001", CodeType = V1Enum.CodeType.code, Price = 1.50m, Quantity = 2m, TaxRate = V1Enum.TaxRateType.tax10 },
					new V1Req.ReceiptItemReqInfo { Id = "2", Name = "Сыр", Code = "4810002", CodeType = V1Enum.CodeType.code, Price = 7.25m, Quantity = 0.4m, TaxRate = V1Enum.TaxRateType.tax20 }
				},
				Payments = new List<V1Req.ReceiptPaymentReqInfo>
				{
					new V1Req.ReceiptPaymentReqInfo { PaymentType = V1Enum.PaymentType.cashless, Name = "Карта", Value = 2.00m },
					new V1Req.ReceiptPaymentReqInfo { PaymentType = V1Enum.PaymentType.cash, Name = "Наличные", Value = 10.00m }
				}
			};
		}

		private static V2Req.NewSaleReqInfo V2Sale(string unc)
		{
			// The same sale as V1Sale, written with V2's enums, whose members differ in case and
			// whose code type has another name.
			return new V2Req.NewSaleReqInfo
			{
				Unc = unc,
				Cashier = "Кассир",
				Currency = V2Enum.CurrencyType.BYN,
				Items = new List<V2Req.ReceiptItemReqInfo>
				{
					new V2Req.ReceiptItemReqInfo { Id = "1", Name = "Хлеб", Code = "4810001", CodeType = V2Enum.CodeItemType.Code, Price = 1.50m, Quantity = 2m, TaxRate = V2Enum.TaxRateType.Tax10 },
					new V2Req.ReceiptItemReqInfo { Id = "2", Name = "Сыр", Code = "4810002", CodeType = V2Enum.CodeItemType.Code, Price = 7.25m, Quantity = 0.4m, TaxRate = V2Enum.TaxRateType.Tax20 }
				},
				Payments = new List<V2Req.ReceiptPaymentReqInfo>
				{
					new V2Req.ReceiptPaymentReqInfo { PaymentType = V2Enum.PaymentType.Cashless, Name = "Карта", Value = 2.00m },
					new V2Req.ReceiptPaymentReqInfo { PaymentType = V2Enum.PaymentType.Cash, Name = "Наличные", Value = 10.00m }
				}
			};
		}

		[Fact]
		public void V1SaleXReportAndZClosingTheShift()
		{
			using (TsrvServer register = StartRegister(true))
			{
				V1.VelleRelManager manager = new V1.VelleRelManager("127.0.0.1", (short)register.Port, register.Serial, register.Pin, null);
				manager.Init();
				Assert.Equal("1208", manager.Service.Printer.VendorId);

				var sale = manager.Service.CreateSale(V1Sale("U1"));
				Assert.Equal(1u, sale.Header.Number);
				Assert.Equal(1, sale.Header.ShiftNumber);
				Assert.Equal(5.90m, sale.TotalSum);                  // 2 x 1.50 + 0.4 x 7.25
				Assert.Equal("6.10", sale.Change);                   // 12.00 paid
				Assert.EndsWith(sale.Header.Uid, sale.Link);
				Assert.Equal(2, sale.Items.Count);
				// Only the cash part stays in the drawer: 10.00 paid in cash less 6.10 change.
				Assert.Equal(3.90m, register.Cash("BYN"));
				Assert.Contains("LINE Хлеб 2.000 x 1.50 = 3.00", register.Printed);
				// The register records the cut as the final printed entry.
				Assert.Equal("CUT", register.Printed.Last());

				var x = manager.Service.GetXReport(new V1Req.XReportReqInfo());
				// A null CloseDate marks the shift as still open; the Z report below sets one.
				Assert.Null(x.CloseDate);
				Assert.Equal(1, x.CurrencyItems[V1Enum.CurrencyType.BYN].Sales.Count);
				Assert.Equal(3.90m, x.CurrencyItems[V1Enum.CurrencyType.BYN].Sales.Cash);
				// TotalIncome counts both payments, 5.90, while Sales.Cash counts only the 3.90
				// left in the drawer.
				Assert.Equal(5.90m, x.TotalIncome[V1Enum.CurrencyType.BYN]);

				var z = manager.Service.CloseShift(new V1Req.CloseShiftReqInfo { Cashier = "Кассир" });
				Assert.NotNull(z.CloseDate);
				Assert.Equal(1, z.Number);
				Assert.Equal(0m, register.Cash("BYN"));              // the cash is withdrawn before the Z report
				// After the shift is closed, the token reports no shift state until a new document
				// opens one.
				Assert.Null(manager.Service.GetTokenState().ShiftState);

				var next = manager.Service.CreateSale(V1Sale("U2"));
				Assert.Equal(2, next.Header.ShiftNumber);
				Assert.Equal(3u, next.Header.Number);                // the withdrawal was document 2
			}
		}

		[Fact]
		public void V2SaleXReportAndZClosingTheShift()
		{
			using (TsrvServer register = StartRegister(false))
			{
				V2.VelleRelManager manager = new V2.VelleRelManager(new V2.VelleRelManagerSettings
				{
					Adress = "127.0.0.1", Port = (short)register.Port, Serial = register.Serial, Password = register.Pin, VendorId = "4B8", ProductId = "E15"
				});
				manager.Init();
				Assert.Equal("1208", manager.Service.Printer.VendorId);
				Assert.Equal("2.1.0", manager.Service.TokenVersion);

				var sale = manager.Service.CreateSale(V2Sale("U1"));
				Assert.Equal(1u, sale.Number);
				Assert.Equal(1, sale.ShiftNumber);
				Assert.EndsWith(sale.Uid, sale.Link);
				// FindReceipt looks up a receipt by its UNC and returns null when none matches;
				// both calls pass 10 as the second argument.
				Assert.Equal(1u, manager.Service.FindReceipt("U1", 10).Number);
				Assert.Null(manager.Service.FindReceipt("U9", 10));
				Assert.Equal(3.90m, manager.Service.GetCashIn(V2Enum.CurrencyType.BYN)[0].Sum);

				var x = manager.Service.GetXReport(new V2Req.XReportReqInfo());
				Assert.Equal(5.90m, x.CurrencyItems[V2Enum.CurrencyType.BYN].Sales.Sum);
				// Sum covers the whole 5.90, while Card counts only the 2.00 paid cashless.
				Assert.Equal(2.00m, x.CurrencyItems[V2Enum.CurrencyType.BYN].Sales.Card);

				var z = manager.Service.CloseShift(new V2Req.CloseShiftReqInfo { Cashier = "Кассир" });
				Assert.NotNull(z.CloseDate);
				var error = Assert.Throws<V2.VelleRelKassaException>(() => manager.Service.GetXReport(new V2Req.XReportReqInfo()));
				// With the shift closed, an X report is refused. The next sale then opens shift 2
				// without any OpenShift call.
				Assert.Equal(V2Enum.ExceptionType.Avtpcr_shift_closed, error.ExceptionType);

				Assert.Equal(2, manager.Service.CreateSale(V2Sale("U2")).ShiftNumber);
			}
		}

		[Fact]
		public void V1CashInRefundAnnulmentAndCopy()
		{
			using (TsrvServer register = StartRegister(true))
			{
				V1.VelleRelManager manager = new V1.VelleRelManager("127.0.0.1", (short)register.Port, register.Serial, register.Pin, null);
				manager.Init();
				var service = manager.Service;

				// cash out of an empty drawer is refused
				var empty = Assert.Throws<V1.VelleRelKassaException>(() => service.CreateWithdraw(new V1Req.NewDWSumReqInfo { Unc = "W0", Cashier = "Кассир", Currency = V1Enum.CurrencyType.BYN, Sum = 5m }));
				// Withdrawing 5 from a drawer that holds 0 would make the shift balance negative,
				// so the register refuses the withdrawal.
				Assert.Equal(V1Enum.ExceptionType.AVQFR_NEGATIVE_SHIFT_BALANCE, empty.ExceptionType);
				Assert.Equal(20m, service.CreateDeposit(new V1Req.NewDWSumReqInfo { Unc = "D1", Cashier = "Кассир", Currency = V1Enum.CurrencyType.BYN, Sum = 20m }).Sum);

				var sale = service.CreateSale(V1Sale("S1"));
				// The 20 deposited plus the sale's 3.90.
				Assert.Equal(23.90m, register.Cash("BYN"));
				var rollback = service.CreateRollback(new V1Req.NewRollbackReqInfo { Unc = "R1", Cashier = "Кассир", Currency = V1Enum.CurrencyType.BYN });
				// The rollback request names no receipt: it targets the last sale and returns that
				// sale's 3.90 cash portion, bringing the drawer back to 20.
				Assert.Equal((int)sale.Header.Number, rollback.TargetNum);
				Assert.Equal(3.90m, rollback.CashSum);
				Assert.Equal(20m, register.Cash("BYN"));

				var refund = service.CreateMoneyBack(new V1Req.NewMoneyBackReqInfo
				{
					Unc = "M1", Cashier = "Кассир", Currency = V1Enum.CurrencyType.BYN,
					Items = new List<V1Req.ReceiptItemReqInfo> { V1Sale("x").Items[0] },
					Payments = new List<V1Req.ReceiptPaymentReqInfo> { new V1Req.ReceiptPaymentReqInfo { PaymentType = V1Enum.PaymentType.cash, Name = "Наличные", Value = 3m } }
				});
				Assert.Equal(3m, refund.CashSum);
				// The money-back of 3 leaves 17, and the 12 withdrawn next leaves 5.
				Assert.Equal(17m, register.Cash("BYN"));
				Assert.Equal(12m, service.CreateWithdraw(new V1Req.NewDWSumReqInfo { Unc = "W1", Cashier = "Кассир", Currency = V1Enum.CurrencyType.BYN, Sum = 12m }).Sum);

				// The copy is fetched by receipt number. Its Receipt is typed by ReceiptType, so
				// the type is checked before the cast to the sale response.
				var copy = service.GetCopyReceipt(new V1Req.CopyReceiptReqInfo { ReceiptNumber = sale.Header.Number });
				Assert.Equal(V1Enum.ReceiptType.sale, copy.ReceiptType);
				Assert.Equal(5.90m, ((V1.Model.Response.ReceiptSaleRespInfo)copy.Receipt).TotalSum);

				// The X report tallies per currency: one rollback, money-back cash of 3 and
				// deposits of 20. Because the sale was rolled back, the only income left is the
				// money-back.
				var x = service.GetXReport(new V1Req.XReportReqInfo());
				var byn = x.CurrencyItems[V1Enum.CurrencyType.BYN];
				Assert.Equal(1, byn.Rollbacks.Count);
				Assert.Equal(3m, byn.MoneyBacks.Cash);
				Assert.Equal(20m, byn.Deposits.Sum);
				Assert.Equal(-3m, x.TotalIncome[V1Enum.CurrencyType.BYN]);   // the sale was annulled
			}
		}

		[Fact]
		public void V1WrongPinIsRefusedAndV2OfflineRegisterFails()
		{
			using (TsrvServer register = StartRegister(true))
			{
				// With a PIN that does not match the register's, Init itself already fails.
				V1.VelleRelManager manager = new V1.VelleRelManager("127.0.0.1", (short)register.Port, register.Serial, "0000", null);
				var error = Assert.Throws<V1.VelleRelKassaException>(() => manager.Init());
				Assert.Equal(V1Enum.ExceptionType.AVQFR_ACCESS_DENIED, error.ExceptionType);
			}
			using (TsrvServer register = StartRegister(false))
			{
				V2.VelleRelManager manager = new V2.VelleRelManager(new V2.VelleRelManagerSettings { Adress = "127.0.0.1", Port = (short)register.Port, Serial = register.Serial, Password = register.Pin });
				manager.Init();
				register.Offline = true;
				// While Offline is set the HTTP call fails with WebException. Once it is cleared,
				// the same call succeeds and gives 1, because no receipt has been made yet.
				Assert.Throws<WebException>(() => manager.Service.NextChequeNumber());
				register.Offline = false;
				Assert.Equal(1u, manager.Service.NextChequeNumber());
			}
		}

		[Fact]
		public void V2RestaurantOrderBilledAndPaid()
		{
			using (TsrvServer register = StartRegister(false))
			{
				V2.VelleRelManager manager = new V2.VelleRelManager(new V2.VelleRelManagerSettings { Adress = "127.0.0.1", Port = (short)register.Port, Serial = register.Serial, Password = register.Pin });
				manager.Init();
				// The shift is opened as a restaurant shift before any order is created.
				manager.Service.OpenShift(new V2Req.OpenShiftReqInfo { Type = V2Enum.OpenShiftType.Restaurant });
				manager.Service.CreateOrEditOrder(new V2Req.NewOrderReqInfo { OrderId = "7", Cashier = "Официант", Table = 3, Place = 1, Items = V2Sale("x").Items });
				// Billing gives the order bill number 1; the order stays listed with its 5.90 sum.
				manager.Service.BillOrder(new V2Req.BillOrderReqInfo { OrderId = "7" });
				var order = manager.Service.GetOrders().Single();
				Assert.Equal(5.90m, order.Sum);
				Assert.Equal(1u, order.BillNumber);

				var receipt = manager.Service.PayOrder(new V2Req.PayOrderReqInfo
				{
					OrderId = "7", Unc = "R7",
					Payments = new List<V2Req.ReceiptPaymentReqInfo> { new V2Req.ReceiptPaymentReqInfo { PaymentType = V2Enum.PaymentType.Cash, Value = 5.90m } }
				});
				// Paying the order issues receipt 1 and removes the order, so cancelling it
				// afterwards finds no entry.
				Assert.Equal(1u, receipt.Number);
				Assert.Empty(manager.Service.GetOrders());
				var error = Assert.Throws<V2.VelleRelKassaException>(() => manager.Service.CancelOrder("7"));
				Assert.Equal(V2Enum.ExceptionType.Tsrv_storage_entry_not_found, error.ExceptionType);
			}
		}
	}
}
