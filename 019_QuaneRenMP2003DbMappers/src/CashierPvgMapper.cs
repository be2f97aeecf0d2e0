/*
 * Turns a cashier group's privilege rows into a dictionary that maps each CashierPermissions value
 * to an allowed flag. Also builds the empty privilege table layout, whose rows carry the group ID,
 * the key and the value.
 */
using System;
using System.Collections.Generic;
using System.Data;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.CommonUnits.Permissions;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.CashDesk;

namespace QuaneRen.MP2003.DbMappers
{
    public static class CashierPvgMapper
    {
        public static Dictionary<CashierPermissions, bool> CreateFromTable(DataTable cashierPvgTable, IPermissionChecker permissionChecker)
        {
            var permissions = new Dictionary<CashierPermissions, bool>();
            foreach (DataRow r in cashierPvgTable.Rows)
            {
                // The integer key is cast straight to the enum, so a number with no named member
                // still maps; a repeated key makes Dictionary.Add throw ArgumentException.
                permissions.Add((CashierPermissions)Convert.ToInt32(r[SyncConst.CashierPvg.CashierPvgKey]), DataMapperHelper.DbDataToBool(r[SyncConst.CashierPvg.CashierPvgValue]));
            }
            return permissions;
        }

        public static DataTable CreateTable()
        {
            return new DataTable(SyncConst.CashierPvg.TableName)
            {
                Columns = { { SyncConst.CashierPvg.CashierGrpId, typeof(int) }, { SyncConst.CashierPvg.CashierPvgKey, typeof(int) }, { SyncConst.CashierPvg.CashierPvgValue, typeof(short) } }
            };
        }
    }
}
