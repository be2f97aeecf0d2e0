/*
 * Provides a base for cleaners that delete a table's old rows in one statement, comparing a date
 * column with a cut-off time and skipping tables the database does not have.
 */
using System.Collections;
using System.Windows.Forms;

using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.DataProviders;


namespace QuaneRen.MP2003.DBManager.Cleaner
{
	// Базовый class Cleaner для таблиц (не папок!)

	internal abstract class TableCleaner : CleanerBase
	{
		public TableCleaner(RoleType role, IMPDataBase dataBase
									, ArrayList forceDelDirs
									, IsTerminatedHandler isTerminatedHandler)
									: base(role, dataBase, forceDelDirs, isTerminatedHandler)
		{
		}

		// Очистка по времени

		protected void ClearRecords(string dirName, string dateColumnName, string actualTime)
		{
			if (!DataBase.HasDir(dirName))
				return;
			string queryStr = "";
			QueryParamCollection prms = new QueryParamCollection();
			IMPDbCommandExecuter executer = (IMPDbCommandExecuter)DataBase;
			// Forced tables lose every row older than the cut-off, while other tables keep rows
			// whose update-number field is 0. The parameter is named after the date column and
			// holds the cut-off. The comparison is strict, so rows exactly at the cut-off stay.
			if (IsDirToForceDelete(dirName))
			{
				queryStr = string.Format("delete from {1} where {2}<{0}{2}", QueryParam.ParamsPref, dirName, dateColumnName);
			}
			else
			{
				queryStr = string.Format("delete from {1} where {2}<{0}{2} and {3}!=0", QueryParam.ParamsPref, dirName, dateColumnName, SyncConst.UpdateNumField);
			}
			prms.Add(new QueryParam(dirName, dateColumnName, dateColumnName, actualTime));
			SendInitProgress(1, 1);  // Дать шанс progress'у отобразиться
			ClearDir(new PrepQuery(queryStr, prms), true);
			SendStepProgress();
		}

	}
}
