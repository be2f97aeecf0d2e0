using System;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.Entities;
using SC = QuaneRen.MP2003.Globals.SyncConst.TaxGrp;

namespace QuaneRen.MP2003.DbMappers
{
    /// <summary>
    /// Класс для создания обьекта TaxGroup из строки DataRow
    /// </summary>
    public static class TaxGroupMapper
    {
        /// <summary>
        /// Создает обьект TaxGroup из строки DataRow
        /// </summary>
        /// <param name="taxGroupRow"></param>
        /// <returns></returns>
        public static TaxGroup CreateFromRow(System.Data.DataRow taxGroupRow)
        {
            return new TaxGroup(Convert.ToInt32(taxGroupRow[SC.TaxGrpID]))
                       {
                           TaxGroupRate = new Percent(Convert.ToUInt32(taxGroupRow[SC.TaxGrpRate])),
                           TaxGroupType = Convert.ToInt32(taxGroupRow[SC.TaxGrpType]),
                           TaxGroupName = Convert.ToString(taxGroupRow[SC.TaxGrpName])
                       };
        }
    }
}
