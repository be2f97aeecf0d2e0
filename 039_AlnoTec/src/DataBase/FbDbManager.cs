/*
 * Stores one report counter in a single REPORTINFO row keyed by ReportId. The constructor builds
 * the connection string from file settings and makes sure the table exists. GetCounterNumber reads
 * the row and seeds it with 1 when it is absent. SetCounterNumber updates the row, or inserts it
 * when the update changed nothing. One connection object is shared by all of these calls.
 */
using FirebirdSql.Data.FirebirdClient;
using QuaneRen.Globals;

namespace AlnoTec.DataBase
{
    /// <summary>
    /// Keeps the report counter row of REPORTINFO in the till's Firebird database; every call
    /// opens and closes the connection itself.
    /// </summary>
    public class FbDbManager : IDbManager
    {
        private readonly FbConnection _db;
        /// <summary>
        /// All reads and writes touch only the row with this id, so any other rows in the table are
        /// left alone.
        /// </summary>
        private const int ReportId = 1002;

        public FbDbManager()
        {
            // dbName may carry another port as host/port:path.
            _db = new FbConnection("data source=" + FileSettings.GetString("srvLocation") + ";initial catalog=" + FileSettings.GetString("dbName")
                                   + ";user id=" + FileSettings.GetString("login") + ";password=" + FileSettings.GetString("psw") + ";dialect=3;pooling=True;"
                                   + "character set=UTF8");
            // Runs at construction, so a database that cannot be reached makes the constructor
            // throw.
            CreateTable();
        }

        private void CreateTable()
        {
            try
            {
                var exist = false;
                _db.Open();
                // Only user tables (system flag 0) are checked, and the name is matched in upper
                // case, because Firebird stores unquoted identifiers that way.
                using (var comm = new FbCommand("select RDB$RELATION_NAME from RDB$RELATIONS where RDB$SYSTEM_FLAG = 0 AND RDB$RELATION_NAME = 'REPORTINFO'", _db))
                using (var read = comm.ExecuteReader())
                    while (read.Read())
                        exist = true;
                if (!exist)
                {
                    // The till's schema here has no MP_ domains: plain integers.
                    using (var comm = new FbCommand("CREATE TABLE REPORTINFO ( REPORTID integer NOT NULL, REPORTNUMBERFIX integer NOT NULL)", _db))
                        comm.ExecuteNonQuery();
                }
            }
            finally
            {
                // Only a connection that actually opened is closed, so an Open failure surfaces as
                // it is.
                if (_db.State != System.Data.ConnectionState.Closed)
                    _db.Close();
            }
        }

        /// <summary>
        /// Returns the stored counter, or writes and returns 1 when there is none.
        /// </summary>
        public int GetCounterNumber()
        {
            // -1 stands for "no row". A stored NULL or -1 reads the same way, so any of these
            // cases ends in writing 1.
            var number = -1;
            try
            {
                _db.Open();
                using (var comm = new FbCommand("SELECT REPORTNUMBERFIX FROM REPORTINFO WHERE REPORTID = @REPORTID", _db))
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
                // SetCounterNumber opens the connection again, which works because the finally
                // above has already closed it.
                SetCounterNumber(number);
            }

            return number;
        }

        public void SetCounterNumber(int reportNumber)
        {
            try
            {
                _db.Open();
                using (var comm = new FbCommand("UPDATE REPORTINFO SET REPORTNUMBERFIX = @REPORTNUMBERFIX WHERE REPORTID = @REPORTID", _db))
                {
                    comm.Parameters.AddWithValue("@REPORTID", ReportId);
                    comm.Parameters.AddWithValue("@REPORTNUMBERFIX", reportNumber);
                    // Update first and insert only when no row changed, so repeated calls keep a
                    // single row for ReportId.
                    if (comm.ExecuteNonQuery() == 0)
                    {
                        using (var comm1 = new FbCommand("INSERT INTO REPORTINFO(REPORTID, REPORTNUMBERFIX) VALUES (@REPORTID, @REPORTNUMBERFIX)", _db))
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
