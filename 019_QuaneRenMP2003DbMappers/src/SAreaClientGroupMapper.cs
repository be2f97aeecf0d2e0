/*
 * Builds an SAreaClientGroup from one row, turning the optional DiscID and BonusID columns into
 * nullable ints and passing the supplied loader through to the entity.
 */
using System;
using System.Data;

using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Globals;


namespace QuaneRen.MP2003.DbMappers
{
    public static class SAreaClientGroupMapper
    {
        public static SAreaClientGroup CreateFromRow(
            DataRow row,
            IClientGroupLoader clientGroupLoader)
        {
            // Both ids start as null and are set only from non-NULL columns, so a row with no
            // DiscID yields a group whose disc id is null.
            int? tmpDiscID = null;
            int? tmpBonusID = null;
            if (!Convert.IsDBNull(row[SyncConst.SAreaClntGrp.DiscID]))
            {
                tmpDiscID = Convert.ToInt32(row[SyncConst.SAreaClntGrp.DiscID]);
            }
            if (!Convert.IsDBNull(row[SyncConst.SAreaClntGrp.BonusID]))
            {
                tmpBonusID = Convert.ToInt32(row[SyncConst.SAreaClntGrp.BonusID]);
            }
            SAreaClientGroup newSAreaClientGroup = new SAreaClientGroup(Convert.ToInt32(row[SyncConst.SAreaClntGrp.SAreaID]), 
                Convert.ToInt32(row[SyncConst.SAreaClntGrp.ClntGrpID]), 
                tmpDiscID, 
                tmpBonusID, 
                clientGroupLoader);
            return newSAreaClientGroup;
        }
    }
}
