/*
 * Keeps the token, order number and shift strings in the SQL Server table REPORTINFO_STR, where
 * REPORTID is the key and VALUE_STR holds the string. The constructor connects with SQL
 * authentication built from FileSettings and makes sure the table exists. After that, each
 * property get or set is one short open–query–close cycle on the same SqlConnection. Only the
 * order number row can be deleted through the public members.
 */
namespace OplatiBank.DataBase
{
    using System.Data;
    using System.Data.SqlClient;
    using QuaneRen.Globals;

    public class MsSqlDbManager : IDbManager
    {
        /// <summary>
        /// Kept closed between calls; each private method opens it and closes it in its own finally
        /// block.
        /// </summary>
        private readonly SqlConnection _db;

        /// <summary>
        /// Row keys matching those used by the other database managers, so they all share one row
        /// layout.
        /// </summary>
        private const int TokenId = 1;
        private const int OrderNumberId = 2;
        private const int ShiftId = 3;

        public MsSqlDbManager()
        {
            // The Connection Timeout of 600 sets how many seconds Open waits for the server before
            // failing.
            _db = new SqlConnection("Data Source=" + FileSettings.GetString("srvLocation") + ";Initial Catalog=" + FileSettings.GetString("dbName")
                                    + ";User Id=" + FileSettings.GetString("login") + ";Password=" + FileSettings.GetString("psw") + ";Connection Timeout=600");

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
        /// Returns null both when no row has the key and when VALUE_STR is NULL; if several rows
        /// match, the last value read is returned.
        /// </summary>
        private string GetValue(int id)
        {
            string token = null;

            try
            {
                _db.Open();
                using (var cmd = new SqlCommand("SELECT VALUE_STR " +
                                               " FROM REPORTINFO_STR " +
                                               " WHERE REPORTID = @REPORTID", _db))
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
                if (_db.State != ConnectionState.Closed)
                {
                    _db.Close();
                }
            }

            return token;
        }

        /// <summary>
        /// Tries an UPDATE first, and runs the INSERT only when the UPDATE reports zero affected
        /// rows. So the first set of a key adds its row, and every later set overwrites it.
        /// </summary>
        private void SetValue(int id, string token)
        {
            try
            {
                _db.Open();
                using (var cmd = new SqlCommand("UPDATE REPORTINFO_STR " +
                                               " SET VALUE_STR = @VALUE_STR" +
                                               " WHERE REPORTID = @REPORTID ", _db))
                {
                    cmd.Parameters.AddWithValue("@REPORTID", id);
                    cmd.Parameters.AddWithValue("@VALUE_STR", token);

                    if (cmd.ExecuteNonQuery() == 0)
                    {
                        using (var createNewToken = new SqlCommand("INSERT INTO REPORTINFO_STR(REPORTID, VALUE_STR) " +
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
                // The connection is closed here whether the commands succeed or throw.
                if (_db.State != ConnectionState.Closed)
                {
                    _db.Close();
                }
            }
        }

        /// <summary>
        /// Searches information_schema.tables by name only, so a REPORTINFO_STR table in any schema
        /// visible to the login counts as present and stops the CREATE.
        /// </summary>
        private void CreateTable()
        {
            try
            {
                var isExists = false;

                _db.Open();
                using (var cmdGetTables = new SqlCommand("SELECT TABLE_NAME FROM information_schema.tables WHERE TABLE_NAME = 'REPORTINFO_STR'", _db))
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
                           new SqlCommand("CREATE TABLE REPORTINFO_STR (REPORTID MP_ID NOT NULL, VALUE_STR MP_STRINGCFG NOT NULL)", _db))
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
        /// Deletes all rows with the key; if there are none, nothing happens and nothing fails.
        /// </summary>
        private void Delete(int id)
        {
            try
            {
                _db.Open();
                using (var cmd = new SqlCommand("DELETE FROM REPORTINFO_STR" +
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
