/*
 * Keeps the token, order number and shift strings in a PostgreSQL table REPORTINFO_STR keyed by
 * integer. The constructor splits the srvLocation setting into host and port, opens nothing yet,
 * and creates the table if pg_tables lacks it. Properties go through GetValue and SetValue, and
 * each opens the shared NpgsqlConnection, runs its commands and closes it in a finally block.
 * Unlike the other managers, reads here return an empty string, never null, when nothing is
 * stored.
 */
namespace OplatiBank.DataBase
{
    using System;
    using System.Data;
    using Npgsql;
    using QuaneRen.Globals;

    public class PgSqlDbManager : IDbManager
    {
        private readonly NpgsqlConnection _db;

        private const int TokenId = 1;
        private const int OrderNumberId = 2;
        private const int ShiftId = 3;

        public PgSqlDbManager()
        {
            // srvLocation may carry a port after a colon. For example, "dbhost:6543" gives host
            // "dbhost" and port "6543", while "dbhost" alone keeps the default port 5432.
            var tmp = FileSettings.GetString("srvLocation").Split(':');
            var host = tmp[0];
            var port = "5432";
            if (tmp.Length > 1)
            {
                port = tmp[1];
            }
            // COMMANDTIMEOUT=0 lets commands run without a time limit.
            _db = new NpgsqlConnection("Database=" + FileSettings.GetString("dbName") + ";Host = " + host + "; Port = " + port + ";User ID="
                                       + FileSettings.GetString("login") + ";Password=" + FileSettings.GetString("psw") + ";COMMANDTIMEOUT=0");

            CreateTable();
        }

        public string Token
        {
            get => GetValue(TokenId);
            set => SetValue(TokenId, value);
        }

        public string OrderNumber
        {
            get => GetValue(OrderNumberId);
            set => SetValue(OrderNumberId, value);
        }

        public string Shift
        {
            get => GetValue(ShiftId);
            set => SetValue(ShiftId, value);
        }

        public void DeleteOrderNumber()
        {
            Delete(OrderNumberId);
        }

        private string GetValue(int id)
        {
            // Starts as an empty string, so a missing row returns an empty string, not null.
            var token = string.Empty;

            try
            {
                _db.Open();
                using (var cmd = new NpgsqlCommand("SELECT VALUE_STR " +
                                               " FROM REPORTINFO_STR " +
                                               " WHERE REPORTID = @REPORTID", _db))
                {
                    cmd.Parameters.AddWithValue("@REPORTID", id);

                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // A NULL column value also maps to an empty string; if several rows
                            // match, the last one read is returned.
                            token = reader.IsDBNull(0) ? string.Empty : reader.GetString(0);
                        }
                    }
                }
            }
            finally
            {
                if (_db.State != ConnectionState.Closed)
                {
                    _db.Close();
                }
            }

            return token;
        }

        /// <summary>
        /// Does an insert-or-update on the key: the UPDATE runs first, and the INSERT runs only if
        /// no row was changed. Setting Shift twice thus leaves one row with REPORTID 3 holding the
        /// second value.
        /// </summary>
        private void SetValue(int id, string token)
        {
            try
            {
                _db.Open();
                using (var cmd = new NpgsqlCommand("UPDATE REPORTINFO_STR " +
                                               " SET VALUE_STR = @VALUE_STR" +
                                               " WHERE REPORTID = @REPORTID ", _db))
                {
                    cmd.Parameters.AddWithValue("@REPORTID", id);
                    cmd.Parameters.AddWithValue("@VALUE_STR", token);

                    if (cmd.ExecuteNonQuery() == 0)
                    {
                        using (var createNewToken = new NpgsqlCommand("INSERT INTO REPORTINFO_STR(REPORTID, VALUE_STR) " +
                                                          "VALUES (@REPORTID, @VALUE_STR)", _db))
                        {
                            createNewToken.Parameters.AddWithValue("@REPORTID", id);
                            createNewToken.Parameters.AddWithValue("@VALUE_STR", token);
                            createNewToken.ExecuteNonQuery();
                        }
                    }
                }
            }
            finally
            {
                if (_db.State != ConnectionState.Closed)
                {
                    _db.Close();
                }
            }
        }

        private void CreateTable()
        {
            try
            {
                var isExists = false;

                _db.Open();
                // The name is searched in lower case because PostgreSQL folds the unquoted
                // REPORTINFO_STR of the CREATE below to reportinfo_str.
                using (var cmdGetTables = new NpgsqlCommand("SELECT tablename FROM pg_tables WHERE tablename = 'reportinfo_str'", _db))
                using (var getTablesNamesReader = cmdGetTables.ExecuteReader())
                {
                    while (getTablesNamesReader.Read())
                    {
                        isExists = true;
                    }
                }

                if (!isExists)
                {
                    using (var cmd =
                           new NpgsqlCommand("CREATE TABLE REPORTINFO_STR ( REPORTID integer NOT NULL, VALUE_STR character varying(1024) NOT NULL)",
                                             _db))
                    {
                        cmd.ExecuteNonQuery();
                    }
                }
            }
            finally
            {
                if (_db.State != ConnectionState.Closed)
                {
                    _db.Close();
                }
            }
        }

        /// <summary>
        /// Removes all rows with the key; afterwards GetValue for that key returns an empty string.
        /// </summary>
        private void Delete(int id)
        {
            try
            {
                _db.Open();
                using (var cmd = new NpgsqlCommand("DELETE FROM REPORTINFO_STR" +
                                               " WHERE REPORTID = @REPORTID ", _db))
                {
                    cmd.Parameters.AddWithValue("@REPORTID", id);
                    cmd.ExecuteNonQuery();
                }
            }
            finally
            {
                if (_db.State != ConnectionState.Closed)
                {
                    _db.Close();
                }
            }
        }
    }
}
