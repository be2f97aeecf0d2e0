using System;
using QuaneRen.MP2003.Entities;
using SC = QuaneRen.MP2003.Globals.SyncConst.PrcLevel;

namespace QuaneRen.MP2003.DbMappers
{
    /// <summary>
    /// Класс для создания обьекта PrcLevel из строки DataRow
    /// </summary>
    public static class PrcLevelMapper
    {
        /// <summary>
        /// Создает обьект PrcLevel из строки DataRow
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        public static PrcLevel CreateFromRow(System.Data.DataRow row)
        {
            PrcLevel ret = new PrcLevel(Convert.ToInt32(row[SC.PrcLevelID]));
            ret.PrcLevelName = Convert.ToString(row[SC.PrcLevelName]);
            // The key is optional; on DBNull the property keeps whatever the constructor gave it
            // instead of being set.
            if (!Convert.IsDBNull(row[SC.PrcLevelKey]))
            {
                ret.PrcLevelKey = Convert.ToInt32(row[SC.PrcLevelKey]);
            }
            return ret;
        }
    }
}
