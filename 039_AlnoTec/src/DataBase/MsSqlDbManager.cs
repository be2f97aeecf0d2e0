/*
 * Keeps one counter number in the SQL Server table REPORTINFO, in the row whose REPORTID is 1002.
 * The constructor builds a connection from FileSettings values and then ensures the table exists,
 * renaming a REPORTNUMBER column to REPORTNUMBERFIX if one is present. Each method opens the
 * shared connection, runs its commands and closes it in finally, so calls on one instance must not
 * overlap, because Open throws on a connection that is already open. GetCounterNumber writes 1
 * when no stored value is found.
 */
using System.Data.SqlClient;
using QuaneRen.Globals;

namespace AlnoTec.DataBase
{
    public class MsSqlDbManager : IDbManager
    {
        /// <summary>
        /// Shared by every method; each one opens it and closes it before returning, also when a
        /// command throws.
        /// </summary>
        private readonly SqlConnection _db;
        /// <summary>
        /// Key of the single row that this class reads and writes.
        /// </summary>
        private const int ReportId = 1002;
        public MsSqlDbManager()
        {
            // Connection Timeout=600 allows up to 600 seconds to open. The first Open happens in
            // CreateTable, so a bad setting or an unreachable server throws from the constructor,
            // because there is no catch.
            _db = new SqlConnection($"Data Source={FileSettings.GetString("srvLocation")};Initial Catalog={FileSettings.GetString("dbName")};User Id={FileSettings.GetString("login")};Password={FileSettings.GetString("psw")};Connection Timeout=600");
            CreateTable();
        }
        private void CreateTable()
        {
            try
            {
                // Set when the schema query returns any row, meaning REPORTINFO already exists.
                var exist = false;
                _db.Open();
                using (SqlCommand comm = new SqlCommand("SELECT TABLE_NAME FROM information_schema.tables WHERE TABLE_NAME = 'REPORTINFO'", _db))
                using (SqlDataReader read = comm.ExecuteReader())
                    while (read.Read())
                        exist = true;
                if (!exist)
                {
                    // A new table gets only the two columns the counter queries use and no row;
                    // SetCounterNumber inserts the row later.
                    using (SqlCommand comm = new SqlCommand("CREATE TABLE REPORTINFO ( REPORTID MP_ID NOT NULL, REPORTNUMBERFIX MP_ID NOT NULL)", _db))
                        comm.ExecuteNonQuery();
                }
                else
                {
                    var exitsColumn = false;
                    using (SqlCommand comm = new SqlCommand("SELECT COLUMN_NAME FROM information_schema.COLUMNS WHERE TABLE_NAME = 'REPORTINFO' and COLUMN_NAME = 'REPORTNUMBER'", _db))
                    using (SqlDataReader read = comm.ExecuteReader())
                        while (read.Read())
                            exitsColumn = true;

                    // Renaming keeps an existing REPORTNUMBER value readable by the
                    // REPORTNUMBERFIX queries below.
                    if (exitsColumn)
                    {
                        // The rename applies to the database the connection uses, as set by
                        // dbName.
                        using (SqlCommand comm =
                            new SqlCommand(
                                "EXEC sp_rename 'dbo.REPORTINFO.REPORTNUMBER', 'REPORTNUMBERFIX', 'COLUMN';",
                                _db))
                            comm.ExecuteNonQuery();
                    }
                }
                
            }
            finally
            {
                // Closes only if the connection left the Closed state, leaving it ready for the
                // next method to open again.
                if (_db.State != System.Data.ConnectionState.Closed)
                    _db.Close();

            }
        }
        public int GetCounterNumber()
        {
            // -1 means no value: either no row was found or the column holds NULL.
            var number = -1;
            try
            {
                _db.Open();
                using (SqlCommand comm = new SqlCommand("SELECT REPORTNUMBERFIX  FROM REPORTINFO  WHERE REPORTID = @REPORTID", _db))
                {
                    comm.Parameters.AddWithValue("@REPORTID", ReportId);
                    using (SqlDataReader read = comm.ExecuteReader())
                        while (read.Read())
                            number = read.IsDBNull(0) ? -1 : read.GetInt32(0);
                }
            }
            finally
            {
                if (_db.State != System.Data.ConnectionState.Closed)
                    _db.Close();
            }

            // This runs after the finally has closed the connection, which SetCounterNumber needs
            // because it opens the connection itself. For example, on an empty table the query
            // reads nothing and number stays -1, so 1 is inserted and returned.
            if (number == -1)
            {
                number = 1;
                SetCounterNumber(number);
            }

            return number;
        }
        public void SetCounterNumber(int reportNumber)
        {


            try
            {
                _db.Open();


                // Update first; if no rows are affected, the row for ReportId is missing and the
                // insert follows. For example, a first call with 5 updates nothing and inserts
                // (1002, 5), and later calls update that row.
                using (var comm = new SqlCommand("UPDATE REPORTINFO  SET REPORTNUMBERFIX = @REPORTNUMBERFIX WHERE REPORTID = @REPORTID ", _db))
                {
                    comm.Parameters.AddWithValue("@REPORTID", ReportId);
                    comm.Parameters.AddWithValue("@REPORTNUMBERFIX", reportNumber);
                    if (comm.ExecuteNonQuery() == 0)
                    {
                        using (var comm1 = new SqlCommand("INSERT INTO REPORTINFO(REPORTID, REPORTNUMBERFIX) VALUES (@REPORTID, @REPORTNUMBERFIX)", _db))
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
