/*
 * Maps one cash-profile row to a CashProfile. The ID and name go to the constructor, and the
 * syslog profile ID is set afterwards only when the column holds a value.
 */
using System;
using System.Data;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.DbMappers
{
    public static class CashProfileMapper
    {
        public static CashProfile CreateFromRow(DataRow cashProfileRow)
        {
            int id = Convert.ToInt32(cashProfileRow[SyncConst.CashProfile.CashProfileId]);
            string name = (string)cashProfileRow[SyncConst.CashProfile.CashProfileName];
            object syslogProfileId = cashProfileRow[SyncConst.CashProfile.SysLogProfileId];
            var result = new CashProfile(id, name);
            // A null or DBNull syslog profile leaves SyslogProfileID as the constructor set it.
            if (syslogProfileId != null && !(syslogProfileId is DBNull))
            {
                result.SyslogProfileID = Convert.ToInt32(syslogProfileId);
            }
            return result;
        }
    }
}
