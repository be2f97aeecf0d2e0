/*
 * Creates an ExBarc entity from a single row in one object initializer, reading the id, pack id,
 * body and type columns.
 */
using System;
using System.Data;

using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Globals;


namespace QuaneRen.MP2003.DbMappers
{
    public static class ExBarcMapper
    {
        public static ExBarc CreateFromRow(DataRow taxRow)
        {
            // There are no NULL checks here: the id and pack id throw on DBNull via
            // Convert.ToInt32, while Convert.ToString turns a NULL body or type into an empty
            // string.
            ExBarc currentExBarc = new ExBarc(Convert.ToInt32(taxRow[SyncConst.Exbarc.ExBarcID]))
                                       {
                                           PackId
                                               =
                                               Convert.ToInt32(taxRow[SyncConst.Exbarc.PackID]),
                                           ExBarcBody
                                               =
                                               Convert.ToString(taxRow[SyncConst.Exbarc.ExBarcBody]),
                                           ExBarcType =
                                               Convert.ToString(taxRow[SyncConst.Exbarc.ExBarcType])
                                       };
            return currentExBarc;
        }
    }
}
