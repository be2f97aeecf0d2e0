using System.Runtime.InteropServices;
using FenvaVio.Enums;

namespace FenvaVio.Arguments
{
    /// <summary>
    /// Оплата чека: текст, сумма, вид оплаты
    /// </summary>
    [ComVisible(true)]
    public class Payment
    {
        public string Coment { get; set; }
        public double Sum { get; set; }
        public PaymentType TypePayment { get; set; }
    }

    /// <summary>
    /// Оплата чека в валюте: текст, сумма, сдача, код валюты, вид оплаты
    /// </summary>
    [ComVisible(true)]
    public class PaymentMultiCurrency
    {
        public string Coment { get; set; }
        public double Sum { get; set; }
        public double Delivery { get; set; }
        public string CurrencyCode { get; set; }
        public PaymentType TypePayment { get; set; }
    }
}
