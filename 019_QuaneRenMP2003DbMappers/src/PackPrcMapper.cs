/*
 * Builds a PackPrc from one row, keyed by PackID and PrcLevelID, with each price column wrapped in
 * Money.
 */
using System;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.Entities;
using SC = QuaneRen.MP2003.Globals.SyncConst.PackPrc;

namespace QuaneRen.MP2003.DbMappers
{
    /// <summary>
    /// Класс для создания обьекта PackPrc из строки DataRow
    /// </summary>
    public static class PackPrcMapper
    {
        /// <summary>
        /// Создает обьект PackPrc из строки DataRow
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        public static PackPrc CreateFromRow(System.Data.DataRow row)
        {
            PackPrc ret = new PackPrc(Convert.ToInt32(row[SC.PackID]),
                                      Convert.ToInt32(row[SC.PrcLevelID]));
            // TrfSchemeID and PackExtMinPrice are optional and stay unset on DBNull. The other
            // three price columns are required, because Convert.ToDecimal throws on DBNull.
            if(!Convert.IsDBNull(row[SC.TrfSchemeID]))
            {
                ret.TrfSchemeID = Convert.ToInt32(row[SC.TrfSchemeID]);
            }
            // PackPrice, PackMinPrice and PackBonusMinPrice are read in that order, so the first
            // null among them is where the call fails.
            ret.PackPrice = new Money(Convert.ToDecimal(row[SC.PackPrice]));
            ret.PackMinPrice = new Money(Convert.ToDecimal(row[SC.PackMinPrice]));
            ret.PackBonusMinPrice = new Money(Convert.ToDecimal(row[SC.PackBonusMinPrice]));
            if (!Convert.IsDBNull(row[SC.PackExtMinPrice]))
            {
                ret.PackExtMinPrice = new Money(Convert.ToDecimal(row[SC.PackExtMinPrice]));
            }
            return ret;
        }
    }
}
