/*
 * Converts between MPCashDeskPluginSettings and a DataSet whose first table stores one key/value
 * row per setting, with keys taken from SettingsContants. GetSettings starts from a new settings
 * object and overwrites only the properties whose key has a row, so missing rows keep their
 * defaults. CreateSettingsDataSet writes a fixed set of rows for the same keys. Every read and
 * write goes through one MapperHelper that is configured with the table and column names.
 */
using System;
using System.Data;

using QuaneRen.MP2003.CommonUnits.SettingsMapping;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.SettingsSupport;


namespace QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.Settings
{
    internal class SettingsMapper
    {
        #region Public ctor
        public SettingsMapper()
        {

        }
        #endregion

        #region Public mothods
        /// <summary>
        /// Метод создает настройки плагина
        /// из данных в базе данных.
        /// </summary>
        /// <param name="dataSet">Даные о настройках.</param>
        /// <returns>Настройки плагина.</returns>
        public MPCashDeskPluginSettings GetSettings(DataSet dataSet)
        {
            // Only the first table is read. A DataSet with no tables makes Tables[0] throw
            // IndexOutOfRangeException.
            if (dataSet == null)
                throw new ArgumentNullException("dataSet");
            DataTable table = dataSet.Tables[0];

            MPCashDeskPluginSettings result =
                new MPCashDeskPluginSettings();

            // Обработка общих записей.
            result.UseUserSessionStorageMonitor = true;

            // GetSettingRow returns null when the key is absent, and each null check below skips
            // the assignment so the property keeps its default value.
            DataRow dataRow = helper.GetSettingRow(
                table,
                SettingsContants.UserSessionStorageMonitorTimerPeriod
                );
            if (dataRow != null)
            {
                result.UserSessionStorageMonitorTimerPeriod =
                    helper.GetIntegerValue(dataRow);
            }
            dataRow = helper.GetSettingRow(
                table,
                SettingsContants.UseUserSessionGlobalLifePeriod
                );
            if (dataRow != null)
            {
                result.UseUserSessionGlobalLifePeriod = helper.GetBooleanValue(dataRow);
            }
            dataRow = helper.GetSettingRow(
                table,
                SettingsContants.UserSessionGlobalLifePeriod
                );
            if (dataRow != null)
            {
                result.UserSessionGlobalLifePeriod = helper.GetIntegerValue(dataRow);
            }

            // Both use flags are set to true whatever the database holds, and
            // CreateSettingsDataSet writes no row for them.
            result.UseUserOutOfUseLifePeriod = true;
            dataRow = helper.GetSettingRow(
                table,
                SettingsContants.UserOutOfUseLifePeriod
                );
            if (dataRow != null)
            {
                int userOutOfUseLifePeriod = helper.GetIntegerValue(dataRow);
                // Values above the BasicSettings maximum are cut down to that maximum instead of
                // being rejected. Smaller values, zero included, are stored as they are.
                if (userOutOfUseLifePeriod >
                    QuaneRen.MP2003.WebGate.Plugin.WebPartCore.SettingsSupport.BasicSettings.UserOutOfUseLifePeriodMaxValue
                    )
                {
                    userOutOfUseLifePeriod =
                        QuaneRen.MP2003.WebGate.Plugin.WebPartCore.SettingsSupport.BasicSettings.UserOutOfUseLifePeriodMaxValue;
                }
                result.UserOutOfUseLifePeriod = userOutOfUseLifePeriod;
            }

            // Обработка записей относительно SCD.
            dataRow = helper.GetSettingRow(
                table,
                SettingsContants.RestaurantServiceAddress
                );
            if (dataRow != null)
            {
                result.RestaurantServiceAddress = helper.GetStringValue(dataRow);
            }
            dataRow = helper.GetSettingRow(
                table,
                SettingsContants.RestaurantServicePort
                );
            if (dataRow != null)
            {
                result.RestaurantServicePort = helper.GetIntegerValue(dataRow);
            }
            dataRow = helper.GetSettingRow(
                table,
                SettingsContants.RestaurantRequestTimeout
                );
            if (dataRow != null)
            {
                result.RestaurantRequestTimeout = helper.GetIntegerValue(dataRow);
            }

            // Обработка записи относительно номера
            // кассы для SCD.
            dataRow = helper.GetSettingRow(
                table,
                SettingsContants.CashDeskId
                );
            if (dataRow != null)
            {
                result.CashDeskId = helper.GetIntegerValue(dataRow);
            }

            // Обработка записи относительно количества
            // подключаемых сессий.
            dataRow = helper.GetSettingRow(
                table,
                SettingsContants.SessionsCount
                );
            if (dataRow != null)
            {
                // A negative stored value throws ArgumentOutOfRangeException from the property
                // setter, which aborts the whole load.
                result.SessionsCount = helper.GetIntegerValue(dataRow);
            }


            dataRow = helper.GetSettingRow(
                table,
                SettingsContants.SAreaId
            );
            if (dataRow != null)
            {
                result.SAreaId = helper.GetIntegerValue(dataRow);
            }

            dataRow = helper.GetSettingRow(
                table,
                SettingsContants.CashProfileId
            );
            if (dataRow != null)
            {
                result.CashProfileId = helper.GetIntegerValue(dataRow);
            }

            // Обработка записи, относящейся к принтеру.
            dataRow = helper.GetSettingRow(
                table,
                SettingsContants.Printer
                );
            if (dataRow != null)
            {
                // The stored string is decoded from Base64 and deserialized through the restricted
                // binder. Bad text or a rejected type throws, which aborts the load.
                result.Printer = DeviceSettingsInfo.FromBase64String(helper.GetStringValue(dataRow));
            }

            dataRow = helper.GetSettingRow(
                table,
                SettingsContants.AllowSessionClosing
                );
            if (dataRow != null)
            {
                result.AllowSessionClosing =
                    helper.GetBooleanValue(dataRow);
            }

            dataRow = helper.GetSettingRow(
                table,
                SettingsContants.OutOfUseLimitBeforeSessionClosing
                );
            if (dataRow != null)
            {
                result.OutOfUseLimitBeforeSessionClosing =
                    helper.GetIntegerValue(dataRow);
            }

            dataRow = helper.GetSettingRow(
                table,
                SettingsContants.DbPoolMaxSize
                );
            if (dataRow != null)
            {
                result.DbPoolMaxSize =
                    helper.GetIntegerValue(dataRow);
            }

            dataRow = helper.GetSettingRow(
                table,
                SettingsContants.UseDbPoolMonitorPeriod
                );
            if (dataRow != null)
            {
                result.UseDbPoolMonitorPeriod =
                    helper.GetBooleanValue(dataRow);
            }

            dataRow = helper.GetSettingRow(
                table,
                SettingsContants.DbPoolMonitorPeriod
                );
            if (dataRow != null)
            {
                result.DbPoolMonitorPeriod =
                    helper.GetIntegerValue(dataRow);
            }

            dataRow = helper.GetSettingRow(
                table,
                SettingsContants.DbAccessorOutUseTimeLimit
                );
            if (dataRow != null)
            {
                result.DbAccessorOutUseTimeLimit =
                    helper.GetIntegerValue(dataRow);
            }

            return result;
        }

