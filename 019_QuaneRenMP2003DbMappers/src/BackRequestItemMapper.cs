/*
 * Builds DataTables in the back-request item layout, either empty or holding one row copied from a
 * RequestItem. The overload calls the parameterless CreateTable, so both share one column
 * definition. It then fills the row's delete flag and update number with 0.
 */
using System.Data;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.DbMappers
{
    public static class BackRequestItemMapper
    {
        public static DataTable CreateTable()
        {
            return new DataTable(SyncConst.BackRequestItems.TableName)
            {
                Columns =
                {
                    {SyncConst.BackRequestItems.SAreaID, typeof (int)},
                    {SyncConst.BackRequestItems.SystemID, typeof (int)},
                    {SyncConst.BackRequestItems.RequestID, typeof (int)},
                    {SyncConst.BackRequestItems.RequestKey, typeof (int)},
                    {SyncConst.BackRequestItems.RequestVal, typeof (string)},
                    {DataMapperHelper.DelFlag, typeof (int)},
                    {DataMapperHelper.UpdateNum, typeof (int)}
                }
            };
        }

        public static DataTable CreateTable(RequestItem requestItem)
        {
            DataTable table = CreateTable();
            DataRow row = table.NewRow();
            row[SyncConst.BackRequestItems.SAreaID] = requestItem.SareaID;
            row[SyncConst.BackRequestItems.SystemID] = requestItem.SystemID;
            row[SyncConst.BackRequestItems.RequestID] = requestItem.RequestID;
            row[SyncConst.BackRequestItems.RequestKey] = requestItem.RequestKey;
            row[SyncConst.BackRequestItems.RequestVal] = requestItem.RequestValue;
            // Both bookkeeping columns are int in the schema above, so the boxed int 0 matches
            // their type.
            row[DataMapperHelper.DelFlag] = 0;
            row[DataMapperHelper.UpdateNum] = 0;
            // NewRow only creates a row shaped by the schema; the row is not part of the table
            // until it is added here.
            table.Rows.Add(row);
            return table;
        }
    }
}
