/*
 * Device and shift status with the same fields, in the same order, as InfoRespDto but without JSON
 * attributes. It includes the shift state, document counters, certificate and sender status,
 * unsent-document age, memory use and environment type.
 */
using System;
using System.Collections.Generic;

namespace TitanPOS_V2.Model
{
    [Serializable]
    public class PksInfo
    {
        public bool Mark { get; set; }
        public bool ShiftOpened { get; set; }
        public int DocsCount { get; set; }
        public string Serial { get; set; }
        public string RegisterId { get; set; }
        public string Model { get; set; }
        public string OrganizationName { get; set; }
        public long Unp { get; set; }
        public string Version { get; set; }
        public string Cashier { get; set; }
        public decimal TotalSum { get; set; }
        public Dictionary<string, decimal> CashInAll { get; set; }
        public int DocNumber { get; set; }
        public int ReportNumber { get; set; }
        public int FirstDocNumber { get; set; }
        public string RevocationServiceStatus { get; set; }
        public string DocumentsSenderStatus { get; set; }
        /// <summary>
        /// Kept as text, not parsed into a DateTime.
        /// </summary>
        public string CertExpDate { get; set; }
        public bool IsBlocked { get; set; }
        /// <summary>
        /// Text that goes with IsBlocked.
        /// </summary>
        public string BlockedText { get; set; }
        public string ElCheckDefaultUrl { get; set; }
        /// <summary>
        /// Age in seconds of the oldest unsent document; -1 when there is none, as in InfoRespDto.
        /// </summary>
        public decimal OldestDocumentAge { get; set; }
        public long DocumentMaxLength { get; set; }
        /// <summary>
        /// Percent of SKO memory free: 0 means full and 100 means empty.
        /// </summary>
        public decimal SkoMemAvailPrc { get; set; }
        public SkoType SkoType { get; set; }
    }
}
