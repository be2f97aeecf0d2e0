/*
 * Deletes old AvansRec rows whose time is earlier than a given moment, using a condition that
 * depends on the installation role. Each branch builds one parameterized delete, reports one-step
 * progress and runs the delete through the base class ClearDir with logging on. Roles other than
 * the two checked here do nothing.
 */
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.DBManager.Cleaner
{
	#region Пример таблицы
	/*
	CREATE TABLE AvansRec
	(
		AreaID      int                                      NOT NULL,
		SystemID    int                                      NOT NULL,
		AvansRecID  int                                      NOT NULL,
		AvansAmount real                                     NOT NULL,
		AvansRecTime datetime                                NOT NULL,
		DelFlag     int                                      NOT NULL,
		UpdateNum   bigint                                      NULL,
		IsTemporary smallint                                 NOT NULL,
		CONSTRAINT pkAvansRec PRIMARY KEY
		(AreaID,
		SystemID,
		AvansRecID)
	)
	*/
	#endregion

	internal class AvansRecCleaner : CleanerBase
	{
		public AvansRecCleaner(RoleType role, IMPDataBase dataBase, System.Collections.ArrayList forceDelDirs, IsTerminatedHandler isTerminatedHandler) 
			: base(role, dataBase, forceDelDirs, isTerminatedHandler)
		{   
		}                                                                          

		public override void ClearRecords(string actualTime)
		{
			// On the server role, a row is deleted when it is older than actualTime and its
			// UpdateNum is non-zero, whatever its DelFlag. Rows with NULL UpdateNum never satisfy
			// a != comparison in SQL, so they are kept.
			if (RoleType == RoleType.SuperMarketServer)
			{
				string commText = string.Format(
					"delete from {1} where {2}<{0}{2} and {3}!=0", 
					QueryParam.ParamsPref,
					SyncConst.AvansRec.TableName,
					SyncConst.AvansRec.AvansRecTime,
					SyncConst.UpdateNumField);

				QueryParamCollection qParams = new QueryParamCollection();
				// The parameter name is the AvansRecTime column name. It matches the placeholder
				// built from ParamsPref plus that column in the text above.
				qParams.Add(new QueryParam(SyncConst.AvansRec.TableName, SyncConst.AvansRec.AvansRecTime, 
					SyncConst.AvansRec.AvansRecTime, actualTime));


				SendInitProgress(1,1);
				ClearDir(new PrepQuery(commText, qParams), true); 
				SendStepProgress();
			}

		
			if (RoleType == RoleType.SuperMarket)
			{
				string addQueryText = "";

				// For a table in the forced-deletion list the UpdateNum filter is dropped, so rows
				// with DelFlag 1 are deleted even when UpdateNum is zero or NULL.
				if (!IsDirToForceDelete(SyncConst.AvansRec.TableName))
				{
					addQueryText = string.Format(" and {0}!=0",	SyncConst.UpdateNumField);
				}

				string commText = string.Format(
					"delete from {1} where {2}<{0}{2} and {3}=1 {4}", 
					QueryParam.ParamsPref,
					SyncConst.AvansRec.TableName,
					SyncConst.AvansRec.AvansRecTime,
					SyncConst.DelFlagField, 
					addQueryText);

				QueryParamCollection qParams = new QueryParamCollection();
				qParams.Add(new QueryParam(SyncConst.AvansRec.TableName, SyncConst.AvansRec.AvansRecTime, 
					SyncConst.AvansRec.AvansRecTime, actualTime));


				SendInitProgress(1,1);
				ClearDir(new PrepQuery(commText, qParams), true); 
				SendStepProgress();
			}
		}
	}
}
