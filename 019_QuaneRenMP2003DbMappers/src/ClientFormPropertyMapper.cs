/*
 * Maps client form property rows to ClientFormProperty objects, either one row or a whole table.
 * The form, item and client IDs are required integers. The property value is optional text, copied
 * only when its column is not DBNull.
 */
using System;
using System.Collections.Generic;
using System.Data;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.DbMappers
{
    public static class ClientFormPropertyMapper
    {
        public static ClientFormProperty CreateFromRow(DataRow clientFormPropertyRow)
        {
            var clientFormProp = new ClientFormProperty();
            clientFormProp.ClientFormID = Convert.ToInt32(clientFormPropertyRow[SyncConst.ClntFormProperty.ClntFormID]);
            clientFormProp.ClientFormItemID = Convert.ToInt32(clientFormPropertyRow[SyncConst.ClntFormProperty.ClntFormItemID]);
            clientFormProp.ClientID = Convert.ToInt32(clientFormPropertyRow[SyncConst.ClntFormProperty.ClntID]);

            // Client Property value
            if (!Convert.IsDBNull(clientFormPropertyRow[SyncConst.ClntFormProperty.ClntPropertyVal]))
            {
                // When the column is DBNull, this assignment is skipped and ClientPropertyValue
                // keeps its constructor value.
                clientFormProp.ClientPropertyValue = clientFormPropertyRow[SyncConst.ClntFormProperty.ClntPropertyVal].ToString();
            }

            return clientFormProp;
        }

        public static IEnumerable<ClientFormProperty> CreateFromTable(DataTable table)
        {
            // A null table throws ArgumentNullException; an empty table gives an empty list.
            if (table == null) throw new ArgumentNullException("table");
            var result = new List<ClientFormProperty>(table.Rows.Count);
            foreach (DataRow r in table.Rows)
            {
                result.Add(CreateFromRow(r));
            }
            return result;
        }
    }
}
