/*
 * Wraps a SimpleReceipt so a caller can open a cash-desk receipt, add or remove items and a
 * discount card, then pay or cancel it. Each failed receipt call becomes an Exception carrying the
 * receipt's LastMessage. The class and its SimpleReceipt share one database mediator: the
 * constructor opens it only long enough to build the receipt, OpenReceipt opens it again, and
 * CloseReceipt() or CanselReceipt close it at the end. The expected order is construct,
 * OpenReceipt, item and card calls, then one closing call.
 */
using System;

using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Wrappers;
using QuaneRen.Globals.Units;
using QuaneRen.Devices.BankTerminals;

namespace QuaneRen.MP2003.MobileDataServer.Service.Integration
{
    /// <summary>
    /// Класс для работы с чеком
    /// </summary>
    public class IntegrationReceipt
    {
        /// <summary>
        /// Чек
        /// </summary>
        private SimpleReceipt sReceipt;
        /// <summary>
        /// This same mediator instance is handed to the SimpleReceipt, so opening or closing it
        /// here acts on the receipt's mediator too.
        /// </summary>
        protected IMPDataBase baseAccessor = new MPBaseMediator();

        /// <summary>
        /// Конструтор, создает объект для работы с чеком
        /// </summary>
        /// <param name="sareaId"></param>
        /// <param name="systemId"></param>
        /// <param name="workDayId"></param>
        /// <param name="sessId"></param>
        /// <param name="cashprofileId"></param>
        /// <param name="cashierId"></param>
        public IntegrationReceipt(int sareaId, int systemId, int workDayId, int sessId, int cashprofileId, int cashierId)
        {
            // Opened only if needed so that the SimpleReceipt can be built with an open mediator;
            // it is closed again right after, so OpenReceipt must reopen it.
            if (!baseAccessor.IsOpened())
            {
                baseAccessor.Open(null, false, false);
            }
            sReceipt = new SimpleReceipt(sessId, sareaId, systemId, cashierId, "", workDayId, baseAccessor, SystemType.MobileComplect, cashprofileId);
            if (baseAccessor.IsOpened())
            {
                baseAccessor.Close();
            }
        }
        /// <summary>
        /// Открыт ли чек
        /// </summary>
        public bool IsOpen
        {
            get { return sReceipt.IsOpen; }
        }
        /// <summary>
        /// SAREAID
        /// </summary>
        public int SareaId
        {
            get { return sReceipt.SAreaID; }
        }
        /// <summary>
        /// SYSTEMID
        /// </summary>
        public int SystemId
        {
            get { return sReceipt.SystemID; }
        }
        /// <summary>
        /// SESSID
        /// </summary>
        public int SessId
        {
            get { return sReceipt.SessID; }
        }
        /// <summary>
        /// SRECNUM
        /// </summary>
        public int SrecNum
        {
            get { return sReceipt.SystemNumber; }
        }
        /// <summary>
        /// Сумма скидки
        /// </summary>
        public decimal TotalDiscont
        {
            get { return sReceipt.TotalDiscount.DecimalAmount; }
        }
        /// <summary>
        /// Текущая сумма чека
        /// </summary>
        public decimal ReceiptSum
        {
            get { return sReceipt.ReceiptSum.DecimalAmount; }
        }
        /// <summary>
        /// Открыть чек
        /// </summary>
        /// <param name="pType"></param>
        public void OpenReceipt(paymentTypes pType)
        {
            if (!baseAccessor.IsOpened())
            {
                baseAccessor.Open(null, false, false);
            }
            // A false result means the receipt did not open: its LastMessage becomes the exception
            // text and no payment type is set.
            if (!sReceipt.Open(true))
            {
                throw new Exception(sReceipt.LastMessage);
            }
            // Maps the public enum to the cash-desk payment type: card to Card, cash to Money,
            // bonus to Certificate. A value outside the three, e.g. (paymentTypes)0, reaches
            // default and leaves the receipt's payment type as it was.
            switch (pType)
            {
                case paymentTypes.card:
                    sReceipt.SetPaymentType(CashDeskPaymentType.Card);
                    break;
                case paymentTypes.cash:
                    sReceipt.SetPaymentType(CashDeskPaymentType.Money);
                    break;
                case paymentTypes.bonus:
                    sReceipt.SetPaymentType(CashDeskPaymentType.Certificate);
                    break;
                default: break;
            }
        }
        /// <summary>
        /// Добавить дисконтную карту
        /// </summary>
        /// <param name="code">код дисконтной карты</param>
        public void AddDiscountCard(string code)
        {
            if (!sReceipt.AddDiscountCard(code))
            {
                throw new Exception(sReceipt.LastMessage);
            }
        }
        /// <summary>
        /// Добавить строку в чек
        /// </summary>
        /// <param name="packId"></param>
        /// <param name="quantity"></param>
        public void AddReceiptItem(int packId, decimal quantity)
        {
            if (!sReceipt.AddReceiptItem(packId, quantity))
            {
                throw new Exception(sReceipt.LastMessage);
            }
        }
        /// <summary>
        /// Добавить строку в чек с другой ценой
        /// </summary>
        /// <param name="packId"></param>
        /// <param name="quantity"></param>
        /// <param name="price"></param>
        public void AddReceiptItem(int packId, decimal quantity, decimal price)
        {
            // The price change and the item addition run inside one transaction on the shared
            // mediator.
            baseAccessor.BeginTransaction();
            try
            {
                setPrice(packId, price);
                if (!sReceipt.AddReceiptItem(packId, quantity))
                {
                    throw new Exception(sReceipt.LastMessage);
                }
            }
            finally
            {
                // The transaction is always ended with false, which rolls it back, so the PACKPRC
                // update made by setPrice is not kept once the item has been added. This also runs
                // when adding the item throws.
                baseAccessor.EndTransaction(false);
            }
        }
        /// <summary>
        /// Удалить строку из чека
        /// </summary>
        /// <param name="artCode"></param>
        public void RemoveReceiptItem(int artCode)
        {
            // The receipt cancels an item by a string code, so the integer is passed as its text,
            // e.g. 1205 becomes "1205".
            if (!sReceipt.CancelReceiptItem(artCode.ToString()))
            {
                throw new Exception(sReceipt.LastMessage);
            }
        }
        /// <summary>
        /// Закрыть чек
        /// </summary>
        /// <param name="paimentSum">Внесенная сумма</param>
        public void CloseReceipt(decimal paimentSum)
        {
            // Passes the entered amount as Money; unlike the parameterless overload, this one
            // leaves the mediator open.
            sReceipt.Payment(new Money(paimentSum));
        }
        /// <summary>
        /// Закрыть чек
        /// </summary>
        public void CloseReceipt()
        {
            // Pays exactly the remaining sum. For card payments, a PaymentParameters object
            // holding that sum, fixed literal values and a Purchase transaction type is passed as
            // well.
            if (sReceipt.PaymentType == CashDeskPaymentType.Card)
            {
                sReceipt.Payment(sReceipt.ReceiptRestSum, new PaymentParameters(sReceipt.ReceiptRestSum,"0","0","0","BASIS",TransactionType.Purchase));
            }
            else
            {
                sReceipt.Payment(sReceipt.ReceiptRestSum);
            }
            // Ends the mediator session that OpenReceipt opened, once payment is done.
            if (baseAccessor.IsOpened())
            {
                baseAccessor.Close();
            }
        }
        /// <summary>
        /// Аннулировать чек
        /// </summary>
        public void CanselReceipt()
        {
            // On failure the exception is thrown before the close below, so the mediator stays
            // open.
            if (!sReceipt.CancelReceipt())
            {
                throw new Exception(sReceipt.LastMessage);
            }
            if (baseAccessor.IsOpened())
            {
                baseAccessor.Close();
            }
        }
        /// <summary>
        /// Вспомогательный метод: Установить цену товара.
        /// </summary>
        /// <param name="packid"></param>
        /// <param name="price"></param>
        private void setPrice(int packid, decimal price)
        {
            // Builds "update PACKPRC set PACKPRICE=<p>PACKPRICE where PACKID=<p>PACKID", where <p>
            // is QueryParam.ParamsPref. The values are bound by parameter name rather than written
            // into the SQL text.
            string tbPack = "PACKPRC";
            string fPackPrice = "PACKPRICE";
            string fPackId = "PACKID";
            string q = "update " + tbPack + " set " + fPackPrice + "=" + QueryParam.ParamsPref + fPackPrice
                + " where " + fPackId + "=" + QueryParam.ParamsPref + fPackId;

            // A local collection keeps these two parameters apart from any others.
            QueryParamCollection qpc = new QueryParamCollection();
            qpc.Add(new QueryParam(tbPack, fPackPrice, fPackPrice, price));
            qpc.Add(new QueryParam(tbPack, fPackId, fPackId, packid));
            PrepQuery pq = new PrepQuery(q, qpc);
            // Runs on the shared mediator, so when called from AddReceiptItem it falls inside the
            // open transaction.
            baseAccessor.ExecuteNonQuery(pq);
        }
        /// <summary>
        /// Возможные типы оплаты
        /// </summary>
        public enum paymentTypes
        {
            /// <summary>
            /// Explicit values 1 to 3; OpenReceipt switches on them.
            /// </summary>
            cash = 1,
            card = 2,
            bonus = 3
        }
    }
}
