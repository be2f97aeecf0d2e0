namespace AlveTix.ReportInfo
{
    /// <summary>
    /// Plain data holder for one cancelled order; setters do no validation.
    /// </summary>
    public class OrderCancel
    {
        public int Id { get; set; } //код аннулированного заказа
        /// <summary>
        /// Integer type, so fractional amounts cannot be stored.
        /// </summary>
        public int Sum { get; set; }        //сумма заказа
        public string Number { get; set; } //номер чека заказа
        public string Tab { get; set; }    //номер столика
        public string Place { get; set; }  //место обслуживания
    }
}
