/*
 * Deletes postponed records older than a given time in one statement and reports the work as a
 * single-step job.
 */
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.DataProviders;

namespace QuaneRen.MP2003.DBManager.Cleaner
{
	internal class PostponedRecCleaner : CleanerBase
    {
        #region Constructor
        public PostponedRecCleaner(RoleType role, IMPDataBase dataBase, 
                   System.Collections.ArrayList forceDelDirs, IsTerminatedHandler isTerminatedHandler) : 
                   base(role, dataBase, forceDelDirs, isTerminatedHandler){}
        #endregion
        #region Overrides
        public override void ClearRecords(string actualTime)
        {
            // When the database lacks the postponed-records table, nothing is deleted and no
            // progress is reported.
            if(!DataBase.HasDir(SyncConst.PostponedRec.TableName)){return;}
            // The comparison is a strict "<", so a row whose PostponedRecTime equals actualTime is
            // kept.
            string query = string.Format(
            "delete from {1} where {2}<{0}{2}",
                QueryParam.ParamsPref,
                SyncConst.PostponedRec.TableName,
                SyncConst.PostponedRec.PostponedRecTime
            );
            QueryParamCollection prms = new QueryParamCollection();
            // Unlike the parameters in the other cleaners, this one carries its value, actualTime,
            // directly.
            prms.Add(new QueryParam(SyncConst.PostponedRec.TableName, SyncConst.PostponedRec.PostponedRecTime, SyncConst.PostponedRec.PostponedRecTime, actualTime));
            SendInitProgress(1,1);
            ClearDir(new PrepQuery(query, prms), true);
            SendStepProgress();
        }
        #endregion
    }
}
