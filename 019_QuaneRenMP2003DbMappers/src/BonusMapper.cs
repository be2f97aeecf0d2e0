/*
 * Builds a Bonus entity from one database row. The id, name and value are always read, while the
 * condition, time and date columns are copied as strings only when they are not NULL, so a NULL
 * leaves that property untouched.
 */
using System;
using System.Data;

using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.DbMappers
{
    public static class BonusMapper
    {
        public static Bonus CreateFromRow(DataRow row)
        {
            // Convert.ToInt32 throws if the id column is NULL, so every row must carry an id.
            Bonus newBonus = new Bonus(Convert.ToInt32(row[SyncConst.Bonus.BonusID]));
            newBonus.BonusName = row[SyncConst.Bonus.BonusName].ToString();
            newBonus.BonusVal = row[SyncConst.Bonus.BonusVal].ToString();
            if (!Convert.IsDBNull(row[SyncConst.Bonus.BonusCond]))
            {
                newBonus.BonusCond = row[SyncConst.Bonus.BonusCond].ToString();
            }
            if (!Convert.IsDBNull(row[SyncConst.Bonus.BonusTime]))
            {
                newBonus.BonusTime = row[SyncConst.Bonus.BonusTime].ToString();
            }
            if (!Convert.IsDBNull(row[SyncConst.Bonus.BonusDate]))
            {
                newBonus.BonusDate = row[SyncConst.Bonus.BonusDate].ToString();
            }
            return newBonus;
        }
    }
}
