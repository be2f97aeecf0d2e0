/*
 * Works out the standard discounts and bonuses of a receipt one line at a time: per-item offers,
 * the receipt-wide discount, per-item bonuses, the receipt bonus, closed-loop bonuses, and whether
 * an item may be sold. CalcDiscount resets the receipt's article-set counters and runs CalcOffer
 * and then CalcReceiptDiscount for each active line. It then spreads any absolute receipt discount
 * across the lines it recorded. CalcBonus must run afterwards, because its math builds on each
 * line's TotalDiscountSum. All values come from one ConditionalParser, and GetNewPrice and
 * GetNewCost keep every result between the minimum and the current price. The fields
 * isPriceLevelChanged, itemsForAbsDiscount and discValuesForAbsDiscout carry state between steps
 * within one run, so interleaved runs on one instance would mix their state, and online coupons
 * pass between steps through receipt.TmpOnlineCupon, which each step clears before and after use.
 */
using System;
using System.Collections.Generic;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.CashDesk.Discount.DiscParser;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.CashDesk.Globals.Exceptions;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Globals.CashDesk;
using System.Linq;
using QuaneRen.Globals;

namespace QuaneRen.MP2003.CashDesk.Discount
{
	/// <summary>
	/// Стандартная скидка
	/// </summary>
	public class StdDiscount : IDiscount
	{
		/// <summary>
		/// One parser instance serves every call, so any state it keeps lives as long as this
		/// discount object.
		/// </summary>
		private readonly ConditionalParser _conditionalParser = new ConditionalParser();

		/// <summary>
		/// Товары, которым изменили уровень цены для определения скидки абсолютную сумму
		/// </summary>
		private bool isPriceLevelChanged;

		/// <summary>
		/// Скидка чека для определения скидки абсолютную сумму
		/// </summary>
		private DiscValue discValuesForAbsDiscout;

		/// <summary>
		/// Список товаров для абсолютной скидки
		/// </summary>
		private List<Receipt.ReceiptItem> itemsForAbsDiscount = new List<Receipt.ReceiptItem>();

		/// <summary>
		/// Links online coupons to the receipt: GetClient looks up a coupon and ReceiptClosing
		/// stores it.
		/// </summary>
		OnlineCuponHelper _onlineCuponHelper = new OnlineCuponHelper();

		/// <summary>
		/// Добавление скидки для товара\чека
		/// </summary>
		/// <param name="discValue">Значение скидки, бонуса</param>
		/// <param name="receiptItem">Товар</param>
		/// <param name="minPrice">Минимальная цена</param>
		/// <returns></returns>
		private Money GetNewPrice(DiscValue discValue, Receipt.ReceiptItem receiptItem, Money minPrice)
		{
			// Passes a zero correction, so only the item's own minimum price limits the result.
			return GetNewPrice(discValue, receiptItem, new Money(0), minPrice);
		}

		/// <summary>
		/// Добавление скидки для товара\чека
		/// </summary>
		/// <param name="discValue">Значение скидки, бонуса</param>
		/// <param name="receiptItem">Товар</param>
		/// <param name="minPrice">Минимальная цена</param>
		/// <param name="additionalMinPrice">Коррективная сумма для минимальной цены</param>
		/// <returns></returns>
		private Money GetNewPrice(DiscValue discValue, Receipt.ReceiptItem receiptItem, Money additionalMinPrice, Money minPrice)
		{
			// The limits are applied in this order: minimum price, then the current price, then
			// zero. If the minimum is above the current price, the current price wins, so a
			// discount never raises a price. Example: price 100, minimum 120, target 80 gives 120
			// after the first limit and 100 after the second.
			Money newPrice;

			// A Price value is taken as the final per-unit price as it stands, and the correction
			// and the limits below still apply to it.
			if (discValue.Type == DiscValueType.Price)
			{
				newPrice = discValue.MoneyValue;
			}
			else
			{
				// For every type except Price, MoneyValue is the amount taken off each unit, not
				// the final price.
				newPrice = receiptItem.Price - discValue.MoneyValue;
			}

			// Bonus callers pass the discount already given per unit here. This raises the floor
			// so a bonus cannot push the price below minimum plus earlier discounts.
			minPrice += additionalMinPrice;

			if (newPrice < minPrice)
			{
				newPrice = minPrice;
			}

			if (newPrice > receiptItem.Price)
			{
				newPrice = receiptItem.Price;
			}

			if (newPrice < new Money(0))
			{
				newPrice = new Money(0);
			}

			// The result is a per-unit price, and callers multiply it by Count or by
			// ArticleSetQuantity to get a line discount.
			return newPrice;
		}

		/// <summary>
		/// Добавление скидки для товара\чека
		/// </summary>
		/// <param name="discValue">Значение скидки, бонуса</param>
		/// <param name="receiptItem">Товар</param>
		/// <param name="minPrice">Минимальная цена</param>
		/// <returns></returns>
		private Money GetNewCost(DiscValue discValue, Receipt.ReceiptItem receiptItem, Money minPrice)
		{
			// With a zero correction, the floor is just Count × minPrice, or set quantity ×
			// minPrice for a set.
			return GetNewCost(discValue, receiptItem, new Money(0), minPrice);
		}

