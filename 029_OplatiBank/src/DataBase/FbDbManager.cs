/*
 * Keeps three string values (token, order number, shift) in the Firebird table REPORTINFO_STR, one
 * row per fixed integer key. The constructor builds the connection string from FileSettings and
 * creates the table if it is missing, so the table is in place before any property is used. Each
 * property's getter and setter passes its own key to GetValue or SetValue, and DeleteOrderNumber
 * removes only the order number row. Every data method opens the one shared connection, runs its
 * commands and closes it again in a finally block.
 */
namespace OplatiBank.DataBase
{
    using FirebirdSql.Data.FirebirdClient;
    using QuaneRen.Globals;

    public class FbDbManager : IDbManager
    {
        private readonly FbConnection _fb;

        /// <summary>
        /// REPORTID values of the stored rows; each property reads and writes only the row with its
        /// own key.
        /// </summary>
        private const int TokenId = 1;
        private const int OrderNumberId = 2;
        private const int ShiftId = 3;

        public FbDbManager()
        {
            // Dialect 3 and UNICODE_FSS set the SQL dialect and character set, and pooling lets
            // each Open/Close pair reuse a physical connection.
            var connectionString = "data source=" + FileSettings.GetString("srvLocation") + ";initial catalog=" + FileSettings.GetString("dbName")
                                   + ";user id=" + FileSettings.GetString("login") + ";password=" + FileSettings.GetString("psw") + ";dialect=3;pooling=True;"
                                   + "character set=UNICODE_FSS";

            _fb = new FbConnection(connectionString);
            // Runs once per instance; if the check or the CREATE fails, the exception leaves the
            // constructor and no manager is built.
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

        /// <summary>
        /// Looks only at user tables (system flag 0) named REPORTINFO_STR, and any row read marks
        /// the table as present. The table is created only when no row comes back, with columns of
        /// the MP_ID and MP_STRINGCFG types.
        /// </summary>
        private void CreateTable()
        {
            try
            {
                var isExists = false;

                _fb.Open();
                using (var cmdGetTables = new FbCommand("select RDB$RELATION_NAME from RDB$RELATIONS where (RDB$SYSTEM_FLAG = 0) AND " +
                                                        "RDB$RELATION_NAME = 'REPORTINFO_STR' order by RDB$RELATION_NAME", _fb))
                using (var getTablesNamesReader = cmdGetTables.ExecuteReader())
                {
                    while (getTablesNamesReader.Read())
                    {
                        isExists = true;
                    }
                }

                if (!isExists)
                {
                    using (var cmd = new FbCommand("CREATE TABLE REPORTINFO_STR ( REPORTID MP_ID NOT NULL, VALUE_STR MP_STRINGCFG NOT NULL)", _fb))
                    {
                        cmd.ExecuteNonQuery();
                    }
                }
            }
            finally
            {
                // Runs even when a command throws, so the connection is left closed and the next
                // call can open it.
                if (_fb.State != System.Data.ConnectionState.Closed)
                {
                    _fb.Close();
                }
            }
        }

        /// <summary>
        /// Returns VALUE_STR for the key. It returns null when no row matches or the column is
        /// NULL, and if several rows share the key the last one read wins.
        /// </summary>
        private string GetValue(int id)
        {
            string token = null;

            try
            {
                _fb.Open();
                using (var cmd = new FbCommand("SELECT VALUE_STR " +
                                                 " FROM REPORTINFO_STR " +
                                                 " WHERE REPORTID = @REPORTID", _fb))
                {
                    cmd.Parameters.AddWithValue("@REPORTID", id);

                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            token = reader.IsDBNull(0) ? null : reader.GetString(0);
                        }
                    }
                }
            }
            finally
            {
                if (_fb.State != System.Data.ConnectionState.Closed)
                {
                    _fb.Close();
                }
            }

            return token;
        }

        /// <summary>
        /// Does an insert-or-update in two steps: it first runs an UPDATE on the key, and runs an
        /// INSERT only when that UPDATE changed zero rows. Example: the first time Token is set,
        /// the UPDATE affects 0 rows, so a row with REPORTID 1 is inserted, and later sets update
        /// that row in place.
        /// </summary>
        private void SetValue(int id, string value)
        {
            try
            {
                _fb.Open();
                using (var cmd = new FbCommand("UPDATE REPORTINFO_STR " +
                                                 " SET VALUE_STR = @VALUE_STR" +
                                                 " WHERE REPORTID = @REPORTID ", _fb))
                {
                    cmd.Parameters.AddWithValue("@REPORTID", id);
                    cmd.Parameters.AddWithValue("@VALUE_STR", value);

                    if (cmd.ExecuteNonQuery() == 0)
                    {
                        using (var createNewToken = new FbCommand("INSERT INTO REPORTINFO_STR(REPORTID, VALUE_STR) " +
                                                                  "VALUES (@REPORTID, @VALUE_STR)", _fb))
                        {
                            createNewToken.Parameters.AddWithValue("@REPORTID", id);
                            createNewToken.Parameters.AddWithValue("@VALUE_STR", value);
                            createNewToken.ExecuteNonQuery();
                        }
                    }
                }
            }
            finally
            {
                if (_fb.State != System.Data.ConnectionState.Closed)
                {
                    _fb.Close();
                }
            }
        }

        /// <summary>
        /// Removes every row with the key. If there is no such row it does nothing, and a later
        /// GetValue for that key returns null.
        /// </summary>
        private void Delete(int id)
        {
            try
            {
                _fb.Open();
                using (var cmd = new FbCommand("DELETE FROM REPORTINFO_STR" +
                                                 " WHERE REPORTID = @REPORTID ", _fb))
                {
                    cmd.Parameters.AddWithValue("@REPORTID", id);
                    cmd.ExecuteNonQuery();
                }
            }
            finally
            {
                if (_fb.State != System.Data.ConnectionState.Closed)
                {
                    _fb.Close();
                }
            }
        }
    }
}
