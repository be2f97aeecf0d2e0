using System;
using System.Collections.Generic;

namespace TitanPOS_V2.Dto.Response
{
    /// <summary>
    /// ПКС снятия фискального отчета с гашением и отчета без гашения.
    /// </summary>
    [Serializable]
    public class CloseShiftRespDto : ResponseDto
    {
        /// <summary>
        /// Суммы наличных в кассе в каждой валюте
        /// </summary>
        [Newtonsoft.Json.JsonProperty("CashInAll")]
        public Dictionary<string, decimal> CashInAll { get; set; }

        /// <summary>
        /// Накопительные итоги
        /// </summary>
        [Newtonsoft.Json.JsonProperty("CumulativeTotals")]
        public Dictionary<string, decimal> CumulativeTotals { get; set; }

        /// <summary>
        /// Кассир
        /// </summary>
        [Newtonsoft.Json.JsonProperty("Cashier")]
        public string Cashier { get; set; }

        /// <summary>
        /// Количество валют в ККМ
        /// </summary>
        [Newtonsoft.Json.JsonProperty("CurrCount")]
        public int CurrCount { get; set; }

        /// <summary>
        /// Дата формирования отчета о закрытии смены (UTC)
        /// </summary>
        [Newtonsoft.Json.JsonProperty("DocDate")]
        public DateTime DocDate { get; set; }

        /// <summary>
        /// Номер документа (CHR(6))
        /// </summary>
        [Newtonsoft.Json.JsonProperty("DocNumber")]
        public string DocNumber { get; set; }

        /// <summary>
        /// Номер 1-ого чека продаж за смену
        /// </summary>
        [Newtonsoft.Json.JsonProperty("FirstSaleNumber")]
        public int FirstSaleNumber { get; set; }

        /// <summary>
        /// Номер последнего чека продаж за смену
        /// </summary>
        [Newtonsoft.Json.JsonProperty("LastSaleNumber")]
        public int LastSaleNumber { get; set; }

        /// <summary>
        /// Same shape serves both report kinds; this flag tells a Z report from a report without
        /// closing.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("IsZReport")]
        public bool IsZReport { get; set; }

        /// <summary>
        /// Регистрационный номер СКО 
        /// </summary>
        [Newtonsoft.Json.JsonProperty("RnSkko")]
        public long RnSkko { get; set; }

        /// <summary>
        /// (Для фискального отчета с гашением): Количество чеков продаж за смену
        /// </summary>
        [Newtonsoft.Json.JsonProperty("SalesCount")]
        public int SalesCount { get; set; }

        /// <summary>
        /// Дата ОТКРЫТИЯ смены, которая закрывается (UTC).
        /// </summary>
        [Newtonsoft.Json.JsonProperty("ShiftOpenDate")]
        public DateTime ShiftOpenDate { get; set; }

        /// <summary>
        /// Смена открыта?
        /// </summary>
        [Newtonsoft.Json.JsonProperty("ShiftOpened")]
        public bool ShiftOpened { get; set; }

        /// <summary>
        /// Уникальный номер операции в ККМ
        /// </summary>
        [Newtonsoft.Json.JsonProperty("UID")]
        public string Uid { get; set; }

        /// <summary>
        /// УНП владельца. Присылается, если есть данные в DB_Date и заполнен первый реквизит владельца 
        /// </summary>
        [Newtonsoft.Json.JsonProperty("Unp")]
        public long Unp { get; set; }

        /// <summary>
        /// Счетчики в каждой валюте.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("CurrCounters")]
        public List<ReportCounterDto> Counters { get; set; }

    }
}
