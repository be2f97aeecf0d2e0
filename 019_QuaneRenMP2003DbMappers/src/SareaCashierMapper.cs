using System;
using System.Collections.Generic;
using System.Data;
using QuaneRen.MP2003.CommonUnits.Permissions;
using SC = QuaneRen.MP2003.Globals.SyncConst.SAreaCashier;

namespace QuaneRen.MP2003.DbMappers
{
    /// <summary>
    /// Класс для разбора данных в таблице SAreaCashier
    /// </summary>
    public static class SareaCashierMapper
    {
        /// <summary>
        /// Создает коллекцию ID списков розничных торговых точек доступных кассиру из таблицы
        /// </summary>
        /// <param name="sareaCashierTable"></param>
        /// <returns></returns>
        public static ICollection<int> CreateFromTable(DataTable sareaCashierTable, IPermissionChecker permissionChecker)
        {
            // Gathers only the outlet IDs, one per row in row order; duplicate rows give duplicate
            // IDs. permissionChecker is not consulted here.
            var result = new List<int>();
            // A null table throws on Rows access because there is no explicit check.
            foreach (DataRow cash in sareaCashierTable.Rows)
                result.Add(Convert.ToInt32(cash[SC.SAreaID]));

            return result;
        }

        /// <summary>
        /// Создает таблицы для связи розничных точек и кассиров
        /// </summary>
        /// <returns></returns>
        public static DataTable CreateTable()
        {
            // Empty table with just the cashier-to-outlet link columns; callers fill the rows.
            DataTable ret = new DataTable(SC.TableName)
                                {
                                    Columns =
                                        {
                                            { SC.CashierID, typeof (int) },
                                            { SC.SAreaID, typeof (int) }
                                        }
                                };

            return ret;
        }
    }
}
