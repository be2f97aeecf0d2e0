/*
 * Builds an ExtGroup entity from one row, setting the parent group id only when that column is
 * present.
 */
using System;
using System.Data;

using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.DbMappers
{
    public static class ExtGroupMapper
    {
        public static ExtGroup CreateFromRow(DataRow row)
        {
            ExtGroup extGrp = new ExtGroup(Convert.ToInt32(row[SyncConst.ExtGrp.ExtGrpID]));
            extGrp.SAreaID = Convert.ToInt32(row[SyncConst.ExtGrp.SAreaID]);
            extGrp.ExtGrpName = Convert.ToString(row[SyncConst.ExtGrp.ExtGrpName]);
            if (!Convert.IsDBNull(row[SyncConst.ExtGrp.ParentExtGrpID]))
            {
                extGrp.ParentExtGrpID = Convert.ToInt32(row[SyncConst.ExtGrp.ParentExtGrpID]);
            }
            // The picture value is copied as a raw object, so a NULL column arrives as
            // DBNull.Value rather than null.
            extGrp.ExtGrpPicture = row[SyncConst.ExtGrp.ExtGrpPicture];
            return extGrp;
        }
    }
}
