/*
 * Maps a cashier-group row to a CashierGroup and builds the empty cashier-group table layout.
 * Permissions are not read from the row: the caller supplies the dictionary, such as the one
 * CashierPvgMapper.CreateFromTable returns, and it is handed to the group unchanged.
 */
using System;
using System.Collections.Generic;
using System.Data;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.CommonUnits.Permissions;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.CashDesk;

namespace QuaneRen.MP2003.DbMappers
{
    public static class CashierGrpMapper
    {
        public static CashierGroup CreateFromRow(DataRow cashierGrpRow, Dictionary<CashierPermissions, bool> permissions, IPermissionChecker permissionChecker)
        {
            int id = Convert.ToInt32(cashierGrpRow[SyncConst.CashierGrp.CashierGrpId]);
            string name = (string)cashierGrpRow[SyncConst.CashierGrp.CashierGrpName];
            // The disabled flag is a short column (see CreateTable) and is turned into a bool by
            // DataMapperHelper.DbDataToBool.
            bool isProhibited = DataMapperHelper.DbDataToBool(cashierGrpRow[SyncConst.CashierGrp.CashierGrpDisabled]);
            return new CashierGroup(id, name, isProhibited, permissions);
        }

        public static DataTable CreateTable()
        {
            return new DataTable(SyncConst.CashierGrp.TableName)
            {
                Columns = { { SyncConst.CashierGrp.CashierGrpId, typeof(int) }, { SyncConst.CashierGrp.CashierGrpName, typeof(string) }, { SyncConst.CashierGrp.CashierGrpDisabled, typeof(short) } }
            };
        }
    }
}
