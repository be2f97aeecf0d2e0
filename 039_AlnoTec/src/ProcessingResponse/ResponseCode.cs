namespace AlnoTec.ProcessingResponse
{
    /// <summary>
    /// The host's reply to one request, as ProcessingResponseCode reads it.
    /// </summary>
    public class ResponseCode
    {
        /// <summary>Операция одобрена</summary>
        public bool Approved { get; set; }

        /// <summary>Результат операции не определен (нет ответа или он не читается)</summary>
        public bool NotDefined { get; set; }

        /// <summary>Хост требует сначала автоотмену предыдущей операции</summary>
        public bool ToAutoCancel { get; set; }

        /// <summary>Итог надо узнать чтением журнала</summary>
        public bool ToNextOperation { get; set; }

        /// <summary>Номер чека хостом не принят: счетчик не увеличивать</summary>
        public bool NotIncrement { get; set; }

        /// <summary>Сумма ответа совпадает с суммой запроса (или сумма не проверялась)</summary>
        public bool MatchTags { get; set; }

        /// <summary>Код авторизации</summary>
        public string ACode { get; set; }

        /// <summary>Номер чека операции (по нему она отменяется)</summary>
        public string RCode { get; set; }

        /// <summary>Номер карты</summary>
        public string Pan { get; set; }

        /// <summary>Сумма ответа, копеек; -1 - не пришла</summary>
        public int Amount { get; set; }

        /// <summary>Код ответа хоста</summary>
        public string B9Code { get; set; }

        /// <summary>Текст ответа хоста</summary>
        public string VisualHostResponse { get; set; }

        /// <summary>Текст чека; части разделены строками с командой ESC i</summary>
        public string Check { get; set; }
    }
}
