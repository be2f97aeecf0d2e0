using System;

namespace TerminalOnlineCertificatesSco
{
    /// <summary>
    /// Класс Оплаты
    /// </summary>
    public class Payment
    {
        /// <summary>
        /// Номер сертификата
        /// </summary>
        public string CertificateKey { get; set; }

        /// <summary>
        /// Сумма оплаты
        /// </summary>
        public int PaymentSum { get; set; }

        /// <summary>
        /// Дата платежа
        /// </summary>
        public DateTime PaymentDate { get; set; }

        /// <summary>
        /// Идентификатор магазина
        /// </summary>
        public int SareaId { get; set; }

        /// <summary>
        /// Идентификатор кассового места
        /// </summary>
        public int CashDeskId { get; set; }

        /// <summary>
        /// Идентификатор сессии
        /// </summary>
        public int SessId { get; set; }

        /// <summary>
        /// Номер чека
        /// </summary>
        public int SrecNumber { get; set; }
    }
}
