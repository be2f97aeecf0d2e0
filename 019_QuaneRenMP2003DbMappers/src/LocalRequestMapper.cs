/*
 * Packs one LocalRequest into a single-row DataTable in the same way as the request item mapper.
 * The parameterless CreateTable defines the columns, and the overload fills one row from the
 * request. RequestTime is stored as text produced by ToLogDate, and the delete flag and update
 * number are always 0.
 */
using System.Data;
using QuaneRen.Globals;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.Entities;
using SC = QuaneRen.MP2003.Globals.SyncConst.LocalRequest;

namespace QuaneRen.MP2003.DbMappers
{
    /// <summary>
    /// Класс для представления строки запроса в таблице 
    /// </summary>
    public static class LocalRequestMapper
    {
        /// <summary>
        /// Создает таблицы для элемента запросов
        /// </summary>
        /// <returns></returns>
        public static DataTable CreateTable()
        {
            // Seven request columns come first, then the shared delete flag and update number.
            // RequestTime is the one string column, so the time must be turned into text before it
            // is stored.
            DataTable ret = new DataTable(SC.TableName)
                              {
                                  Columns =
                                      {
                                          { SC.SAreaID, typeof (int) },
                                          { SC.SystemID, typeof (int) },
                                          { SC.RequestID, typeof (int) },
                                          { SC.TargetSystem, typeof (int) },
                                          { SC.RequestType, typeof (int) },
                                          { SC.RequestTime, typeof (string) },
                                          { SC.ItemsCount, typeof (int) },
                                          { DataMapperHelper.DelFlag, typeof (int) },
                                          { DataMapperHelper.UpdateNum, typeof (int) }
                                      }
                              };

            return ret;
        }

        /// <summary>
        /// Создает таблицы с элементом запроса из объекта элемента запроса
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public static DataTable CreateTable(LocalRequest request)
        {
            // A null request throws NullReferenceException at the first property read, after the
            // empty table has already been built.
            DataTable ret = CreateTable();
            DataRow row = ret.NewRow();
            row[SC.SAreaID] = request.SareaID;
            row[SC.SystemID] = request.SystemID;
            row[SC.RequestID] = request.RequestID;
            row[SC.TargetSystem] = request.TargetSystem;
            row[SC.RequestType] = request.RequestType;
            // The time goes through ToLogDate because this column is typed as string rather than
            // as a date.
            row[SC.RequestTime] = request.RequestTime.ToLogDate();
            row[SC.ItemsCount] = request.ItemCount;
            // The request supplies no bookkeeping values, so both are fixed at 0.
            row[DataMapperHelper.DelFlag] = 0;
            row[DataMapperHelper.UpdateNum] = 0;
            ret.Rows.Add(row);
            return ret;
        }
    }
}
