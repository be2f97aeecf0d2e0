using System;
using System.Data;
using System.Data.SqlTypes;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.ProcessingCenter.Settings;

namespace QuaneRen.MP2003.ProcessingCenter.SettingsDbAccess
{
    /// <summary>
    /// Реализует функции преобразования пользовательских профилей из 
    /// <see cref="QuaneRen.MP2003.DS.TablesTost.TyypUserProfileStuRow"/>
    /// в <see cref="UserProfile"/> и наоборот.
    /// </summary>
    class UserProfileMapper
    {
        #region Private fields

        /// <summary>
        /// Id корневого профиля.
        /// </summary>
        static readonly int rootProfileId;
        /// <summary>
        /// Стартовая схема таблицы.
        /// </summary>
        static readonly DataTable profileSettingsTable;

        #endregion

        #region Constructors

        /// <summary>
        /// The schema is built once per type and is never filled; callers get copies through Clone,
        /// so instances never share rows.
        /// </summary>
        static UserProfileMapper()
        {
            // создание копии схемы таблицы
            profileSettingsTable = new DataTable(SyncConst.DataPumpConfig.TableName);

            var keyColumn = new DataColumn(
                SyncConst.DataPumpConfig.Key, typeof(string));

            var profileColumn = new DataColumn(
                SyncConst.DataPumpConfig.ProfileID, typeof(int));

            var valueColumn = new DataColumn(
                SyncConst.DataPumpConfig.Value, typeof(string));

            // Key, profile id and value columns are the columns that AddRow and GetSettingsRow
            // address by name.
            profileSettingsTable.Columns.Add(keyColumn);
            profileSettingsTable.Columns.Add(profileColumn);
            profileSettingsTable.Columns.Add(valueColumn);
        }

        /// <summary>
        /// Инициализирует экземпляр класса.
        /// </summary>
        public UserProfileMapper() { }

        #endregion

        #region Public methods

        /// <summary>
        /// Преобразует данные из профиля пользователя в
        /// экземпляр класса <see cref="UserProfile"/>.
        /// </summary>
        /// <param name="profileId">Id профиля.</param>
        /// <param name="profileName">Имя профиля.</param>
        /// <param name="table">Таблица с настройками.</param>
        /// <returns></returns>
        public UserProfile GetProfile(int profileId, string profileName, DataTable table)
        {
            // profileId is an int and needs no check; it is compared with rootProfileId to set the
            // root flag.
            if (profileName == null) throw new ArgumentNullException("profileName");
            if (table == null) throw new ArgumentNullException("table");

            // создание профиля
            var profile = new UserProfile(profileId, profileName,
                profileId == rootProfileId);

            // получение количества записей в таблице запроса
            var row = GetSettingsRow(table, SyncConst.DataPumpConfig.DataQuant);

            // As with the synchronization settings, a missing key leaves the UserProfile default
            // in place.
            if (row != null)
                profile.RecordLimit = GetIntegerValue(row);

            // получение времени соединения
            row = GetSettingsRow(table, SyncConst.DataPumpConfig.PingTime);

            if (row != null)
                profile.PingTime = GetIntegerValue(row);

            // получение времени ожидания ответа
            row = GetSettingsRow(table, SyncConst.DataPumpConfig.ReplyTimeout);

            if (row != null)
                profile.ReplyTimeout = GetIntegerValue(row);

            // получение времени блокирования таблицы
            row = GetSettingsRow(table, SyncConst.DataPumpConfig.ErrorBlockingTime);

            if (row != null)
                profile.ErrorBlockingTime = GetIntegerValue(row);

            // получение количества попыток соединения
            row = GetSettingsRow(table, SyncConst.DataPumpConfig.NumReconnect);

            if (row != null)
                profile.ReconnectLimit = GetIntegerValue(row);

            // получение периода обработки запросов из директории
            row = GetSettingsRow(table, SyncConst.DataPumpConfig.PacketsInterval);

            if (row != null)
                profile.PacketsInterval = GetIntegerValue(row);

            // максимум пакетов за раз при обработке запросов из директории
            row = GetSettingsRow(table, SyncConst.DataPumpConfig.DirMaxPackets);

            if (row != null)
                profile.DirPacketsLimit = GetIntegerValue(row);

            // The returned profile is a root profile only when profileId equals rootProfileId.
            return profile;
        }

