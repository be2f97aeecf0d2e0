using System;
using System.Collections;
using System.Data;
using QuaneRen.MP2003.SyncService.ScalesSyncManager;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.DataProviders;

namespace QuaneRen.MP2003.SyncService.ScalesSyncManager
{
	/// <summary>
	/// Класс,генериующий идентификаторы для артикулов, тар, текстовых данных
	/// </summary>
	/// <remarks>
	/// Идентификаторами для артикулов, тар, текстовых данных являются уникальные номера, синхронизированные с центральным офисом.
	/// Соответственно НЕ центральные MarketPlace не назначают таких номеров синхронизируемым сущностям, не обращаясь за таковыми в ЦО,
	/// центральные MarketPlace следят за уникальностью таких номеров. При выгрузке данных в справочники центральных MarketPlace
	/// номера-идентификаторы определяют и контролируют те же сущности и в том же режиме (родной или ЦО) что и в НЕЦентральных,
	/// поэтому подход для назначения таких номеров в НЕЦентральных MarketPlace идентичен, и реализован данным классом.
	/// Сами справочники формируются на НЕЦО асинхронно в планировщике данных весов, в тот момент, когда требуется заказать
	/// номер у ЦО для какой-то сущности, после назначения номера в нескольких таблицах указанных справочников, номера потребленных записей удаляются
	/// из данного класса.
	/// При инициализации Generator-а в нем собираются номера из всех запущенных справочников для заданного подразделения
	/// </remarks>
	internal class Generator
	{
		/// <summary>
		/// Тип справочника
		/// </summary>
		public enum DirType{dirArt, dirTare, dirETxt};

		/// <summary>
		/// Первый номер в последовательности
		/// </summary>
		static public readonly int FirstNum = 1;

		int sDeptID;
		DirType dirType;
		bool prepared = false;
		ArrayList numList = new ArrayList();
		/// <summary>
		/// Until Init runs, maxNum is FirstNum - 1 (0), so the first new number would be FirstNum.
		/// </summary>
		int maxNum = FirstNum - 1;
		PrepQuery maxNumQuery;
		PrepQuery getUnusedNumQuery;
		PrepQuery updateUnusedNumQuery;

		string exDirName = "";
		string numFldName = "";
		string idFldName = "";
		string sdeptIDFldName = "";

		/// <summary>
		///  Конструктор
		/// </summary>
		/// <param name="dirType">тип справочника</param>
		/// <param name="sDeptID">код подразделения<see cref="IDataBase.SDeptID"/></param>
		public Generator(DirType dirType, int sDeptID)
		{
			this.dirType = dirType;
			this.sDeptID = sDeptID;
			if(dirType == DirType.dirArt)
			{
				exDirName = SyncConst.ScaleArtEx.TableName;
				numFldName = SyncConst.ScaleArtEx.ArtNum;
				idFldName = SyncConst.ScaleArtEx.ArtCode;
				sdeptIDFldName = SyncConst.ScaleArtEx.SDeptID;
			}
			if(dirType == DirType.dirTare)
			{
				exDirName = SyncConst.ScaleTareEx.TableName;
				numFldName = SyncConst.ScaleTareEx.TareNum;
				idFldName = SyncConst.ScaleTareEx.TareID;
				sdeptIDFldName = SyncConst.ScaleTareEx.SDeptID;
			}
			if(dirType == DirType.dirETxt)
			{
				exDirName = SyncConst.ScaleETxtEx.TableName;
				numFldName = SyncConst.ScaleETxtEx.ETxtNum;
				idFldName = SyncConst.ScaleETxtEx.StringID;
				sdeptIDFldName = SyncConst.ScaleETxtEx.SDeptID;
			}
			CreateSQLQueries();
		}

		/// <summary>
		/// Инициализация
		/// </summary>
		/// <param name="mpDatabase">IMPDataBase</param>
		public void Init(IMPDataBase mpDatabase)
		{
			IMPDbCommandExecuter dbCommandExecuter = (IMPDbCommandExecuter)mpDatabase;
			// The generator is marked unprepared first, so if a query throws it stays unusable
			// instead of keeping a half-loaded list.
			prepared = false;
			numList.Clear();
			DataTable dt = mpDatabase.GetDir(getUnusedNumQuery, false);
			foreach(DataRow row in dt.Rows)
			{
				// Free numbers are loaded in ascending order (the query sorts them), so GetNextNum
				// hands out the smallest free number first.
				numList.Add(Convert.ToInt32(row[0]));
			}
			object obj = dbCommandExecuter.GetScalar(maxNumQuery);
			if(obj is System.DBNull)
			{
				maxNum = FirstNum - 1;
			}
			else
			{
				maxNum = Convert.ToInt32(obj);
			}
			// Clamps the maximum so that new numbers never start below FirstNum, even when the
			// table holds smaller or negative values.
			if(maxNum < FirstNum - 1)
			{
				maxNum = FirstNum - 1;
			}
			prepared = true;
		}

