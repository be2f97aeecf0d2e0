/*
 * Builds a Firm from one DataRow. FirmID and FirmName are always read, while CurrencyID,
 * LoyaltyClubID and AskPINCode are set only when their column is not DBNull.
 */
using System;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.Entities;
using SC = QuaneRen.MP2003.Globals.SyncConst.Firm;

namespace QuaneRen.MP2003.DbMappers
{
    /// <summary>
    ///  Класс для создания обьекта Firm из строки DataRow
    /// </summary>
    public static class FirmMapper
    {
        /// <summary>
        ///  Создает обьект Firm из строки DataRow
        /// </summary>
        /// <param name="firmRow">DataRow с фирмой</param>
        /// <returns>Firm</returns>
        public static Firm CreateFromRow(System.Data.DataRow firmRow)
        {
            Firm firm = new Firm();
            firm.FirmID = Convert.ToInt32(firmRow[SC.FirmID]);
            firm.FirmName = firmRow[SC.FirmName].ToString();
            // Each optional column is checked with IsDBNull first, because Convert.ToInt32 throws
            // on DBNull. A skipped property keeps the value Firm starts with.
            if (!Convert.IsDBNull(firmRow[SC.CurrencyID]))
            {
                firm.CurrencyID = Convert.ToInt32(firmRow[SC.CurrencyID]);
            }
            if (!Convert.IsDBNull(firmRow[SC.LoyaltyClubID]))
            {
                firm.LoyaltyClubID = Convert.ToInt32(firmRow[SC.LoyaltyClubID]);
            }
            if (!Convert.IsDBNull(firmRow[SC.AskPINCode]))
            {
                firm.AskPINCode = DataMapperHelper.DbDataToBool(firmRow[SC.AskPINCode]);
            }
            return firm;
        }
    }
}
