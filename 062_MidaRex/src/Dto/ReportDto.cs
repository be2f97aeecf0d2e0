using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace MidaRex.Dto
{
    /// <summary>
    /// Shift report. CloseDate is nullable because a shift that is still open has no close date.
    /// </summary>
    public class ReportDto
    {
        /// <summary>
        /// Идентификатор документа
        /// </summary>
        [JsonProperty("uid")]
        public string Uid { get; set; }

        /// <summary>
        /// ФИО кассира
        /// </summary>
        [JsonProperty("cashier")]
        public string Cashier { get; set; }

        /// <summary>
        /// Номер ТРК
        /// </summary>
        [JsonProperty("device_id")]
        public uint DeviceId { get; set; }

        /// <summary>
        /// УНП торговой точки, на которой выполняется операция
        /// </summary>
        [JsonProperty("tax_number")]
        public uint Unp { get; set; }

        /// <summary>
        /// Полное наименование получателя
        /// </summary>
        [JsonProperty("company_name")]
        public string CompanyName { get; set; }

        /// <summary>
        /// Дата и время открытия смены в системе оператора
        /// </summary>
        [JsonProperty("open_date")]
        public DateTime OpenDate { get; set; }

        /// <summary>
        /// Дата и время закрытия смены в системе оператора
        /// </summary>
        [JsonProperty("close_date")]
        public DateTime? CloseDate { get; set; }

        /// <summary>
        /// Номер кассовой смены
        /// </summary>
        [JsonProperty("number")]
        public ushort Number { get; set; }

        /// <summary>
        /// Номер первого чека после открытия смены в системе
        /// оператора (в пределах смены)
        /// </summary>
        [JsonProperty("first_sale_number")]
        public uint FirstSaleNumber { get; set; }

        /// <summary>
        /// Номер последнего чека перед закрытием смены в системе
        /// оператора (в пределах смены)
        /// </summary>
        [JsonProperty("last_sale_number")]
        public uint LastSaleNumber { get; set; }

        /// <summary>
        /// Количество чеков, находящихся между первым номером
        /// чека после открытия смены и  последним номером чека
        /// перед закрытием смены в системе оператора (в пределах
        /// смены)
        /// </summary>
        [JsonProperty("sales_count")]
        public ushort SalesCount { get; set; }

        /// <summary>
        /// Счетчики по ключу валюты
        /// </summary>
        [JsonProperty("currency_counters")]
        public Dictionary<string, ReportCounterDto> Counters { get; set; }

        /// <summary>
        /// Итого выручка при закрытии отчета по счетчикам
        /// </summary>
        [JsonProperty("total_income")]
        public Dictionary<string, string> TotalIncome { get; set; }
    }
}
