using System;
using QuaneRen.MP2003.Entities;
using SC = QuaneRen.MP2003.Globals.SyncConst.SAreaPrc;

namespace QuaneRen.MP2003.DbMappers
{
    /// <summary>
    /// Класс для создания обьекта SAreaPrc из строки DataRow
    /// </summary>
    public static class SAreaPrcMapper
    {
        /// <summary>
        /// Создает обьект SAreaPrc из строки DataRow
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        public static SAreaPrc CreateFromRow(System.Data.DataRow row)
        {
            // Both columns are required: a DBNull in either makes Convert.ToInt32 throw rather
            // than yield zero.
            return new SAreaPrc(Convert.ToInt32(row[SC.SAreaID]),
                                Convert.ToInt32(row[SC.PrcLevelID]));
        }
    }
}
