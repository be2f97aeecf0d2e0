using System;
using System.Collections.Generic;

using QuaneRen.Globals.Units;
using QuaneRen.Devices.Printers;
using System.Xml.Serialization;

namespace QuaneRen.Devices.OutputDevices
{
    #region ReceiptInfo
    /// <summary>
    /// Информация о текущем чеке
    /// </summary>
    public class ReceiptInfo
    {
        #region Constructors
        /// <summary>
        /// Snapshot of the current receipt for display. IsOpen, IsPrinted, IsCanceled and
        /// IsPaymentMode are independent flags, and whoever fills this object decides which
        /// combinations occur.
        /// </summary>
        public ReceiptInfo()
        {
            // ReceiptItems is not null after construction unless a caller assigns null. Payments
            // gets no default and stays null until set, so readers must check it before use.
            ReceiptItems = new List<ReceiptItemInfo>();
        }
        #endregion
        #region Properties
        /// <summary>
        /// тип чека
        /// </summary>
        public ReceiptType Type { get; set; }

        /// <summary>
        /// текст с типом чека
        /// </summary>
        public string ReceiptTypeName { get; set; }

        /// <summary>
        /// чек отменен
        /// </summary>
        public bool IsCanceled { get; set; }

        /// <summary>
        /// чек открыт
        /// </summary>
        public bool IsOpen { get; set; }

        /// <summary>
        /// чек пробит на фискальный регистратор
        /// </summary>
        public bool IsPrinted { get; set; }

        /// <summary>
        /// происходит прием платежа
        /// </summary>
        public bool IsPaymentMode { get; set; }

        /// <summary>
        /// текущая сумма чека
        /// </summary>
        public Money ReceiptSum { get; set; }

        /// <summary>
        /// сумма произведеных платежей
        /// </summary>
        public Money PaymentedSum { get; set; }

        /// <summary>
        /// сдачи
        /// </summary>
        public Money ChangeSum { get; set; }

        /// <summary>
        /// время открытия чека
        /// </summary>
        public DateTime OpenTime { get; set; }

        /// <summary>
        /// чек пробит по дисконтной карте
        /// </summary>
        public bool IsDiscountCard { get; set; }

        /// <summary>
        /// сумма бонусов данного клиента
        /// </summary>
        public Money ClientBonusSumma { get; set; }

        /// <summary>
        /// сумма всех остальных клиентов
        /// </summary>
        public Money ClientSumma { get; set; }

        /// <summary>
        /// сумма бонусов, которые можно потратить при данном чеке
        /// </summary>
        public Money RestBonusPayment { get; set; }

        /// <summary>
        /// вид платежей
        /// </summary>
        public PrinterPayment Payments { get; set; }

        /// <summary>
        /// список артикулов
        /// </summary>
        public List<ReceiptItemInfo> ReceiptItems { get; set; }
        #endregion
    } 
    #endregion

    #region ReceiptItemInfo
    /// <summary>
    /// Информация о добавленном артикуле в чек
    /// </summary>
    public class ReceiptItemInfo
    {
        #region Properties
        /// <summary>
        /// Наименование артикула для экрана
        /// </summary>
        public string ArticleNameForView { get; set; }

        /// <summary>
        /// Артикул отменен
        /// </summary>
        public bool IsCancel { get; set; }

        /// <summary>
        /// Количество (если без весов, то 1)
        /// </summary>
        public Quantity Count { get; set; }

        /// <summary>
        /// Цена артикула
        /// </summary>
        public Money Price { get; set; }

        /// <summary>
        /// Цена артикула с учетом акций
        /// </summary>
        public Money Cost { get; set; }

        /// <summary>
        /// Описание акционных предложений на артикул
        /// </summary>
        public string OfferDescription { get; set; }

        /// <summary>
        /// Сумма дисконта артикула
        /// </summary>
        public Money TotalDiscountSum { get; set; } 

        /// <summary>
        /// Является ли текущим артикулом
        /// </summary>
        public Boolean IsCurrentItem { get; set; }
        #endregion
    }
    #endregion
}
