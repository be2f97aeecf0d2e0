using System;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.Entities;
using SC = QuaneRen.MP2003.Globals.SyncConst.TAX;

namespace QuaneRen.MP2003.DbMappers
{
    /// <summary>
    /// Класс для создания обьекта Tax из строки DataRow
    /// </summary>
    public static class TaxMapper
    {
        /// <summary>
        /// Создает обьект Tax из строки DataRow
        /// </summary>
        /// <param name="taxRow">Строка</param>
        /// <returns></returns>
        public static Tax CreateFromRow(System.Data.DataRow taxRow)
        {
            return new Tax(Convert.ToInt32(taxRow[SC.TaxID]))
                       {
                           TaxGroupID = Convert.ToInt32(taxRow[SC.TaxGrpID]),
                           TaxRate = new Percent(Convert.ToUInt32(taxRow[SC.TaxRate])),
                           TaxName = Convert.ToString(taxRow[SC.TaxName])
                       };
        }
    }
}
