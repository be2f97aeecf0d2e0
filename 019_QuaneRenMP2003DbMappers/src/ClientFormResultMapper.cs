/*
 * Builds DataTables in the client form result layout, either empty or holding one row copied from
 * a ClientFormResult. Besides the client, form, result, sarea and system IDs, the row carries the
 * item count and the fill time. The fill time is written as log-date text through
 * DateTimeHelper.ToLogDate because its column is typed string.
 */
using System.Data;
using QuaneRen.Globals;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.DbMappers
{
    public static class ClientFormResultMapper
    {
        public static DataTable CreateTable()
        {
            return new DataTable(SyncConst.ClntFormResult.TableName)
            {
                Columns =
				{
					{SyncConst.ClntFormResult.ClntID, typeof (int)},
					{SyncConst.ClntFormResult.ClntFormID, typeof (int)},
					{SyncConst.ClntFormResult.ClntFormResultID, typeof (int)},
					{SyncConst.ClntFormResult.SAreaID, typeof (int)},
					{SyncConst.ClntFormResult.SystemID, typeof (int)},
					{SyncConst.ClntFormResult.ItemsCount, typeof (int)},
					{SyncConst.ClntFormResult.FillTime, typeof (string)},
					{DataMapperHelper.DelFlag, typeof (int)},
					{DataMapperHelper.UpdateNum, typeof (int)}
				}
            };
        }

        public static DataTable CreateTable(ClientFormResult result)
        {
            DataTable table = CreateTable();
            DataRow row = table.NewRow();
            row[SyncConst.ClntFormResult.ClntID] = result.ClientID;
            row[SyncConst.ClntFormResult.ClntFormID] = result.ClientFormID;
            row[SyncConst.ClntFormResult.ClntFormResultID] = result.ClientFormResultID;
            row[SyncConst.ClntFormResult.SAreaID] = result.SAreaID;
            row[SyncConst.ClntFormResult.SystemID] = result.SystemID;
            // ItemsCount is copied as the object holds it; it is not counted from any items table.
            row[SyncConst.ClntFormResult.ItemsCount] = result.ItemsCount;
            // The DateTime becomes log-date text so that it matches the string column.
            row[SyncConst.ClntFormResult.FillTime] = DateTimeHelper.ToLogDate(result.FillTime);
            row[DataMapperHelper.DelFlag] = 0;
            // Delete flag and update number both start at 0.
            row[DataMapperHelper.UpdateNum] = 0;
            table.Rows.Add(row);
            return table;
        }
    }
}
