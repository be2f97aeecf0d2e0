/*
 * Builds the SQL for cleaning the sales bonus table by TransTime, and ClearRecords passes the
 * table name to the inherited TableBoundsCleaner overload. Every query override takes
 * isDirToForceDelete. When it is false, the condition also requires a nonzero update-number field,
 * and when it is true, rows are matched by time alone. GetHighBoundQuery, GetRecordsCountQuery and
 * FastDeleteQuery share one condition from SalesBonusCommonCondition, so they describe the same
 * rows, while DeleteByBoundsQuery adds an inclusive low bound.
 */
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.DataProviders;


namespace QuaneRen.MP2003.DBManager.Cleaner
{
	internal class SalesBonusCleaner : TableBoundsCleaner
    {
        #region Constructor
        public SalesBonusCleaner(RoleType role, IMPDataBase dataBase, System.Collections.ArrayList forceDelDirs,
            IsTerminatedHandler isTerminatedHandler) : base(role, dataBase, forceDelDirs, isTerminatedHandler){}
        #endregion

        #region Overrides
        public override void ClearRecords(string actualTime)
        {
            ClearRecords(actualTime, SyncConst.SalesBonus.TableName);
        }
        protected override PrepQuery DeleteByBoundsQuery(bool isDirToForceDelete)
        {
            // The condition stays empty by default, so a force-deleted table gets no update-number
            // filter.
            string updateCond = "";
            QueryParamCollection prms = new QueryParamCollection();
            if(!isDirToForceDelete)
            {
                updateCond = string.Format(" and {0}!=0", SyncConst.UpdateNumField);
            }
            // Both bounds are inclusive. With isDirToForceDelete false, the WHERE clause reads
            // TransTime at or above the prefixed PRM_TIME_LOW, at or below the prefixed
            // PRM_TIME_HIGH, and the update-number field nonzero.
            string query = string.Format(
                "delete from {1} where ({2}>={0}{3} and {2}<={0}{4} {5})",
                QueryParam.ParamsPref,
                SyncConst.SalesBonus.TableName,
                SyncConst.SalesBonus.TransTime,
                PRM_TIME_LOW,
                PRM_TIME_HIGH,
                updateCond
            );
            prms.Add(new QueryParam(SyncConst.SalesBonus.TableName, SyncConst.SalesBonus.TransTime, PRM_TIME_HIGH));
            prms.Add(new QueryParam(SyncConst.SalesBonus.TableName, SyncConst.SalesBonus.TransTime, PRM_TIME_LOW));
            return new PrepQuery(query, prms); 

        }

        /// <summary>
        /// Here {0} is the table name, not the parameter prefix, because the prefix is inserted
        /// inside SalesBonusCommonCondition.
        /// </summary>
        protected override PrepQuery GetHighBoundQuery(bool isDirToForceDelete)
        {
            string query = string.Format(
                "select max({1}) from {0} where {2}",
                SyncConst.SalesBonus.TableName,
                SyncConst.SalesBonus.TransTime,
                SalesBonusCommonCondition(isDirToForceDelete)
            );
            QueryParamCollection prms = new QueryParamCollection();
           
            prms.Add(new QueryParam(SyncConst.SalesBonus.TableName, SyncConst.SalesBonus.TransTime, PRM_TIME_HIGH));
            return new PrepQuery(query, prms); 
        }

        /// <summary>
        /// Counts exactly the rows that FastDeleteQuery would remove, because both use the same
        /// shared condition.
        /// </summary>
        protected override PrepQuery GetRecordsCountQuery(bool isDirToForceDelete)
        {   
            string query = string.Format(
                "select count(*) from {0} where {1}",
                SyncConst.SalesBonus.TableName,
                SalesBonusCommonCondition(isDirToForceDelete)
            );
            QueryParamCollection prms = new QueryParamCollection();
            prms.Add(new QueryParam(SyncConst.SalesBonus.TableName, SyncConst.SalesBonus.TransTime, PRM_TIME_HIGH));
            return new PrepQuery(query, prms); 
        }

        protected override PrepQuery FastDeleteQuery(bool isDirToForceDelete)
        {
            string query = string.Format(
                "delete from {0} where {1}",
                SyncConst.SalesBonus.TableName,
                SalesBonusCommonCondition(isDirToForceDelete)
            );
            QueryParamCollection prms = new QueryParamCollection();
            prms.Add(new QueryParam(SyncConst.SalesBonus.TableName, SyncConst.SalesBonus.TransTime, PRM_TIME_HIGH));
            return new PrepQuery(query, prms); 
        }
        #endregion

        #region Private members
        /// <summary>
        /// Builds the shared WHERE clause: TransTime at or below the prefixed PRM_TIME_HIGH, plus "
        /// and" the update-number field being nonzero unless the table is force-deleted, all
        /// wrapped in parentheses. Changing it changes the high-bound, count and fast-delete
        /// queries together.
        /// </summary>
        private static string SalesBonusCommonCondition(bool isDirToForceDelete)
        {
            string updateCond = "";
            if(!isDirToForceDelete)
            {
                updateCond = string.Format(" and {0}!=0", SyncConst.UpdateNumField);
            }
            string condition = string.Format(
                "({1}<={0}{2} {3})",
                QueryParam.ParamsPref,
                SyncConst.SalesBonus.TransTime,
                PRM_TIME_HIGH,
                updateCond
                );
            return condition;
        }
        #endregion
    }
}