		/// <summary>
		/// Добавление скидки для товара\чека
		/// </summary>
		/// <param name="discValue">Значение скидки, бонуса</param>
		/// <param name="receiptItem">Товар</param>
		/// <param name="minPrice">Минимальная цена</param>
		/// <param name="additionalSum">Коррективная сумма для стоимости</param>
		/// <returns></returns>
		private Money GetNewCost(DiscValue discValue, Receipt.ReceiptItem receiptItem, Money additionalSum, Money minPrice)
		{
			// For an article set, only ArticleSetQuantity units are discounted, and the rest of
			// the line is added back at full price at the end. Example: price 100, count 5, set of
			// 3, minimum price 40, absolute discount 50. The set cost is 300, the floor is 120,
			// and the set's new cost is 250. Adding 2 × 100 gives 450.
			Money newCost = new Money(0);
			// cost and minCost cover only the part of the line being discounted: the set units for
			// an article set, or the whole line otherwise.
			Money cost;
			Money minCost;
			Money absoluteSum = new Money(0);
			if (discValue.IsArticleSet)
			{
				cost = receiptItem.Price * discValue.ArticleSetQuantity;
				// This floor covers only the set units. The extra units are added back later at
				// full price and never take part in the discount.
				minCost = discValue.ArticleSetQuantity * minPrice;
				// An empty set quantity would make the division fail, so no correction is spread
				// in that case.
				if (!discValue.ArticleSetQuantity.IsEmpty)
				{
					// For sets, the correction is divided by the set quantity before use. It is
					// taken off the cost and added to the floor, then added back below, so it
					// shifts only the limits and is not an extra discount.
					absoluteSum = additionalSum / discValue.ArticleSetQuantity;
					cost -= absoluteSum;
					minCost += absoluteSum;
				}
			}
			else
			{
				// Outside sets, the correction is the discount already on the whole line. It is
				// removed before the new discount is applied and restored afterwards, which keeps
				// the floor at Count × minPrice plus that amount.
				cost = receiptItem.Cost - additionalSum;
				minCost = receiptItem.Count * minPrice + additionalSum;
			}

			// AbsSumma takes MoneyValue once off the whole cost, not per unit. Every other type
			// that reaches this method subtracts PercentValue from cost.
			if (discValue.Type == DiscValueType.AbsSumma)
			{
				newCost = cost - discValue.MoneyValue;
			}
			else
			{
				newCost = cost - discValue.PercentValue;
			}

			if (discValue.IsArticleSet)
			{
				newCost += absoluteSum;
				cost += absoluteSum;
			}
			else
			{
				// Example outside sets: Cost 500, earlier discount 100, minimum 60 × 5 = 300,
				// absolute discount 50. The cost becomes 400, new cost 350, and both get 100 back,
				// so new cost is 450 and the floor is 400, which leaves 450. An absolute discount
				// of 150 would give 350, which is raised to the floor of 400.
				newCost += additionalSum;
				cost += additionalSum;
			}

			// Same limit order as GetNewPrice: the floor first, then the unchanged cost, then
			// zero. A discount can therefore never raise the cost.
			if (newCost < minCost)
			{
				newCost = minCost;
			}

			if (newCost > cost)
			{
				newCost = cost;
			}

			if (newCost < new Money(0))
			{
				newCost = new Money(0);
			}

			if (discValue.IsArticleSet)
			{
				// Units beyond the set are added back at the plain price, so the result is
				// comparable with the whole line's Cost.
				newCost += receiptItem.Price * (receiptItem.Count - discValue.ArticleSetQuantity);
			}

			// Callers take the line's Cost minus this value as the discount. For sets, the extra
			// units therefore add nothing to the discount.
			return newCost;
		}

