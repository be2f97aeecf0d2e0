/*
 * Holds the cash-desk plugin's settings on top of the common BasicSettings: the SCD service
 * connection, the cash desk id, the session limit and closing rules, the sale area, the cash
 * profile and the printer. Fields carry the defaults used when a setting has no stored row. Clone
 * copies these values into a new instance after the base class has copied its own part.
 */
using System;

using QuaneRen.MP2003.Wrappers;

using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.SettingsSupport;


namespace QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.Settings
{
    [Serializable]
    class MPCashDeskPluginSettings : BasicSettings, ICloneable 
    {
        #region Public ctor
        /// <summary>
        /// All defaults come from the field initializers below. In particular, SessionsCount,
        /// SAreaId and CashProfileId start at 0 and AllowSessionClosing starts false.
        /// </summary>
        public MPCashDeskPluginSettings() {}
        #endregion

        #region Public props

        public string RestaurantServiceAddress
        {
            get { return restaurantServiceAddress; }
            set { restaurantServiceAddress = value; }
        }

        /// <summary>
        /// Defaults to 2011. No range check is made here.
        /// </summary>
        public int RestaurantServicePort
        {
            get { return restaurantServicePort; }
            set { restaurantServicePort = value; }
        }

        /// <summary>
        /// Stored in milliseconds. The default is 30 * 1000 = 30000.
        /// </summary>
        public int RestaurantRequestTimeout
        {
            get { return restaurantRequestTimeout; }
            set { restaurantRequestTimeout = value; }
        }

        /// <summary>
        /// Defaults to 100. UserSessionImplementation adds each cashier's id to this value.
        /// </summary>
        public int CashDeskId
        {
            get { return cashDeskId; }
            set { cashDeskId = value; }
        }

        /// <summary>
        /// Задает максимальное количество одновременно
        /// подключенных кассиров.
        /// </summary>
        public int SessionsCount
        {
            get { return sessionsCount; }
            // Negative values throw ArgumentOutOfRangeException, so a negative number stored in
            // the database fails SettingsMapper.GetSettings. Zero is accepted.
            set
            {
                if (value < 0)
                    throw new ArgumentOutOfRangeException();
                sessionsCount = value;
            }
        }

        /// <summary>
        /// Свойство, используемое для передачи идентификатора
        /// площадки в OnlineService через RestaurantManager
        /// </summary>
        public int SAreaId
        {
            get { return sAreaId; }
            set { sAreaId = value; }
        }
        public int CashProfileId
        {
            get { return cashProfileId; }
            set { cashProfileId = value; }
        }

        /// <summary>
        /// Задает информацию, относящуюся к принтеру.
        /// </summary>
        public DeviceSettingsInfo Printer
        {
            get { return printer; }
            set { printer = value; }
        }

        public bool AllowSessionClosing
        {
            get { return allowSessionClosing; }
            set { allowSessionClosing = value; }
        }
        public int OutOfUseLimitBeforeSessionClosing
        {
            get { return outOfUseLimitBeforeSessionClosing; }
            set { outOfUseLimitBeforeSessionClosing = value; }
        }

        #endregion

        #region Public methods
        /// <summary>
        /// Builds a new instance and lets base.Clone fill the BasicSettings part before the fields
        /// of this class are copied.
        /// </summary>
        public override object Clone()
        {
            MPCashDeskPluginSettings result = new MPCashDeskPluginSettings();

            base.Clone(result);

            result.restaurantServiceAddress = restaurantServiceAddress;
            result.restaurantServicePort = restaurantServicePort;
            result.restaurantRequestTimeout = restaurantRequestTimeout;

            result.cashDeskId = cashDeskId;
            result.sessionsCount = sessionsCount;

            result.sAreaId = sAreaId;
            result.cashProfileId = cashProfileId;

            // Only the reference is copied, so the clone and the original share one
            // DeviceSettingsInfo. Changing the printer's properties through either object is seen
            // by both.
            result.printer = printer;
            result.allowSessionClosing = allowSessionClosing;
            result.outOfUseLimitBeforeSessionClosing = outOfUseLimitBeforeSessionClosing;

            return result;
        }
        #endregion

        #region Private fields
        private int sessionsCount;
        private int sAreaId;
        private int cashProfileId;
        private bool allowSessionClosing;

        // Используемый адрес сервиса SCD.
        private string restaurantServiceAddress =
            "127.0.0.1";
        // Используемый порт сервиса SCD.
        private int restaurantServicePort = 
            2011;
        // Используемый таймаут к сервису SCD.
        private int restaurantRequestTimeout = 
            30*1000; // 30 сек

        // Машинный id данной кассы.
        private int cashDeskId = 100;

        private DeviceSettingsInfo printer = new DeviceSettingsInfo();

        /// <summary>
        /// In the same millisecond unit as the timeout: 2 * 60 * 1000 = 120000.
        /// </summary>
        private int outOfUseLimitBeforeSessionClosing = 
            2*60*1000; // 2 минуты
        #endregion
    }
}
