/*
 * Maps cashier rows to Cashier entities and builds the empty cashier table layout. Both
 * CreateFromRow overloads read the same six columns. One attaches an already built CashierGroup
 * and a collection of sarea IDs; the other passes only the group ID number. The disabled and
 * sarea-control flags are short columns converted to bools by DataMapperHelper.DbDataToBool.
 */
using System;
using System.Collections.Generic;
using System.Data;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.CommonUnits.Permissions;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.DbMappers
{
    public static class CashierMapper
    {
        /// <summary>
        /// Use this overload when the CashierGroup is already built; the sareas collection is
        /// passed to the Cashier as given.
        /// </summary>
        public static Cashier CreateFromRow(DataRow cashierRow, CashierGroup cashierGroup, ICollection<int> sareas, IPermissionChecker permissionChecker)
        {
            int id = Convert.ToInt32(cashierRow[SyncConst.Cashier.CashierID]);
            int cashierGroupId = Convert.ToInt32(cashierRow[SyncConst.Cashier.CashierGrpId]);
            string name = (string)cashierRow[SyncConst.Cashier.CashierName];
            bool isProhibited = DataMapperHelper.DbDataToBool(cashierRow[SyncConst.Cashier.CashierDisabled]);
            bool sareaControl = DataMapperHelper.DbDataToBool(cashierRow[SyncConst.Cashier.CashierSareaControl]);
            // The direct string casts mean a DBNull name or key throws InvalidCastException
            // instead of becoming an empty string.
            string cashierKey = (string)cashierRow[SyncConst.Cashier.CashierKey];
            return new Cashier(id, name, isProhibited, sareaControl, cashierKey, sareas, cashierGroup);
        }

        /// <summary>
        /// Use this overload when groups are not loaded: the cashier gets the group ID and no sarea
        /// collection.
        /// </summary>
        public static Cashier CreateFromRow(DataRow cashierRow, IPermissionChecker permissionChecker)
        {
            int id = Convert.ToInt32(cashierRow[SyncConst.Cashier.CashierID]);
            int cashierGroupId = Convert.ToInt32(cashierRow[SyncConst.Cashier.CashierGrpId]);
            string name = (string)cashierRow[SyncConst.Cashier.CashierName];
            bool isProhibited = DataMapperHelper.DbDataToBool(cashierRow[SyncConst.Cashier.CashierDisabled]);
            bool sareaControl = DataMapperHelper.DbDataToBool(cashierRow[SyncConst.Cashier.CashierSareaControl]);
            string cashierKey = (string)cashierRow[SyncConst.Cashier.CashierKey];
            return new Cashier(id, name, isProhibited, sareaControl, cashierKey, cashierGroupId);
        }

        public static DataTable CreateTable()
        {
            return new DataTable(SyncConst.Cashier.TableName)
            {
                Columns = { { SyncConst.Cashier.CashierID, typeof(int) }, { SyncConst.Cashier.CashierGrpId, typeof(int) }, { SyncConst.Cashier.CashierName, typeof(string) }, { SyncConst.Cashier.CashierDisabled, typeof(short) }, { SyncConst.Cashier.CashierKey, typeof(string) }, { SyncConst.Cashier.CashierSareaControl, typeof(short) } }
            };
        }
    }
}