		/// <summary>
		/// Расчет абсолютной скидки чека на каждый товар
		/// </summary>
		/// <param name="receipt">Чек</param>
		private void CalcAfterReceiptDiscount(Receipt receipt)
		{
			// Only an absolute-sum receipt discount is handled here. Other types were already
			// applied line by line in CalcReceiptDiscount.
			if (itemsForAbsDiscount.Count == 0 || discValuesForAbsDiscout == null || discValuesForAbsDiscout.Type != DiscValueType.AbsSumma)
			{
				// Returning here leaves every line's ReceiptDiscountSum at the zero that
				// CalcReceiptDiscount set for it.
				return;
			}
			Money itemsSum = new Money(0);
			Money alreadyDiscountedSum = new Money(0);

			// discValuesForAbsDiscout is never cleared between runs, but itemsForAbsDiscount is,
			// and every add also sets this value. A non-empty list therefore always comes with the
			// value from the last line that was recorded.
			Money discSum = discValuesForAbsDiscout.MoneyValue;

			// The discountable room is each line's total cost above its minimum cost, summed over
			// the lines the discount applies to. The discount is capped at that room so it cannot push lines below
			// their minimum prices.
			foreach (Receipt.ReceiptItem item in itemsForAbsDiscount)
			{
				// Example: two lines with TotalCost 100 and 80 and minimum costs 40 and 40 give
				// room 60 + 40 = 100.
				itemsSum += item.TotalCost - item.MinPrice*item.Count;
			}

			// Example: a discount of 150 against room of 100 is cut to 100, so every line ends at
			// its minimum.
			if (discSum > itemsSum)
			{
				discSum = itemsSum;
			}

			// With no positive room nothing is assigned, the lines keep the zero receipt discount
			// set earlier, and the division below is never reached with a zero divisor.
			if (itemsSum > new Money(0))
			{
				foreach (Receipt.ReceiptItem item in itemsForAbsDiscount)
				{
					Money priceDifference = item.TotalCost - item.MinPrice * item.Count;
					// Each line gets a share in proportion to its room. Example: discount 30,
					// rooms 60 and 40 give a factor of 0.3, so the shares are 18 and 12. This
					// assignment replaces any earlier receipt discount on the line.
					Money discPart = priceDifference * (discSum / itemsSum);
					item.ReceiptDiscountSum = discPart;
					alreadyDiscountedSum += discPart;
				}

				// Rounding in the shares can leave a remainder. The second pass gives it to lines
				// in calculation order, each taking up to its full room, until the total matches.
				if (alreadyDiscountedSum != discSum)
				{
					foreach (Receipt.ReceiptItem item in itemsForAbsDiscount)
					{
						Money priceDifference = item.TotalCost - item.MinPrice * item.Count;
						// A line whose full room is smaller than the remainder adds its whole
						// room. Otherwise the line takes exactly the remainder.
						if (priceDifference < discSum - alreadyDiscountedSum)
						{
							item.ReceiptDiscountSum += priceDifference;
							alreadyDiscountedSum += priceDifference;
						}
						else
						{
							item.ReceiptDiscountSum += discSum - alreadyDiscountedSum;
							alreadyDiscountedSum += discSum - alreadyDiscountedSum;
						}

						// The loop stops once the totals match. If it runs out of lines first, the
						// rest of the remainder stays unassigned.
						if (alreadyDiscountedSum == discSum)
						{
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Округляет нижнюю сумму, чтобы не было дробных значений
		/// </summary>
		/// <param name="receiptItem">Товар</param>
		/// <param name="sum">сумма акционного товара или суммарная скидка</param>
		/// <param name="minPrice">минимальная цена</param>
		/// <returns></returns>
		private Money RoundSum(Receipt.ReceiptItem receiptItem, Money sum, Money minPrice)
		{
			// The result is capped at the line's cost above its minimum cost, so rounding can
			// never cross the minimum price.
			Money res = receiptItem.Cost - minPrice*receiptItem.Count;

			// In integer mode, the sum is rebuilt from a per-unit price. This makes the discount
			// equal to Cost − price × Count for the price that results, instead of rounding the
			// sum by itself.
			if (receiptItem.Receipt.CurrentCashProfile.Parameters[CashPvg.RoundIntMode])
			{
				// A zero count would divide by zero, so the sum is left as it is.
				if (!receiptItem.Count.IsEmpty)
				{
					// A zero sum stays zero, so this rebuilding never creates a discount.
					if (sum != new Money(0))
					{
						Money cost = receiptItem.Cost - sum;
						// Example: Cost 100, Count 3, sum 10 gives cost 90, price 30 and sum 100 −
						// 90 = 10. When the division is not exact, the rounding done by Money
						// division decides the final sum.
						Money price = cost / receiptItem.Count;
						sum = receiptItem.Cost - price*receiptItem.Count;
					}
				}
			}
			else
			{
				// Otherwise the sum is rounded to the number of digits set in the cash profile.
				sum.Round(receiptItem.Receipt.CurrentCashProfile.Parameters.NumberCountForRoundDiscount);
			}

			// Example: Cost 100, Count 2, minimum 45 gives a cap of 10, so a rounded sum of 12
			// becomes 10.
			if (sum > res)
			{
				sum = res;
			}
			return sum;
		}

		/// <summary>
		/// Расчет акционных скидок
		/// </summary>
		/// <param name="receipt">Чек</param>
		/// <param name="receiptItem">Товар</param>
		private void CalcOffer(Receipt receipt, Receipt.ReceiptItem receiptItem)
		{
			// The flag of this name controls whether a percent offer writes its percentage into
			// the description.
			bool offerSumsMostPercentAmongMany = receipt.CurrentCashProfile.Parameters[CashPvg.AppendPercentToOfferDiscountDescription];
			// When this flag is off, the loop stops after the first entry that yields a value.
			// When it is on, every entry is tried and the largest sum wins.
			bool offerSumsMostAmongMany = receipt.CurrentCashProfile.Parameters[CashPvg.OfferSumsMostAmongMany];
			// Price level, offer sum, name and id are reset first, so an offer from an earlier
			// pass never remains when no offer matches now.
			receiptItem.ResetPriceLevel();
			receiptItem.OfferSum = new Money(0);
			receiptItem.OfferDescription = "";
			receiptItem.OfferId = 0;
			// The parser may store a coupon here while it evaluates an offer. It is cleared before
			// and after each offer so a coupon belongs only to the offer that produced it.
			receipt.TmpOnlineCupon = string.Empty;
			foreach (DiscValues discValues in receiptItem.Offers) //проход по всем записям акционных скидок по заданному товару
			{
				try
				{
					DiscValues curDiscValues = discValues;
					// An entry that yields null is skipped and does not end the loop, even when
					// OfferSumsMostAmongMany is off.
					DiscValue discValue = _conditionalParser.GetDisconutValue(discValues, receipt, receiptItem);
						//получение значения текущей акционной скидки
					if (discValue != null) // значение акционной скидки получено
					{
						Money newDiscSum = new Money(0);
							//сумма скидки, которую нужно добавить к товару после выполнения расчета
						//Добавление скидки для товара
						switch (discValue.Type)
						{
							case DiscValueType.AbsSumma: // тип скидки - абсолютная сумма скидки
								// Cost minus the limited new cost is the discount. Unlike the
								// other types, AbsSumma is not passed through RoundSum.
								newDiscSum = receiptItem.Cost - GetNewCost(discValue, receiptItem, receiptItem.MinPrice);
								break;
							// Money and Price are computed the same way here. GetNewPrice treats
							// Money as an amount off each unit and Price as the final unit price.
							case DiscValueType.Money: //тип скидки - конечная цена
								if (discValue.IsArticleSet)
								{
									// For a set, only ArticleSetQuantity units get the per-unit
									// difference. Example: price 100, new price 80 and a set of 3
									// give 60 before rounding.
									newDiscSum = RoundSum(receiptItem,
									                      (receiptItem.Price - GetNewPrice(discValue, receiptItem, receiptItem.MinPrice))*
									                      discValue.ArticleSetQuantity, receiptItem.MinPrice);
								}
								else
								{
									// Example: Cost 500, Count 5 and a new price of 80 give 500 −
									// 400 = 100 before rounding.
									newDiscSum = RoundSum(receiptItem,
									                      receiptItem.Cost - GetNewPrice(discValue, receiptItem, receiptItem.MinPrice)*receiptItem.Count,
									                      receiptItem.MinPrice);
								}
								break;
							case DiscValueType.Price:
								//тип скидки - конечная цена
								if (discValue.IsArticleSet)
								{
									newDiscSum = RoundSum(receiptItem,
									                      (receiptItem.Price - GetNewPrice(discValue, receiptItem, receiptItem.MinPrice))*
									                      discValue.ArticleSetQuantity, receiptItem.MinPrice);
								}
								else
								{
									newDiscSum = RoundSum(receiptItem,
									                      receiptItem.Cost - GetNewPrice(discValue, receiptItem, receiptItem.MinPrice)*receiptItem.Count,
									                      receiptItem.MinPrice);
								}
								break;
							case DiscValueType.Percent:
								newDiscSum = RoundSum(receiptItem, receiptItem.Cost - GetNewCost(discValue, receiptItem, receiptItem.MinPrice),
								                      receiptItem.MinPrice);
								break;
							// A price-level offer changes the line's level instead of giving a
							// sum. newDiscSum stays zero, and isPriceLevelChanged tells
							// CalcReceiptDiscount to keep that level.
							case DiscValueType.PrcLevel: // тип скидки - уровень цены
								receiptItem.SetPriceLevel(discValue.PrcLevel);
								receiptItem.OfferDescription = curDiscValues.DiscName;
								receiptItem.OfferId = curDiscValues.DiscId;
								isPriceLevelChanged = true;
								receiptItem.DiscOfferOnlineCupon = receipt.TmpOnlineCupon;
								break;
						}
						// The largest offer wins. Because of >=, a later offer with an equal sum
						// replaces an earlier one. A price-level offer does not compete here,
						// since it has set the description already.
						if (newDiscSum >=
						    receiptItem.OfferSum && discValue.Type != DiscValueType.PrcLevel)
						{
							// curDiscValues is the loop variable, so this guards only against a
							// null entry in Offers.
							if (curDiscValues != null)
							{
								receiptItem.OfferDescription = curDiscValues.DiscName;
								receiptItem.OfferId = curDiscValues.DiscId;
								receiptItem.DiscOfferOnlineCupon = receipt.TmpOnlineCupon;
							}
							receiptItem.OfferSum = newDiscSum;
							if (curDiscValues != null && offerSumsMostPercentAmongMany && (discValue.Type == DiscValueType.Percent))
							{
								// CalcReceiptDiscount later parses this text back to add the
								// receipt percentage to it.
								receiptItem.OfferDescription = string.Format("Скидка {0} %", discValue.PercentValue);
							}

							if (discValue.IsArticleSet)
							{
								// ArticleSetCount records the set size of the winning offer.
								receiptItem.ArticleSetCount = discValue.ArticleSetQuantity;
							}
						}
						//находить макс значение акционной скидки только для первой записи акционных скидок или попроще
						if (!offerSumsMostAmongMany)
						{
							break;
						}
					}
				}
				catch (MPDomainException ex)
				{
					// A domain error in one entry is logged, and the loop moves on to the next
					// entry.
					Log.Write(ex, this);
				}

				receipt.TmpOnlineCupon = string.Empty;
			}
		}

		/// <summary>
		/// Расчет скидки чека
		/// </summary>
		/// <param name="receipt">Чек</param>
		/// <param name="receiptItem">Товар</param>
		private void CalcReceiptDiscount(Receipt receipt, Receipt.ReceiptItem receiptItem)
		{
			// Within this method, this flag only chooses between adding the receipt discount to
			// the offer and keeping the larger of the two.
			bool isAbsRnd = receipt.CurrentCashProfile.Parameters[CashPvg.RoundAbsoluteDiscountTo50_100];
			bool offerSumsMostPercentAmongMany = receipt.CurrentCashProfile.Parameters[CashPvg.AppendPercentToOfferDiscountDescription];
			// Both this flag and offerSumsMostPercentAmongMany must be set before an earlier
			// percentage is read back from the offer description.
			bool replaceDiscountName = receipt.CurrentCashProfile.Parameters[CashPvg.ReplaceReceiptDiscountNameForItemUsingPercent];
			bool recalcItemIfDiscountHavingPercentIsBigger = receipt.CurrentCashProfile.Parameters[CashPvg.RecalcItemIfDiscountHavingPercentIsBigger];
			Percent oldPercent = new Percent(0);
			// changePercent allows the percentage text to be written into OfferDescription. It
			// stays false unless the Percent branch below sets it.
			bool changePercent = false;
			receipt.TmpOnlineCupon = string.Empty;
			// The receipt discount is worked out again from zero on every pass. The price level is
			// kept only if an offer on this line changed it.
			receiptItem.ReceiptDiscountSum = new Money(0);
			// isPriceLevelChanged comes from CalcOffer on this same line, because CalcDiscount
			// clears it before each line.
			if (!isPriceLevelChanged)
			{
				receiptItem.ResetPriceLevel();
			}

			// Without a receipt discount, the line keeps its offer and its ReceiptDiscountSum
			// stays zero.
			if (receipt.ReceiptDiscount == null)
			{
				return;
			}


			DiscValue discValue = null;
			try
			{
				// If the parser throws, discValue stays null and the line gets no receipt
				// discount.
				discValue = _conditionalParser.GetDisconutValue(receipt.ReceiptDiscount, receipt, receiptItem);
			}
			catch (MPDomainException ex)
			{
				Log.Write(ex, this);
			}

			if (discValue != null)
			{
				Money newDiscSum = new Money(0);
				// ReceiptDiscountActive is set as soon as any line gets a receipt value, even if
				// that line's sum ends up zero.
				receipt.ReceiptDiscountActive = true;
				switch (discValue.Type)
				{
					case DiscValueType.AbsSumma:
						// newDiscSum stays zero, so the assignment block below is skipped for this
						// line.
						newDiscSum = new Money(0);
						// An absolute-sum receipt discount is not applied to the line here. The
						// line is only recorded, and the sum is spread later by
						// CalcAfterReceiptDiscount.
						itemsForAbsDiscount.Add(receiptItem);
						discValuesForAbsDiscout = discValue;
						break;
					case DiscValueType.Money:
						// Money and Price are rounded by RoundSum as offers are, but this method
						// has no article-set branch.
						newDiscSum = RoundSum(receiptItem,
						                      receiptItem.Cost - GetNewPrice(discValue, receiptItem, receiptItem.MinPrice)*receiptItem.Count,
						                      receiptItem.MinPrice);
						break;
					case DiscValueType.Price:
						newDiscSum = RoundSum(receiptItem,
						                      receiptItem.Cost - GetNewPrice(discValue, receiptItem, receiptItem.MinPrice)*receiptItem.Count,
						                      receiptItem.MinPrice);
						break;
					case DiscValueType.Percent:
						newDiscSum = RoundSum(receiptItem, receiptItem.Cost - GetNewCost(discValue, receiptItem, receiptItem.MinPrice),
						                      receiptItem.MinPrice);
						// The previous percentage is read back from an offer description in the
						// form "Скидка N %". Parsing uses the current culture. A value that cannot
						// be parsed or converted (a negative one, for example) leaves
						// changePercent false, because the exception is swallowed.
						if(replaceDiscountName && offerSumsMostPercentAmongMany)
						{
							if (receiptItem.OfferSum > new Money(0) && receiptItem.OfferDescription.Contains("Скидка ") &&
								receiptItem.OfferDescription.Contains(" %"))
							{
								try
								{
									decimal percent =
										decimal.Parse(receiptItem.OfferDescription.Replace("Скидка ", "").Replace(" %", ""));
									// The parsed value is multiplied by 100 before it is turned
									// into a Percent.
									oldPercent = new Percent((uint)(percent*100));
									// Example: the description "Скидка 5 %" parses to 5 and is
									// stored as Percent(500).
									changePercent = true;
								}
								catch (Exception) {}
							}
							else if (receiptItem.OfferSum == new Money(0))
							{
								// A line with no offer sum may also get the percentage text, with
								// oldPercent left at zero.
								changePercent = true;
							}
						}
						break;
					case DiscValueType.PrcLevel:
						// The coupon is moved to the line and the offer sum is dropped only if the
						// level actually changed.
						if (receiptItem.SetPriceLevel(discValue.PrcLevel))
						{
							// SetPriceLevel reports whether the level changed. newDiscSum stays
							// zero for this type, so the block below does not run.
							receiptItem.DiscOnlineCupon = receipt.TmpOnlineCupon;
							receiptItem.DiscOfferOnlineCupon = string.Empty;
							receiptItem.OfferSum = new Money(0);
						}
						break;
				}

				// A line whose price level was changed by an offer gets the receipt discount only
				// when RecalcItemIfDiscountHavingPercentIsBigger is set.
				if (newDiscSum > new Money(0) &&
				    //скидка чека действует если товар не был скинут по другим скидкам или разрешено перезапись скидки на товар, если скидка чека больше эффективнее чем по товару
				    (!isPriceLevelChanged || recalcItemIfDiscountHavingPercentIsBigger))
				{
					// In this mode the receipt discount is added on top of the offer. It is cut
					// back so that cost minus offer minus discount never falls below Count ×
					// MinPrice.
					if (isAbsRnd)
					{
						Money minCost = receiptItem.MinPrice*receiptItem.Count;
						// Example: Cost 500, Count 5, MinPrice 80, OfferSum 50 and receipt
						// discount 100 give 500 − 50 − 100 = 350, below 400, so the discount is
						// cut to 500 − 400 − 50 = 50.
						if (receiptItem.Cost - receiptItem.OfferSum - newDiscSum < minCost)
						{
							newDiscSum = receiptItem.Cost - minCost - receiptItem.OfferSum;
						}
						receiptItem.ReceiptDiscountSum = newDiscSum;
						receiptItem.DiscOnlineCupon = receipt.TmpOnlineCupon;
						//Добавление к описанию скидки дополнительного процентного значения
						if (offerSumsMostPercentAmongMany && (discValue.Type == DiscValueType.Percent) && changePercent)
						{
							// The combined text adds the old offer percentage to the receipt
							// percentage, so a later pass that reads it back sees the total.
							receiptItem.OfferDescription = string.Format("Скидка {0} %", oldPercent + discValue.PercentValue);
						}
						else
						{
							receiptItem.OfferDescription = "Скидка";
						}
					}
					else if (newDiscSum >= receiptItem.OfferSum) //сравниваем текущее акционное значение с текущим значением скидки
					{
						// The offer is dropped when the receipt discount is at least as large, so
						// a tie goes to the receipt discount.
						receiptItem.OfferSum = new Money(0);
						receiptItem.DiscOfferOnlineCupon = string.Empty;
						receiptItem.ReceiptDiscountSum = newDiscSum;
						receiptItem.DiscOnlineCupon = receipt.TmpOnlineCupon;
						//Добавление к описанию скидки дополнительного процентного значения
						if (offerSumsMostPercentAmongMany && (discValue.Type == DiscValueType.Percent) && changePercent)
						{
							receiptItem.OfferDescription = string.Format("Скидка {0} %", discValue.PercentValue);
						}
						else
						{
							receiptItem.OfferDescription = "Скидка";
						}
					}
				}
			}

			receipt.TmpOnlineCupon = string.Empty;
		}

		/// <summary>
		/// Расчет бонусной скидки
		/// </summary>
		/// <param name="receiptItem">Товар</param>
		private void CalcBonus(Receipt receipt, Receipt.ReceiptItem receiptItem)
		{
			// Bonuses need a receipt discount that has a client attached. Without one, the bonus
			// fields from the last pass are left untouched.
			if (receipt.ReceiptDiscount == null || receipt.ReceiptDiscount.Client == null)
			{
				return;
			}

			DiscValue discValue = null;
			DiscValues selDiscValues = null;
			receiptItem.BonusSum = new Money(0);
			receiptItem.BonusDescription = "";
			receiptItem.BonusId = 0;
			receipt.TmpOnlineCupon = string.Empty;
			// Unlike offers, the first entry that yields a bonus value is used, and later ones are
			// not compared.
			foreach (DiscValues discValues in receiptItem.Offers) //проход по всем записям бонусов
			{
				try
				{
					// selDiscValues is set before the parser call, so after a break it points at
					// the entry that gave the value.
					selDiscValues = discValues;
					discValue = _conditionalParser.GetBonusValue(discValues, receipt, receiptItem);
						//получение значения текущего бонуса
					if (discValue != null)
					{
						break;
					}
					// The coupon is cleared only when the entry gave no value. After a break it is
					// kept for the bonus fields below.
					receipt.TmpOnlineCupon = string.Empty;
				}
				catch (MPDomainException ex)
				{
					Log.Write(ex, this);
				}
			}
			if (discValue != null)
			{
				switch (discValue.Type)
				{
					case DiscValueType.AbsSumma:
						// Bonuses are worked out on top of the discounts already given, using
						// TotalDiscountSum and ExtMinPrice as the floor. This is why CalcBonus
						// must run after CalcDiscount.
						receiptItem.BonusSum = receiptItem.Cost - GetNewCost(discValue, receiptItem, receiptItem.TotalDiscountSum, receiptItem.ExtMinPrice);
						break;
					case DiscValueType.Money:
						// The per-unit discount is passed as an addition to the minimum price. A
						// zero count gives zero instead of a division error.
						Money fullItemDiscountSum = receiptItem.Count.IsEmpty
						                            	? new Money(0)
						                            	: receiptItem.TotalDiscountSum/receiptItem.Count;
						if (discValue.IsArticleSet)
						{
							receiptItem.BonusSum = (receiptItem.Price - GetNewPrice(discValue, receiptItem, fullItemDiscountSum, receiptItem.ExtMinPrice))*
							                       discValue.ArticleSetQuantity;
							// BonusArticleSetCount is set for Money, Price and Percent sets, but
							// not for AbsSumma.
							receiptItem.BonusArticleSetCount = discValue.ArticleSetQuantity;
						}
						else
						{
							receiptItem.BonusSum = receiptItem.Cost - GetNewPrice(discValue, receiptItem, fullItemDiscountSum, receiptItem.ExtMinPrice)*
							                       receiptItem.Count;
						}
						break;
					case DiscValueType.Price:
						Money curFullItemDiscountSum = receiptItem.Count.IsEmpty
						                               	? new Money(0)
						                               	: receiptItem.TotalDiscountSum/receiptItem.Count;
						if (discValue.IsArticleSet)
						{
							receiptItem.BonusSum = (receiptItem.Price - GetNewPrice(discValue, receiptItem, curFullItemDiscountSum, receiptItem.ExtMinPrice))*
							                       discValue.ArticleSetQuantity;
							receiptItem.BonusArticleSetCount = discValue.ArticleSetQuantity;
						}
						else
						{
							receiptItem.BonusSum = receiptItem.Cost - GetNewPrice(discValue, receiptItem, curFullItemDiscountSum, receiptItem.ExtMinPrice)*
							                       receiptItem.Count;
						}
						break;
					case DiscValueType.Percent:
						// Percent bonuses pass the whole-line TotalDiscountSum, which GetNewCost
						// divides by the set quantity for sets.
						receiptItem.BonusSum = receiptItem.Cost -GetNewCost(discValue, receiptItem, receiptItem.TotalDiscountSum, receiptItem.ExtMinPrice);
						if (discValue.IsArticleSet)
						{
							receiptItem.BonusArticleSetCount = discValue.ArticleSetQuantity;
						}
						break;
				}

				// selDiscValues holds the last entry tried even when no value was found, but this
				// block runs only when a value was found.
				if (selDiscValues != null)
				{
					receiptItem.BonusDescription = selDiscValues.BonusName;
					receiptItem.BonusId = selDiscValues.BonusId;
					receiptItem.BonusOfferOnlineCupon = receipt.TmpOnlineCupon;
				}
			}
			receipt.TmpOnlineCupon = string.Empty;
		}

		/// <summary>
		/// Расчет бонуса чека
		/// </summary>
		/// <param name="receipt">Чек</param>
		/// <param name="receiptItem">Товар</param>
		private void CalcReceiptBonus(Receipt receipt, Receipt.ReceiptItem receiptItem)
		{
			if (receipt.ReceiptDiscount == null || receipt.ReceiptDiscount.Client == null)
			{
				return;
			}
			bool offerSumsMost = receipt.CurrentCashProfile.Parameters[CashPvg.OfferSumsMost];
			receiptItem.ReceiptBonusSum = new Money(0);
			receipt.TmpOnlineCupon = string.Empty;
			DiscValue discValue = null;
			try
			{
				discValue = _conditionalParser.GetBonusValue(receipt.ReceiptDiscount, receipt, receiptItem);
			}
			catch (MPDomainException ex)
			{
				Log.Write(ex, this);
			}

			if (discValue != null)
			{
				Money newDiscSum = new Money(0);
				// ReceiptBonusActive is set as soon as any line gets a value, even if that line's
				// sum is zero.
				receipt.ReceiptBonusActive = true;
				// There is no AbsSumma case, so an absolute receipt bonus leaves newDiscSum at
				// zero and changes nothing.
				switch (discValue.Type)
				{
					case DiscValueType.Money:
						Money fullItemDiscountSum = receiptItem.Count.IsEmpty
						                            	? new Money(0)
						                            	: receiptItem.TotalDiscountSum/receiptItem.Count;
						newDiscSum = receiptItem.Cost - GetNewPrice(discValue, receiptItem, fullItemDiscountSum, receiptItem.ExtMinPrice)*
						             receiptItem.Count;
						break;
					case DiscValueType.Price:
						Money curFullItemDiscountSum = receiptItem.Count.IsEmpty
						                               	? new Money(0)
						                               	: receiptItem.TotalDiscountSum/receiptItem.Count;
						newDiscSum = receiptItem.Cost - GetNewPrice(discValue, receiptItem, curFullItemDiscountSum, receiptItem.ExtMinPrice)*
						             receiptItem.Count;
						break;
					case DiscValueType.Percent:
						newDiscSum = receiptItem.Cost -GetNewCost(discValue, receiptItem, receiptItem.TotalDiscountSum, receiptItem.ExtMinPrice);
						break;
				}

				if (newDiscSum > new Money(0))
				{
					// With OfferSumsMost, the receipt bonus is added to the line bonus and cut
					// back to stay above ExtMinPrice × Count plus the discounts already given.
					// Otherwise the larger bonus replaces the smaller one.
					if (offerSumsMost)
					{
						// Example: Cost 500, ExtMinPrice 60, Count 5, TotalDiscountSum 100,
						// BonusSum 30 and receipt bonus 100 give a floor of 400. Since 500 − 30 −
						// 100 = 370 is below it, the receipt bonus becomes 500 − 400 − 30 = 70.
						Money minCost = receiptItem.ExtMinPrice*receiptItem.Count + receiptItem.TotalDiscountSum;
						if (receiptItem.Cost - receiptItem.BonusSum - newDiscSum < minCost)
						{
							newDiscSum = receiptItem.Cost - minCost - receiptItem.BonusSum;
						}
						receiptItem.ReceiptBonusSum = newDiscSum;
						receiptItem.BonusOnlineCupon = receipt.TmpOnlineCupon;
					}
					else if (newDiscSum >= receiptItem.BonusSum) //сравниваем текущее акционное значение с текущим значением скидки
					{
						// A tie goes to the receipt bonus, and the line bonus is zeroed together
						// with its coupon.
						receiptItem.BonusSum = new Money(0);
						receiptItem.BonusOfferOnlineCupon = string.Empty;
						receiptItem.ReceiptBonusSum = newDiscSum;
						receiptItem.BonusOnlineCupon = receipt.TmpOnlineCupon;
					}
				}
			}

			receipt.TmpOnlineCupon = string.Empty;
		}

		#region IDiscount Members

		/// <summary>
		/// Nothing is prepared here, because the parser and the coupon helper are created with the
		/// instance.
		/// </summary>
		public void Init()
		{
		}

		public void CalcDiscount(Receipt receipt, bool isPaymentMode)
		{
			// Article-set counters live in the receipt's temporary environment. They are reset on
			// every run so set quantities are not counted twice across recalculations.
			receipt.ResetArticleSetCount();

			// The list is cleared on every run so lines from a previous receipt are never included
			// in the spread.
			itemsForAbsDiscount.Clear();
			receipt.ReceiptDiscountActive = false;

			receipt.ReceiptTmpEnvironment[ReceiptEnvironments.ArtSetCounts] = new Dictionary<int, decimal>();
			receipt.ReceiptTmpEnvironment[ReceiptEnvironments.ArtSetLoyExtValuesCounts] = new Dictionary<string, decimal>();
			receipt.ReceiptTmpEnvironment[ReceiptEnvironments.ArtSetGroupCounts] = new Dictionary<int, decimal>();
			receipt.ReceiptTmpEnvironment[ReceiptEnvironments.ArtSetRest] = new Dictionary<string, decimal>();
			receipt.ReceiptTmpEnvironment[ReceiptEnvironments.ArtSetLoyExtValuesRest] = new Dictionary<string, decimal>();

			// Lines are copied into a separate list so that sorting changes only the order of
			// calculation, not the receipt.
			var receiptItems = new List<Receipt.ReceiptItem>();
			receiptItems.AddRange(receipt.ReceiptItems);
 
			// Price levels are reset and the lines sorted only when exactly one of the two
			// ordering flags is set.
			if(receipt.CurrentCashProfile.Parameters[CashPvg.RecalcItemIfDiscountHasPricelevel] != receipt.CurrentCashProfile.Parameters[CashPvg.OrderRecalcItemIfDiscountHasPricelevelAfterSorting])
			{
				foreach (Receipt.ReceiptItem recItem in receiptItems)
				{
					recItem.ResetPriceLevel();
				}

				// When both flags are equal, lines keep receipt order and no price level is reset
				// here, although CalcOffer still resets each active line's level.
				if (receipt.CurrentCashProfile.Parameters[CashPvg.RecalcItemIfDiscountHasPricelevel])
				{
					// Lines are calculated in the order this comparer gives. Order matters because
					// article-set counters in the receipt environment build up line by line.
					var sorter = new SortedDescReceiptItem();
					receiptItems.Sort(sorter);
				}
				else if (receipt.CurrentCashProfile.Parameters[CashPvg.OrderRecalcItemIfDiscountHasPricelevelAfterSorting])
				{
					var sorter = new SortedAscReceiptItem();
					receiptItems.Sort(sorter);
				}
			}

			foreach (Receipt.ReceiptItem receiptItem in receiptItems) //проход по всем товарам
			{
				// This must be cleared before CalcOffer, or a price level set on the previous line
				// would affect this line's receipt discount.
				isPriceLevelChanged = false;
				// Discount coupons are cleared for every line, cancelled and added lines included.
				receiptItem.DiscOfferOnlineCupon = string.Empty;
				receiptItem.DiscOnlineCupon = string.Empty;
				// Cancelled and added lines get no discounts, and their fields are not reset.
				if (!receiptItem.IsCancel && !receiptItem.IsAddition)
				{
					CalcOffer(receipt, receiptItem); // расчет акционных скидок для данного товара
					CalcReceiptDiscount(receipt, receiptItem); //расчет скидки чека для данного товара
				}
			}
			// This runs after the loop because the spread needs the room on every line.
			CalcAfterReceiptDiscount(receipt);
		}

		public DiscManualInputValue GetDiscManualInputValue(DiscValues discValues)
		{
			// Passes straight through to the shared parser.
			return _conditionalParser.GetDiscManualInputValue(discValues);
		}

		public string DiscountName
		{
			get { return "Стандартная скидка"; }
		}

		public CanSaleResult IsCanSale(Receipt receipt, Receipt.ReceiptItem receiptItem)
		{
			// The result starts as allowed and is refused only by the checks below.
			var res = new CanSaleResult(true);

			receipt.TmpOnlineCupon = string.Empty;
			receiptItem.SalesOfferOnlineCupon = string.Empty;
			// The counters are created only if they are missing, never reset. Sale checks
			// therefore see the set quantities already counted during this receipt's calculation.
			if (!receipt.ReceiptTmpEnvironment.ContainsKey(ReceiptEnvironments.ArtSetCounts))
			{
				receipt.ReceiptTmpEnvironment[ReceiptEnvironments.ArtSetCounts] = new Dictionary<int, decimal>();
			}
			if (!receipt.ReceiptTmpEnvironment.ContainsKey(ReceiptEnvironments.ArtSetLoyExtValuesCounts))
			{
				receipt.ReceiptTmpEnvironment[ReceiptEnvironments.ArtSetLoyExtValuesCounts] = new Dictionary<string, decimal>();
			}
			if (!receipt.ReceiptTmpEnvironment.ContainsKey(ReceiptEnvironments.ArtSetGroupCounts))
			{
				receipt.ReceiptTmpEnvironment[ReceiptEnvironments.ArtSetGroupCounts] = new Dictionary<int, decimal>();
			}
			if (!receipt.ReceiptTmpEnvironment.ContainsKey(ReceiptEnvironments.ArtSetRest))
			{
				receipt.ReceiptTmpEnvironment[ReceiptEnvironments.ArtSetRest] = new Dictionary<string, decimal>();
			}
			if (!receipt.ReceiptTmpEnvironment.ContainsKey(ReceiptEnvironments.ArtSetLoyExtValuesRest))
			{
				receipt.ReceiptTmpEnvironment[ReceiptEnvironments.ArtSetLoyExtValuesRest] = new Dictionary<string, decimal>();
			}

			if (!receipt.ReceiptTmpEnvironment.ContainsKey(ReceiptEnvironments.BonusArtSetCounts))
			{
				receipt.ReceiptTmpEnvironment[ReceiptEnvironments.BonusArtSetCounts] = new Dictionary<int, decimal>();
			}
			if (!receipt.ReceiptTmpEnvironment.ContainsKey(ReceiptEnvironments.BonusArtSetLoyExtValuesCounts))
			{
				receipt.ReceiptTmpEnvironment[ReceiptEnvironments.BonusArtSetLoyExtValuesCounts] = new Dictionary<string, decimal>();
			}
			if (!receipt.ReceiptTmpEnvironment.ContainsKey(ReceiptEnvironments.BonusArtSetGroupCounts))
			{
				receipt.ReceiptTmpEnvironment[ReceiptEnvironments.BonusArtSetGroupCounts] = new Dictionary<int, decimal>();
			}
			if (!receipt.ReceiptTmpEnvironment.ContainsKey(ReceiptEnvironments.BonusArtSetRest))
			{
				receipt.ReceiptTmpEnvironment[ReceiptEnvironments.BonusArtSetRest] = new Dictionary<string, decimal>();
			}
			if (!receipt.ReceiptTmpEnvironment.ContainsKey(ReceiptEnvironments.BonusArtSetLoyExtValuesRest))
			{
				receipt.ReceiptTmpEnvironment[ReceiptEnvironments.BonusArtSetLoyExtValuesRest] = new Dictionary<string, decimal>();
			}

			try
			{
				// SalePolicyName is overwritten for each entry, so the result names the last entry
				// examined. The first entry with a non-empty SaleValue decides the outcome.
				foreach (DiscValues discValues in receiptItem.Offers)
					//проход по всем записям товара, которые доступны по доп. условиям
				{
					res.SalePolicyName = discValues.SaleName;
						//определим название акционной политики для полной информации
					try
					{
						// Entries with an empty SaleValue set no condition and are passed over.
						if (!string.IsNullOrEmpty(discValues.SaleValue))
						{
							var saleVal = _conditionalParser.GetSaleValue(discValues, receipt, receiptItem);
							// A sale condition that yields no value refuses the sale.
							if (saleVal == null)
							{
								res.Result = false;
								return res;
							}
							if (saleVal.IsArticleSet)
							{
								// For an article set, the sale is allowed only while the quantity
								// already in the receipt plus this line stays within the set
								// quantity. Example: set 5, already 3, adding 2 is allowed and
								// adding 3 is not.
								Quantity count = receipt.GetReceiptItemsCount(receiptItem) + receiptItem.Count;
								receiptItem.SalesOfferOnlineCupon = saleVal.ArticleSetQuantity >= count ? receipt.TmpOnlineCupon : string.Empty;
								res.Result = saleVal.ArticleSetQuantity >= count;
								return res;
							}
							receiptItem.SalesOfferOnlineCupon = receipt.TmpOnlineCupon;
							// A sale value that is not an article set allows the sale and attaches
							// the coupon.
							return res;
						}
					}
					catch (MPDomainException ex)
					{
						// A domain error in one entry is logged and the next entry is tried. If no
						// entry decides, the sale is allowed.
						Log.Write(ex, this);
					}
				}
			}
			finally
			{
				// The coupon is cleared on every exit path, including the early returns.
				receipt.TmpOnlineCupon = string.Empty;
			}
			return res;
		}

		public void CalcBonus(Receipt receipt)
		{
			// Bonus counters are reset here, apart from the discount counters, so bonuses can be
			// recalculated without touching discounts.
			receipt.ResetBonusArticleSetCount();
			//посчитаем простые бонусы

			receipt.ReceiptBonusActive = false;

			receipt.ReceiptTmpEnvironment[ReceiptEnvironments.BonusArtSetCounts] = new Dictionary<int, decimal>();
			receipt.ReceiptTmpEnvironment[ReceiptEnvironments.BonusArtSetLoyExtValuesCounts] = new Dictionary<string, decimal>();
			receipt.ReceiptTmpEnvironment[ReceiptEnvironments.BonusArtSetGroupCounts] = new Dictionary<int, decimal>();
			receipt.ReceiptTmpEnvironment[ReceiptEnvironments.BonusArtSetRest] = new Dictionary<string, decimal>();
			receipt.ReceiptTmpEnvironment[ReceiptEnvironments.BonusArtSetLoyExtValuesRest] = new Dictionary<string, decimal>();
			// Unlike CalcDiscount, lines are taken in receipt order, with no sorting.
			foreach (Receipt.ReceiptItem receiptItem in receipt.ReceiptItems) //проход по всем товарам
			{
				// Bonus coupons are cleared for every line before the active-line check.
				receiptItem.BonusOfferOnlineCupon = string.Empty;
				receiptItem.BonusOnlineCupon = string.Empty;
				if (!receiptItem.IsCancel && !receiptItem.IsAddition)
				{
					CalcBonus(receipt, receiptItem); // расчет бонусных скидок для данного товара
					CalcReceiptBonus(receipt, receiptItem); //расчет скидки чека для данного товара
				}
			}
		}

		/// <summary>
		/// Бонусы во внешних базах
		/// </summary>
		/// <param name="bonus"></param>
		/// <param name="closedLoopBonusData"></param>
		/// <returns></returns>
		public Money CalcClosedLoopBonus(Entities.Bonus bonus, ClosedLoopBonusData closedLoopBonusData)
		{
			// A missing bonus or missing data gives zero. Any exception from the parser is logged
			// and also gives zero.
			if (bonus == null || closedLoopBonusData == null)
			{
				return new Money(0);
			}

			DiscValue discValue = null;
			Money newDiscSum = new Money(0);
			try
			{
				// Unlike the other parser calls, every exception type is caught here.
				discValue = _conditionalParser.GetClosedLoopBonusValue(bonus, closedLoopBonusData);
				          //получение значения текущего бонуса
			}
			catch (Exception ex)
			{
				Log.Write(ex, this);
			}
			if (discValue != null)
			{
				switch (discValue.Type)
				{
					case DiscValueType.BonusAbsSumma:
						// An absolute bonus is MoneyValue as it stands, with no limit against
						// Summa.
						newDiscSum = discValue.MoneyValue;
						break;
					case DiscValueType.BonusPercent:
						// The percent bonus is Summa minus Summa reduced by PercentValue.
						newDiscSum = closedLoopBonusData.Summa - (closedLoopBonusData.Summa - discValue.PercentValue);
						break;
				}
			}
			// Any other type, or a null value, gives zero.
			return newDiscSum;
		}

		public Client GetClient(string discountCardCode, string discountMask, int discountMaskPrefixCount)
		{
				// Only the card code is used; the mask arguments are ignored. The coupon is bound
				// to the current receipt, which may be null.
				return _onlineCuponHelper.SetCupon(discountCardCode,
																		 CashDeskDomainService.GetUniqueInstance().Slots?.CurrentReceipt);
		}

		/// <summary>
		/// Nothing is done on cancel. Per-run state is reset at the start of the next CalcDiscount.
		/// </summary>
		public void ReceiptCanceled(Receipt receipt)
		{
		}

		public void ReceiptPrinting(Receipt receipt)
		{
		}

		public void ReceiptClosing(Receipt receipt)
		{
			// The coupon is stored only when the receipt closes, not when it prints or is
			// cancelled.
			_onlineCuponHelper.SaveCuponFromSend(receipt);
		}

		#endregion

		/// <summary>
		/// Сортировка цен по убыванию
		/// </summary>
		private class SortedDescReceiptItem : IComparer<Receipt.ReceiptItem>
		{
			public int Compare(Receipt.ReceiptItem x, Receipt.ReceiptItem y)
			{
				// Comparing x.Price with y.Price makes List.Sort put lower prices first.
				return x.Price.CompareTo(y.Price);
			}
		}

		/// <summary>
		/// Сортировка цен по возрастанию
		/// </summary>
		private class SortedAscReceiptItem : IComparer<Receipt.ReceiptItem>
		{
			public int Compare(Receipt.ReceiptItem x, Receipt.ReceiptItem y)
			{
				// The arguments are swapped, so List.Sort puts higher prices first.
				return y.Price.CompareTo(x.Price);
			}
		}
	}
}
