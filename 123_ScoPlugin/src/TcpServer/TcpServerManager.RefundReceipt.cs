/*
 * Serves the refund-receipt requests of the self-checkout TCP server against the receipt held in
 * _curentReceipt. Each handler first logs the assistant in by barcode and checks the self-checkout
 * permission, so the domain acts under that cashier. GetCurrentRefundReceipt reports the receipt,
 * its items and its refund payments, numbering the items by counting down from the item count.
 * ValidationMarkingCodeRefund and SelectItemRefundReceipt map those numbers back to array
 * positions and check marking codes, and SelectItemRefundReceipt then stores the quantities and
 * codes. PaymentRefundReceipt runs the refund payment for the selected items, one call at a time
 * under _syncPayment, and a repeated PaymentKey is answered through StartPayments as a poll.
 */
using Newtonsoft.Json;
using ScoPlugin.Common.BaseTypes.Enums;
using ScoPlugin.Common.BaseTypes.Requests;
using ScoPlugin.Common.BaseTypes.Requests.Parameters;
using ScoPlugin.Common.BaseTypes.Response;
using ScoPlugin.Common.BaseTypes.Response.BaseTypes;
using ScoPlugin.Common.BaseTypes.Response.Results;
using ScoPlugin.Exceptions;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using static QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.Receipt;
using QuaneRen.MP2003.CashDesk.Globals.Exceptions;
using QuaneRen.MP2003.Globals.CashDesk;
using System;
using System.Collections.Generic;
using QuaneRen.MP2003.CashDesk.Globals;
using System.Net.Sockets;
using System.Linq;
using ScoPlugin.ReceiptWrapper;
using System.Text.RegularExpressions;
using ScoPlugin.Common.BaseTypes;
using QuaneRen.Globals.Units;
using ReceiptType = QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.Receipt.ReceiptType;

