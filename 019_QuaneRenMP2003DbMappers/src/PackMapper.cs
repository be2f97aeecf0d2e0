/*
 * Turns pack rows into Pack objects. CreateFromTable checks the table for null and hands each row,
 * in table order, to CreateFromRow. CreateFromRow reads every column into a local and passes them
 * all, with the loader, to the Pack constructor. Every Pack built in one call receives the same
 * loader instance.
 */
using System;
using System.Collections.Generic;
using System.Data;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Globals;
using SC = QuaneRen.MP2003.Globals.SyncConst.Pack;

namespace QuaneRen.MP2003.DbMappers
{
    /// <summary>
    /// Класс для создания обьекта Pack из строки DataRow
    /// </summary>
    public static class PackMapper
    {
        /// <summary>
        /// Создает обьект Pack из строки DataRow 
        /// </summary>
        /// <param name="row"></param>
        /// <param name="packLoader"></param>
        /// <returns></returns>
        public static Pack CreateFromRow(DataRow row, IPackLoader packLoader)
        {
            // PackID, ArtID, UnitID and the numeric fields below must hold values, because
            // Convert.ToInt32 throws on DBNull. Only BarcID, TareID and PropertyGrpID may be null.
            int packID = Convert.ToInt32(row[SC.PackID]);
            int artID = Convert.ToInt32(row[SC.ArtID]);
            // DBNull becomes a null int? and any other value is converted, so a missing barcode
            // stays distinct from barcode 0.
            int? barcID = row[SC.BarcID] == DBNull.Value ? null : (int?)Convert.ToInt32(row[SC.BarcID]);
            int? tareID = row[SC.TareID] == DBNull.Value ? null : (int?)Convert.ToInt32(row[SC.TareID]);
            int unitID = Convert.ToInt32(row[SC.UnitID]);
            int? propertyGrpID = row[SC.PropertyGrpID] == DBNull.Value
                                     ? null
                                     : (int?)Convert.ToInt32(row[SC.PropertyGrpID]);
            string packName = row[SC.PackName].ToString();
            int packQuant = Convert.ToInt32(row[SC.PackQuant]);
            int quantMask = Convert.ToInt32(row[SC.QuantMask]);
            int packShelfLife = Convert.ToInt32(row[SC.PackShelfLife]);
            int packDType = Convert.ToInt32(row[SC.PackDType]);
            // Any nonzero value counts as true: 1 and 2 both mark the default pack, and 0 does
            // not.
            bool isDefault = Convert.ToInt32(row[SC.IsDefault]) != 0;
            bool delFlag = Convert.ToInt32(row[SyncConst.DelFlagField]) != 0;
            int updateNum = Convert.ToInt32(row[SyncConst.UpdateNumField]);
            return new Pack(packLoader, packID, artID, barcID, tareID, unitID, propertyGrpID, packName, packQuant,
                            quantMask, packShelfLife, packDType, isDefault, delFlag, updateNum);
        }

        /// <summary>
        /// Создает массив обьеков Pack из DataTable
        /// </summary>
        /// <param name="table"></param>
        /// <param name="packLoader"></param>
        /// <returns></returns>
        public static Pack[] CreateFromTable(DataTable table, IPackLoader packLoader)
        {
            if (table == null)
                throw new ArgumentNullException("table");
            List<Pack> ret = new List<Pack>();
            // An empty table yields an empty array, and a row that fails to convert stops the
            // whole call.
            foreach (DataRow row in table.Rows)
                ret.Add(CreateFromRow(row, packLoader));
            return ret.ToArray();
        }
    }
}
