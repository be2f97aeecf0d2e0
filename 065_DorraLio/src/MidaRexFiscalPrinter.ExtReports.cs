/*
 * Builds and prints the extended reports for this printer class: goods, cashier, department and
 * currency text reports, plus a fiscal money-back receipt, chosen by a numeric report id. A call
 * first requires an open working session unless the class is in master mode. Then, under the _sync
 * lock, it calls ClearInfo and fills the shared _textReceipt buffer from report database queries.
 * It sends that buffer to the driver service in one PrintTextReceipt call and calls ClearInfo
 * again. The numbered reports read their counter from the database and store it incremented.
 * Failures other than FiscalPrinterException are wrapped into one that carries the underlying
 * message.
 */
using System;
using DorraLio;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using QuaneRen.Globals.Units;
using QuaneRen.Devices.Printers;
using PaymentType = QuaneRen.Devices.Printers.PaymentType;
using JalveVik.Model.Request;
using JalveVik.Model.Response;
using System.Threading;
using QuaneRen.MP2003.CashDesk.CashDeskSys;
using JalveVik.Model.Enum;
using PrinterDbManager.Entities;
using PrinterDbManager.Enums;
using Newtonsoft.Json;
using QuaneRen.Globals;
using PrinterDbManager;

namespace DorraLio
{
	//-------------------------------------------------------------------------------------------------//
	public partial class MidaRexFiscalPrinter : IPcsFiscalPrinter
	{
		//------------------------------------------------------------------------//
		public void PrintExtReport(int reportId, object parameters)
		{
			// Only master mode or an open session lets any report run. The check sits outside the
			// try and before the lock, so its exception reaches the caller unchanged and nothing
			// is built.
			if (!_masterMod && !SessionOpened)
			{
				throw new FiscalPrinterException("Рабочий день на ПКС не открыт.");
			}

			// The try turns any other exception into a FiscalPrinterException; see the two catch
			// blocks. That covers casts of parameters, number parsing, and database or driver
			// calls.
			try
			{
				// The whole build-and-print runs under _sync, so concurrent calls that lock the
				// same object cannot interleave lines in the shared _textReceipt buffer.
				lock (_sync)
				{
					// ClearInfo is called both before building and after printing, and every text
					// report appends to _textReceipt from the state it leaves.
					ClearInfo();

					// Separators in the report body use the printer feature width
					// TextDocLineLength, while the cash desk block at the end of each report uses
					// _qtyCharsInLine, and the two can differ. The dotted line2 only separates
					// cashier blocks in report 2.
					string line = new String('-', _features.TextDocLineLength);
					string line2 = new String('.', _features.TextDocLineLength);

					// Ids 1, 2, 3, 4 and 8 are handled. Any other id builds and prints nothing but
					// still reaches the trailing ClearInfo and cutter pause.
					switch (reportId)
					{
						case 1: //PrintCheckReport

							#region PrintCheckReport

							// parameters must be a DateTime array with the period start at index 0
							// and the end at index 1. A wrong type throws InvalidCastException and
							// a shorter array throws IndexOutOfRangeException, and both are
							// wrapped below.
							DateTime[] date1 = (DateTime[])parameters;

							// Running total over all three sections: sales add to it, while
							// returns and annulments subtract from it.
							decimal outSum = 0;

							// The goods report counter is read here and printed in the title. It
							// is stored incremented only after the body has been built.
							int checkReportNumber = _dbManagerReoprt.GetReportNumber(DbReportType.CheckReport);

							// Non-fiscal headers come first, ahead of the report title.
							if (_headersNotFiscal.Count > 0)
							{
								_textReceipt.AddRange(_headersNotFiscal);
							}

							_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Text = "ОТЧЕТ ПО ТОВАРАМ №" + checkReportNumber.ToString("#,0")});
							_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Text = line });
							_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Text = " С " + date1[0].ToString("dd-MM-yyyy HH:mm") });
							_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Text = "По " + date1[1].ToString("dd-MM-yyyy HH:mm") });
							_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Text = line });
							// Each section starts with a Monolite line that carries the section
							// title and uses '-' as its symbol.
							_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Monolite) { Text = "ПРОДАЖА", Symbol = '-' });

							// The third argument selects the kind of movement: 0 for sales here, 1
							// for returns and 2 for annulments in the next two loops, matching the
							// three sections.
							foreach (SalesGoods goods in _dbManagerReoprt.GetSalesGoods(date1[0], date1[1], 0))
							{
								// Items with SaleType 1 keep their count; others divide by
								// PackCount, so a count of 12 with a PackCount of 6 prints as 2.
								// The result is written back onto the row object before printing.
								goods.SalesCount = goods.SaleType == 1 ? goods.SalesCount : (goods.SalesCount / goods.PackCount);
								// Each item prints name with quantity, then barcode with price,
								// then an optional discount line and the line sum, with the label
								// in Line1 and the value in Line2.
								_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Line1 = goods.ArtName, Line2 = goods.SalesCount.ToString("#,0.###") });
								_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Line1 = goods.SalesBarc, Line2 = goods.SalesPrice.ToString(_moneyFormat) });

								// Zero discounts are skipped, so the discount line appears only
								// when there is one.
								if (goods.SalesDisc != 0.0M)
								{
									_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Line1 = "      СКИДКА", Line2 = goods.SalesDisc.ToString(_moneyFormat) });
								}

								_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Line1 = "      СУММА", Line2 = goods.SalesSum.ToString(_moneyFormat) });
								outSum += goods.SalesSum;
							}

							_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Text = line });
							_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Monolite) { Text = "ВОЗВРАТ", Symbol = '-' });
							// Returns use the same layout, but quantity, discount and sum print
							// negated and the sum is taken off outSum. For example, sales of 500
							// and returns of 100 leave 400 before annulments.
							foreach (SalesGoods goods in _dbManagerReoprt.GetSalesGoods(date1[0], date1[1], 1))
							{
								goods.SalesCount = goods.SaleType == 1 ? goods.SalesCount : (goods.SalesCount / goods.PackCount);
								_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Line1 = goods.ArtName, Line2 = (goods.SalesCount * -1).ToString("#,0.###") });
								_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Line1 = goods.SalesBarc, Line2 = goods.SalesPrice.ToString(_moneyFormat) });

								if (goods.SalesDisc != 0.0M)
								{
									_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Line1 = "      СКИДКА", Line2 = (goods.SalesDisc * -1).ToString(_moneyFormat) });
								}
								_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Line1 = "      СУММА", Line2 = (goods.SalesSum * -1).ToString(_moneyFormat) });
								outSum -= goods.SalesSum;
							}

							_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Text = line });
							_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Monolite) { Text = "АННУЛИРОВАНИЕ", Symbol = '-' });
							// Annulments mirror returns: figures print negated and sums are
							// subtracted. With 500 sold, 100 returned and 50 annulled, the total
							// line prints 350.
							foreach (SalesGoods goods in _dbManagerReoprt.GetSalesGoods(date1[0], date1[1], 2))
							{
								goods.SalesCount = goods.SaleType == 1 ? goods.SalesCount : (goods.SalesCount / goods.PackCount);
								_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Line1 = goods.ArtName, Line2 = (goods.SalesCount * -1).ToString("#,0.###") });
								_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Line1 = goods.SalesBarc, Line2 = goods.SalesPrice.ToString(_moneyFormat) });
								if (goods.SalesDisc != 0.0M)
								{
									_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Line1 = "      СКИДКА", Line2 = (goods.SalesDisc * -1).ToString(_moneyFormat) });
								}
								_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Line1 = "      СУММА", Line2 = (goods.SalesSum * -1).ToString(_moneyFormat) });
								outSum -= goods.SalesSum;
							}

							// The total line is framed by separators. outSum can be negative when
							// returns and annulments together exceed sales.
							_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Text = line });
							_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Line1 = "     ОБЩАЯ СУММА", Line2 = outSum.ToString(_moneyFormat) });
							_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Text = line });

							// The counter is stored incremented before the receipt is sent, so a
							// print failure after this point still uses up the number.
							_dbManagerReoprt.SetReportNumber(PrinterDbManager.Enums.DbReportType.CheckReport, checkReportNumber + 1);

							// When _isPrintCashDeskId is set, the report ends with the module
							// number framed by dashed lines.
							if (_isPrintCashDeskId)
							{
								_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Text = new String('-', _qtyCharsInLine) });
								_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Text = String.Format("{0} {1}", CashDeskSysStrings.GetString(StringId.ModuleNo), _cashDeskId) });
								_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Text = new String('-', _qtyCharsInLine) });
							}

							// All lines built above go to the driver in a single PrintTextReceipt
							// call.
							_driverManager.Service.PrintTextReceipt(_textReceipt);
							break;

						#endregion

						case 2: //PrintCashMashineCashierReport

							#region PrintCashMashineCashierReport

							// Same DateTime pair contract as report 1: start at index 0, end at
							// index 1.
							DateTime[] date2 = (DateTime[])parameters;

							// This report uses its own CashierReport counter, separate from the
							// goods and department counters.
							int checkCashierReportNumber = _dbManagerReoprt.GetReportNumber(DbReportType.CashierReport);

							if (_headersNotFiscal.Count > 0)
							{
								_textReceipt.AddRange(_headersNotFiscal);
							}

							var CashierHeder = "ОТЧЕТ ПО КАССИРАМИ №" + checkCashierReportNumber.ToString("#,0");
							_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Text = CashierHeder });
							_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Text = line });
							_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Text = " С " + date2[0].ToString("dd-MM-yyyy HH:mm") });
							_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Text = "По " + date2[1].ToString("dd-MM-yyyy HH:mm") });
							_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Text = line });

							// Grand totals for the whole period. Each is added for every cashier
							// and session pair, whether or not that pair gets printed.
							int saleCheckCount = 0, returnCheckCount = 0, annulationCheckCount = 0;
							decimal goodsCountTotal = 0, summTotal = 0, cashTotal = 0, returnTotal = 0, annulationTotal = 0;
							decimal waybillTotal = 0, paymentCardTotal = 0, nonFiscalTotal = 0, creditCardTotal = 0, bankTransferTotal = 0, bonusClosureTotal = 0, nonCashFundsTotal = 0, bonusTotal = 0;
							decimal sumDiscount = 0;
							int annulCheckAmount = 0;
							decimal annulCheck = 0;

							// Sessions are loaded once and checked against every cashier, so every
							// figure below is queried once per cashier and session pair. A pair
							// with no activity prints nothing.
							List<Session> sessions = _dbManagerReoprt.GetSession(date2[0], date2[1]);
							foreach (Cashier cashier in _dbManagerReoprt.GetCashiers(date2[0], date2[1]))
							{
								// Tracks whether this cashier's name line has been printed, so it
								// appears once, just before the first session that shows activity.
								bool isHasSessionInfo = false;

								foreach (Session session in sessions)
								{
									// Cash-in starts from the session's own cash-in record, or 0
									// when none is found, and counts as one deposit when nonzero.
									// The CashIo loop below adds further deposits on top.
									decimal cashiressessionsIn = _dbManagerReoprt.GetSessionFromCashIo(session.SessId, cashier.CashierId, date2[0], date2[1])?.SessCashIn ?? 0;
									int cashiersessionIn = cashiressessionsIn != 0 ? 1 : 0;
									decimal cashiersessionOut = 0;
									int cashiersessionOutCount = 0;
									// Check counts and sums are queried for kinds 0, 1 and 2 with
									// otherwise equal arguments. Each result is added to its grand
									// total at once.
									int cashiercheckSaleCount = _dbManagerReoprt.GetCountCheck(session.SessId, cashier.CashierId, 0, false, 2, date2[0], date2[1], "0");
									saleCheckCount += cashiercheckSaleCount;
									int cashiercheckReturnCount = _dbManagerReoprt.GetCountCheck(session.SessId, cashier.CashierId, 1, false, 2, date2[0], date2[1], "0");
									returnCheckCount += cashiercheckReturnCount;
									int cashiercheckAnnulationCount = _dbManagerReoprt.GetCountCheck(session.SessId, cashier.CashierId, 2, false, 2, date2[0], date2[1], "0");
									annulationCheckCount += cashiercheckAnnulationCount;
									decimal cashiergoodsCount = _dbManagerReoprt.GetCountGoods(session.SessId, cashier.CashierId, date2[0], date2[1]);
									goodsCountTotal += cashiergoodsCount;
									decimal cashiercheckCheck = _dbManagerReoprt.GetSumChecks(session.SessId, cashier.CashierId, 0, false, 2, date2[0], date2[1], "0");
									summTotal += cashiercheckCheck;
									decimal cashiercheckRetCheck = _dbManagerReoprt.GetSumChecks(session.SessId, cashier.CashierId, 1, false, 2, date2[0], date2[1], "0");
									returnTotal += cashiercheckRetCheck;
									decimal cashiercheckAnnulCheck = _dbManagerReoprt.GetSumChecks(session.SessId, cashier.CashierId, 2, false, 2, date2[0], date2[1], "0");
									annulationTotal += cashiercheckAnnulCheck;
									// Payment kind 1 is taken from sales only, and it is printed
									// under the CashPayment name.
									decimal cashierPaymentNal = _dbManagerReoprt.GetSumPayment(session.SessId, cashier.CashierId, 0, false, date2[0], date2[1], 1);
									cashTotal += cashierPaymentNal;
									// For payment kinds 2 and 4 the amount is net: the sales
									// figure less the return and annulment figures of the same
									// kind. For example, sales 300, returns 50 and annulments 20
									// give 230.
									decimal cashierBeznal1 = (_dbManagerReoprt.GetSumPayment(session.SessId, cashier.CashierId, 0, false, date2[0], date2[1], 2) - _dbManagerReoprt.GetSumPayment(session.SessId, cashier.CashierId, 1, false, date2[0], date2[1], 2) - _dbManagerReoprt.GetSumPayment(session.SessId, cashier.CashierId, 2, false, date2[0], date2[1], 2));
									paymentCardTotal += cashierBeznal1;
                                    // Kinds 3 and 6 to 9 use the sales figure alone, with nothing
                                    // taken off for returns or annulments.
                                    decimal cashierNonFiscal = _dbManagerReoprt.GetSumPayment(session.SessId, cashier.CashierId, 0, false, date2[0], date2[1], 3);
                                    nonFiscalTotal += cashierNonFiscal;
                                    decimal cashierBeznal2 = (_dbManagerReoprt.GetSumPayment(session.SessId, cashier.CashierId, 0, false, date2[0], date2[1], 4) - _dbManagerReoprt.GetSumPayment(session.SessId, cashier.CashierId, 1, false, date2[0], date2[1], 4) - _dbManagerReoprt.GetSumPayment(session.SessId, cashier.CashierId, 2, false, date2[0], date2[1], 4));
									creditCardTotal += cashierBeznal2;
									decimal cashierBankTran = (_dbManagerReoprt.GetSumPayment(session.SessId, cashier.CashierId, 0, false, date2[0], date2[1], 6));
									bankTransferTotal += cashierBankTran;
                                    decimal cashierBonusClosure= (_dbManagerReoprt.GetSumPayment(session.SessId, cashier.CashierId, 0, false, date2[0], date2[1], 7));
                                    bonusClosureTotal += cashierBonusClosure;
                                    decimal cashierNonCashFunds = (_dbManagerReoprt.GetSumPayment(session.SessId, cashier.CashierId, 0, false, date2[0], date2[1], 8));
                                    nonCashFundsTotal += cashierNonCashFunds;
                                    decimal cashierBonus = (_dbManagerReoprt.GetSumPayment(session.SessId, cashier.CashierId, 0, false, date2[0], date2[1], 9));
                                    bonusTotal += cashierBonus;
                                    // The waybill amount is the remainder of turnover after cash,
                                    // kinds 2 to 4 and kinds 6 to 9 are taken off. For example, a
                                    // turnover of 1000 with 600 in cash
                                    // and no other kinds leaves 400.
                                    decimal cashierWaybil = cashiercheckCheck - cashierPaymentNal - cashierBeznal1 - cashierNonFiscal - cashierBeznal2 - cashierNonCashFunds - cashierBonusClosure - cashierBankTran - cashierBonus;
									waybillTotal += cashierWaybil;
									// The discount sum is queried for sales only.
									decimal cashierDiscountSum = _dbManagerReoprt.GetSumDiscount(session.SessId, cashier.CashierId, 0, false, date2[0], date2[1]);
									sumDiscount += cashierDiscountSum;
									// Called with true in the fourth argument and an empty last
									// argument, these two queries feed the cancelled-check count
									// and sum printed under "Отм. чеков".
									int cashierCheckAnnulIndicator = _dbManagerReoprt.GetCountCheck(session.SessId, cashier.CashierId, 0, true, 2, date2[0], date2[1], "");
									annulCheckAmount += cashierCheckAnnulIndicator;
									decimal cashierCheckCheckAnnulIndicator = _dbManagerReoprt.GetSumChecks(session.SessId, cashier.CashierId, 0, true, 0, date2[0], date2[1], "");
									annulCheck += cashierCheckCheckAnnulIndicator;
									// The cancelled-position sum is computed here rather than
									// queried. Each row's price is multiplied by its quantity,
									// converted through PackCount as in report 1, then rounded
									// with _minMoney before adding, so the total is a sum of
									// rounded lines.
									List<CancelGoods> cancelGoodsInfo = _dbManagerReoprt.GetCancelGoods(session.SessId, cashier.CashierId, date2[0], date2[1]);
									decimal cashiercancelGoodSum = 0;
									foreach (CancelGoods goods in cancelGoodsInfo)
									{
										cashiercancelGoodSum += Money.RoundDecimal(goods.SalesPrice * (decimal)(goods.SalesType == 1 ? goods.SalesCount : (goods.SalesCount / goods.PackCount)), _minMoney);
									}
									// The cancelled-position count comes from a separate check
									// count query (true and 0 in the fourth and fifth arguments),
									// not from the number of rows in cancelGoodsInfo.
									int cashiercancelGoodCount = _dbManagerReoprt.GetCountCheck(session.SessId, cashier.CashierId, 0, true, 0, date2[0], date2[1], "0");
									// IsIn 1 adds to deposits and IsIn 0 to withdrawals, each with
									// its own count. Any other IsIn value is ignored.
									foreach (CashIo cashIo in _dbManagerReoprt.GetCashIo(session.SessId, cashier.CashierId, date2[0], date2[1]))
									{
										if (cashIo.IsIn == 1)
										{
											cashiressessionsIn += cashIo.Sum;
											cashiersessionIn++;
										}
										else if (cashIo.IsIn == 0)
										{
											cashiersessionOut += cashIo.Sum;
											cashiersessionOutCount++;
										}
									}

									// A session prints for this cashier only when some figure
									// shows activity. Counts, cash and most sums must be nonzero,
									// but the other payment kinds and the waybill remainder must
									// be positive, so a negative net amount alone does not cause
									// printing.
									if (cashiressessionsIn != 0 || cashiersessionOut != 0 || cashiercheckSaleCount != 0 || cashiercheckReturnCount != 0 || cashiergoodsCount != 0 || cashiercheckCheck != 0 || cashiercheckRetCheck != 0 || cashierPaymentNal != 0 || cashierDiscountSum != 0 || cashierCheckAnnulIndicator != 0 || cashierCheckCheckAnnulIndicator != 0 || cashiercancelGoodCount != 0 || cashiercancelGoodSum != 0 || cashierWaybil > 0 || cashierBeznal1 > 0 || cashierNonFiscal > 0 || cashierBeznal2 > 0 || cashierBankTran > 0 || cashierBonusClosure > 0 || cashierNonCashFunds > 0 || cashierBonus > 0)
									{
										if (isHasSessionInfo == false)
										{
											_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Text = line2 });
											_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Line1 = cashier.CashierName, Line2 = cashier.CashierId.ToString("0") });
											isHasSessionInfo = true;
										}

										// ZrepFiscNum is parsed as a decimal. A value of -1
										// switches to the current shift number from the driver's
										// token state, or 0 when that state or its shift info is
										// null. A non-numeric value throws FormatException, which
										// is wrapped below.
										_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Line1 = "     Смена №:", Line2 = (decimal.Parse(session.ZrepFiscNum) == -1 ? (decimal)(_driverManager.Service.GetTokenState()?.ShiftState?.ShiftNumber ?? 0) : decimal.Parse(session.ZrepFiscNum)).ToString("#,0") });
										_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Line1 = "Чеков продаж:", Line2 = cashiercheckSaleCount.ToString("#,0") });
										_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Line1 = "     Товаров:", Line2 = cashiergoodsCount.ToString("#,0.###") });
										_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Line1 = "      Оборот:", Line2 = cashiercheckCheck.ToString(_moneyFormat) });
										// Each payment line prints only when its amount is
										// positive, with the label right-aligned in 12 characters
										// and followed by a colon. Zero and negative amounts are
										// left out.
										if (cashierWaybil > 0)
										{
											_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Line1 = String.Format("{0,12}:", _namePayments[PaymentType.Waybill]), Line2 = cashierWaybil.ToString(_moneyFormat) });
										}
										if (cashierPaymentNal > 0)
										{
											_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Line1 = String.Format("{0,12}:", _namePayments[PaymentType.CashPayment]), Line2 = cashierPaymentNal.ToString(_moneyFormat) });
										}
										if (cashierBeznal1 > 0)
										{
											_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Line1 = String.Format("{0,12}:", "Бонусами"), Line2 = cashierBeznal1.ToString(_moneyFormat) });
										}
										if (cashierNonFiscal > 0)
										{
											_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Line1 = String.Format("{0,12}:", _namePayments[PaymentType.NonFiscal]), Line2 = cashierNonFiscal.ToString(_moneyFormat) });
										}
										if (cashierBeznal2 > 0)
										{
											_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Line1 = String.Format("{0,12}:", "Не фискальный"), Line2 = cashierBeznal2.ToString(_moneyFormat) });
										}
										if (cashierBankTran > 0)
										{
											_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Line1 = String.Format("{0,12}:", "Замкнутый контур"), Line2 = cashierBankTran.ToString(_moneyFormat) });
										}
										if (cashierBonusClosure > 0)
										{
											_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Line1 = String.Format("{0,12}:", _namePayments[PaymentType.PaymentCard]), Line2 = cashierBonusClosure.ToString(_moneyFormat) });
										}
										if (cashierNonCashFunds > 0)
										{
											_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Line1 = String.Format("{0,12}:", _namePayments[PaymentType.NonCashFunds]), Line2 = cashierNonCashFunds.ToString(_moneyFormat) });
										}
										if (cashierBonus > 0)
										{
											_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Line1 = String.Format("{0,12}:", _namePayments[PaymentType.Bonus]), Line2 = cashierBonus.ToString(_moneyFormat) });
										}
										// The discount always prints as a single amount. Returns,
										// annulments, cancelled checks, cancelled positions,
										// deposits and withdrawals always print as a count line
										// followed by an amount line with a one-space label.
										_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Line1 = "Сумма скидки:", Line2 = cashierDiscountSum.ToString(_moneyFormat) });
										_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Line1 = "    Возвраты:", Line2 = cashiercheckReturnCount.ToString("#,0") });
										_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Line1 = " ", Line2 = cashiercheckRetCheck.ToString(_moneyFormat) });
										_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Line1 = "Аннулировано:", Line2 = cashiercheckAnnulationCount.ToString("#,0") });
										_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Line1 = " ", Line2 = cashiercheckAnnulCheck.ToString(_moneyFormat) });
										_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Line1 = "  Отм. чеков:", Line2 = cashierCheckAnnulIndicator.ToString("#,0") });
										_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Line1 = " ", Line2 = cashierCheckCheckAnnulIndicator.ToString(_moneyFormat) });
										_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Line1 = "Отм. позиций:", Line2 = cashiercancelGoodCount.ToString("#,0") });
										_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Line1 = " ", Line2 = cashiercancelGoodSum.ToString(_moneyFormat) });
										_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Line1 = "     Внесено:", Line2 = cashiersessionIn.ToString("#,0") });
										_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Line1 = " ", Line2 = cashiressessionsIn.ToString(_moneyFormat) });
										_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Line1 = "      Изъято:", Line2 = cashiersessionOutCount.ToString("#,0") });
										_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Line1 = " ", Line2 = cashiersessionOut.ToString(_moneyFormat) });
									}
								}
							}

							// Grand totals follow the per-cashier blocks. As above, payment totals
							// print only when positive and the other totals always print.
							_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Text = line });
							_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Line1 = "ВСЕГО ЧЕКОВ", Line2 = saleCheckCount.ToString("#,0") });
							_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Line1 = "ВСЕГО ТОВАРОВ", Line2 = goodsCountTotal.ToString("#,0.###") });
							_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Line1 = "ВСЕГО ОБОРОТ", Line2 = summTotal.ToString(_moneyFormat) });

							if (waybillTotal > 0)
							{
								_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Line1 = "ВСЕГО " + _namePayments[PaymentType.Waybill].ToUpper(), Line2 = waybillTotal.ToString(_moneyFormat) });
							}
							if (cashTotal > 0)
							{
								_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Line1 = "ВСЕГО " + _namePayments[PaymentType.CashPayment].ToUpper(), Line2 = cashTotal.ToString(_moneyFormat) });
							}
							if (paymentCardTotal > 0)
							{
								_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Line1 = "ВСЕГО " + "Бонусами".ToUpper(), Line2 = paymentCardTotal.ToString(_moneyFormat) });
							}

							if (nonFiscalTotal > 0)
                            {
                                _textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Line1 = "ВСЕГО " + _namePayments[PaymentType.NonFiscal].ToUpper(), Line2 = nonFiscalTotal.ToString(_moneyFormat) });
                            }

							if (creditCardTotal > 0)
							{
								_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Line1 = "ВСЕГО " + "Не фискальный".ToUpper(), Line2 = creditCardTotal.ToString(_moneyFormat) });
							}

							if (bankTransferTotal > 0)
							{
								_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Line1 = "ВСЕГО " + "Замкнутый контур".ToUpper(), Line2 = bankTransferTotal.ToString(_moneyFormat) });
							}

							if (bonusClosureTotal > 0)
							{
								_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Line1 = "ВСЕГО " + _namePayments[PaymentType.PaymentCard].ToUpper(), Line2 = bonusClosureTotal.ToString(_moneyFormat) });
							}
							if (nonCashFundsTotal > 0)
							{
								_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Line1 = "ВСЕГО " + _namePayments[PaymentType.NonCashFunds].ToUpper(), Line2 = nonCashFundsTotal.ToString(_moneyFormat) });
							}
							if (bonusTotal > 0)
							{
								_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Line1 = "ВСЕГО " + _namePayments[PaymentType.Bonus].ToUpper(), Line2 = bonusTotal.ToString(_moneyFormat) });
							}

							_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Line1 = "СУММА СКИДОК", Line2 = sumDiscount.ToString(_moneyFormat) });
							_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Line1 = "ВСЕГО ВОЗВРАТОВ", Line2 = returnCheckCount.ToString("#,0") });
							_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Line1 = " ", Line2 = returnTotal.ToString(_moneyFormat) });
							_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Line1 = "ВСЕГО АННУЛИРОВАНО", Line2 = annulationCheckCount.ToString("#,0") });
							_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Line1 = " ", Line2 = annulationTotal.ToString(_moneyFormat) });
							_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Line1 = "ВСЕГО ОТМЕНЕНО ЧЕКОВ", Line2 = annulCheckAmount.ToString("#,0") });
							_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Line1 = " ", Line2 = annulCheck.ToString(_moneyFormat) });
							_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Text = line });
							// As in report 1, the counter is advanced before the receipt is
							// printed.
							_dbManagerReoprt.SetReportNumber(PrinterDbManager.Enums.DbReportType.CashierReport, checkCashierReportNumber + 1);

							if (_isPrintCashDeskId)
							{
								_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Text = new String('-', _qtyCharsInLine) });
								_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Text = String.Format("{0} {1}", CashDeskSysStrings.GetString(StringId.ModuleNo), _cashDeskId) });
								_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Text = new String('-', _qtyCharsInLine) });
							}

							_driverManager.Service.PrintTextReceipt(_textReceipt);
							break;

						#endregion
						case 3: //PrintDepartmentReport

							#region PrintDepartmentReport

							// Same DateTime pair contract as the other period reports.
							DateTime[] date3 = (DateTime[])parameters;
							// Totals for sales, returns and annulments. The final line prints
							// sales less the other two.
							decimal checkRecSummary = 0;
							decimal checkRecSummary2 = 0;
							decimal checkRecSummary3 = 0;
							int checReporte = _dbManagerReoprt.GetReportNumber(DbReportType.DepartmentReport);

							if (_headersNotFiscal.Count > 0)
							{
								_textReceipt.AddRange(_headersNotFiscal);
							}
							_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Text = "ОТЧЕТ ПО СЕКЦИЯМ №" + checReporte.ToString("#,0")});
							_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Text = line });
							_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Text = " С " + date3[0].ToString("dd-MM-yyyy HH:mm") });
							_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Text = "По " + date3[1].ToString("dd-MM-yyyy HH:mm") });
							_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Text = line });
							_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Monolite) { Text = "ПРОДАЖА", Symbol = '-' });
							// Rows carry SalesRefund 0 for sales, 1 for returns and 2 for
							// annulments, and one list serves all three sections. Cash-io return
							// records come from a separate query and are merged into the return
							// section below.
							List<DepartmentSale> retDepartments = _dbManagerReoprt.GetDepartmentSales(date3[0], date3[1]);
							List<CashIo> retReturnDepartments = _dbManagerReoprt.GetReturnDepartmentSales(date3[0], date3[1]);

							// Only SalesRefund 0 rows print here, each as department with
							// quantity, then sum, then an optional discount.
							foreach (DepartmentSale department in retDepartments)
							{
								if (department.SalesRefund == 0)
								{
									_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Line1 = department.Department, Line2 = department.SalesCount.ToString("#,0.###") });
									_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Line1 = "      СУММА", Line2 = department.SalesSum.ToString(_moneyFormat) });
									if (department.SalesDisc != 0.0M)
									{
										_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Line1 = "      СКИДКА", Line2 = department.SalesDisc.ToString(_moneyFormat) });
									}

									checkRecSummary += department.SalesSum;
								}
							}

							_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Text = line });
							_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Line1 = "ИТОГО ПРОДАЖ", Line2 = checkRecSummary.ToString(_moneyFormat) });
							_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Text = line });

							_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Monolite) { Text = "ВОЗВРАТ", Symbol = '-' });
							// Insert position for a synthetic department 1 return row: index 1
							// when a department 0 return row exists, otherwise index 0.
							int retDepartNumberIn = retDepartments.Exists(o => o.DepartmentId == 0 && o.SalesRefund == 1) ? 1 : 0;
							bool isHasReturn = false;
							// Synthetic return row for department 1 starting at zero. It is used
							// only when the list has no department 1 return row and at least one
							// cash-io return record exists.
							var depRet = new DepartmentSale { DepartmentId = 1, Department = "Отдел 1", SalesCount = 0.0M, SalesDisc = 0.0M, SalesRefund = 1, SalesSum = 0.0M };
							// When a department 1 return row exists, each cash-io return record
							// adds its Sum and Count to the row returned by Find.
							if (retDepartments.Exists(o => o.DepartmentId == 1 && o.SalesRefund == 1))
							{
								var retDepart = retDepartments.Find(o => o.DepartmentId == 1 && o.SalesRefund == 1);
								foreach (CashIo cashIO in retReturnDepartments)
								{
									retDepart.SalesSum += cashIO.Sum;
									retDepart.SalesCount += cashIO.Count;
								}
							}
							else
							{
								// Otherwise the records add up into depRet, which is inserted only
								// when at least one record was seen. An empty cash-io list
								// therefore adds no department 1 row.
								foreach (CashIo cashIO in retReturnDepartments)
								{
									isHasReturn = true;
									depRet.SalesSum += cashIO.Sum;
									depRet.SalesCount += cashIO.Count;
								}
								if (isHasReturn)
								{
									retDepartments.Insert(retDepartNumberIn, depRet);
								}
							}

							// The return section prints SalesRefund 1 rows, which now include the
							// merged cash-io amounts.
							foreach (DepartmentSale department in retDepartments)
							{
								if (department.SalesRefund == 1)
								{
									_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Line1 = department.Department, Line2 = department.SalesCount.ToString("#,0.###") });
									_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Line1 = "      СУММА", Line2 = department.SalesSum.ToString(_moneyFormat) });

									if (department.SalesDisc != 0.0M)
									{
										_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Line1 = "      СКИДКА", Line2 = department.SalesDisc.ToString(_moneyFormat) });
									}

									checkRecSummary2 += department.SalesSum;
								}
							}

							_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Text = line });
							_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Line1 = "ИТОГО ВОЗВРАТ", Line2 = checkRecSummary2.ToString(_moneyFormat) });
							_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Text = line });
							_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Monolite) { Text = "АННУЛИРОВАНИЕ", Symbol = '-' });
							// Annulment rows (SalesRefund 2) print from the list as loaded; the
							// cash-io records are not added to them.
							foreach (DepartmentSale department in retDepartments)
							{
								if (department.SalesRefund == 2)
								{
									_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Line1 = department.Department, Line2 = department.SalesCount.ToString("#,0.###") });
									_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Line1 = "      СУММА", Line2 = department.SalesSum.ToString(_moneyFormat) });

									if (department.SalesDisc != 0.0M)
									{
										_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Line1 = "      СКИДКА", Line2 = department.SalesDisc.ToString(_moneyFormat) });
									}

									checkRecSummary3 += department.SalesSum;
								}
							}
							_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Text = line });
							_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Line1 = "ИТОГО АННУЛИРОВАНО", Line2 = checkRecSummary3.ToString(_moneyFormat) });
							_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Text = line });
							// Example: sales 1000, returns 200 and annulments 50 give 750.
							_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Line1 = "ОБЩАЯ СУММА", Line2 = (checkRecSummary - checkRecSummary2 - checkRecSummary3).ToString(_moneyFormat) });
							_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Text = line });
							// The department counter is advanced before printing, as in the other
							// numbered reports.
							_dbManagerReoprt.SetReportNumber(PrinterDbManager.Enums.DbReportType.DepartmentReport, checReporte + 1);

							if (_isPrintCashDeskId)
							{
								_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Text = new String('-', _qtyCharsInLine) });
								_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Text = String.Format("{0} {1}", CashDeskSysStrings.GetString(StringId.ModuleNo), _cashDeskId) });
								_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Text = new String('-', _qtyCharsInLine) });
							}

							_driverManager.Service.PrintTextReceipt(_textReceipt);
							break;

						#endregion
						case 4: //PrintMoneyBackFiscalBill

							#region PrintMoneyBackFiscalBill

							// parameters must be a Hashtable with keys "sum" (Money), "type"
							// (PaymentType) and "department" (int). A missing key or a different
							// type makes the cast throw, and that is wrapped below.
							Money sum = (Money)((Hashtable)parameters)["sum"];

							PaymentType type = (PaymentType)((Hashtable)parameters)["type"];

							int departmentNumber = (int)((Hashtable)parameters)["department"];

							// The money-back is a fiscal document built as a request object
							// instead of through _textReceipt, and it uses no report counter. Its
							// only item is coded with the department number at quantity 1, and
							// section id and name are sent only when _isSendSection is set;
							// otherwise both are null.
							NewMoneyBackReqInfo returnFiscalBill = new NewMoneyBackReqInfo() {
								Cashier = _cashierName,
								Currency = _fisclCurrencyType,
								HeadersEscPos = new List<LineEscPosReqInfo>(),
								FooterEscPos = new List<LineEscPosReqInfo>(),
								Items = new List<ReceiptItemReqInfo>(),
								Payments = new List<ReceiptPaymentReqInfo>(),
								AfterComments = new List<CommentReqInfo>(),
								BeforeComments = new List<CommentReqInfo>()
							};

							//Позиции
							returnFiscalBill.Items.Add(new ReceiptItemReqInfo() {
								Id = "1",
								CodeType = CodeItemType.Undefined,
								Code = departmentNumber.ToString(),
								Name = "Отдел " + departmentNumber.ToString(),
								Price = sum.DecimalAmount / 100,
								Quantity = 1,
								SectionId = _isSendSection ? (byte?)departmentNumber : null,
								SectionName = _isSendSection ? "Отдел " + departmentNumber.ToString() : null
							});

							// The single payment equals the single item: both use DecimalAmount /
							// 100, so 12550 gives 125.50, and the totals match. Its name and
							// printer payment type are mapped from the PaymentType passed in.
							returnFiscalBill.Payments.Add(new ReceiptPaymentReqInfo() {
								Name = GetPaymentName(type),
								PaymentType = GetPrinterPaymentType(type),
								Value = sum.DecimalAmount / 100,
							});

							// Fiscal headers from _headers, not the non-fiscal headers used by the
							// text reports, go before the item.
							if (_headers.Count > 0)
							{
								returnFiscalBill.BeforeComments.AddRange(_headers);
							}

							// After-comments keep an order: the cash desk block comes first, then
							// the footers.
							if (_isPrintCashDeskId)
							{
								returnFiscalBill.AfterComments.Add(new CommentReqInfo() {
									CommentType = CommentReqType.SimpleText,
									Content = new String('-', _qtyCharsInLine)
								});

								returnFiscalBill.AfterComments.Add(new CommentReqInfo() {
									CommentType = CommentReqType.SimpleText,
									Content = String.Format("{0} {1}", CashDeskSysStrings.GetString(StringId.ModuleNo), _cashDeskId)
								});

								returnFiscalBill.AfterComments.Add(new CommentReqInfo() {
									CommentType = CommentReqType.SimpleText,
									Content = new String('-', _qtyCharsInLine)
								});
							}

							if (_footers.Count > 0)
							{
								returnFiscalBill.AfterComments.AddRange(_footers);
							}

							// CheckService runs before CreateMoneyBack; the text reports call
							// Service directly without it.
							_driverManager.CheckService();

							_driverManager.Service.CreateMoneyBack(returnFiscalBill);
							break;

						#endregion
						case 8:

							// Report 8 totals receipts and payments per currency and payment type
							// over the period.
							DateTime[] date = (DateTime[])parameters;
							// An end in the future is clamped to now. This writes into the
							// caller's array, so the caller sees the changed end.
							if (date[1] > DateTime.Now)
								date[1] = DateTime.Now;

							var receipts = _dbManagerReoprt.GetReceipts(date[0], date[1]);
							var multiPayments = _dbManagerReoprt.GetMultiPayments(date[0], date[1]);

							// shiftReceipts maps currency id to rate. shiftSales, shiftReturns and
							// shiftDiscards map currency id to a second map from payment type to
							// amount.
							var shiftReceipts = new Dictionary<int, decimal>();
							int sales = 0, returns = 0, discard = 0;
							var shiftSales = new Dictionary<int, Dictionary<int, decimal>>();
							var shiftReturns = new Dictionary<int, Dictionary<int, decimal>>();
							var shiftDiscards = new Dictionary<int, Dictionary<int, decimal>>();

							// Receipts are counted by SalesType: 0 as a sale, 1 as a return and 2
							// as an annulment. Other types are not counted.
							foreach (var receipt in receipts)
							{
								switch (receipt.SalesType)
								{
									case 0: sales++; break;
									case 1: returns++; break;
									case 2: discard++; break;
									default: break;
								}
							}

							foreach (var multiPayment in multiPayments)
							{
								// Only the first rate seen for a currency is kept; later
								// multi-payments in the same currency leave it unchanged.
								foreach (var element in multiPayment.RateInfo)
								{
									if (!shiftReceipts.ContainsKey(element.Key))
										shiftReceipts.Add(element.Key, element.Value);
								}

								// Paid amounts add to the bucket for this payment's SalesType,
								// keyed by currency and then by payment type. An unknown SalesType
								// leaves shPayments null, and the amount is dropped.
								foreach (var element in multiPayment.PaymentInfo)
								{
									Dictionary<int, decimal> shPayments = null;
									switch (multiPayment.SalesType)
									{
										case 0:
											if (!shiftSales.ContainsKey(element.Key))
												shiftSales.Add(element.Key, new Dictionary<int, decimal>());
											shPayments = shiftSales[element.Key];
											break;
										case 1:
											if (!shiftReturns.ContainsKey(element.Key))
												shiftReturns.Add(element.Key, new Dictionary<int, decimal>());
											shPayments = shiftReturns[element.Key];
											break;
										case 2:
											if (!shiftDiscards.ContainsKey(element.Key))
												shiftDiscards.Add(element.Key, new Dictionary<int, decimal>());
											shPayments = shiftDiscards[element.Key];
											break;
										default: break;
									}

									if (shPayments != null)
									{
										if (!shPayments.ContainsKey(multiPayment.PaymentType))
											shPayments.Add(multiPayment.PaymentType, 0);

										shPayments[multiPayment.PaymentType] += element.Value;
									}
								}

								// Change given subtracts from the same bucket, so paying 100 with
								// 20 change nets 80 for that currency and payment type.
								foreach (var element in multiPayment.ChangeInfo)
								{
									Dictionary<int, decimal> shPayments = null;
									switch (multiPayment.SalesType)
									{
										case 0:
											if (!shiftSales.ContainsKey(element.Key))
												shiftSales.Add(element.Key, new Dictionary<int, decimal>());
											shPayments = shiftSales[element.Key];
											break;
										case 1:
											if (!shiftReturns.ContainsKey(element.Key))
												shiftReturns.Add(element.Key, new Dictionary<int, decimal>());
											shPayments = shiftReturns[element.Key];
											break;
										case 2:
											if (!shiftDiscards.ContainsKey(element.Key))
												shiftDiscards.Add(element.Key, new Dictionary<int, decimal>());
											shPayments = shiftDiscards[element.Key];
											break;
										default: break;
									}

									if (shPayments != null)
									{
										if (!shPayments.ContainsKey(multiPayment.PaymentType))
											shPayments.Add(multiPayment.PaymentType, 0);

										shPayments[multiPayment.PaymentType] -= element.Value;
									}
								}
							}

							// The header mirrors the other text reports, followed by the sale,
							// return and annulment counts for the period.
							if (_headersNotFiscal.Count > 0)
							{
								_textReceipt.AddRange(_headersNotFiscal);
							}
							_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Text = "ОТЧЕТ ПО ВАЛЮТАМ" });
							_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Text = line });
							_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Text = " С " + date[0].ToString("dd-MM-yyyy HH:mm") });
							_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Text = "По " + date[1].ToString("dd-MM-yyyy HH:mm") });
							_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Text = line });
							_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Line1 = "Продаж", Line2 = String.Format("{0}", sales) });
							_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Line1 = "Возвратов", Line2 = String.Format("{0}", returns) });
							_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Line1 = "Аннулирований", Line2 = String.Format("{0}", discard) });

							// The base currency section prints first, and only when the found
							// currency has a positive Id.
							var baseCurrency = _currencys.Find(c => c.IsBaseCurrency);
							if (baseCurrency.Id > 0)
							{
								// Missing buckets become empty maps, so the section still prints,
								// with zero subtotals.
								var baseShiftSales = shiftSales.ContainsKey(baseCurrency.Id) ? shiftSales[baseCurrency.Id] : new Dictionary<int, decimal>();
								var baseShiftReturns = shiftReturns.ContainsKey(baseCurrency.Id) ? shiftReturns[baseCurrency.Id] : new Dictionary<int, decimal>();
								var baseShiftDiscards = shiftDiscards.ContainsKey(baseCurrency.Id) ? shiftDiscards[baseCurrency.Id] : new Dictionary<int, decimal>();
								_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Monolite) { Text = "Валюта " + baseCurrency.Code, Symbol = '-' });
								decimal total = 0;
								var baseSummaryPayments = new Dictionary<int, decimal>();
								decimal baseSubTotal = 0;
								// Sales add to both the total and the per-type summary. The
								// subtotal printed next is their plain sum.
								foreach (var element in baseShiftSales)
								{
									baseSubTotal += element.Value;
									if (!baseSummaryPayments.ContainsKey(element.Key))
										baseSummaryPayments.Add(element.Key, 0);

									baseSummaryPayments[element.Key] += element.Value;
									total += element.Value;
								}

								_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Line1 = "Продажи", Line2 = string.Format("{0:F2}", baseSubTotal) });

								// The subtotal is reset after printing, so the returns group
								// starts from zero.
								baseSubTotal = 0;
								// Payment-type lines under each group are sorted by type id in
								// ascending order.
								List<KeyValuePair<int, decimal>> groppedSales = new List<KeyValuePair<int, decimal>>(baseShiftSales);
								groppedSales.Sort((x, y) => x.Key.CompareTo(y.Key));
								foreach (KeyValuePair<int, decimal> p in groppedSales)
								{
									string ptype = GetPaymentNameFromId(p.Key);
									_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Line1 = " " + ptype, Line2 = string.Format("{0:F2}", p.Value) });
								}
								// Returns, and annulments below, print as a positive subtotal but
								// are subtracted from the total and the per-type summary. For
								// example, sales 500, returns 100 and annulments 20 give ИТОГО
								// 380.
								foreach (var element in baseShiftReturns)
								{
									baseSubTotal += element.Value;
									if (!baseSummaryPayments.ContainsKey(element.Key))
										baseSummaryPayments.Add(element.Key, 0);
									baseSummaryPayments[element.Key] -= element.Value;
									total -= element.Value;
								}

								_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Line1 = "Возвраты", Line2 = string.Format("{0:F2}", baseSubTotal) });

								baseSubTotal = 0;
								List<KeyValuePair<int, decimal>> groppedReturns = new List<KeyValuePair<int, decimal>>(baseShiftReturns);
								groppedReturns.Sort((x, y) => x.Key.CompareTo(y.Key));
								foreach (KeyValuePair<int, decimal> p in groppedReturns)
								{
									string ptype = GetPaymentNameFromId(p.Key);
									_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Line1 = " " + ptype, Line2 = string.Format("{0:F2}", p.Value) });
								}
								foreach (var element in baseShiftDiscards)
								{
									baseSubTotal += element.Value;
									if (!baseSummaryPayments.ContainsKey(element.Key))
										baseSummaryPayments.Add(element.Key, 0);
									baseSummaryPayments[element.Key] -= element.Value;
									total -= element.Value;
								}
								_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Line1 = "Аннулирования", Line2 = string.Format("{0:F2}", baseSubTotal) });

								baseSubTotal = 0;
								List<KeyValuePair<int, decimal>> groppedDiscards = new List<KeyValuePair<int, decimal>>(baseShiftDiscards);
								groppedDiscards.Sort((x, y) => x.Key.CompareTo(y.Key));
								foreach (KeyValuePair<int, decimal> p in groppedDiscards)
								{
									string ptype = GetPaymentNameFromId(p.Key);
									_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Line1 = " " + ptype, Line2 = string.Format("{0:F2}", p.Value) });
								}
								// The ИТОГО line is followed by the net amount for each payment
								// type, sorted by type id.
								_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Line1 = "ИТОГО", Line2 = string.Format("{0:F2}", total) });

								List<KeyValuePair<int, decimal>> groppedTotals = new List<KeyValuePair<int, decimal>>(baseSummaryPayments);
								groppedTotals.Sort((x, y) => x.Key.CompareTo(y.Key));
								foreach (KeyValuePair<int, decimal> p in groppedTotals)
								{
									string ptype = GetPaymentNameFromId(p.Key);
									_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Line1 = " " + ptype, Line2 = string.Format("{0:F2}", p.Value) });
								}
							}

							// Other currencies are taken from shiftReceipts, so only currencies
							// that came with a rate entry print. A currency with payments but no
							// rate entry gets no section.
							foreach (var element in shiftReceipts)
							{
								if (element.Key != baseCurrency.Id)
								{
									var sourceCurrency = _currencys.Find(c => c.Id == element.Key);
									var shiftSale = shiftSales.ContainsKey(element.Key) ? shiftSales[element.Key] : new Dictionary<int, decimal>();
									var shiftReturn = shiftReturns.ContainsKey(element.Key) ? shiftReturns[element.Key] : new Dictionary<int, decimal>();
									var shiftDiscard = shiftDiscards.ContainsKey(element.Key) ? shiftDiscards[element.Key] : new Dictionary<int, decimal>();
									// The rate display multiplier is 10 or 100 when the cash
									// profile lists the currency in CurrencyPer10 or
									// CurrencyPer100, else 1. A rate of 0.0275 for a per-100
									// currency prints 2.7500 against 100 units.
									int currentRate = 1;
									if (_currentCashProfile.Parameters.CurrencyPer10.Contains(element.Key))
									{
										currentRate = 10;
									}
									else if (_currentCashProfile.Parameters.CurrencyPer100.Contains(element.Key))
									{
										currentRate = 100;
									}
									_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Monolite) { Text = "Валюта " + sourceCurrency.Code, Symbol = '-' });
									_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Line1 = string.Format("Курс:  {0} {1}", currentRate, sourceCurrency.Code), Line2 = string.Format("{0:F4}", element.Value * currentRate) });
									// From here each currency section repeats the base currency
									// steps: positive group subtotals, with returns and annulments
									// subtracted from the total and the per-type summary.
									decimal total = 0;
									var summaryPayments = new Dictionary<int, decimal>();
									decimal subTotal = 0;
									foreach (var sale in shiftSale)
									{
										subTotal += sale.Value;
										if (!summaryPayments.ContainsKey(sale.Key))
										{
											summaryPayments.Add(sale.Key, 0);
										}

										summaryPayments[sale.Key] += sale.Value;
										total += sale.Value;
									}

									_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Line1 = "Продажи", Line2 = string.Format("{0:F2}", subTotal) });

									subTotal = 0;
									List<KeyValuePair<int, decimal>> groppedSales = new List<KeyValuePair<int, decimal>>(shiftSale);
									groppedSales.Sort((x, y) => x.Key.CompareTo(y.Key));
									foreach (KeyValuePair<int, decimal> p in groppedSales)
									{
										string ptype = GetPaymentNameFromId(p.Key);
										_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Line1 = " " + ptype, Line2 = string.Format("{0:F2}", p.Value) });
									}

									foreach (var ret in shiftReturn)
									{
										subTotal += ret.Value;
										if (!summaryPayments.ContainsKey(ret.Key))
											summaryPayments.Add(ret.Key, 0);
										summaryPayments[ret.Key] -= ret.Value;
										total -= ret.Value;
									}

									_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Line1 = "Возвраты", Line2 = string.Format("{0:F2}", subTotal) });

									subTotal = 0;
									List<KeyValuePair<int, decimal>> groppedReturns = new List<KeyValuePair<int, decimal>>(shiftReturn);
									groppedReturns.Sort((x, y) => x.Key.CompareTo(y.Key));
									foreach (KeyValuePair<int, decimal> p in groppedReturns)
									{
										string ptype = GetPaymentNameFromId(p.Key);
										_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Line1 = " " + ptype, Line2 = string.Format("{0:F2}", p.Value) });
									}

									foreach (var discards in shiftDiscard)
									{
										subTotal += discards.Value;
										if (!summaryPayments.ContainsKey(discards.Key))
											summaryPayments.Add(discards.Key, 0);
										summaryPayments[discards.Key] -= discards.Value;
										total -= discards.Value;
									}
									_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Line1 = "Аннулирования", Line2 = string.Format("{0:F2}", subTotal) });

									subTotal = 0;
									List<KeyValuePair<int, decimal>> groppedDiscards = new List<KeyValuePair<int, decimal>>(shiftDiscard);
									groppedDiscards.Sort((x, y) => x.Key.CompareTo(y.Key));
									foreach (KeyValuePair<int, decimal> p in groppedDiscards)
									{
										string ptype = GetPaymentNameFromId(p.Key);
										_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Line1 = " " + ptype, Line2 = string.Format("{0:F2}", p.Value) });
									}

									_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Line1 = "ИТОГО", Line2 = string.Format("{0:F2}", total) });

									List<KeyValuePair<int, decimal>> groppedTotals = new List<KeyValuePair<int, decimal>>(summaryPayments);
									groppedTotals.Sort((x, y) => x.Key.CompareTo(y.Key));
									foreach (KeyValuePair<int, decimal> p in groppedTotals)
									{
										string ptype = GetPaymentNameFromId(p.Key);
										_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Line1 = " " + ptype, Line2 = string.Format("{0:F2}", p.Value) });
									}
								}
							}

							// The report closes with a separator and the optional cash desk block,
							// then one print call, as in the other text reports.
							_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Text = line });

							if (_isPrintCashDeskId)
							{
								_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text)
								{
									Text = new String('-', _qtyCharsInLine)
								});
								_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text)
								{
									Text = String.Format("{0} {1}", CashDeskSysStrings.GetString(StringId.ModuleNo), _cashDeskId)
								});
								_textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text)
								{
									Text = new String('-', _qtyCharsInLine)
								});
							}

							_driverManager.Service.PrintTextReceipt(_textReceipt);
							break;
					}

					// This runs after every case, including an unknown id. A thrown exception
					// skips it.
					ClearInfo();

					// Without an automatic cutter, the thread sleeps for _cutterPause while still
					// holding _sync, so other calls on that lock wait as well.
					if (!_isCutter)
					{
						Thread.Sleep(_cutterPause);
					}
				}
			}
			catch (FiscalPrinterException)
			{
				// Printer exceptions, including the one from the session check, pass through as
				// they are, without a second wrap.
				throw;
			}
			catch (Exception e)
			{
				// Any other exception is wrapped with the message prefix, and the original is kept
				// as the inner exception.
				throw new FiscalPrinterException("Ошибка печати дополнительного отчета! " + e.Message, e);
			}
		}
	}
}
