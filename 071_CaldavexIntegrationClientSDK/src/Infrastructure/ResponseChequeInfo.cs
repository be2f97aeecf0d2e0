/*
 * Holds the cheque lines the server returns and derives totals from them. Each total sums one
 * nullable per-line value, with null counted as zero. Each *100 variant multiplies by 100 and
 * casts to int, which truncates, so 14.755 gives 1475, and a total beyond the int range throws
 * OverflowException. The same lines can also be walked through IResponseCheque's MoveNext, Current
 * and Reset, backed by one lazily created enumerator shared by all callers.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using Caldavex.Integration.ClientSDK.Cheque;

namespace Caldavex.Integration.ClientSDK.Infrastructure
{
    /// <summary>
    /// Информация о чеке, возвращаемая сервером
    /// </summary>
    public class ResponseChequeInfo : IResponseCheque
    {
        /// <summary>
        /// Конструктор класса
        /// </summary>
        public ResponseChequeInfo()
        {
            // Lines has no setter, so this list is the one the serializer fills with ChequeLine
            // elements, and the totals always have a list to sum.
            Lines = new List<ResponseChequeLine>();
        }

        /// <summary>
        /// Сумма сделок, в копейках
        /// </summary>
        [XmlIgnore]
        public int TotalAmount100 => (int)(TotalAmount * 100);

        /// <summary>
        /// Сумма сделок, в рублях.
        /// </summary>
        [XmlIgnore]
        public decimal TotalAmount
        {
            get
            {
                decimal result = default(decimal);
                // Lines without an Amount count as zero, so amounts of 10.50, null and 4.25 total
                // 14.75.
                foreach (ResponseChequeLine line in Lines) result += line.Amount ?? 0;
                return result;
            }
        }

        /// <summary>
        /// Сумма скидок в копейках
        /// </summary>
        [XmlIgnore]
        public int TotalDiscount100 => (int)(TotalDiscount * 100);

        /// <summary>
        /// Сумма скидок в рублях.
        /// </summary>
        [XmlIgnore]
        public decimal TotalDiscount
        {
            get
            {
                decimal result = default(decimal);
                foreach (ResponseChequeLine line in Lines) result += line.Discount ?? 0;
                return result;
            }
        }

        /// <summary>
        /// Сумма кэшбэка в копейках.
        /// </summary>
        [XmlIgnore]
        public int TotalCashback100 => (int)(TotalCashback * 100);

        /// <summary>
        /// Сумма кэшбэка в рублях.
        /// </summary>
        [XmlIgnore]
        public decimal TotalCashback
        {
            get
            {
                decimal result = default(decimal);
                foreach (ResponseChequeLine line in Lines) result += line.Cashback ?? 0;
                return result;
            }
        }

        /// <summary>
        /// Позиции чека
        /// </summary>
        [XmlElement("ChequeLine")]
        public List<ResponseChequeLine> Lines { get; }

        /// <summary>
        /// Created on first use and then kept, so walking resumes where it stopped instead of
        /// restarting. Adding or removing lines after that makes the next MoveNext throw
        /// InvalidOperationException.
        /// </summary>
        private IEnumerator<ResponseChequeLine> Enumerator => enumerator ?? (enumerator = Lines.GetEnumerator());

        #region IResponseCheque Members

        /// <summary>
        /// Before the first MoveNext, or after MoveNext has returned false, this yields null rather
        /// than throwing.
        /// </summary>
        IResponseChequeLine IResponseCheque.Current => Enumerator.Current;

        bool IResponseCheque.MoveNext() => Enumerator.MoveNext();

        void IResponseCheque.Reset()
        {
            // Rewinds the shared enumerator, which moves every caller walking this cheque back to
            // the start.
            Enumerator.Reset();
        }

        #endregion

        private IEnumerator<ResponseChequeLine> enumerator;
    }
}
