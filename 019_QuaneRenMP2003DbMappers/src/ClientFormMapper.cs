/*
 * Maps client form rows to ClientForm objects, either one row or a whole table. The active-from
 * and active-to dates are stored as log-format text. Each date is parsed with
 * DateTimeHelper.LogToDate only when its column is not DBNull and DateTimeHelper.IsFormatCorrect
 * accepts the text. Otherwise the property keeps the value the constructor gave it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using QuaneRen.Globals;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.DbMappers
{
    public static class ClientFormMapper
    {
        public static ClientForm CreateFromRow(DataRow clientFormRow)
        {
            var clientForm = new ClientForm();
            clientForm.ClientFormID = Convert.ToInt32(clientFormRow[SyncConst.ClntForm.ClntFormID]);
            clientForm.ClientFormName = clientFormRow[SyncConst.ClntForm.ClntFormName].ToString();
            clientForm.OrderNumber = Convert.ToInt32(clientFormRow[SyncConst.ClntForm.OrderNum]);
            clientForm.UseSArea = DataMapperHelper.DbDataToBool(clientFormRow[SyncConst.ClntForm.UseSArea]);

            // Дата начала действия анкеты
            if (!Convert.IsDBNull(clientFormRow[SyncConst.ClntForm.ActiveFrom]))
            {
                // Checking the format first means a malformed date string is skipped instead of
                // being passed to LogToDate.
                string dateFrom = clientFormRow[SyncConst.ClntForm.ActiveFrom].ToString();
                if (DateTimeHelper.IsFormatCorrect(dateFrom))
                {
                    clientForm.ActiveFrom = DateTimeHelper.LogToDate(dateFrom);
                }
            }

            // Дата окончания действия анкеты
            if (!Convert.IsDBNull(clientFormRow[SyncConst.ClntForm.ActiveTo]))
            {
                string dateTo = clientFormRow[SyncConst.ClntForm.ActiveTo].ToString();
                // The end date follows the same rule as the start date: a missing or badly
                // formatted value leaves ActiveTo as the constructor set it.
                if (DateTimeHelper.IsFormatCorrect(dateTo))
                {
                    clientForm.ActiveTo = DateTimeHelper.LogToDate(dateTo);
                }
            }

            return clientForm;
        }

        public static IEnumerable<ClientForm> CreateFromTable(DataTable table)
        {
            if (table == null) throw new ArgumentNullException("table");
            var result = new List<ClientForm>(table.Rows.Count);
            foreach (DataRow r in table.Rows)
            {
                result.Add(CreateFromRow(r));
            }
            return result;
        }
    }
}
