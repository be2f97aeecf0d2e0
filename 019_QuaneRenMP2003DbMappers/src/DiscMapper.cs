/*
 * Builds a Disc entity from one database row. The id, name and value are read unconditionally; the
 * condition, time, date and manual-input flag are copied only when their columns are not NULL.
 */
using System;
using System.Data;

using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.DbMappers
{
    public static class DiscMapper
    {
        public static Disc CreateFromRow(DataRow row)
        {
            Disc newDisc = new Disc(Convert.ToInt32(row[SyncConst.Disc.DiscID]));
            newDisc.DiscName = row[SyncConst.Disc.DiscName].ToString();
            newDisc.DiscVal = row[SyncConst.Disc.DiscVal].ToString();
            if (!Convert.IsDBNull(row[SyncConst.Disc.DiscCond]))
            {
                newDisc.DiscCond = row[SyncConst.Disc.DiscCond].ToString();
            }
            if (!Convert.IsDBNull(row[SyncConst.Disc.DiscTime]))
            {
                newDisc.DiscTime = row[SyncConst.Disc.DiscTime].ToString();
            }
            if (!Convert.IsDBNull(row[SyncConst.Disc.DiscDate]))
            {
                newDisc.DiscDate = row[SyncConst.Disc.DiscDate].ToString();
            }
            if (!Convert.IsDBNull(row[SyncConst.Disc.DiscManualInp]))
            {
                // The flag column is converted to bool through DataMapperHelper; a NULL skips this
                // assignment and leaves DiscManualInp as the entity has it.
                newDisc.DiscManualInp = DataMapperHelper.DbDataToBool(row[SyncConst.Disc.DiscManualInp]);
            }
            return newDisc;
        }
    }
}
