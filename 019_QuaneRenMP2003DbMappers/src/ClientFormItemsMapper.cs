/*
 * Maps client form items rows to ClientFormItems objects, either one row or a whole table in row
 * order. The item text is read through ToString, so a DBNull text becomes an empty string; the
 * numeric columns throw on DBNull.
 */
using System;
using System.Collections.Generic;
using System.Data;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.DbMappers
{
    public static class ClientFormItemsMapper
    {
        public static ClientFormItems CreateFromRow(DataRow clientFormItemsRow)
        {
            return new ClientFormItems()
            {
                ClientFormID = Convert.ToInt32(clientFormItemsRow[SyncConst.ClntFormItems.ClntFormID]),
                ClientFormItemID = Convert.ToInt32(clientFormItemsRow[SyncConst.ClntFormItems.ClntFormItemID]),
                OrderNumber = Convert.ToInt32(clientFormItemsRow[SyncConst.ClntFormItems.OrderNum]),
                ClientFormItem = clientFormItemsRow[SyncConst.ClntFormItems.ClntFormItem].ToString(),
                IsRequired = DataMapperHelper.DbDataToBool(clientFormItemsRow[SyncConst.ClntFormItems.IsRequired])
            };
        }

        public static IEnumerable<ClientFormItems> CreateFromTable(DataTable table)
        {
            // A null table is rejected up front; an empty one gives an empty list.
            if (table == null) throw new ArgumentNullException("table");
            var result = new List<ClientFormItems>(table.Rows.Count);
            foreach (DataRow r in table.Rows)
            {
                result.Add(CreateFromRow(r));
            }
            return result;
        }
    }
}
