using QuaneRen.Devices;

namespace QuaneRen.MP2003.Wrappers
{
    /// <summary>
    /// Настройка устройства
    /// </summary>
    public class DeviceSettingInfo
    {
        /// <summary>
        /// Наименование устройства
        /// </summary>
        public string DeviceName { get; set; }
        /// <summary>
        /// Полное наименование устройства (Драйвер/наименование)
        /// </summary>
        public string DeviceFullName { get; set; }
        /// <summary>
        /// Порт устройства
        /// </summary>
        public Port Port { get; set; }
        /// <summary>
        /// Настройки
        /// </summary>
        public string Settings { get; set; }
    }

    /// <summary>
    /// Настройки устройств
    /// </summary>
    public class DevicesSettingInfo
    {
        /// <summary>
        /// Настройка чекового принтера
        /// </summary>
        public DeviceSettingInfo PrinterSettings { get; set; }
        /// <summary>
        /// Настройка банковского терминала
        /// </summary>
        public DeviceSettingInfo BankTerminalSettings { get; set; }
        /// <summary>
        /// Настройка бонусного терминала
        /// </summary>
        public DeviceSettingInfo BonusTerminalSettings { get; set; }
        /// <summary>
        /// Настройка телефонного QR терминала
        /// </summary>
        public DeviceSettingInfo PhoneQrTerminalSettings { get; set; }
        /// <summary>
        /// Настройка кассового QR терминала
        /// </summary>
        public DeviceSettingInfo CashQrTerminalSettings { get; set; }
        /// <summary>
        /// Настройка терминала сертификатов
        /// </summary>
        public DeviceSettingInfo CertificateTerminalSettings { get; set; }
        /// <summary>
        /// Настройка принтера для отчетов
        /// </summary>
        public DeviceSettingInfo PrinterReportSettings { get; set; }
    }
}
