/*
 * Keeps a wrapping operation number through an AlnoTec database manager, chosen from the file
 * settings when the object is constructed. CurrentEcrRecNumber reads the stored number and
 * Increment writes the next one back, so no number is held in memory between calls.
 */
using System;
using QuaneRen.Globals;

namespace LorvoLix
{
    internal class CounterEcrRecNumber
    {
        private readonly AlnoTec.DataBase.IDbManager _dbManager; 
        internal CounterEcrRecNumber()
        {
            // dbTypeCashDesk wins over dbType; any value other than MS SQL 2000 or Postgres falls
            // back to Firebird.
            if (FileSettings.IsParameterExist("dbTypeCashDesk"))
            {
                switch (FileSettings.GetString("dbTypeCashDesk"))
                {
                    case "dbMSSqlServer2000":
                        _dbManager = new AlnoTec.DataBase.MsSqlDbManager();
                        break;
                    case "dbPostgre":
                        _dbManager = new AlnoTec.DataBase.PgSqlDbManager();
                        break;
                    default:
                        _dbManager = new AlnoTec.DataBase.FbDbManager();
                        break;
                }
                return;
            }

            // Checked only when dbTypeCashDesk is absent. Here an unknown value, or no setting at
            // all, leaves _dbManager unset.
            if (FileSettings.IsParameterExist("dbType"))
            {
                switch (FileSettings.GetString("dbType"))
                {
                    case "dbMSSqlServer2000":
                        _dbManager = new AlnoTec.DataBase.MsSqlDbManager();
                        break;
                    case "dbPostgre":
                        _dbManager = new AlnoTec.DataBase.PgSqlDbManager();
                        break;
                    case "dbFirebird":
                        _dbManager = new AlnoTec.DataBase.FbDbManager();
                        break;
                }
            }
        }

        /// <summary>
        /// Получить текущий номер операции
        /// </summary>
        internal int CurrentEcrRecNumber 
        {
            get
            {
                // Read from the database on every access; nothing is cached.
                return _dbManager.GetCounterNumber();
            }
        }

        /// <summary>
        /// Увеличить текущий номер операции
        /// </summary>
        internal void Increment()
        {
            // Example: 41 becomes 42, and at int.MaxValue the count wraps to 1 rather than
            // overflowing.
            var transId = CurrentEcrRecNumber;
            if (transId == Int32.MaxValue)
            {
                //Начинаем заново
                transId = 1;
                WriteEcrRecNum(transId);
            }
            else
            {
                WriteEcrRecNum(++transId);
            }
        }

        private void WriteEcrRecNum(int ecrRecNum)
        {
            try
            {
                _dbManager.SetCounterNumber(ecrRecNum);
            }
            catch (Exception)
            {
                // Any failure in the manager is replaced by a single exception with a fixed
                // message.
                throw new Exception("Невозможно увеличить номер операции!");
            }
        }
    }
}
