using System;
using System.Collections;
using System.Data;

using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.DataProviders;


namespace QuaneRen.MP2003.DBManager.Cleaner
{
	// Очистка пары связанных таблиц (заголовок - строки): строки и заголовок удаляются
	// вместе по ключу заголовка, если среди строк нет неотправленных (UpdateNum=0).
	// Ключи заголовков выбираются интервалами времени, как в TableBoundsCleaner.

	internal abstract class Linked2TablesCleaner : CleanerBase
	{
		// Запросы по таблице заголовков: параметр TIME_HIGH (и TIME_LOW для выборки по интервалу)
		protected abstract PrepQuery GetHighBoundQuery();
		protected abstract PrepQuery GetRecordsCountQuery();
		protected abstract PrepQuery ParentTableSelectPKQuery();
		protected abstract PrepQuery ParentTableSelectPKByBoundsQuery();
		// Запросы по ключу одного заголовка: параметры в порядке полей ключа,
		// выбираемых ParentTableSelectPKQuery
		protected abstract PrepQuery ParentTableDeleteQuery();
		protected abstract PrepQuery ChildTableDeleteQuery();
		protected abstract PrepQuery GetChildTableNotSentCountQuery();

		public Linked2TablesCleaner(RoleType role, IMPDataBase dataBase
									, ArrayList forceDelDirs
									, IsTerminatedHandler isTerminatedHandler)
									: base(role, dataBase, forceDelDirs, isTerminatedHandler)
		{
		}

		protected void ClearRecords(string actualTime, string parentDirName, string childDirName)
		{
			if (!DataBase.HasDir(parentDirName) || !DataBase.HasDir(childDirName))
				return;
			IMPDbCommandExecuter executer = (IMPDbCommandExecuter)DataBase;
			string msg = string.Format(CultureStrings.DirRangeProcess, parentDirName);
			Log.Write(msg, Log.MessageType.Mark, MPLogInfoHolder.GetLogInfo(MsgCommon));
			SendCleaningInfoMsg(msg);

			PrepQuery countQuery = GetRecordsCountQuery();
			countQuery.Parameters.SetValue(PRM_TIME_HIGH, actualTime);
			SendInitProgress(1, 1);  // Дать шанс progress'у отобразиться
			int rowsToDelete = Convert.ToInt32(executer.GetScalar(countQuery));
			SendStepProgress();
			if (rowsToDelete == 0)
			{
				Log.Write(CultureStrings.DirToDelEmpty, Log.MessageType.Mark, MPLogInfoHolder.GetLogInfo(MsgCommon));
				SendCleaningInfoMsg("");
				return;
			}

			SendInitProgress(1, rowsToDelete);
			if (rowsToDelete <= MAXBoundWidth)
			{
				// Немного, выбираем все ключи сразу
				PrepQuery selectPK = ParentTableSelectPKQuery();
				selectPK.Parameters.SetValue(PRM_TIME_HIGH, actualTime);
				ClearLinked(DataBase.GetDir(selectPK, false));
				return;
			}

			// Цикл по интервалам времени от actualTime вниз
			// ------------------------------------------
			TimeSpan lastInterval = TimeSpan.FromMinutes(30);  // 30 минут
			DateTime highBound = DateTimeHelper.LogToDate(actualTime);
			DateTime lowBound = new DateTime(highBound.Ticks - lastInterval.Ticks);
			PrepQuery selectByBounds = ParentTableSelectPKByBoundsQuery();
			PrepQuery getHighBound = GetHighBoundQuery();
			while (true)
			{
				CheckClearTerminated();
				selectByBounds.Parameters.SetValue(PRM_TIME_HIGH, DateTimeHelper.ToLogDate(highBound));
				selectByBounds.Parameters.SetValue(PRM_TIME_LOW, DateTimeHelper.ToLogDate(lowBound));
				int rowsSelected = ClearLinked(DataBase.GetDir(selectByBounds, false));

				// Следующий интервал начинается с последней записи не позже нижней границы
				getHighBound.Parameters.SetValue(PRM_TIME_HIGH, DateTimeHelper.ToLogDate(lowBound));
				object obj = executer.GetScalar(getHighBound);
				if (obj == null || obj is DBNull)
					return;
				highBound = DateTimeHelper.LogToDate(Convert.ToString(obj));

				if (rowsSelected <= 60000)
				{
					// Малая нагрузка, ищем побольше
					lastInterval = new TimeSpan(lastInterval.Ticks * 2);
				}
				if (rowsSelected > MAXBoundWidth)
				{
					// Много записей, колупаем меньший интервал
					lastInterval = new TimeSpan(lastInterval.Ticks / 2);
				}
				lowBound = new DateTime(highBound.Ticks - lastInterval.Ticks);
			}
		}

		/// <summary>
		/// Удаляет строки и заголовки по выбранным ключам; заголовок с неотправленными строками
		/// остаётся вместе со строками. Возвращает число обработанных ключей.
		/// </summary>
		private int ClearLinked(DataTable keys)
		{
			IMPDbCommandExecuter executer = (IMPDbCommandExecuter)DataBase;
			PrepQuery notSentQuery = GetChildTableNotSentCountQuery();
			PrepQuery childDelQuery = ChildTableDeleteQuery();
			PrepQuery parentDelQuery = ParentTableDeleteQuery();

			foreach (DataRow key in keys.Rows)
			{
				CheckClearTerminated();
				SetKey(notSentQuery, key);
				if (Convert.ToInt32(executer.GetScalar(notSentQuery)) != 0)
				{
					SendStepProgress();
					continue;
				}
				SetKey(childDelQuery, key);
				SetKey(parentDelQuery, key);
				DataBase.BeginTransaction();
				try
				{
					ClearDir(childDelQuery, false);
					ClearDir(parentDelQuery, false);
					DataBase.EndTransaction(true);
				}
				catch
				{
					DataBase.EndTransaction(false);
					throw;
				}
				SendStepProgress();
			}
			return keys.Rows.Count;
		}

		private static void SetKey(PrepQuery query, DataRow key)
		{
			for (int i = 0; i < query.Parameters.Count; i++)
				query.Parameters[i].ParamValue = key[i];
		}
	}
}
