/*
 * Defines the table layout for locally stored client form result items and turns one
 * ClientFormResultItems entity into a single-row table with that layout. The parameterless
 * CreateTable is the schema source; the entity overload calls it, fills one row and sets the
 * deletion and update counters to zero.
 */
using System.Data;

using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.DbMappers
{
    public static class LocalClientFormResultItemsMapper
    {
        /// <summary>
        /// Builds a fresh table on every call instead of copying a cached template; the column
        /// names for the deletion flag and update number come from DataMapperHelper.
        /// </summary>
        public static DataTable CreateTable()
        {
            return new DataTable(SyncConst.LocalClntFormResultItems.TableName)
            {
                Columns =
                {
                    {SyncConst.LocalClntFormResultItems.ClntFormItemID, typeof(int)},
                    {SyncConst.LocalClntFormResultItems.ClntFormItemVal, typeof(string)},
                    {SyncConst.LocalClntFormResultItems.ClntFormResultID, typeof(int)},
                    {SyncConst.LocalClntFormResultItems.SAreaID, typeof(int)},
                    {SyncConst.LocalClntFormResultItems.SystemID, typeof(int)},
                    {DataMapperHelper.DelFlag, typeof(int)},
                    {DataMapperHelper.UpdateNum, typeof(int)}
                }
            };
        }

        public static DataTable CreateTable(ClientFormResultItems resultItem)
        {
            DataTable resultItemTable = CreateTable();

            DataRow resultItemRow = resultItemTable.NewRow();
            resultItemRow[SyncConst.LocalClntFormResultItems.ClntFormItemID] = resultItem.ClientFormItemID;
            resultItemRow[SyncConst.LocalClntFormResultItems.ClntFormItemVal] = resultItem.ClientFormItemValue;
            resultItemRow[SyncConst.LocalClntFormResultItems.ClntFormResultID] = resultItem.ClientFormResultID;
            resultItemRow[SyncConst.LocalClntFormResultItems.SAreaID] = resultItem.SAreaID;
            resultItemRow[SyncConst.LocalClntFormResultItems.SystemID] = resultItem.SystemID;
            // A new local item is written with deletion flag 0 and update number 0, whatever the
            // entity holds.
            resultItemRow[DataMapperHelper.DelFlag] = 0;
            resultItemRow[DataMapperHelper.UpdateNum] = 0;

            resultItemTable.Rows.Add(resultItemRow);
            return resultItemTable;
        }
    }
}
