/*
 * Purges a table's rows up to a cut-off time in batches, with the derived class supplying four
 * queries. It first counts the deletable rows. If there are few enough, a single unbounded delete
 * removes them. Otherwise it walks backward in time, deleting one window per pass and resizing the
 * next window by how many rows the current one removed. Once the rows left fall to MAXBoundWidth
 * or below, the remainder goes in one fast delete. Log and progress messages are sent along the
 * way, and termination is checked before each window.
 */
using System;
using System.Collections;
using System.Windows.Forms;

using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.DataProviders;


namespace QuaneRen.MP2003.DBManager.Cleaner
{
	// Очистка таблиц, параметры для Delete задаются интервалом границ, 
	// уменьшение интервала до MAXBoundWidth обеспечивает применение fastDelete 
	// fastDelete по одному параметру без контроля событий на запись

	internal abstract class TableBoundsCleaner : CleanerBase
	{
		protected abstract PrepQuery DeleteByBoundsQuery(bool isDirToForceDelete);
		protected abstract PrepQuery GetRecordsCountQuery(bool isDirToForceDelete);
		protected abstract PrepQuery GetHighBoundQuery(bool isDirToForceDelete);
		protected abstract PrepQuery FastDeleteQuery(bool isDirToForceDelete);

		public TableBoundsCleaner(RoleType role, IMPDataBase dataBase
									, ArrayList forceDelDirs
									, IsTerminatedHandler isTerminatedHandler)
									: base(role, dataBase, forceDelDirs, isTerminatedHandler)
		{
		}

		// Собственно, алгоритм очистки одной таблицы

		protected void ClearRecords(string actualTime, string dirName)
		{
			if (!DataBase.HasDir(dirName))
				return;			
			TimeSpan lastInterval = TimeSpan.FromMinutes(30);  // 30 минут
			IMPDbCommandExecuter executer = (IMPDbCommandExecuter)DataBase;
			string msg = string.Format(CultureStrings.DirRangeProcess, dirName);
			Log.Write(msg, Log.MessageType.Mark, MPLogInfoHolder.GetLogInfo(MsgCommon));
			SendCleaningInfoMsg(msg);
			DateTime highBound = DateTimeHelper.LogToDate(actualTime);
			// The first window covers the 30 minutes before the cut-off; e.g. a cut-off of 12:00
			// gives a window from 11:30 to 12:00.
			DateTime lowBound = new DateTime(highBound.Ticks - lastInterval.Ticks);
			bool isDirToForceDelete = IsDirToForceDelete(dirName);
			PrepQuery quer = DeleteByBoundsQuery(isDirToForceDelete);
			PrepQuery quer1 = GetRecordsCountQuery(isDirToForceDelete);
			PrepQuery getHighBound = GetHighBoundQuery(isDirToForceDelete);
			PrepQuery delFastQuer = FastDeleteQuery(isDirToForceDelete);
			quer1.Parameters.SetValue(PRM_TIME_HIGH, DateTimeHelper.ToLogDate(highBound));
			SendInitProgress(1, 1);  // Дать шанс progress'у отобразиться

			// The count uses only the high bound, so it measures everything a fast delete would
			// remove.
			int rowsToDelete = Convert.ToInt32(executer.GetScalar(quer1));
			SendStepProgress();
			if (rowsToDelete == 0)
			{
				Log.Write(CultureStrings.DirToDelEmpty, Log.MessageType.Mark, MPLogInfoHolder.GetLogInfo(MsgCommon));
				SendCleaningInfoMsg("");
				return;
			}
			if (rowsToDelete <= MAXBoundWidth)
			{
				// Последние, удаляем быстро
				//
				delFastQuer.Parameters.SetValue(PRM_TIME_HIGH, DateTimeHelper.ToLogDate(highBound));
				SendInitProgress(1, 1);  // Дать шанс progress'у отобразиться
				ClearDir(delFastQuer, true);
				SendStepProgress();
				return;
			}
			// Цикл формирования порций записей на удаление
			// ------------------------------------------
			SendInitProgress(1, rowsToDelete);
			int totalDeleted = 0;
			while (true)
			{
				int rowsDeleted = 0;
				CheckClearTerminated();
				quer.Parameters.SetValue(PRM_TIME_HIGH, DateTimeHelper.ToLogDate(highBound));
				quer.Parameters.SetValue(PRM_TIME_LOW, DateTimeHelper.ToLogDate(lowBound));
				rowsDeleted = ClearDir(quer, true);
				totalDeleted += rowsDeleted;
				SendStepProgress(rowsDeleted);
				// The remaining count is the first count minus deletions so far, so rows added
				// since then are not included. The fast delete then removes everything up to the
				// current window's top.
				if (rowsToDelete - totalDeleted <= MAXBoundWidth)
				{
					// Последние, удаляем быстро
					//
					delFastQuer.Parameters.SetValue(PRM_TIME_HIGH, DateTimeHelper.ToLogDate(highBound));
					rowsDeleted = ClearDir(delFastQuer, true);
					SendStepProgress(rowsDeleted);
					return;
				}
				// An empty window makes the search jump down to the newest deletable time below
				// the bound, instead of stepping through empty stretches window by window.
				if (rowsDeleted == 0)
				{
					// Слишком мелкий интервал, нужно перейти выше по интервалам
					//
					msg = string.Format(CultureStrings.DirRangeProcess, dirName);
					Log.Write(msg, Log.MessageType.Mark, MPLogInfoHolder.GetLogInfo(MsgCommon));
					SendCleaningInfoMsg(msg);
					getHighBound.Parameters.SetValue(PRM_TIME_HIGH, DateTimeHelper.ToLogDate(highBound));
					object obj = executer.GetScalar(getHighBound);
					if (obj == null || obj is DBNull)
					{
						// Некорректный формат таблицы -- надоели проверки
						return;
					}
					highBound = DateTimeHelper.LogToDate(Convert.ToString(obj));
				}
				else
				{
					// OK, движемся дальше по таблице
					//
					highBound = lowBound;
				}
				// A pass removing 60000 rows or fewer doubles the window, e.g. from 30 to 60
				// minutes, and one removing more than MAXBoundWidth halves it. Both checks run, so
				// their effects can combine.
				if (rowsDeleted <= 60000)
				{
					// Малая нагрузка, ищем побольше
					//
					lastInterval = new TimeSpan(lastInterval.Ticks * 2);
				}
				if (rowsDeleted > MAXBoundWidth)
				{
					// Много записей, колупаем меньший интервал
					//
					lastInterval = new TimeSpan(lastInterval.Ticks /2);
				}

				lowBound = new DateTime(highBound.Ticks-lastInterval.Ticks);
			} // while
			
		} // ClearRecords
	}
}
