using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using TitanPOS_V2.Dto.Enum;

namespace TitanPOS_V2.Dto.Response
{
    /// <summary>
    /// ПКС получения информации
    /// </summary>
    [Serializable]
    public class InfoRespDto : ResponseDto
    {
        /// <summary>
        /// ККМ является ККМ учета заказов?
        /// </summary>
        [Newtonsoft.Json.JsonProperty("Mark")]
        public bool Mark { get; set; }

        /// <summary>
        /// Смена открыта?
        /// </summary>
        [Newtonsoft.Json.JsonProperty("ShiftOpened")]
        public bool ShiftOpened { get; set; }

        /// <summary>
        /// Sent as the JSON key "DocsCount"; the code gives no further meaning.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("DocsCount")]
        public int DocsCount { get; set; }

        /// <summary>
        /// Серийный номер ПСКК (SET_SERIAL_NUMBERS)
        /// </summary>
        [Newtonsoft.Json.JsonProperty("Serial")]
        public string Serial { get; set; }

        /// <summary>
        /// Фискальный номер ККМ
        /// </summary>
        [Newtonsoft.Json.JsonProperty("RegisterId")]
        public string RegisterId { get; set; }

        /// <summary>
        /// Нефискальная модель ККМ
        /// </summary>
        [Newtonsoft.Json.JsonProperty("Model")]
        public string Model { get; set; }

        /// <summary>
        /// Владелец СККК на ККМ (подключенного клиента) (DB_DATA из DATA.KKM)
        /// </summary>
        [Newtonsoft.Json.JsonProperty("OrganizationName")]
        public string OrganizationName { get; set; }

        /// <summary>
        /// УНП клиента
        /// </summary>
        [Newtonsoft.Json.JsonProperty("UNP")]
        public long Unp { get; set; }

        /// <summary>
        /// Версия клиента
        /// </summary>
        [Newtonsoft.Json.JsonProperty("Version")]
        public string Version { get; set; }

        /// <summary>
        /// Кассир
        /// </summary>
        [Newtonsoft.Json.JsonProperty("Cashier")]
        public string Cashier { get; set; }

        /// <summary>
        /// Сумма внесений за смену в главной валюте (2 знака после запятой)
        /// </summary>
        [Newtonsoft.Json.JsonProperty("TotalSum")]
        public decimal TotalSum { get; set; }

        /// <summary>
        /// Суммы наличных в кассе в каждой валюте
        /// </summary>
        [Newtonsoft.Json.JsonProperty("CashInAll")]
        public Dictionary<string, decimal> CashInAll { get; set; }

        /// <summary>
        /// Номер документа (CHR(6))
        /// </summary>
        [Newtonsoft.Json.JsonProperty("DocNumber")]
        public int DocNumber { get; set; }

        /// <summary>
        /// Номер фискального отчёта
        /// </summary>
        [Newtonsoft.Json.JsonProperty("ReportNumber")]
        public int ReportNumber { get; set; }

        /// <summary>
        /// Номер первого чека продаж за смену
        /// </summary>
        [Newtonsoft.Json.JsonProperty("FirstDocNumber")]
        public int FirstDocNumber { get; set; }

        /// <summary>
        /// Статус сервиса аннулирования сертификата открытого ключа СОК
        /// </summary>
        [Newtonsoft.Json.JsonProperty("RevocationServiceStatus")]
        public string RevocationServiceStatus { get; set; }

        /// <summary>
        /// Статус сервиса отправки документов
        /// </summary>
        [Newtonsoft.Json.JsonProperty("DocumentsSenderStatus")]
        public string DocumentsSenderStatus { get; set; }

        /// <summary>
        /// Срок действия сертификата открытого ключа СОК
        /// </summary>
        [Newtonsoft.Json.JsonProperty("CertExpDate")]
        public string CertExpDate { get; set; }

        /// <summary>
        /// Признак смены
        /// </summary>
        [Newtonsoft.Json.JsonProperty("IsBlocked")]
        public bool IsBlocked { get; set; }

        /// <summary>
        /// Text that goes with IsBlocked.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("BlockedText")]
        public string BlockedText { get; set; }

        /// <summary>
        /// Ссылка на сервис электронных чеков
        /// </summary>
        [Newtonsoft.Json.JsonProperty("ElCheckDefaultUrl")]
        public string ElCheckDefaultUrl { get; set; }

        /// <summary>
        /// Возраст самого старого неотправленного документа (в сек.)
        /// -1 если таких документов нет
        /// </summary>
        [Newtonsoft.Json.JsonProperty("OldestDocumentAge")]
        public decimal OldestDocumentAge { get; set; }

        /// <summary>
        /// Максимально возможный размер документа в байтах
        /// </summary>
        [Newtonsoft.Json.JsonProperty("DocumentMaxLength")]
        public long DocumentMaxLength { get; set; }

        /// <summary>
        /// Доступный процент памяти, в процентах
        /// 0 - память полная, 100 - память полностью свободна
        /// </summary>
        [Newtonsoft.Json.JsonProperty("SkoMemAvailPrc")]
        public decimal SkoMemAvailPrc { get; set; }

        /// <summary>
        /// Тип Среды
        /// </summary>
        [Newtonsoft.Json.JsonProperty("SkoType"), JsonConverter(typeof(StringEnumConverter))]
        public SkoType SkoType { get; set; }
    }
}
