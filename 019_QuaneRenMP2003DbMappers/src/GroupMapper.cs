using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Globals;
using SC = QuaneRen.MP2003.Globals.SyncConst.Grp;

namespace QuaneRen.MP2003.DbMappers
{
    /// <summary>
    ///  Класс для создания обьекта Group из строки DataRow
    /// </summary>
    public static class GroupMapper
    {
        /// <summary>
        ///  Создает обьект Group из строки таблице
        /// </summary>
        /// <param name="row">DataRow с группой</param>
        /// <returns>Group</returns>
        public static Group CreateFromRow(DataRow row)
        {
            // A null row is rejected up front instead of failing on the first column read.
            if (row == null)
                throw new ArgumentNullException("row");
            int groupID = Convert.ToInt32(row[SC.GrpID]);
            // Offer and parent group become null on DBNull; a null parent is kept as null rather
            // than turned into zero.
            int? offerID = DBNull.Value == row[SC.OfferID] ? null : (int?)Convert.ToInt32(row[SC.OfferID]);
            int? parentGroupID = DBNull.Value ==
                                 row[SC.ParentGrpID] ? null : (int?)Convert.ToInt32(row[SC.ParentGrpID]);
            string grpName = row[SC.GrpName].ToString();
            int updateNum = Convert.ToInt32(row[SyncConst.UpdateNumField]);
            // Any nonzero delete flag counts as deleted, for example 2 reads as true.
            bool delFlag = Convert.ToInt32(row[SyncConst.DelFlagField]) != 0;
            return new Group(groupID, offerID, parentGroupID, grpName, updateNum, delFlag);
        }

        /// <summary>
        ///  Создает массив обьекoв Group из по таблице 
        /// </summary>
        /// <param name="table">DataTable с группами</param>
        /// <returns>Group[]</returns>
        public static Group[] CreateFromTable(DataTable table)
        {
            if (table == null)
                throw new ArgumentNullException("table");
            // An empty table yields an empty array; one bad row aborts the whole conversion.
            List<Group> ret = new List<Group>();
            foreach (DataRow row in table.Rows)
                ret.Add(CreateFromRow(row));
            return ret.ToArray();
        }
    }
}
