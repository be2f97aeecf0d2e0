/*
 * Builds a SArea from one row. The loader, the area ID and the price level ID go to the
 * constructor, and the remaining columns are then set as properties.
 */
using System;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.Entities;
using SC = QuaneRen.MP2003.Globals.SyncConst.SArea;

namespace QuaneRen.MP2003.DbMappers
{
    /// <summary>
    /// Класс для создания обьектов SArea из DataRow
    /// </summary>
    public static class SareaMapper
    {
        /// <summary>
        /// Создает обьект SArea из DataRow
        /// </summary>
        /// <param name="sareaRow">DataRow с торговой точкой</param>
        /// <returns>SArea</returns>
        public static SArea CreateFromRow(ISAreaLoader sareaLoader, System.Data.DataRow sareaRow)
        {
            // SAreaID, PrcLevelID, CashProfileID and FirmID are required, because Convert.ToInt32
            // throws on DBNull.
            int sareaID = Convert.ToInt32(sareaRow[SC.SAreaID]);
            int prcLevelID = Convert.ToInt32(sareaRow[SC.PrcLevelID]);
            SArea sarea = new SArea(sareaLoader, sareaID, prcLevelID);
            sarea.CashProfileID = Convert.ToInt32(sareaRow[SC.CashProfileID]);
            sarea.FirmID = Convert.ToInt32(sareaRow[SC.FirmID]);
            sarea.SAreaName = sareaRow[SC.SAreaName].ToString();
            // CurrencyID and AskPINCode are optional. On DBNull they are skipped and keep the
            // value SArea starts with.
            if (!Convert.IsDBNull(sareaRow[SC.CurrencyID]))
            {
                sarea.CurrencyID = Convert.ToInt32(sareaRow[SC.CurrencyID]);
            }
            if (!Convert.IsDBNull(sareaRow[SC.AskPINCode]))
            {
                sarea.AskPINCode = DataMapperHelper.DbDataToBool(sareaRow[SC.AskPINCode]);
            }
            return sarea;
        }
    }
}
