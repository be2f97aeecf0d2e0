/*
 * Shared base for the table cleaners. It holds the role, database and force-delete list given at
 * construction, raises progress and message events to listeners, and runs a parameterized delete
 * through ClearDir. Subclasses implement ClearRecords, choose per role what to delete, and call
 * ClearDir. ClearDir parses the table name and WHERE clause back out of the query text for its log
 * lines before executing the query. Termination checks go through the handler supplied by the
 * caller.
 */
using System;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.DBManager.Cleaner
{
	internal abstract class CleanerBase
	{
		#region События
		public event BaseCleaningFinishedEventHandler BaseCleaningFinished;
		public event ErrorBaseCleaningEventHandler ErrorBaseCleaning;
		public event InfoBaseCleaningEventHandler InfoBaseCleaning;
		public event InitProgressEventHandler InitProgress;
		public event StepProgressEventHandler StepProgress; 
		public event ShowProgressEventHandler ShowProgress;
        #endregion

		#region Вложенные типы
		public delegate void IsTerminatedHandler();

		#endregion

		#region Переменные
		private IsTerminatedHandler isTerminatedHandler;

		private QuaneRen.MP2003.Globals.RoleType roleType;
		private QuaneRen.MP2003.DataProviders.IMPDataBase dataBase;
		private System.Collections.ArrayList forceDelDirs;
		
		protected const int MAXBoundWidth = 120000;
		protected const string PRM_TIME_LOW = "TIME_LOW";
		protected const string PRM_TIME_HIGH = "TIME_HIGH";

		/// <summary>
		/// Keywords matched against the upper-cased query text by GetDirName and GetCondition. The
		/// length of DeleteSTR, trailing space included, is the earliest position at which FROM may
		/// appear.
		/// </summary>
		protected const string FromSTR = "FROM";
		protected const string WhereSTR = "WHERE";
		protected const string DeleteSTR = "DELETE ";
		#endregion

		#region Конструкторы
		public CleanerBase(RoleType roleType, IMPDataBase dataBase, System.Collections.ArrayList forceDelDirs, IsTerminatedHandler isTerminatedHandler) 
		{
			// Only the termination handler is checked, because CheckClearTerminated invokes it
			// without a test. dataBase and forceDelDirs are stored as given.
			if (isTerminatedHandler == null) throw new System.ArgumentNullException("isTerminatedHandler is null");

			this.roleType = roleType;
			this.dataBase = dataBase;
			this.forceDelDirs = forceDelDirs;
			this.isTerminatedHandler = isTerminatedHandler;
		}

		#endregion

		#region Методы вызова событий
		protected void SendCleaningFinishedMsg()
		{
			if (BaseCleaningFinished != null)
			{
				BaseCleaningFinished (this, System.EventArgs.Empty);
			}
		}

		protected RoleType RoleType
		{
			get {return roleType;}
		}
		
		protected IMPDataBase DataBase
		{
			get {return dataBase;}
		}

		protected void SendCleaningErrorMsg(string msg)
		{
			if (ErrorBaseCleaning != null)
			{
				CleanerErrorEventArgs args = new CleanerErrorEventArgs(msg);
				ErrorBaseCleaning(this, args);
			}
		}

		protected void SendCleaningInfoMsg(string msg)
		{
			if (InfoBaseCleaning != null)
			{
				CleanerInfoEventArgs args = new CleanerInfoEventArgs (msg);
				InfoBaseCleaning (this, args);
			}
		}

		protected void SendInitProgress(int step, int maxPos)
		{
			if (InitProgress != null)
			{
				InitProgressEventArgs args = new InitProgressEventArgs(step, maxPos);
				InitProgress(this, args);
			}
		}

		protected void SendStepProgress()
		{
			SendStepProgress(1);
		}


		protected void SendStepProgress(int step)
		{
			if (StepProgress != null)
			{
				StepProgressEventArgs args = new StepProgressEventArgs(step);
				StepProgress(this, args);
			}
		}

		protected void SendShowProgress(bool show)
		{
			if (ShowProgress != null)
			{
				ShowProgressEventArgs args = new ShowProgressEventArgs (show);
				ShowProgress (this, args);
			}
		}
		
		/// <summary>
		/// Matches a table name against the force-delete list without regard to case. The list must
		/// not be null and must hold only strings, or the foreach throws.
		/// </summary>
		protected bool IsDirToForceDelete(string dirName)
		{
			foreach(	string tmpTableName in forceDelDirs)
			{
				if (string.Compare(dirName, tmpTableName, true) == 0)
				{
					return true;
				}
			}
			return false;	
		}
		#endregion

		/// <summary>
		/// Invokes the caller's handler. It returns nothing, so it can affect the cleaner only by
		/// throwing or through side effects.
		/// </summary>
		protected void CheckClearTerminated()
		{
			isTerminatedHandler();
		}

		#region ELP
		
		/// <summary>
		/// Log event codes depend on the role, so the same cleaner class logs under different codes
		/// for different roles.
		/// </summary>
		protected int ErrCommon	{ get {return LogEventCodes.ErrCommon(roleType);} }
		protected int WrnCommon {get {return LogEventCodes.WrnCommon(roleType);} }
		protected int MsgCommon {get {return LogEventCodes.MsgCommon(roleType);} }
		
		#endregion

		public abstract void ClearRecords(string actualTime);

		/// <summary>
		/// Очистка таблицы до заданных границ
		/// </summary>
		/// <param name="delQuery">PrepQuery на удаление записей между границами</param>
		/// <param name="useLog">true - писать в лог, false - не писать</param>
		/// <returns>Кол-во удаленных записей</returns>
		protected int ClearDir(PrepQuery delQuery, bool useLog)
		{
			try
			{
				string tableName = GetDirName(delQuery);
				string condition = GetCondition(delQuery);

				// The database object must also implement IMPDbCommandExecuter. Otherwise the cast
				// throws InvalidCastException, which is not an MPException and so skips the
				// logging catch below.
				IMPDbCommandExecuter commExecuter = (IMPDbCommandExecuter)dataBase;

				if (useLog)
				{
					string infoMsg = string.Format(CultureStrings.DirCleaningStarted, tableName);
					string logMsg = string.Format(CultureStrings.DirCleaningStartedCondition, tableName, condition);
					QuaneRen.Globals.Log.Write(logMsg, QuaneRen.Globals.Log.MessageType.Message, MPLogInfoHolder.GetLogInfo(MsgCommon));
					SendCleaningInfoMsg(infoMsg);
				}

				System.DateTime startTime = System.DateTime.Now;

				// Only this single statement is timed. The finish message shows just the hours,
				// minutes and seconds, so a run shorter than a second shows all zeros.
				int totalDel = commExecuter.ExecuteNonQuery(delQuery);

				if (useLog)
				{
					System.TimeSpan timeSpan = System.DateTime.Now - startTime;
					SendCleaningInfoMsg("");
					string infoMsg = string.Format(CultureStrings.DirCleaningFinished, tableName, timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds, totalDel);
					QuaneRen.Globals.Log.Write(infoMsg, QuaneRen.Globals.Log.MessageType.Message, MPLogInfoHolder.GetLogInfo(MsgCommon));
				}
				return totalDel;
			}
			catch (MPException exc)
			{
				// An MPBaseManagerException is rethrown without being written here. Any other
				// MPException is logged with the role's error code and then rethrown unchanged.
				if (!(exc is MPBaseManagerException))
				{
					QuaneRen.Globals.Log.Write(exc, MPLogInfoHolder.GetLogInfo(ErrCommon));
				}
				throw;
			}
		}

		/// <summary>
		/// Название таблицы, из которой происходит очистка
		/// </summary>
		/// <param name="delQuery">Запрос на удаление</param>
		/// <returns>Название таблицы</returns>
		protected static string GetDirName(PrepQuery delQuery)
		{
			string tableName = "";
			string queryText = delQuery.QueryText.ToUpper();
			int fromPos = queryText.IndexOf(FromSTR);
			// Worked example: DELETE FROM T WHERE X gives fromPos 7, which is not below the 7
			// characters of DeleteSTR, so it passes. Then tablePos is 11, wherePos is 14 and
			// tableLen is 2; Substring(11, 2) is " T" and Trim yields "T". The name comes back
			// upper-cased.
			if (fromPos < DeleteSTR.Length)
			{
				throw new System.FormatException(string.Format(CultureStrings.BadSQLQuery, queryText));
			}

			int tablePos = fromPos + FromSTR.Length;

			int wherePos = queryText.IndexOf(WhereSTR);

			// When WHERE is missing, wherePos is -1, which is below any positive fromPos, so such
			// a query throws here.
			if ((wherePos < fromPos)&&(fromPos>0))
			{
				throw new System.FormatException(string.Format(CultureStrings.BadSQLQuery, queryText));
			}

			int tableLen = wherePos - tablePos - 1;

			if (wherePos < 0)
			{
				tableName =	queryText.Substring(tablePos);
			}
			else
			{
				tableName = queryText.Substring(tablePos, tableLen);
			}


			return tableName.Trim();
		}

		/// <summary>
		/// Условие очистки - сама PRepQuery прямо отформатированная
		/// </summary>
		/// <param name="delQuery">Запрос на удаление</param>
		/// <returns>Условие</returns>
		protected static string GetCondition(PrepQuery delQuery)
		{
			string condition = "";
			// ParamsPref is replaced with '@' so the logged condition shows every parameter as
			// @name, whatever prefix the provider uses.
			string queryText = delQuery.QueryText.ToUpper().Replace(QueryParam.ParamsPref, '@');
			int cndPos = queryText.IndexOf(WhereSTR);
			if (cndPos < 0)
			{
				return "";
			}
			// Skips WHERE and the single space expected after it.
			cndPos += WhereSTR.Length + 1;
			condition = queryText.Substring(cndPos);

			for(int i = 0; i < delQuery.Parameters.Count; i++)
			{
				if (i == 0)
				{
					condition += " " + CultureStrings.Parameters;
				}
				
				QueryParam qParam = delQuery.Parameters[i];
				// Each value is rendered with ToString, so every ParamValue must be non-null. With
				// two parameters A=1 and B=2, the condition text is followed by the Parameters
				// label and then @A=1; @B=2.
				condition += "@" + qParam.ParamName + "=" + qParam.ParamValue.ToString();
				if (i < delQuery.Parameters.Count - 1)
				{
					condition += "; ";
				}
			}

			return condition.Trim();
		}
 
	}
}