        /// <summary>
        /// Создает DataSet, который можно записывать в
        /// базу данных.
        /// </summary>
        /// <param name="settings">Настройки плагина.</param>
        /// <returns>DataSet</returns>
        public DataSet CreateSettingsDataSet(MPCashDeskPluginSettings settings)
        {
            // The helper creates the table layout, so its key and value columns match what
            // GetSettingRow reads back. Passing this DataSet to GetSettings therefore reads this
            // table as Tables[0].
            DataTable table = helper.CreateSettingsTable();
            DataSet result = new DataSet();

            result.Tables.Add(table);

            // Добавление записей общий параметров, используемых для управления
            // сессиями.
            helper.AddRow(
                SettingsContants.UserSessionStorageMonitorTimerPeriod,
                settings.UserSessionStorageMonitorTimerPeriod, table);
            helper.AddRow(
                SettingsContants.UseUserSessionGlobalLifePeriod,
                settings.UseUserSessionGlobalLifePeriod, table);
            helper.AddRow(
                SettingsContants.UserSessionGlobalLifePeriod,
                settings.UserSessionGlobalLifePeriod, table);
            // The value is written as it is; the clamp to the maximum applies only when reading.
            helper.AddRow(
                SettingsContants.UserOutOfUseLifePeriod,
                settings.UserOutOfUseLifePeriod, table);

            // Добавление записей относительно сервиса SCD.
            helper.AddRow(
                SettingsContants.RestaurantServiceAddress,
                settings.RestaurantServiceAddress, table);
            helper.AddRow(
                SettingsContants.RestaurantServicePort,
                settings.RestaurantServicePort, table);
            helper.AddRow(
                SettingsContants.RestaurantRequestTimeout,
                settings.RestaurantRequestTimeout, table);

            // Добавление записи относительно
            // номера кассы для SCD.
            helper.AddRow(
                SettingsContants.CashDeskId,
                settings.CashDeskId, table);

            // Добавление записи, относящейся к количеству
            // подключаемых сессий.
            helper.AddRow(
                SettingsContants.SessionsCount,
                settings.SessionsCount, table);

            helper.AddRow(
                SettingsContants.SAreaId,
                settings.SAreaId, table);
            helper.AddRow(
                SettingsContants.CashProfileId,
                settings.CashProfileId, table);

            // Добавление записи, относящейся к принтеру.
            helper.AddRow(
                SettingsContants.Printer,
                DeviceSettingsInfo.ToBase64String(settings.Printer),
                table);

            helper.AddRow(
                SettingsContants.AllowSessionClosing,
                settings.AllowSessionClosing,
                table);
            helper.AddRow(
                SettingsContants.OutOfUseLimitBeforeSessionClosing,
                settings.OutOfUseLimitBeforeSessionClosing,
                table);

            helper.AddRow(
                SettingsContants.DbPoolMaxSize,
                settings.DbPoolMaxSize,
                table);
            helper.AddRow(
                SettingsContants.UseDbPoolMonitorPeriod,
                settings.UseDbPoolMonitorPeriod,
                table);
            helper.AddRow(
                SettingsContants.DbPoolMonitorPeriod,
                settings.DbPoolMonitorPeriod,
                table);
            helper.AddRow(
                SettingsContants.DbAccessorOutUseTimeLimit,
                settings.DbAccessorOutUseTimeLimit,
                table);

            return result;
        }
        #endregion

        #region private fields
        /// <summary>
        /// The column names and the table name are fixed here. Stored data must use "KeyField",
        /// "ValueField" and "SettingsTable", or GetSettingRow finds no rows.
        /// </summary>
        MapperHelper helper = new MapperHelper(
            "KeyField", "ValueField", "SettingsTable");
        #endregion
    }
}
