/*
 * Integer keys that identify each setting's row in the settings table, where SettingsMapper uses
 * them as the key value for both reading and writing. Each key must stay unique and unchanged,
 * otherwise rows already stored would be read back into the wrong property or not found at all.
 */
namespace QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.Settings
{
    internal static class SettingsContants
    {
        // Используемые константы для записи и чтения значений
        // из базы данных.

        // Общие настройки сервиса.
        public static readonly int UserSessionStorageMonitorTimerPeriod = 2;
        public static readonly int UseUserSessionGlobalLifePeriod = 3;
        public static readonly int UserSessionGlobalLifePeriod = 4;
        public static readonly int UserOutOfUseLifePeriod = 6;

        // Параметры БД.
        public static readonly int DBType = 7;
        public static readonly int ServerLocation = 8;
        public static readonly int DBName = 9;
        public static readonly int Login = 10;
        public static readonly int Password = 11;

        // Параметры связи с SCD.
        public static readonly int RestaurantServiceAddress = 12;
        public static readonly int RestaurantServicePort = 13;
        public static readonly int RestaurantRequestTimeout = 14;

        // Номер кассы для SCD
        public static readonly int CashDeskId = 15;

        /// <summary>
        /// This key is separate from CashProfileId (27). SettingsMapper reads and writes only key
        /// 27 for the cash profile.
        /// </summary>
        public static readonly int ProfileId = 17;

        // Количество подключенных сессий одновременно
        public static readonly int SessionsCount = 18;
        public static readonly int AllowSessionClosing = 19;
        public static readonly int OutOfUseLimitBeforeSessionClosing = 20;

        public static readonly int DbPoolMaxSize = 21;
        public static readonly int UseDbPoolMonitorPeriod = 22;
        public static readonly int DbPoolMonitorPeriod = 23;
        public static readonly int DbAccessorOutUseTimeLimit = 24;
        public static readonly int SAreaId = 25;

        /// <summary>
        /// The row under this key holds the printer's DeviceSettingsInfo as a Base64 string, not a
        /// number.
        /// </summary>
        public static readonly int Printer = 26;

        public static readonly int CashProfileId = 27;
    }
}
