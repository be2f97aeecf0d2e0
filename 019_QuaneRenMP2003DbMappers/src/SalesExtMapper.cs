/*
 * Packs one SalesExt record into a single-row DataTable. The overload builds its table through the
 * parameterless CreateTable, which defines the columns, and fills one row from the record. The
 * schema is defined in one place, and every call returns a new table. Rows are always written with
 * delete flag 0 and update number 0.
 */
using System.Data;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.Entities;
using SC = QuaneRen.MP2003.Globals.SyncConst.SalesExt;

namespace QuaneRen.MP2003.DbMappers
{
    /// <summary>
    /// Класс для представления дополнительной информации о продаже в таблице 
    /// </summary>
    public static class SalesExtMapper
    {
        /// <summary>
        /// Создает таблицы для дополнительной информации о продаже
        /// </summary>
        /// <returns></returns>
        public static DataTable CreateTable()
        {
            // Six record columns come first, with SalesExtValue as the only text column. They are
            // followed by the shared delete flag and update number names from DataMapperHelper.
            DataTable ret = new DataTable(SC.TableName)
                              {
                                  Columns =
                                      {
                                          { SC.SAreaID, typeof (int) },
                                          { SC.SystemID, typeof (int) },
                                          { SC.SessID, typeof (int) },
                                          { SC.SalesNum, typeof (int) },
                                          { SC.SalesExtKey, typeof (int) },
                                          { SC.SalesExtValue, typeof (string) },
                                          { DataMapperHelper.DelFlag, typeof (int) },
                                          { DataMapperHelper.UpdateNum, typeof (int) }
                                      }
                              };
            return ret;
        }

        /// <summary>
        /// Создает таблицы с информацией о продаже из объекта дополнительной информации о продаже
        /// </summary>
        /// <param name="salesExt"></param>
        /// <returns></returns>
        public static DataTable CreateTable(SalesExt salesExt)
        {
            // A null record throws NullReferenceException at the first property read, after the
            // empty table has been built.
            DataTable ret = CreateTable();
            DataRow row = ret.NewRow();
            row[SC.SAreaID] = salesExt.SAreaID;
            row[SC.SystemID] = salesExt.SystemID;
            row[SC.SessID] = salesExt.SessID;
            row[SC.SalesNum] = salesExt.SalesNum;
            row[SC.SalesExtKey] = salesExt.SalesExtKey;
            row[SC.SalesExtValue] = salesExt.SalesExtValue;
            // The record supplies no bookkeeping values, so both are fixed at 0 here.
            row[DataMapperHelper.DelFlag] = 0;
            row[DataMapperHelper.UpdateNum] = 0;
            // The row exists only in memory until this Add; without it the caller would get a
            // table with columns but no data.
            ret.Rows.Add(row);
            return ret;
        }
    }
}
