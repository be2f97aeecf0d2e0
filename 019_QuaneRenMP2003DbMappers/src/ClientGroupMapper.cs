/*
 * Maps a client group row to a ClientGroup. The group ID, the optional DiscID and BonusID, and the
 * loader go to the constructor. The name, manual flag and type are set by the initializer.
 */
using System;
using System.Data;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.DbMappers
{
    public static class ClientGroupMapper
    {
        public static ClientGroup CreateFromRow(DataRow clientGroupRow, IClientGroupLoader clientGroupLoader)
        {
            int? discId = null;
            int? bonusId = null;
            // DiscID and BonusID may be DBNull; each then stays null, and otherwise it is
            // converted to int.
            if (!Convert.IsDBNull(clientGroupRow[SyncConst.ClntGrp.DiscID]))
            {
                discId = Convert.ToInt32(clientGroupRow[SyncConst.ClntGrp.DiscID]);
            }
            if (!Convert.IsDBNull(clientGroupRow[SyncConst.ClntGrp.BonusID]))
            {
                bonusId = Convert.ToInt32(clientGroupRow[SyncConst.ClntGrp.BonusID]);
            }
            // The name is read with ToString, so a DBNull name gives an empty string. The manual
            // flag goes through DataMapperHelper.DbDataToBool, and the type stays a raw int.
            return new ClientGroup(Convert.ToInt32(clientGroupRow[SyncConst.ClntGrp.ClntGrpID]), discId, bonusId, clientGroupLoader)
            {
                ClientGroupName = clientGroupRow[SyncConst.ClntGrp.ClntGrpName].ToString(),
                ClientGroupManual = DataMapperHelper.DbDataToBool(clientGroupRow[SyncConst.ClntGrp.ClntGrpManual]),
                ClientGroupType = Convert.ToInt32(clientGroupRow[SyncConst.ClntGrp.ClntGrpType]),
            };
        }
    }
}
