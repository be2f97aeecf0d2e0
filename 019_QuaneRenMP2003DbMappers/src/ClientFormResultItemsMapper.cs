/*
 * Builds DataTables in the client form result items layout, either empty or with one row copied
 * from a ClientFormResultItems object. The overload calls the parameterless CreateTable, so the
 * schema is defined once. It then fills the item ID, item value, result ID, sarea and system IDs,
 * and sets the delete flag and update number to 0.
 */
using System.Data;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.DbMappers
{
    public static class ClientFormResultItemsMapper
    {
        public static DataTable CreateTable()
        {
            return new DataTable(SyncConst.ClntFormResultItems.TableName)
            {
                Columns =
                {
                    {SyncConst.ClntFormResultItems.ClntFormItemID, typeof (int)},
                    {SyncConst.ClntFormResultItems.ClntFormItemVal, typeof (string)},
                    {SyncConst.ClntFormResultItems.ClntFormResultID, typeof (int)},
                    {SyncConst.ClntFormResultItems.SAreaID, typeof (int)},
                    {SyncConst.ClntFormResultItems.SystemID, typeof (int)},
                    {DataMapperHelper.DelFlag, typeof (int)},
                    {DataMapperHelper.UpdateNum, typeof (int)}
                }
            };
        }

        public static DataTable CreateTable(ClientFormResultItems resultItem)
        {
            DataTable table = CreateTable();
            DataRow row = table.NewRow();
            row[SyncConst.ClntFormResultItems.ClntFormItemID] = resultItem.ClientFormItemID;
            row[SyncConst.ClntFormResultItems.ClntFormItemVal] = resultItem.ClientFormItemValue;
            row[SyncConst.ClntFormResultItems.ClntFormResultID] = resultItem.ClientFormResultID;
            row[SyncConst.ClntFormResultItems.SAreaID] = resultItem.SAreaID;
            row[SyncConst.ClntFormResultItems.SystemID] = resultItem.SystemID;
            // Both bookkeeping columns are set to 0 for every row built here, as in the other
            // outgoing table builders.
            row[DataMapperHelper.DelFlag] = 0;
            row[DataMapperHelper.UpdateNum] = 0;
            // The row joins the table only after all its columns are set, and the returned table
            // holds exactly this one row.
            table.Rows.Add(row);
            return table;
        }
    }
}
