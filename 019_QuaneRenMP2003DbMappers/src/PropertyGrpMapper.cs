/*
 * Creates a PropertyGrp entity from a row, taking its id and name; a NULL name becomes an empty
 * string through Convert.ToString.
 */
using System;
using System.Data;

using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.DbMappers
{
    public static class PropertyGrpMapper
    {
        public static PropertyGrp CreateFromRow(DataRow row)
        {
            PropertyGrp result = new PropertyGrp(Convert.ToInt32(row[SyncConst.PropertyGrp.PropertyGrpID]));
            result.Name = Convert.ToString(row[SyncConst.PropertyGrp.PropertyGrpName]);
            return result;
        }
    }
}