        /// <summary>
        /// Записывает локальные настройки профиля в таблицу.
        /// </summary>
        /// <param name="profile">Профиль.</param>
        /// <returns>
        /// Таблица с настройками профиля.
        /// </returns>
        public DataTable GetSettingsTable(UserProfile profile)
        {
            if (profile == null) throw new ArgumentNullException("profile");

            // Only a root profile may be turned into a settings table; any other profile throws
            // before anything is built.
            if (!profile.RootFlag) throw new InvalidOperationException(
                CultureStrings.OnlyRootProfileCanBeSaved);

            // Clone copies only the schema, so every call starts from an empty table with the
            // three columns.
            var table = profileSettingsTable.Clone();

            // добавление настроек из контейнера в таблицу
            AddRow(table, profile.ProfileId,
                SyncConst.DataPumpConfig.DataQuant, profile.RecordLimit);

            AddRow(table, profile.ProfileId,
                SyncConst.DataPumpConfig.PingTime, profile.PingTime);

            AddRow(table, profile.ProfileId,
                SyncConst.DataPumpConfig.ReplyTimeout, profile.ReplyTimeout);

            AddRow(table, profile.ProfileId,
                SyncConst.DataPumpConfig.ErrorBlockingTime, 
                profile.ErrorBlockingTime);

            AddRow(table, profile.ProfileId,
                SyncConst.DataPumpConfig.NumReconnect, profile.ReconnectLimit);

            AddRow(table, profile.ProfileId,
                SyncConst.DataPumpConfig.PacketsInterval, profile.PacketsInterval);

            AddRow(table, profile.ProfileId,
                SyncConst.DataPumpConfig.DirMaxPackets, profile.DirPacketsLimit);

            return table;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Every value is stored as text in the Value column, and GetIntegerValue parses it back on
        /// load.
        /// </summary>
        private void AddRow(DataTable table, int profileId,
            string keyValue, int value)
        {
            var row = table.NewRow();

            // заполнение строки данными
            row[SyncConst.DataPumpConfig.Key] = keyValue;
            row[SyncConst.DataPumpConfig.ProfileID] = profileId;

            // запись в таблицу параметров в текстовом формате
            row[SyncConst.DataPumpConfig.Value] = value.ToString();

            // добавить новую строку в таблицу
            table.Rows.Add(row);
        }

        /// <summary>
        /// Преобразует значение из строки таблицы с настройками в целочисленный
        /// формат.
        /// </summary>
        /// <param name="row">Строка.</param>
        /// <returns>Значение.</returns>
        /// <exception cref="MappingConvertException">
        ///     Ошибка при преобразовании значения строки.
        /// </exception>
        int GetIntegerValue(DataRow row)
        {
            try
            {
                // Convert.ToInt32 throws on text that is not a number or on a DBNull value, and an
                // empty string is not a valid number either; the catch turns any of these into a
                // MappingConvertException.
                return Convert.ToInt32(row[SyncConst.DataPumpConfig.Value]);
            }
            catch (Exception exc)
            {
                // The key of this table is text, so the exception carries the row's integer
                // profile id.
                throw new MappingConvertException(
                    Convert.ToInt32(row[SyncConst.DataPumpConfig.ProfileID]), exc);
            }
        }

        /// <summary>
        /// Осуществляет поиск нужной строки в таблице настроек профиля
        /// пользователя.
        /// </summary>
        /// <param name="table">Таблица.</param>
        /// <param name="keyValue">Значение ключа.</param>
        /// <returns>Найденный экземпляр класа <see cref="DataRow"/>.</returns>
        /// <exception cref="ArgumentNullException">
        ///     Значение параметра <paramref name="table"/> равно null.
        /// </exception>
        DataRow GetSettingsRow(DataTable table, string keyValue)
        {
            if (table == null) throw new ArgumentNullException("table");

            // The key value is placed inside single quotes in the filter expression, so a key that
            // contains a quote changes the expression.
            var rows = table.Select(string.Format("{0} = '{1}'",
                SyncConst.DataPumpConfig.Key, keyValue));
            
            // возвращается первая найденная строка
            return rows.Length > 0 ? rows[0] : null;
        }

        #endregion
    }
}
