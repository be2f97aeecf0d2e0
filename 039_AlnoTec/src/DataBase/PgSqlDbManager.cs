/*
 * Stores one report counter in a single REPORTINFO row keyed by ReportId, with the same calls and
 * behaviour as the Firebird manager. The constructor splits srvLocation into host and port, builds
 * the connection from file settings and makes sure the table exists. GetCounterNumber reads the
 * row and seeds it with 1 when it is absent. SetCounterNumber updates the row, or inserts it when
 * the update changed nothing.
 */
using Npgsql;
using QuaneRen.Globals;

namespace AlnoTec.DataBase
{
    /// <summary>
    /// Keeps the report counter row of REPORTINFO in the till's PostgreSQL database; every call
    /// opens and closes the connection itself.
    /// </summary>
    public class PgSqlDbManager : IDbManager
    {
        private readonly NpgsqlConnection _db;
        private const int ReportId = 1002;

        public PgSqlDbManager()
        {
            // srvLocation is "host" or "host:port" (5432 by default).
            var tmp = FileSettings.GetString("srvLocation").Split(':');
            var port = tmp.Length > 1 ? tmp[1] : "5432";
            _db = new NpgsqlConnection("Database=" + FileSettings.GetString("dbName") + ";Host=" + tmp[0] + ";Port=" + port + ";User ID="
                                       + FileSettings.GetString("login") + ";Password=" + FileSettings.GetString("psw"));
            // Runs at construction, so an unreachable server makes the constructor throw.
            CreateTable();
        }

        private void CreateTable()
        {
            try
            {
                var exist = false;
                _db.Open();
                // PostgreSQL folds the unquoted name REPORTINFO in CREATE TABLE to lower case,
                // which is why the check looks for 'reportinfo'. The check matches that name in
                // any schema.
                using (var comm = new NpgsqlCommand("SELECT tablename FROM pg_tables WHERE tablename = 'reportinfo'", _db))
                using (var read = comm.ExecuteReader())
                    while (read.Read())
                        exist = true;
                if (!exist)
                {
                    // PostgreSQL has no MP_ domains: plain integers.
                    using (var comm = new NpgsqlCommand("CREATE TABLE REPORTINFO ( REPORTID integer NOT NULL, REPORTNUMBERFIX integer NOT NULL)", _db))
                        comm.ExecuteNonQuery();
                }
            }
            finally
            {
                // Only a connection that actually opened is closed, so a close error never
                // replaces an Open failure.
                if (_db.State != System.Data.ConnectionState.Closed)
                    _db.Close();
            }
        }

        /// <summary>
        /// Returns the stored counter, or writes and returns 1 when there is none.
        /// </summary>
        public int GetCounterNumber()
        {
            // -1 stands for "no row". A stored NULL or -1 is treated the same way and rewritten as
            // 1.
            var number = -1;
            try
            {
                _db.Open();
                using (var comm = new NpgsqlCommand("SELECT REPORTNUMBERFIX FROM REPORTINFO WHERE REPORTID = @REPORTID", _db))
                {
                    comm.Parameters.AddWithValue("@REPORTID", ReportId);
                    using (var read = comm.ExecuteReader())
                        while (read.Read())
                            number = read.IsDBNull(0) ? -1 : read.GetInt32(0);
                }
            }
            finally
            {
                if (_db.State != System.Data.ConnectionState.Closed)
                    _db.Close();
            }

            if (number == -1)
            {
                number = 1;
                // Called after the finally has closed the connection, so reopening it inside
                // SetCounterNumber works.
                SetCounterNumber(number);
            }

            return number;
        }

        public void SetCounterNumber(int reportNumber)
        {
            try
            {
                _db.Open();
                using (var comm = new NpgsqlCommand("UPDATE REPORTINFO SET REPORTNUMBERFIX = @REPORTNUMBERFIX WHERE REPORTID = @REPORTID", _db))
                {
                    comm.Parameters.AddWithValue("@REPORTID", ReportId);
                    comm.Parameters.AddWithValue("@REPORTNUMBERFIX", reportNumber);
                    // The insert happens only when the update changed no row, which keeps one row
                    // per ReportId across repeated calls.
                    if (comm.ExecuteNonQuery() == 0)
                    {
                        using (var comm1 = new NpgsqlCommand("INSERT INTO REPORTINFO(REPORTID, REPORTNUMBERFIX) VALUES (@REPORTID, @REPORTNUMBERFIX)", _db))
                        {
                            comm1.Parameters.AddWithValue("@REPORTID", ReportId);
                            comm1.Parameters.AddWithValue("@REPORTNUMBERFIX", reportNumber);
                            comm1.ExecuteNonQuery();
                        }
                    }
                }
            }
            finally
            {
                if (_db.State != System.Data.ConnectionState.Closed)
                    _db.Close();
            }
        }
    }
}
