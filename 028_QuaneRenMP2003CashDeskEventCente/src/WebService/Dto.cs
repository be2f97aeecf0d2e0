/*
 * Plain data shapes sent to the remote administration service: an article with its pack barcode
 * and price, a receipt with its lines, and a form's extra key-value data. They hold only public
 * fields and no logic. The mappers fill them from domain objects, and the event sender turns them
 * into JSON.
 */
using System.Collections.Generic;

namespace QuaneRen.CashDesk.WebService.Environment.Mapping
{
    /// <summary>Товар для сервиса удалённого администрирования.</summary>
    public class ArticleDto
    {
        public int ArticleId;
        public int ArtCode;
        public string Name;
        public int GroupId;
        public int PackId;
        public string Barcode;
        public int PriceLevelId;
        public decimal Price;
    }

    /// <summary>Строка чека.</summary>
    public class ReceiptItemDto
    {
        public int ArtCode;
        public string Name;
        /// <summary>
        /// Holds the count as text that the mapper has already formatted, not as a number.
        /// </summary>
        public string Count;
        public decimal Price;
        public decimal Discount;
        public decimal Cost;
        public bool IsCancel;
    }

    /// <summary>Чек.</summary>
    public class ReceiptDto
    {
        public int SystemNumber;
        public int CashDeskId;
        public string Type;
        public decimal Sum;
        public decimal SumWithoutDiscount;
        public decimal PaymentSum;
        public bool IsClosed;
        public bool IsCanceled;
        public string FiscalNumber;
        public List<ReceiptItemDto> Items = new List<ReceiptItemDto>();
    }

    /// <summary>Дополнительные данные формы (ключ - значение).</summary>
    public class FormExtDataDto
    {
        public List<KeyValuePair<int, string>> Values = new List<KeyValuePair<int, string>>();
    }
}
