namespace DorsaLor.Models
{
    /// <summary>
    /// Информация по чеку
    /// </summary>
    public class ReceiptEntity
    {
        /// <summary>
        /// Номер
        /// </summary>
        public string ReceiptNum { get; set; }
        /// <summary>
        /// Внутренний номер
        /// </summary>
        public int ReceiptSysNum { get; set; }
        /// <summary>
        /// Код магазина
        /// </summary>
        public long StoreId { get; set; }
        /// <summary>
        /// Код кассы
        /// </summary>
        public int CashDeskId { get; set; }
        /// <summary>
        /// Код смены
        /// </summary>
        public int ShiftId { get; set; }
    }
}
