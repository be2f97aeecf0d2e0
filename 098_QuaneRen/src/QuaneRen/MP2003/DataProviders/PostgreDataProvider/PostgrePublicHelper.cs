/*
 * Builds Npgsql connection strings from a DBParam and creates a new PostgreSQL database from SQL
 * script files under the application's base directory. CreateDb first runs a formatted
 * CreateDB.sql through the postgres database, then reconnects to the new database to run the
 * schema script and the data scripts chosen by system type. Every script is read as UTF-8, has its
 * line breaks turned into spaces and is sent as one command text. Npgsql errors during creation
 * are logged and rethrown as MPDbException.
 */
using System;
using System.IO;
using Npgsql;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.DataProviders.PostgreDataProvider
{
    /// <summary>
    /// Открытый класс вспом. методов для PostgreSQL
    /// </summary>
    public static class PostgrePublicHelper
    {
        /// <summary>
        /// Построение строки соединения с базой данных
        /// </summary>
        /// <param name="dbParam">Параметры подключения</param>
        /// <returns>Строка соединения</returns>
        public static string BuildConnectionString(DBParam dbParam)
        {
            // Returns null only when the type name, server location, database name and login
            // joined together are empty; otherwise a string is built even if some of these parts
            // are empty.
            if ( (dbParam.DBType.ToString() + dbParam.ServerLocation + dbParam.DBName + dbParam.Login).Length == 0 )
                return null;
            // Defaults are an empty host and port 5432. After spaces are removed, "db01:6000"
            // overwrites both slots, while "db01" overwrites only the host and keeps 5432. More
            // than one colon gives more parts than slots, and CopyTo then throws
            // ArgumentException.
            string[] LocationInfo = { "", "5432" };
            dbParam.ServerLocation.Replace(" ", "").Split(':').CopyTo(LocationInfo, 0);
            // The password is wrapped in double quotes with inner quotes doubled, so a"b becomes
            // "a""b". No database is named here, so callers append their own Database clause.
            // COMMANDTIMEOUT = 0 means Npgsql applies no command time limit, which lets long
            // scripts finish.
            return string.Format(
                                    "User ID = {0}; Password = \"{1}\"; Host = {2}; Port = {3}; COMMANDTIMEOUT = 0;",
                                    dbParam.Login,
                                    (dbParam.Password ?? "").Replace("\"", "\"\""),
                                    LocationInfo[0],
                                    LocationInfo[1]
                                   );
        }
        /// <summary>
        /// Создание базы данных PostgreSQL
        /// </summary>
        /// <param name="dbParam">Параметры подключения</param>
        /// <param name="systemType">Тип системы</param>
        public static void CreateDb(DBParam dbParam, SystemType systemType)
        {
            var path = AppDomain.CurrentDomain.BaseDirectory;
            var strConn = BuildConnectionString(dbParam);
            string scriptPath;
            // Maps the system type to its script folder. Any type not listed, CashManager
            // included, throws before anything touches the server.
            switch (systemType)
            {
                case SystemType.CenterServer:
                    scriptPath = "DataServer";
                    break;
                case SystemType.SAManager:
                    scriptPath = "SAManager";
                    break;
                case SystemType.MobileDataServer:
                    scriptPath = "MobileDataServer";
                    break;
                case SystemType.ProcessingServer:
                    scriptPath = "ProcessingServer";
                    break;
                case SystemType.ScaleManager:
                    scriptPath = "ScaleManager";
                    break;
                default:
                    throw new MPDbException("Данный тип приложения не поддерживается в PostgreSQL!");
            }

            try
            {
                // {2} is the platform directory separator, giving <base>Data/PostgreSQL/<folder>/.
                scriptPath = string.Format("{0}{2}Data{2}PostgreSQL{2}{1}{2}",
                                            path,
                                            scriptPath,
                                            Path.DirectorySeparatorChar);
                // Scripts are read as UTF-8, the encoding they ship in (and psql reads them in). Line breaks are flattened to spaces so the
                // whole file runs as a single command text.
                var script = File
                    .ReadAllText(scriptPath + "CreateDB.sql", System.Text.Encoding.UTF8)
                    .Replace("\r\n", " ");
                // CreateDB.sql is used as a format string. {0} receives the database name in
                // double quotes with inner quotes doubled, and {1} receives the login. Any literal
                // braces in that script must therefore be doubled, or Format throws.
                script = string.Format(script,"\"" + (dbParam.DBName ?? "").Replace("\"", "\"\"") + "\"", dbParam.Login);
                // Creation runs against the postgres database because the target database does not
                // exist yet. This connection is closed before the new database is opened.
                using (var conn = new NpgsqlConnection(strConn + "Database = postgres;"))
                {
                    conn.Open();
                    new NpgsqlCommand(script, conn).ExecuteNonQuery();
                }
                // Открываем базу и создаем все ее содержимое
                strConn = strConn + "Database = " + dbParam.DBName + ";";
                using (var conn = new NpgsqlConnection(strConn))
                {
                    conn.Open();

                    // The schema script comes from the type-specific folder and runs before any
                    // data script. scriptPath is then repointed to the shared CommonScript folder.
                    ExecuteScriptFile(scriptPath + "CreateShema.sql", conn);
                    scriptPath = string.Format("{0}{1}Data{1}PostgreSQL{1}CommonScript{1}",
                                                path,
                                                Path.DirectorySeparatorChar);

                    // Each type runs its own data script first and then the shared scripts in a
                    // fixed order. ProcessingServer runs only its own script, and the ScaleManager
                    // file name contains a space.
                    switch (systemType)
                    {
                        case SystemType.CenterServer:
                            ExecuteScriptFile(scriptPath + "DataServerData.sql", conn);
                            ExecuteScriptFile(scriptPath + "EventsDescription.sql", conn);
                            ExecuteScriptFile(scriptPath + "CashProfiles.sql", conn);
                            ExecuteScriptFile(scriptPath + "DataServerSAProfile.sql", conn);
                            break;
                        case SystemType.SAManager:
                            ExecuteScriptFile(scriptPath + "SAManagerData.sql", conn);
                            ExecuteScriptFile(scriptPath + "EventsDescription.sql", conn);
                            ExecuteScriptFile(scriptPath + "CashProfiles.sql", conn);
                            break;
                        case SystemType.MobileDataServer:
                            ExecuteScriptFile(scriptPath + "MobileDataServerData.sql", conn);
                            ExecuteScriptFile(scriptPath + "EventsDescription.sql", conn);
                            break;
                        case SystemType.ProcessingServer:
                            ExecuteScriptFile(scriptPath + "ProcessingServerData.sql", conn);
                            break;
                        case SystemType.ScaleManager:
                            ExecuteScriptFile(scriptPath + "ScaleManager Data.sql", conn);
                            ExecuteScriptFile(scriptPath + "EventsDescription.sql", conn);
                            break;
                        case SystemType.CashManager:
                            break;
                    }
                }
            }
            catch (NpgsqlException ex)
            {
                // Only NpgsqlException is translated here; file errors such as a missing script
                // propagate unchanged. If a later script fails, the database created above
                // remains, since nothing here drops it.
                string errDesc = PostgreBaseHelper.FormatError(ex);
                Log.Write(ex, null);
                throw new MPDbException(errDesc, ex);
            }

        }

        /// <summary>
        /// Unlike CreateDB.sql, these scripts are not passed through string.Format, so braces in
        /// them stay literal. The whole file is sent as one command on the caller's already open
        /// connection.
        /// </summary>
        private static void ExecuteScriptFile(string scriptPath, NpgsqlConnection conn)
        {
            var script = File
                     .ReadAllText(scriptPath, System.Text.Encoding.UTF8)
                     .Replace("\r\n", " ");
            new NpgsqlCommand(script, conn).ExecuteNonQuery();
        }


    }
}
