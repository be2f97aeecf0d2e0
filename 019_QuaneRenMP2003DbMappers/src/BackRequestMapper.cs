/*
 * Builds DataTables in the back-request layout, either empty with the fixed column set or holding
 * a single row copied from a BackRequest. The request time is kept as text produced by
 * DateTimeHelper.ToLogDate, which is why that column is typed string while the others are int.
 */
using System.Data;
using QuaneRen.Globals;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.DbMappers
{
    public static class BackRequestMapper
    {
        public static DataTable CreateTable()
        {
            return new DataTable(SyncConst.BackRequest.TableName)
            {
                Columns =
				{
					{SyncConst.BackRequest.SAreaID, typeof (int)},
					{SyncConst.BackRequest.SystemID, typeof (int)},
					{SyncConst.BackRequest.RequestID, typeof (int)},
					{SyncConst.BackRequest.RequestType, typeof (int)},
					{SyncConst.BackRequest.RequestTime, typeof (string)},
					{SyncConst.BackRequest.ItemsCount, typeof (int)},
					{DataMapperHelper.DelFlag, typeof (int)},
					{DataMapperHelper.UpdateNum, typeof (int)}
				}
            };
        }

        public static DataTable CreateTable(BackRequest request)
        {
            DataTable table = CreateTable();
            DataRow row = table.NewRow();
            row[SyncConst.BackRequest.SAreaID] = request.SareaID;
            row[SyncConst.BackRequest.SystemID] = request.SystemID;
            row[SyncConst.BackRequest.RequestID] = request.RequestID;
            row[SyncConst.BackRequest.RequestType] = request.RequestType;
            // The time column is a string, so the DateTime is turned into its log-date text before
            // it is assigned.
            row[SyncConst.BackRequest.RequestTime] = DateTimeHelper.ToLogDate(request.RequestTime);
            row[SyncConst.BackRequest.ItemsCount] = request.ItemCount;
            // In this method every new row gets delete flag 0 and update number 0.
            row[DataMapperHelper.DelFlag] = 0;
            row[DataMapperHelper.UpdateNum] = 0;
            table.Rows.Add(row);
            return table;
        }
    }
}
