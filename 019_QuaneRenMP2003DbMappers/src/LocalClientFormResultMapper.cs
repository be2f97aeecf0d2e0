/*
 * Describes the table for locally filled client form results and maps one LocalClientFormResult
 * into a single-row table of that shape. The parameterless CreateTable supplies the columns. The
 * entity overload calls it, copies the ids, count and target system, formats the fill time as
 * text, and zeroes the deletion and update fields.
 */
using System.Data;

using QuaneRen.Globals;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Globals;


namespace QuaneRen.MP2003.DbMappers
{
    public static class LocalClientFormResultMapper
    {
        /// <summary>
        /// Column order here sets the table layout: ItemsCount comes before TargetSystem, while the
        /// row below is filled in a different order, which still works because assignment is by
        /// column name.
        /// </summary>
        public static DataTable CreateTable()
        {
            return new DataTable(SyncConst.LocalClntFormResult.TableName)
            {
                Columns =
                {
                    {SyncConst.LocalClntFormResult.ClntID, typeof(int)},
                    {SyncConst.LocalClntFormResult.ClntFormID, typeof(int)},
                    {SyncConst.LocalClntFormResult.ClntFormResultID, typeof(int)},
                    {SyncConst.LocalClntFormResult.SAreaID, typeof(int)},
                    {SyncConst.LocalClntFormResult.SystemID, typeof(int)},
                    { SyncConst.LocalClntFormResult.ItemsCount, typeof(int)},
                    {SyncConst.LocalClntFormResult.TargetSystem, typeof(int)},
                    {SyncConst.LocalClntFormResult.FillTime, typeof(string)},
                    {DataMapperHelper.DelFlag, typeof(int)},
                    {DataMapperHelper.UpdateNum, typeof(int)},
                }
            };
        }

        public static DataTable CreateTable(LocalClientFormResult result)
        {
            DataTable resultTable = CreateTable();

            DataRow resultRow = resultTable.NewRow();
            resultRow[SyncConst.LocalClntFormResult.ClntID] = result.ClientID;
            resultRow[SyncConst.LocalClntFormResult.ClntFormID] = result.ClientFormID;
            resultRow[SyncConst.LocalClntFormResult.ClntFormResultID] = result.ClientFormResultID;
            resultRow[SyncConst.LocalClntFormResult.SAreaID] = result.SAreaID;
            resultRow[SyncConst.LocalClntFormResult.SystemID] = result.SystemID;
            resultRow[SyncConst.LocalClntFormResult.TargetSystem] = result.TargetSystem;
            resultRow[SyncConst.LocalClntFormResult.ItemsCount] = result.ItemsCount;
            // FillTime is turned into a string through DateTimeHelper because the column is typed
            // string.
            resultRow[SyncConst.LocalClntFormResult.FillTime] = DateTimeHelper.ToLogDate(result.FillTime);
            // A fresh local result starts undeleted, with update number 0.
            resultRow[DataMapperHelper.DelFlag] = 0;
            resultRow[DataMapperHelper.UpdateNum] = 0;

            resultTable.Rows.Add(resultRow);
            return resultTable;
        }
    }
}
