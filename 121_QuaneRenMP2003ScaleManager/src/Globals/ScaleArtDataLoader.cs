/*
 * Reads the articles mapped to one scale from the database and turns each result row into a
 * ScaleArtData. A base query joins four tables and is restricted by a ScaleID parameter. The
 * filter overload adds a condition built from the search text. Both public methods lock the
 * database object, cast it to IMPDbCommandExecuter, run the query through GetDir and pass the
 * DataTable to ScaleArtDataMapper.ToEntity. The unfiltered overload reuses one query object held
 * in a field, while the filtered overload builds a fresh query on each call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.ScaleManager.Globals
{
    public class ScaleArtDataLoader
    {
        private IMPDataBase dataBase;
        /// <summary>
        /// Built once per loader and reused by the unfiltered overload. Only its ScaleID parameter
        /// value changes between calls.
        /// </summary>
        private PrepQuery loadScaleArtDataQuery = LoadScaleArtDataQuery();

        public ScaleArtDataLoader(IMPDataBase dataBase)
        {
            if (dataBase == null) throw new ArgumentNullException("dataBase");
            this.dataBase = dataBase;
        }

        public ScaleArtData[] LoadScaleArtData(ScaleArtDataFilter filter)
        {
            // The lock spans setting parameters and running the query, so calls that share this
            // database object run one at a time.
            lock (this.dataBase)
            {
                // With both modes off, this returns an empty array even when the search text is
                // empty, and the database is not touched.
                if (!filter.FindByArtCode && !filter.FindByArtName) return new ScaleArtData[0];
                // The database object must also implement IMPDbCommandExecuter, or this cast
                // throws InvalidCastException.
                IMPDbCommandExecuter cmd = (IMPDbCommandExecuter)this.dataBase;
                PrepQuery pq = BuildFilterQuery(filter);
                // ScaleID is the base query's only parameter. It is found by name after
                // BuildFilterQuery has added any search parameters.
                pq.Parameters[SyncConst.Scale.ScaleID].ParamValue = filter.ScaleID;
                DataTable tmp = cmd.GetDir(pq, false);
                return ScaleArtDataMapper.ToEntity(tmp);
            }
        }

        public ScaleArtData[] LoadScaleArtData(int scaleID)
        {
            lock (this.dataBase)
            {
                IMPDbCommandExecuter cmd = (IMPDbCommandExecuter)this.dataBase;
                this.loadScaleArtDataQuery.Parameters[SyncConst.Scale.ScaleID].ParamValue = scaleID;
                DataTable tmp = cmd.GetDir(this.loadScaleArtDataQuery, false);
                return ScaleArtDataMapper.ToEntity(tmp);
            }
        }

        /// <summary>
        /// Starts from a fresh base query and returns it unchanged for empty text. Otherwise it
        /// appends " and (", one or two alternatives joined by " or ", and a closing ")", and adds
        /// one parameter per placeholder it writes.
        /// </summary>
        private static PrepQuery BuildFilterQuery(ScaleArtDataFilter filter)
        {
            PrepQuery pq = LoadScaleArtDataQuery();
            if (string.IsNullOrEmpty(filter.SearchString)) return pq;
            if (!filter.FindByArtCode && !filter.FindByArtName) throw new MPDbException(CultureStrings.ErrorFindArgument);
            string FilterStr = "";
            int tmpArtCode;
            // Only text that parses as Int32 adds the code condition. "123" adds ArtCode = 123,
            // while "12a" adds nothing here.
            if (filter.FindByArtCode && Int32.TryParse(filter.SearchString, out tmpArtCode))
            {
                // Opens the group that is closed after all alternatives are written.
                FilterStr += string.Format(" and ({1}.{2}={0}{2} ",
                    QueryParam.ParamsPref, SyncConst.ScaleArt.TableName, SyncConst.ScaleArt.ArtCode);
                pq.Parameters.Add(new QueryParam(SyncConst.ScaleArt.TableName, SyncConst.ScaleArt.ArtCode, SyncConst.ScaleArt.ArtCode, tmpArtCode));
            }
            if (filter.FindByArtName)
            {
                // The name alternative opens the group if the code condition did not, and is
                // otherwise joined with "or". For example, "123" with both modes on matches code
                // 123 or names containing "123".
                if (FilterStr.Length == 0)
                {
                    FilterStr += " and (";
                }
                else
                {
                    FilterStr += " or ";
                }
                FilterStr += string.Format("({0} like {2}{3} or {1} like {2}{4})",
                    SyncConst.ScaleArt.ArtName, SyncConst.ScaleArt.ArtSName, QueryParam.ParamsPref, "ArtNameMask", "ArtSNameMask");
                // Percent signs on both sides make LIKE a contains match, and the same mask feeds
                // both the name and short-name parameters.
                string mask = "%" + filter.SearchString + "%";
                pq.Parameters.Add(new QueryParam(SyncConst.ScaleArt.TableName, SyncConst.ScaleArt.ArtName, "ArtNameMask", mask));
                pq.Parameters.Add(new QueryParam(SyncConst.ScaleArt.TableName, SyncConst.ScaleArt.ArtSName, "ArtSNameMask", mask));
            }
            // Reached when only code search is on and the text is not an integer, for example
            // "milk", which throws MPDbException.
            if (string.IsNullOrEmpty(FilterStr)) throw new MPDbException(CultureStrings.ErrorFindArgument);
            FilterStr += ")";
            // The new query keeps the same parameter collection, which now holds ScaleID plus the
            // added search parameters.
            return new PrepQuery(pq.QueryText + FilterStr, pq.Parameters);
        }

        /// <summary>
        /// Selects code, name, short name, pack price, property group, Dirty, scale ID and the
        /// delete flags of ScaleArt and ScaleArtEx under the aliases Delflag1 and Delflag2. Map and
        /// extension rows join the article on its code, the scale joins the map by scale ID and the
        /// extension by department ID. A row whose delete flag is 1 passes only when Dirty is 1.
        /// </summary>
        private static PrepQuery LoadScaleArtDataQuery()
        {
            QueryParamCollection parameters = new QueryParamCollection();
            string text = string.Format(
                "select {1}.{5},{6},{7},{8},{9},{10},{1}.{11} as {12}, {3}.{11} as {13},{4}.{14} from {1},{2},{3},{4} " +
                "where {4}.{14}={0}{14} and {2}.{5}={1}.{5} and ({1}.{11}=0 or {1}.{11}=1 and {10}=1) " +
                "and ({3}.{11}=0 or {3}.{11}=1 and {10}=1) and {3}.{5}={1}.{5} and {4}.{14}={2}.{14} and {4}.{15}={3}.{15}",
                    QueryParam.ParamsPref,
                    SyncConst.ScaleArt.TableName, SyncConst.ScaleArtMap.TableName, SyncConst.ScaleArtEx.TableName, SyncConst.Scale.TableName,
                    SyncConst.ScaleArt.ArtCode, SyncConst.ScaleArt.ArtName, SyncConst.ScaleArt.ArtSName, SyncConst.ScaleArtEx.PackPrice,
                    SyncConst.ScaleArt.PropertyGrpID,
                    SyncConst.ScaleArtMap.Dirty, SyncConst.DelFlagField, ScaleArtDataMapper.Delflag1_PRM, ScaleArtDataMapper.Delflag2_PRM,
                    SyncConst.Scale.ScaleID, SyncConst.Scale.SDeptID);
            parameters.Add(new QueryParam(SyncConst.Scale.TableName, SyncConst.Scale.ScaleID, SyncConst.Scale.ScaleID));
            return new PrepQuery(text, parameters);
        }
    }

    internal static class ScaleArtDataMapper
    {
        public const string Delflag1_PRM = "Delflag1";
        public const string Delflag2_PRM = "Delflag2";

        /// <summary>
        /// Produces one ScaleArtData per row, in row order. An empty table gives an empty array.
        /// </summary>
        public static ScaleArtData[] ToEntity(DataTable table)
        {
            List<ScaleArtData> res = new List<ScaleArtData>();
            foreach (DataRow dr in table.Rows)
            {
                ScaleArtData sa = new ScaleArtData();
                sa.ScaleID = Convert.ToInt32(dr[SyncConst.Scale.ScaleID]);
                sa.ArtCode = Convert.ToInt32(dr[SyncConst.ScaleArt.ArtCode]);
                sa.ArtName = dr[SyncConst.ScaleArt.ArtName].ToString();
                if (!(dr[SyncConst.ScaleArt.ArtSName] is DBNull))
                    sa.ArtSName = dr[SyncConst.ScaleArt.ArtSName].ToString();
                sa.Price = new QuaneRen.Globals.Units.Money(Convert.ToDecimal(dr[SyncConst.ScaleArtEx.PackPrice]));
                if (!(dr[SyncConst.ScaleArt.PropertyGrpID] is DBNull))
                    sa.PropertyGrpID = Convert.ToInt32(dr[SyncConst.ScaleArt.PropertyGrpID]);
                // Any nonzero Dirty value counts as true.
                sa.IsDirty = Convert.ToInt32(dr[SyncConst.ScaleArtMap.Dirty]) != 0;
                // Either delete flag being nonzero marks the article deleted. Because of the
                // query's filter, such rows arrive only with Dirty equal to 1.
                if (Convert.ToInt32(dr[Delflag1_PRM]) != 0 || Convert.ToInt32(dr[Delflag2_PRM]) != 0) sa.IsDeleted = true;
                res.Add(sa);
            }
            return res.ToArray();
        }
    }
}
