using System;
using QuaneRen.MP2003.Entities;
using SC = QuaneRen.MP2003.Globals.SyncConst.Currency;

namespace QuaneRen.MP2003.DbMappers
{
    /// <summary>
    /// Класс для создания обьекта Currency из строки DataRow
    /// </summary>
    public static class CurrencyMapper
    {
        /// <summary>
        /// Создает обьект Currency из строки DataRow
        /// </summary>
        /// <param name="currencyRow"></param>
        /// <returns></returns>
        public static Currency CreateFromRow(System.Data.DataRow currencyRow)
        {
            // The rate is read as decimal so it keeps full precision; DBNull in the rate or the ID
            // throws.
            return new Currency(Convert.ToInt32(currencyRow[SC.CurrencyID]))
                       {
                           CurrencyName = currencyRow[SC.CurrencyName].ToString(),
                           CurrencyRate = Convert.ToDecimal(currencyRow[SC.CurrencyRate])
                       };
        }
    }
}