		/// <summary>
		/// Удаление номера из списка
		/// </summary>
		/// <param name="num"></param>
		public void DeleteNumFromList(int num)
		{
			CheckPrepared();
			for(int i = 0; i < numList.Count; i++)
			{
				int elm = Convert.ToInt32(numList[i]);
				if(elm == num)
				{
					numList.RemoveAt(i);
					return;
				}
			}
			// Throws when the number is not in the free list, so the caller learns that the number
			// was not reserved.
			throw new MPException(string.Format(CultureStrings.GenNumberNotFound, num, dirType, sDeptID));
		}

		/// <summary>
		/// Получить следующий номер
		/// </summary>
		/// <returns></returns>
		public int GetNextNum(IMPDataBase mpDatabase)
		{
			CheckPrepared();
			// Freed numbers are reused before the sequence grows. For example, with free numbers
			// {3, 7} and maxNum 10, the calls return 3, 7, 11.
			if(numList.Count > 0)
			{
				int res = Convert.ToInt32(numList[0]);
				updateUnusedNumQuery.Parameters.SetValue(numFldName, res);
				IMPDbCommandExecuter dbCommandExecuter = (IMPDbCommandExecuter)mpDatabase;
				// Sets the reused number to -1 in the deleted rows; the free-list query skips rows
				// with negative numbers, so the number is not offered again after reinit.
				dbCommandExecuter.ExecuteNonQuery(updateUnusedNumQuery);
				// A freed number can exceed the current maxNum, because maxNum counts only rows
				// that are not deleted. Raising maxNum here keeps a new number from colliding with
				// it later.
				if(res > maxNum)
				{
					maxNum = res;
				}
				numList.RemoveAt(0);
				return res;
			}
			// New numbers exist only in memory until the caller writes them out; a reinit before
			// that recomputes the maximum from the table.
			maxNum++;
			return maxNum;
		}

		/// <summary>
		/// Тип справочника
		/// </summary>
		public DirType DirectoryType
		{
			get{return dirType;}
		}

		/// <summary>
		/// Код подразделения<see cref="IDataBase.SDeptID"/>
		/// </summary>
		public int SDeptID
		{
			get{return sDeptID;}
		}

		private void CheckPrepared()
		{
			if(!prepared)
			{
				throw new MPException(string.Format(CultureStrings.GenNotPrepared, dirType, sDeptID));
			}
		}

		private void CreateSQLQueries()
		{
			QueryParamCollection queryParams = null;
			string sql = "";

			queryParams = new QueryParamCollection();
			// Highest number among live rows (delete flag 0) of this department; it returns DBNull
			// when there are no such rows.
			sql = string.Format("select max({0}) from {1} where {2}={3}{2} and {4}=0", numFldName, exDirName, sdeptIDFldName, QueryParam.ParamsPref, SyncConst.DelFlagField);
			queryParams.Add(new QueryParam(exDirName, sdeptIDFldName, sdeptIDFldName, sDeptID));
			maxNumQuery = new PrepQuery(sql, queryParams);

			queryParams = new QueryParamCollection();
			// Numbers of deleted rows (flag 1) that are free for reuse; distinct removes
			// duplicates, and the condition "> -1" excludes numbers that were already reused.
			sql = string.Format("select distinct {0} from {1} where {2}={3}{2} and {4}=1 and {0}>-1 order by {0}", numFldName, exDirName, sdeptIDFldName, QueryParam.ParamsPref, SyncConst.DelFlagField);
			queryParams.Add(new QueryParam(exDirName, sdeptIDFldName, sdeptIDFldName, sDeptID));
			getUnusedNumQuery = new PrepQuery(sql, queryParams);

			queryParams = new QueryParamCollection();
			// Marks every row of this department that carries the given number, not just one, so
			// none of them offers the number again.
			sql = string.Format("update {0} set {1}=-1 where {1}={2}{1} and {3}={2}{3}", exDirName, numFldName, QueryParam.ParamsPref, sdeptIDFldName);
			queryParams.Add(new QueryParam(exDirName, sdeptIDFldName, sdeptIDFldName, sDeptID));
			queryParams.Add(new QueryParam(exDirName, numFldName, numFldName));
			updateUnusedNumQuery = new PrepQuery(sql, queryParams);
		}
	}
}
