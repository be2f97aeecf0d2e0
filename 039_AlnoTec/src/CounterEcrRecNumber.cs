/*
 * Keeps a running operation number in the cash-desk database and advances it by one. The
 * constructor picks the database manager from file settings, and every later read or write goes
 * through it. Increment reads the stored value, wraps it from int.MaxValue back to 1, and writes
 * the result back through WriteEcrRecNum. Nothing is cached, so each call works on the value in
 * the database at that moment.
 */
using System;
using AlnoTec.DataBase;
using QuaneRen.Globals;

namespace AlnoTec
{
    class CounterEcrRecNumber
    {

        private readonly IDbManager _dbManager;

        internal CounterEcrRecNumber()
        {
            // dbTypeCashDesk takes precedence: anything other than the MS SQL or Postgres value selects
            // Firebird. Under dbType an unknown value leaves _dbManager null, and the first
            // counter access then throws.
            if (FileSettings.IsParameterExist("dbTypeCashDesk"))
            {
                string cashDeskDbType = (string)FileSettings.GetString("dbTypeCashDesk");
                _dbManager = cashDeskDbType == "dbMSSqlServer2000" ? new MsSqlDbManager() : cashDeskDbType == "dbPostgre" ? new PgSqlDbManager() : (IDbManager) new FbDbManager();
            }
            else
            {
                if (FileSettings.IsParameterExist("dbType"))
                {
                    switch ((string) FileSettings.GetString("dbType"))
                    {
                        case "dbMSSqlServer2000":
                            _dbManager = new MsSqlDbManager();
                            break;
                        case "dbPostgre":
                            _dbManager = new PgSqlDbManager();
                            break;
                        case "dbFirebird":
                            _dbManager = new FbDbManager();
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Each get goes to the database again, so two reads can return different values if the
        /// counter is written in between.
        /// </summary>
        internal int CurrentEcrRecNumber
        {
            get
            {
                return _dbManager.GetCounterNumber();
            }
            
        }

        /// <summary>
        /// Read-modify-write: the new value comes from the current stored one. For example, 41 is
        /// stored as 42.
        /// </summary>
        internal void Increment()
        {
            int ecrRecNum = CurrentEcrRecNumber;

            // At int.MaxValue the counter restarts at 1 rather than overflowing to a negative
            // number: 2147483647 is followed by 1, never 0.
            if (ecrRecNum == int.MaxValue)
            {
                ecrRecNum = 1;
            }
            else
            {
                ecrRecNum++;
            }

            WriteEcrRecNum(ecrRecNum);
        }


       
        private void WriteEcrRecNum(int ecrRecNum)
        {
            // Any failure of the write comes out as a plain Exception with a fixed message, and
            // the original exception is not attached as its inner exception.
            try
            {
                _dbManager.SetCounterNumber(ecrRecNum);
            }
            catch (Exception)
            {
                throw new Exception("Невозможно увеличить номер операции!"); 
            }
        }
    }
}