namespace ScoPlugin.TcpServer
{
	public partial class TcpServerManager
    {
		/// <summary>
		/// Builds a snapshot of the current refund receipt for the client. When there is no
		/// receipt, or the receipt is not a refund, it returns Successful with Receipt left unset
		/// rather than throwing.
		/// </summary>
		private GetCurrentRefundReceiptResult GetCurrentRefundReceipt(GetCurrentRefundReceiptParams param)
		{
			GetCurrentRefundReceiptResult result = new GetCurrentRefundReceiptResult
			{
				ResultType = ResultType.Successful,
			};

			try
			{
				// A login failure from the domain is rethrown as AssistantNotFound with the
				// domain's message. Login must come first, because the permission check below is
				// made for the cashier who has just logged in.
				_domainCommon.Login(param.AssistantBarcode);
			}
			catch (MPDomainException ex)
			{
				throw new ScoException(ErrorType.AssistantNotFound, ex.Message);
			}
			if (!_domainCommon.CheckPermission(CashierPermissions.VIRTUALBOX_WORK))
			{
				throw new ScoException(ErrorType.Rights, "Кассир не имеет права работать на кассе самообслуживания!");
			}

			// The field is read once, so the whole snapshot below comes from one receipt object.
			var receipt = _curentReceipt;

			if(receipt != null && receipt.ReceiptType == ReceiptType.Refund)
			{
				// Money is kept in hundredths and divided by 100 here, so a ReceiptSum of 12345 is
				// reported as 123.45.
				result.Receipt = new RefundReceipt
				{
					Id = receipt.Unc,
					IsClose = !receipt.IsOpen,
					Sum = receipt.ReceiptSum / 100m,
					NeedPaymentSum = receipt.RestSum / 100,
					AvailablePayments = new List<PaymentInfo>(),
					Items = new List<RefundReceiptItem>(),
					Payments = new List<Common.BaseTypes.Response.BaseTypes.Payment>()
				};

				// A payment type is offered only if it is not OpenVolume and the receipt already
				// holds a refund payment of the same cash-desk type. Configured types with no
				// matching refund payment are left out.
				foreach (var pay in _paymentTypes)
				{
					if (pay.CashDeskPaymentType != CashDeskPaymentType.OpenVolume
						&& new List<PaymentData>(receipt.RefundPayments)
							.Exists(p => p.PaymentType == pay.CashDeskPaymentType))
					{
						result.Receipt.AvailablePayments.Add(new PaymentInfo
						{
							PaymentId = pay.PaymentId,
							Name = pay.Name,
							PaymetType = pay.PaymentType,
							IsCancelable = pay.IsCancelable,
							TimeOut = pay.TimeOut
						});
					}
				}
				// Indexes count down from the item count. With three items, array positions 0, 1
				// and 2 get Index 3, 2 and 1, and the other handlers recover the position as
				// Length minus Index.
				var queue = receipt.RefundReceiptItems.Length;
				foreach (var item in receipt.RefundReceiptItems)
				{
					// This is the step by which the client may change the quantity. It stays 1 for
					// marked items, for quantity types other than QUANTITY and FRACTIONAL, and for
					// any partial type the switch does not list.
					decimal disMask = 1;
					if (item.Count.Type == Quantity.QuantityTypes.QUANTITY
						&& !item.IsNeedSi && !item.IsNeedUkz && !item.IsNeedSiOrUkz
						)
					{
						switch (item.Count.PartialType)
						{
							case Quantity.PartialTypes.NO_PARTIAL:
								{
									disMask = 1;
								}
								break;
							case Quantity.PartialTypes.LITRES:
								{
									disMask = 0.5m;
								}
								break;
							case Quantity.PartialTypes.KILOGRAMS:
								{
									disMask = 0.25m;
								}
								break;
							case Quantity.PartialTypes.METERS:
								{
									disMask = 0.1m;
								}
								break;
						}
					}
					else if(item.Count.Type == Quantity.QuantityTypes.FRACTIONAL)
					{
						// Fractional items move in steps of 0.001, matching the division by 1000
						// applied to non-integer amounts below.
						disMask = 0.001m;
					}

					// Non-INTEGER quantities are held in thousandths, so an Amount of 1500 is
					// reported as 1.5, while INTEGER amounts pass unchanged. MaskMarking carries
					// the profile's regex patterns as text, with both patterns for items that take
					// either SI or UKZ. MarkingCode prefers Si for such items and falls back to
					// Ukz when Si is empty.
					result.Receipt.Items.Add(new RefundReceiptItem
					{
						Index = queue--,
						ArtCode = item.ArticleCode,
						Barcode = item.BarCode,
						PackId = item.PackId,
						Name = item.ArticleName,
						Discount = item.TotalDiscountSum.DecimalAmount / 100,
						Price = item.Price.DecimalAmount / 100,
						Sum = item.TotalCost.DecimalAmount / 100,
						Qty = item.Count.Type != Quantity.QuantityTypes.INTEGER 
						? (decimal)item.Count.Amount / 1000
						: (decimal)item.Count.Amount,
						ReturnQty = item.SelectedCount.Type != Quantity.QuantityTypes.INTEGER
						? (decimal)item.SelectedCount.Amount / 1000
						: (decimal)item.SelectedCount.Amount,
						PartialMask = disMask,
						IsMarking = item.IsNeedSi || item.IsNeedUkz || item.IsNeedSiOrUkz,
						MaskMarking = item.IsNeedSi
						? new List<string> { _domainCommon.CurrentCashProfile.Parameters.SiRegex?.ToString() }
						: item.IsNeedUkz
						? new List<string> { _domainCommon.CurrentCashProfile.Parameters.UkzRegex?.ToString() }
						: item.IsNeedSiOrUkz
						? new List<string> { _domainCommon.CurrentCashProfile.Parameters.SiRegex?.ToString(),
											 _domainCommon.CurrentCashProfile.Parameters.UkzRegex?.ToString() }
						: null,
						MarkingCode = item.IsNeedSi
						? item.Si
						: item.IsNeedUkz
						? item.Ukz
						: item.IsNeedSiOrUkz
						? !string.IsNullOrEmpty(item.Si)
						? item.Si
						: item.Ukz
						: null
					});
				}
				// OpenVolume refund payments are left out. Every other payment is reported with
				// the plugin payment type matched by cash-desk type, or Cash when no configured
				// type matches.
				foreach (var pay in receipt.RefundPayments)
				{
					if (pay.PaymentType != CashDeskPaymentType.OpenVolume)
					{
						var val = pay.Summa.DecimalAmount / 100;

						result.Receipt.Payments.Add(new Common.BaseTypes.Response.BaseTypes.Payment
						{
							PaymentType = _paymentTypes.Find(p => p.CashDeskPaymentType == pay.PaymentType)?.PaymentType ?? PaymentType.Cash,
							Sum = val
						});
					}
				}
			}
			return result;
		}
		/// <summary>
		/// Checks the marking codes the client proposes for refund items without changing the
		/// receipt. It succeeds only if every item passes and throws a ScoException at the first
		/// bad one.
		/// </summary>
		private ValidationMarkingCodeRefundResult ValidationMarkingCodeRefund(ValidationMarkingCodeRefundParams param)
		{
			ValidationMarkingCodeRefundResult result = new ValidationMarkingCodeRefundResult
			{
				ResultType = ResultType.Successful,
			};

			try
			{
				_domainCommon.Login(param.AssistantBarcode);
			}
			catch (MPDomainException ex)
			{
				throw new ScoException(ErrorType.AssistantNotFound, ex.Message);
			}
			if (!_domainCommon.CheckPermission(CashierPermissions.VIRTUALBOX_WORK))
			{
				throw new ScoException(ErrorType.Rights, "Кассир не имеет права работать на кассе самообслуживания!");
			}

			// An open refund receipt is required. A closed receipt or a sale receipt is refused
			// the same way as no receipt.
			if(_curentReceipt == null || !_curentReceipt.IsOpen || _curentReceipt.ReceiptType != ReceiptType.Refund)
			{
				throw new ScoException(ErrorType.Base, "Нет выбранного чека возврата!");
			}

			var list = new List<string>();
			foreach(var item in param.Items)
			{
				// Items with a zero quantity or no code are skipped entirely, including the index
				// range check.
				if(item.Qty != 0 && !string.IsNullOrEmpty(item.MarkCode))
				{
					// Index must lie in 1..Length, which puts Length - Index in 0..Length-1.
					if (item.Index < 1 || item.Index > _curentReceipt.RefundReceiptItems.Length)
					{
						throw new ScoException(ErrorType.Base, "Позиция чека возврата не найдена!");
					}

					var itemCheck = _curentReceipt.RefundReceiptItems[_curentReceipt.RefundReceiptItems.Length - item.Index];

					// The list holds codes already accepted in this request, so the same code on
					// two items fails. Codes stored on the receipt earlier are not consulted.
					if (list.Contains(item.MarkCode))
					{
						throw new ScoException(ErrorType.Base, "Коды маркировки не должны повторяться в чеке!");
					}

					// Every item that reaches this point must have a GTIN, even one that needs no
					// marking.
					if(string.IsNullOrEmpty(itemCheck.Gtin.Trim()))
					{
						throw new ScoException(ErrorType.Base, "Не задан GTIN в карточке маркируемого товара!");
					}
					// An SI code must match SiRegex, and a null SiRegex counts as no match. When
					// the match yields a non-empty "gtin" group that differs from the item's GTIN,
					// the code is refused as belonging to another product.
					if(itemCheck.IsNeedSi)
					{
						if(_domainCommon.CurrentCashProfile.Parameters.SiRegex?.IsMatch(item.MarkCode) ?? false)
						{
							var gtin = _domainCommon.CurrentCashProfile.Parameters.SiRegex.Match(item.MarkCode).Groups["gtin"]?.Value;

							if(!string.IsNullOrEmpty(gtin) && gtin != itemCheck.Gtin)
							{
								throw new ScoException(ErrorType.Base, "Код маркировки не соответствует даному товару!");
							}
						}
						else
						{
							throw new ScoException(ErrorType.Base, "Код маркировки просканирован неверно!");
						}
					}
					else if (itemCheck.IsNeedUkz)
					{
						// A null UkzRegex makes "!= true" hold, so the code is refused. UKZ codes
						// get no GTIN comparison.
						if(_domainCommon.CurrentCashProfile.Parameters.UkzRegex?.IsMatch(item.MarkCode) != true)
						{
							throw new ScoException(ErrorType.Base, "Код маркировки отсканирован неверно!");
						}
					}
					else if(itemCheck.IsNeedSiOrUkz)
					{
						// The SI format is tried first, with its GTIN check. A code that does not
						// match SI must then match UkzRegex.
						if (_domainCommon.CurrentCashProfile.Parameters.SiRegex?.IsMatch(item.MarkCode) ?? false)
						{
							var gtin = _domainCommon.CurrentCashProfile.Parameters.SiRegex.Match(item.MarkCode).Groups["gtin"]?.Value;

							if (!string.IsNullOrEmpty(gtin) && gtin != itemCheck.Gtin)
							{
								throw new ScoException(ErrorType.Base, "Код маркировки не соответствует даному товару!");
							}
						}
						else if(_domainCommon.CurrentCashProfile.Parameters.UkzRegex?.IsMatch(item.MarkCode) != true) 
						{
							throw new ScoException(ErrorType.Base, "Код маркировки отсканирован неверно!");
						}
					}

					// Codes of items that need no marking are recorded too, so they also count in
					// the duplicate check.
					list.Add(item.MarkCode);
				}
			}

			return result;
		}
		/// <summary>
		/// Replaces the selection of items to refund. All checks run over the whole request before
		/// anything changes, so a refused request leaves the previous selection untouched.
		/// </summary>
		private SelectItemRefundReceiptResult SelectItemRefundReceipt(SelectItemRefundReceiptParams param)
		{
			SelectItemRefundReceiptResult result = new SelectItemRefundReceiptResult
			{
				ResultType = ResultType.Successful,
			};

			try
			{
				_domainCommon.Login(param.AssistantBarcode);
			}
			catch (MPDomainException ex)
			{
				throw new ScoException(ErrorType.AssistantNotFound, ex.Message);
			}
			if (!_domainCommon.CheckPermission(CashierPermissions.VIRTUALBOX_WORK))
			{
				throw new ScoException(ErrorType.Rights, "Кассир не имеет права работать на кассе самообслуживания!");
			}

			if (_curentReceipt == null || !_curentReceipt.IsOpen || _curentReceipt.ReceiptType != ReceiptType.Refund)
			{
				throw new ScoException(ErrorType.Base, "Нет выбранного чека возврата!");
			}

			var list = new List<string>();
			foreach (var item in param.Items)
			{
				// Unlike the validation handler, the range check covers every item, because the
				// second loop below indexes each of them.
				if (item.Index < 1 || item.Index > _curentReceipt.RefundReceiptItems.Length)
				{
					throw new ScoException(ErrorType.Base, "Позиция чека возврата не найдена!");
				}

				if (item.Qty != 0 && !string.IsNullOrEmpty(item.MarkCode))
				{
					var itemCheck = _curentReceipt.RefundReceiptItems[_curentReceipt.RefundReceiptItems.Length - item.Index];

					if (list.Contains(item.MarkCode))
					{
						throw new ScoException(ErrorType.Base, "Коды маркировки не должны повторяться в чеке!");
					}

					if (string.IsNullOrEmpty(itemCheck.Gtin.Trim()))
					{
						throw new ScoException(ErrorType.Base, "Не задан GTIN в карточке маркируемого товара!");
					}
					if (itemCheck.IsNeedSi)
					{
						if (_domainCommon.CurrentCashProfile.Parameters.SiRegex?.IsMatch(item.MarkCode) ?? false)
						{
							var gtin = _domainCommon.CurrentCashProfile.Parameters.SiRegex.Match(item.MarkCode).Groups["gtin"]?.Value;

							if (!string.IsNullOrEmpty(gtin) && gtin != itemCheck.Gtin)
							{
								throw new ScoException(ErrorType.Base, "Код маркировки не соответствует даному товару!");
							}
						}
						else
						{
							throw new ScoException(ErrorType.Base, "Код маркировки просканирован неверно!");
						}
					}
					else if (itemCheck.IsNeedUkz)
					{
						if (_domainCommon.CurrentCashProfile.Parameters.UkzRegex?.IsMatch(item.MarkCode) != true)
						{
							throw new ScoException(ErrorType.Base, "Код маркировки отсканирован неверно!");
						}
					}
					else if (itemCheck.IsNeedSiOrUkz)
					{
						if (_domainCommon.CurrentCashProfile.Parameters.SiRegex?.IsMatch(item.MarkCode) ?? false)
						{
							var gtin = _domainCommon.CurrentCashProfile.Parameters.SiRegex.Match(item.MarkCode).Groups["gtin"]?.Value;

							if (!string.IsNullOrEmpty(gtin) && gtin != itemCheck.Gtin)
							{
								throw new ScoException(ErrorType.Base, "Код маркировки не соответствует даному товару!");
							}
						}
						else if (_domainCommon.CurrentCashProfile.Parameters.UkzRegex?.IsMatch(item.MarkCode) != true)
						{
							throw new ScoException(ErrorType.Base, "Код маркировки отсканирован неверно!");
						}
					}

					list.Add(item.MarkCode);
				}
				
			}

			// The existing selection is cleared first. Afterwards only the items named in the
			// request get a SelectedCount, and if an Index appears twice the later entry wins.
			_curentReceipt.ClearRefundItems();

			foreach(var item in param.Items)
			{
				var itemCheck = _curentReceipt.RefundReceiptItems[_curentReceipt.RefundReceiptItems.Length - item.Index];

				// Qty is stored with the item's own quantity type and partial type.
				itemCheck.SelectedCount = new Quantity(item.Qty, itemCheck.Count.Type, itemCheck.Count.PartialType);

				// For SI-only or UKZ-only items the code is written even when it is empty. For
				// either-type items an empty code is not written, and a non-empty code is stored
				// as SI if it matches SiRegex and as UKZ otherwise.
				if(itemCheck.IsNeedSi)
				{
					itemCheck.Si = item.MarkCode;
				}
				else if(itemCheck.IsNeedUkz)
				{
					itemCheck.Ukz = item.MarkCode;
				}
				else if(itemCheck.IsNeedSiOrUkz && !string.IsNullOrEmpty(item.MarkCode))
				{
					if(_domainCommon.CurrentCashProfile.Parameters.SiRegex?.IsMatch(item.MarkCode) ?? false)
					{
						itemCheck.Si = item.MarkCode;
					}
					else
					{
						itemCheck.Ukz = item.MarkCode;
					}
				}
			}

			return result;
		}
		private PaymentRefundReceiptResult PaymentRefundReceipt(PaymentRefundReceiptParams param)
		{
			// The lock makes payment calls run one at a time, so two requests cannot start
			// payments on the receipt together.
			lock (_syncPayment)
			{
				PaymentRefundReceiptResult result = new PaymentRefundReceiptResult
				{
					ResultType = ResultType.Successful,
				};

				try
				{
					_domainCommon.Login(param.AssistantBarcode);
				}
				catch (MPDomainException ex)
				{
					throw new ScoException(ErrorType.AssistantNotFound, ex.Message);
				}
				if (!_domainCommon.CheckPermission(CashierPermissions.VIRTUALBOX_WORK))
				{
					throw new ScoException(ErrorType.Rights, "Кассир не имеет права работать на кассе самообслуживания!");
				}
				// Both shift checks raise ShiftClosed flagged IsUser, and they run only after
				// login and the permission check.
				if (!_domainCommon.IsOpenWorkDay)
				{
					throw new ScoException(ErrorType.ShiftClosed, "Операция не допустима на закрытой смене!")
					{
						IsUser = true,
					};
				}
				if (_domainCommon.IsWorkDayExceed)
				{
					throw new ScoException(ErrorType.ShiftClosed, "Смена превысила 24 часа!")
					{
						IsUser = true,
					};
				}

				if (_curentReceipt == null || !_curentReceipt.IsOpen || _curentReceipt.ReceiptType != ReceiptType.Refund)
				{
					throw new ScoException(ErrorType.Base, "Нет выбранного чека возврата!");
				}

				// A key seen before is treated as a poll. It returns Wait while the receipt is
				// still paying and Successful otherwise, without running the payment again.
				if (_curentReceipt.StartPayments.ContainsKey(param.PaymentKey))
				{
					if (_curentReceipt.IsPaymenting)
					{
						result.ResultType = ResultType.Wait;
					}
					return result;
				}

				var isSelected = false;

				// At least one item must have a non-empty SelectedCount, which
				// SelectItemRefundReceipt sets.
				foreach(var check in _curentReceipt.RefundReceiptItems)
				{
					if(!check.SelectedCount.IsEmpty)
					{
						isSelected = true;
						break;
					}
				}

				if(!isSelected)
				{
					// These two refusals throw a plain Exception, not a ScoException, so they
					// carry no ErrorType or IsUser flag.
					throw new Exception("Не выбраны позиции для возврата!");
				}

				// When the SCO_REFUND_PAYMENT_BY_ONE parameter is on, selecting more than one item
				// is refused.
				if(_domainCommon.CurrentCashProfile.Parameters[CashPvg.SCO_REFUND_PAYMENT_BY_ONE] && 
					_curentReceipt.RefundReceiptSelectedItems.Length > 1)
				{
					throw new Exception("Допускается выбор только одной позиции чека!");
				}

				if (!_curentReceipt.IsPaymentMode)
				{
					_curentReceipt.IsPaymentMode = true;
				}
				if (!_curentReceipt.IsRefundSelected)
				{
					_curentReceipt.IsRefundSelected = true;
				}

				// When nothing is left to pay, the receipt completes through OpenVolume with a sum
				// of 0. No PaymentParams entry is made for the key in this case.
				if(_curentReceipt.RestSum == 0)
				{
					_curentReceipt.PaymentType = CashDeskPaymentType.OpenVolume;

					bool outResult;
					if (!_curentReceipt.PaymentNotWhile(CashDeskPaymentType.OpenVolume, 0, false, out outResult, null))
					{
						// The message is captured before ResetReceiptError is called.
						var msg = GetErrorMessage();
						_curentReceipt.ResetReceiptError();
						throw new ScoException(ErrorType.Base,
						msg)
						{
							IsUser = true,
						};
					}
				}
				else
				{
					// The PaymentId must name a configured payment type; it is looked up again
					// below to get its cash-desk type.
					if(_paymentTypes.Find(p => p.PaymentId == param.PaymentId) == null)
					{
						throw new ScoException(ErrorType.PaymentProcess, "Не удается установить тип платежа!")
						{
							IsUser = false,
						};
					}

					// The params are stored under PaymentKey with Sum 0. A repeated key replaces
					// the earlier entry.
					var paymetParam = new PaymentParams
					{
						PaymentId = param.PaymentId,
						PaymentKey = param.PaymentKey,
						Sum = 0,
					};

					if (_curentReceipt.PaymentParams.ContainsKey(param.PaymentKey))
					{
						_curentReceipt.PaymentParams[param.PaymentKey] = paymetParam;
					}
					else
					{
						_curentReceipt.PaymentParams.Add(param.PaymentKey, paymetParam);
					}

					var type = _paymentTypes.Find(p => p.PaymentId == param.PaymentId).CashDeskPaymentType;
					_curentReceipt.PaymentType = type;

					// The amount paid is SumForPayment converted from hundredths, so 50000 becomes
					// 500.00.
					var sum = _curentReceipt.SumForPayment.DecimalAmount / 100;

					bool outResult;
					if (!_curentReceipt.PaymentNotWhile(type, sum, false, out outResult, null))
					{
						var msg = GetErrorMessage();
						_curentReceipt.ResetReceiptError();
						// The key of a start that failed is dropped, so a poll of it is refused
						// instead of reporting it paid.
						_curentReceipt.PaymentParams.Remove(param.PaymentKey);
						throw new ScoException(ErrorType.Base,
						msg)
						{
							IsUser = true,
						};
					}
				}

				// Wait tells the client the payment is still running, and it should poll again
				// with the same key.
				if(_curentReceipt.IsPaymenting)
				{
					result.ResultType = ResultType.Wait;
				}

				// An error reported after PaymentNotWhile succeeded throws before the key is
				// recorded in StartPayments. The same key will then run the payment again rather
				// than be treated as a poll.
				var isErr = _curentReceipt.GetPaymentError();
				if (isErr)
				{
					throw new ScoException(ErrorType.Base, GetErrorMessage())
					{
						IsUser = true,
					};
				}

				// A PaymentKey that was already started returns earlier, before payment runs
				// again, so each key reaches this Add only once.
				_curentReceipt.StartPayments.Add(param.PaymentKey, true);
				return result;
			}
		}
    }
}
