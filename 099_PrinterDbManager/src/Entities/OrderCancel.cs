namespace PrinterDbManager.Entities
{
    /// <summary>
    /// Запись об отмене заказа
    /// </summary>
    public class OrderCancel
    {
        /// <summary>
        /// внутренний номер
        /// </summary>
        public int Id
        {
            // This is the value DeleteCancelOrder takes to remove the record.
            get; set;
        }
        /// <summary>
        /// сумма заказа
        /// </summary>
        public int Sum
        {
            // Sum is an int, unlike the decimal sums elsewhere, so a fractional amount cannot be
            // held here without loss.
            get; set;
        }
        /// <summary>
        /// номер заказа
        /// </summary>
        public string Number
        {
            get; set;
        }
        /// <summary>
        /// стол
        /// </summary>
        public string Tab
        {
            get; set;
        }
        /// <summary>
        /// место
        /// </summary>
        public string Place
        {
            get; set;
        }
    }
}
