/*
 * Packs one RequestItem into a single-row DataTable. The overload calls the parameterless
 * CreateTable, which defines the columns, so the schema comes from one place and each call gets a
 * new table. The item's fields fill the row, and the delete flag and update number are fixed at 0.
 */
using System.Data;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.Entities;
using SC = QuaneRen.MP2003.Globals.SyncConst.LocalRequestItems;

namespace QuaneRen.MP2003.DbMappers
{
    /// <summary>
    /// Класс для представления строки элемента запроса в таблице 
    /// </summary>
    public static class LocalRequestItemMapper
    {
        /// <summary>
        /// Создает таблицы для элемента запросов
        /// </summary>
        /// <returns></returns>
        public static DataTable CreateTable()
        {
            // Column names come from the SyncConst LocalRequestItems group, except the delete flag
            // and update number, which use the shared DataMapperHelper names. RequestVal is the
            // only text column.
            DataTable ret = new DataTable(SC.TableName)
                              {
                                  Columns =
                                      {
                                          { SC.SAreaID, typeof (int) },
                                          { SC.SystemID, typeof (int) },
                                          { SC.RequestID, typeof (int) },
                                          { SC.RequestKey, typeof (int) },
                                          { SC.RequestVal, typeof (string) },
                                          { DataMapperHelper.DelFlag, typeof (int) },
                                          { DataMapperHelper.UpdateNum, typeof (int) }
                                      }
                              };
            return ret;
        }

        /// <summary>
        /// Создает таблицы с элементом запроса из объекта элемента запроса
        /// </summary>
        /// <param name="requestItem"></param>
        /// <returns></returns>
        public static DataTable CreateTable(RequestItem requestItem)
        {
            // The table is built fresh on each call, so the caller owns it and calls share no
            // state.
            DataTable ret = CreateTable();
            DataRow row = ret.NewRow();
            row[SC.SAreaID] = requestItem.SareaID;
            row[SC.SystemID] = requestItem.SystemID;
            row[SC.RequestID] = requestItem.RequestID;
            row[SC.RequestKey] = requestItem.RequestKey;
            row[SC.RequestVal] = requestItem.RequestValue;
            // A new item is always written with delete flag 0 and update number 0; the item itself
            // supplies neither value.
            row[DataMapperHelper.DelFlag] = 0;
            row[DataMapperHelper.UpdateNum] = 0;
            ret.Rows.Add(row);
            return ret;
        }
    }
}
