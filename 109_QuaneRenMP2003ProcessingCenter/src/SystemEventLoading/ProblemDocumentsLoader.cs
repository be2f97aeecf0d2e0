using System;
using System.Collections.Generic;
using System.Data;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.ProcessingCenter.SystemEventLoading {
	/// <summary>
	/// Загрузчик объектов-документов с ошибками обработки.
	/// </summary>
	internal class ProblemDocumentsLoader {
		private IMPDataBase dataBase;
		private ProblemDocumentsMapper mapper;

		#region Конструкторы
		public ProblemDocumentsLoader() {
			dataBase = new MPBaseMediator();
			mapper = new ProblemDocumentsMapper();
		}
		#endregion

		/// <summary>
		/// Загружает последние документы с ошиб!!!
		/// </summary>
		public ICollection<ProblemBackAccountTransDoc> LoadProblemBackAccountTransDocs(Int32 topCount, out Int32 loadedRecordsCount, out Int32 totalRecordCount) {
			// Close runs in finally, so the connection is released even when a document lookup
			// throws.
			try {
				dataBase.Open(null);

				// Only log rows with a positive error code count as problems. They are sorted
				// descending by parse time and limited by topCount in GetDir.
				String queryString = String.Format(
					"SELECT * FROM {0} WHERE {2} > 0 ORDER BY {1} DESC",
					SyncConst.ImportTransLog.TableName,
					SyncConst.ImportTransLog.TimeParsed,
					SyncConst.ImportTransLog.ErrorCode);

				QueryParamCollection queryParamCollection = new QueryParamCollection();

				PrepQuery query = new PrepQuery(queryString, queryParamCollection);

				DataTable table = dataBase.GetDir(query, topCount);

				List<ProblemBackAccountTransDoc> docs = new List<ProblemBackAccountTransDoc>(table.Rows.Count);

				foreach (DataRow logRecord in table.Rows) {
					// Создаем общую с родительским классом часть объекта - данные из таблице логов
					// импорта.
					Guid transLogId;
					Int32 errorCode;
					String message;
					DateTime parseTime;

					// The log row's id is the key into the document table.
					mapper.CreateImportTransLogData(logRecord, out transLogId, out errorCode, out message, out parseTime);

					// Создаем самостоятельную, специфичную часть нашего объекта. Загружаем запись из
					// таблицы с документами.
					String queryStringDoc = String.Format(
						"SELECT * FROM {0} WHERE {1}={2}{1}",
						SyncConst.BackAccountTrans.TableName,
						SyncConst.BackAccountTrans.BackAccountTransID,
						QueryParam.ParamsPref);

					QueryParamCollection paramsDoc = new QueryParamCollection();
					paramsDoc.Add(new QueryParam(
						SyncConst.BackAccountTrans.TableName, SyncConst.BackAccountTrans.BackAccountTransID, SyncConst.BackAccountTrans.BackAccountTransID, transLogId.ToString()));

					PrepQuery queryDoc = new PrepQuery(queryStringDoc, paramsDoc);

					DataTable tableDoc = dataBase.GetDir(queryDoc, false);
					// Exactly one matching document is required; a missing or duplicated document
					// aborts the whole load.
					if (tableDoc.Rows.Count != 1) {
						throw new InvalidOperationException();
					}

					ProblemBackAccountTransDoc backDoc = mapper.CreateFromRowData(tableDoc.Rows[0], errorCode, message, parseTime);
					docs.Add(backDoc);
				}

				loadedRecordsCount = docs.Count;
				// A short page means every row was read, which saves a count query. For example,
				// with topCount 50 and 12 rows loaded, the total is 12. With 50 rows loaded, the
				// real total is counted.
				if (loadedRecordsCount < topCount) {
					totalRecordCount = loadedRecordsCount;
				} else {
					totalRecordCount = LoadTotalRecordsCount();
				}

				// The descending query order already puts the newest parse time first.
				return docs;
			} finally {
				dataBase.Close();
			}
		}

		/// <summary>
		/// Загружает кол-во документов с ошибкой имеющихся в бд..
		/// </summary>
		private Int32 LoadTotalRecordsCount() {
			// Counts with the same error-code filter as the main query, so the total matches the
			// rows that could be listed.
			String queryString = String.Format(
				"SELECT COUNT({0}) FROM {1} WHERE {2} > 0",
				SyncConst.ImportTransLog.TransLogID,
				SyncConst.ImportTransLog.TableName,
				SyncConst.ImportTransLog.ErrorCode);
			QueryParamCollection queryParamCollection = new QueryParamCollection();
			PrepQuery query = new PrepQuery(queryString, queryParamCollection);
			DataTable table = dataBase.GetDir(query, false);
			// Runs on the connection opened by the caller; it must not be called outside that
			// open/close block.
			return Convert.ToInt32(table.Rows[0][0]);
		}
	}
}
