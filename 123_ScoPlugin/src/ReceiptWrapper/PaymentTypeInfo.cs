using ScoPlugin.Common.BaseTypes.Enums;
using QuaneRen.MP2003.Globals.CashDesk;

namespace ScoPlugin.ReceiptWrapper
{
    /// <summary>
    /// Plain data for one payment form. TimeOut is null when no value is set, and IsCancelable
    /// defaults to false.
    /// </summary>
    public class PaymentTypeInfo
    {
        /// <summary>
        /// Код формы оплаты
        /// </summary>
        public int PaymentId { get; set; }
        /// <summary>
        /// Наименование формы оплаты
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Таймаут на транзакцию (actiondelay)
        /// </summary>
        public int? TimeOut { get; set; }
        /// <summary>
        /// Возможность отмены транзакции пользователем (canceldelay)
        /// </summary>
        public bool IsCancelable { get; set; }
        /// <summary>
        /// Тип платежа
        /// </summary>
        public PaymentType PaymentType { get; set; }
        /// <summary>
        /// Тип платежа кассового ПО
        /// </summary>
        public CashDeskPaymentType CashDeskPaymentType { get; set; }
    }
}
