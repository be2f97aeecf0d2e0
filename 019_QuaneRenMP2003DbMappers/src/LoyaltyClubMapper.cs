using System;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.Entities;
using SC = QuaneRen.MP2003.Globals.SyncConst.LoyaltyClub;

namespace QuaneRen.MP2003.DbMappers
{
    /// <summary>
    ///  Класс для создания обьекта LoyaltyClub из строки DataRow
    /// </summary>
    public static class LoyaltyClubMapper
    {
        /// <summary>
        ///  Создает обьект LoyaltyClub из строки DataRow
        /// </summary>
        /// <param name="clubRow">DataRow с программой лояльности</param>
        /// <returns>LoyaltyClub</returns>
        public static LoyaltyClub CreateFromRow(System.Data.DataRow clubRow)
        {
            LoyaltyClub club = new LoyaltyClub();
            // ID, currency and both account types are required and throw on DBNull; only the PIN
            // prompt is optional.
            club.LoyaltyClubID = Convert.ToInt32(clubRow[SC.LoyaltyClubID]);
            club.LoyaltyClubName = clubRow[SC.LoyaltyClubName].ToString();
            club.CurrencyID = Convert.ToInt32(clubRow[SC.CurrencyID]);
            club.AccumAccountTypeID = Convert.ToInt32(clubRow[SC.AccumAccountTypeID]);
            club.BonusAccountTypeID = Convert.ToInt32(clubRow[SC.BonusAccountTypeID]);
            // On DBNull the PIN prompt keeps the default from the LoyaltyClub constructor.
            if (!Convert.IsDBNull(clubRow[SC.AskPINCode]))
            {
                club.AskPINCode = DataMapperHelper.DbDataToBool(clubRow[SC.AskPINCode]);
            }
            return club;
        }
    }
}
