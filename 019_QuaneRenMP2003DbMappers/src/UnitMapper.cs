using System;
using QuaneRen.MP2003.Entities;
using SC = QuaneRen.MP2003.Globals.SyncConst.Unit;

namespace QuaneRen.MP2003.DbMappers
{
    /// <summary>
    /// Класс для создания обьекта Unit из строки DataRow
    /// </summary>
    public static class UnitMapper
    {
        /// <summary>
        /// Создает обьект Unit из строки DataRow
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        public static Unit CreateFromRow(System.Data.DataRow row)
        {
            Unit ret = new Unit(Convert.ToInt32(row[SC.UnitID]));
            ret.UnitName = Convert.ToString(row[SC.UnitName]);
            // The full name is optional and left unset on DBNull, while the short name above is
            // converted unconditionally.
            if (!Convert.IsDBNull(row[SC.UnitFullName]))
            {
                ret.UnitFullName = Convert.ToString(row[SC.UnitFullName]);
            }
            return ret;
        }
    }
}
