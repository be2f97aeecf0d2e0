/*
 * Maps one row to a TxtBin entity, reading its id, class, text and key.
 */
using System;
using System.Data;

using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.DbMappers
{
    public static class TxtBinMapper
    {
        public static TxtBin CreateFromRow(DataRow row)
        {
            TxtBin currentObj = new TxtBin(Convert.ToInt32(row[SyncConst.TxtBin.TxtBinID]));
            int tmpCls = Convert.ToInt32(row[SyncConst.TxtBin.TxtBinCls]);
            // An integer that is not a declared TxtBinCls member is not assigned, leaving the
            // property as the constructor set it, so no undefined enum value is stored.
            if (Enum.IsDefined(typeof(TxtBinCls), tmpCls))
            {
                currentObj.TxtBinCls = (TxtBinCls)tmpCls;
            }
            currentObj.TxtBinText = row[SyncConst.TxtBin.TxtBinText].ToString();
            currentObj.TxtBinKey = Convert.ToInt32(row[SyncConst.TxtBin.TxtBinKey]);
            return currentObj;
        }
    }
}
