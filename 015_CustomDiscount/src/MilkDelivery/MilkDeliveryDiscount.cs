using QuaneRen.Globals;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.CashDesk.Discount.DiscParser;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Globals.CashDesk;

namespace CustomDiscount.MilkDelivery
{
		/// <summary>
		/// Pass-through discount: every call goes to the next discount in the chain, and sale
		/// receipts also load the client's earlier purchase counts from the delivery server first.
		/// </summary>
		public class MilkDeliveryDiscount : IDiscount
		{
        private IDiscount _childDiscount = null;
        private IDiscount ChildDiscount
        {
            get
            {
                // Resolved on first use rather than in the constructor, since the helper scans
                // assemblies and may load this very type.
                if(_childDiscount == null)
                {
                    _childDiscount = DiscountHelper.Instance.GetChildDiscount(this.DiscountName);
                }
                return _childDiscount;
            }
        }

        /// <summary>
        /// Для работы с рецептами в режиме он-лайн 
        /// </summary>
        private readonly OnlineReceipItemHelper _onlineReceipItemHelper = new OnlineReceipItemHelper();

				public void Init()
				{
            ChildDiscount?.Init();
				}

        /// <summary>
        /// Пересчитать накопительную скидку + рассчет скидки/цена товара и т.д.
        /// </summary>
        /// <param name="receipt">Рецепт для которого производится расчет скидки.</param>
        public void CalcDiscount(Receipt receipt, bool isPaymentMode)
				{
            // Runs before the child so the earlier purchase counts are already in the receipt
            // environment when the child calculates.
            _onlineReceipItemHelper.LoadOldReceiptItems(receipt); 
            ChildDiscount?.CalcDiscount(receipt,isPaymentMode);
				}

				/// <summary>
				/// Пересчет бонусных(нулевых категорий) чеков.
				/// </summary>
				/// <param name="receipt">Чек</param>
				public void CalcBonus(Receipt receipt)
				{
            _onlineReceipItemHelper.LoadOldReceiptItems(receipt);         
            ChildDiscount?.CalcBonus(receipt);
				}

				/// <summary>
				/// Получить значение списка . Это значения дожны быть уникальны .
				/// Например код клиента, код карты....
				/// 
				/// Если значение возвращается равным null, простоне выводить поле для ручного ввода.
				/// </summary>
        public DiscManualInputValue GetDiscManualInputValue(DiscValues discValues)
				{
				    return ChildDiscount?.GetDiscManualInputValue(discValues);
				}

				/// <summary>
				/// Проверка необходимости выполнения правила свойства чека если false, то не запускать правило.
				/// </summary>
        /// <param name="receipt">Чек для которого необходимо выполнить проверку.</param>
        /// <param name="receiptItem">Строка покупателя для которой выполняется проверка.</param>
        /// <returns></returns>
				public CanSaleResult IsCanSale(Receipt receipt, Receipt.ReceiptItem receiptItem)
				{
            // Default answer is to allow the sale when there is no child discount.
            CanSaleResult canSaleResult = new CanSaleResult(true);    
            _onlineReceipItemHelper.LoadOldReceiptItems(receipt);

            if (ChildDiscount == null)
                return canSaleResult;

				    return ChildDiscount.IsCanSale(receipt, receiptItem);
				}

				/// <summary>
				/// Рассчет именной бонусной скидки.
				/// </summary>
				/// <param name="bonus">Бонусная скидка на чек</param>
				/// <param name="closedLoopBonusData">данные по бонусным скидкам - активация, остаток</param>
				/// <returns>Величина скидки</returns>
				public Money CalcClosedLoopBonus(Bonus bonus, ClosedLoopBonusData closedLoopBonusData)
				{
						// Zero when there is no child, so callers never get a null amount.
						return ChildDiscount?.CalcClosedLoopBonus(bonus, closedLoopBonusData) ?? new Money(0);
				}

				/// <summary>
				/// Имя дисконта
				/// </summary>
        public string DiscountName
				{
						get { return "MilkDeliveryDiscount"; }
				}

				/// <summary>
				/// После того как получено значение карты - код карты или маска или еще что то -
				/// необходимо получить клиента.
				/// 
				/// Функция вызывается когда происходит вводв значения и для одного что его проверить
				/// и для второго установить клиента в чеке .
				/// 
				/// Обратить внимание , что если метод  GetDiscManualInputValue , вернул null - то это означает
				/// что ввод по одной карте , и следует обработать только discountCardCode.
				/// 
				/// А если значения discountMask = null и discountMaskPrefixCount = -1 , то это означает
				/// что это ввод на основе данных из GetDiscManualInputValue.
				/// </summary>
				/// <param name="discountCardCode">Код карты.</param>
				/// <param name="discountMask">Маска - содержимое кода карты без префикса.</param>
				/// <param name="discountMaskPrefixCount">Количество символов префикса в карте.</param>
				/// <returns></returns>
				public Client GetClient(string discountCardCode, string discountMask, int discountMaskPrefixCount)
				{
            return ChildDiscount?.GetClient(discountCardCode, discountMask, discountMaskPrefixCount);
				}

				/// <summary>
				/// Если скидка была отменена - необходимо сбросить готовый рецепту накопительную скидку
				/// </summary>
				/// <param name="receipt">Рецепт для которого происходит операция.</param>
				public void ReceiptCanceled(Receipt receipt)
				{
            ChildDiscount?.ReceiptCanceled(receipt);
				}

				/// <summary>
				/// Печать чека.
				/// </summary>
				/// <param name="receipt">Рецепт для которого происходит операция.</param>
				public void ReceiptPrinting(Receipt receipt)
				{
            ChildDiscount?.ReceiptPrinting(receipt);
				}


				/// <summary>
				/// Закрытие чека.
				/// </summary>
				/// <param name="receipt">Рецепт для которого происходит операция.</param>
				public void ReceiptClosing(Receipt receipt)
				{
            // The child finishes closing first; the receipt is then stored to disk and sent, so a
            // send failure cannot affect the child's work.
            ChildDiscount?.ReceiptClosing(receipt);

            _onlineReceipItemHelper.SaveReceiptFromSend(receipt);
				}
		}
}
