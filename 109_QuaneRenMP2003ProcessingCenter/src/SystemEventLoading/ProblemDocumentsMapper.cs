/*
 * Turns database rows into the parts of a problem document. CreateImportTransLogData reads the
 * shared error fields from an import log row. CreateFromRowData combines a document table row with
 * those fields to build a ProblemBackAccountTransDoc.
 */
using System;
using System.Data;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.ProcessingCenter.AccountManagement;

namespace QuaneRen.MP2003.ProcessingCenter.SystemEventLoading {
	/// <summary>
	/// Класс создает объекты-документы с ошибками обработки из записей бд.
	/// </summary>
	internal class ProblemDocumentsMapper {
		public ProblemDocumentsMapper() {
		}

		/// <summary>
		/// Извлекает из записи таблицы логов импорта общие данные по ошибке.
		/// </summary>
		public void CreateImportTransLogData(DataRow row,
			out Guid transLogId, out Int32 errorCode, out String message, out DateTime parseTime) {
			if (row == null) {
				throw new ArgumentNullException("row");
			}

			// The id is read through ToString, so the column must hold a value that Guid can
			// parse. Otherwise the constructor throws FormatException.
			transLogId = new Guid(row[SyncConst.ImportTransLog.TransLogID].ToString());
			errorCode = Convert.ToInt32(row[SyncConst.ImportTransLog.ErrorCode]);
			// A DBNull message becomes null rather than an empty string.
			message = null;
			if (row[SyncConst.ImportTransLog.Message] != DBNull.Value) {
				message = row[SyncConst.ImportTransLog.Message].ToString();
			}

			// The stored text is converted by DateTimeHelper.LogToDate. A DBNull becomes an empty
			// string before it is parsed.
			parseTime = DateTimeHelper.LogToDate(row[SyncConst.ImportTransLog.TimeParsed].ToString());			
		}

		/// <summary>
		/// Создает объект-документ с ошибкой из записи таблицы документов.
		/// </summary>
		public ProblemBackAccountTransDoc CreateFromRowData(DataRow row, Int32 errorCode, String message, DateTime parseTime) {
			if (row == null) {
				throw new ArgumentNullException("row");
			}

			String transLogID = row[SyncConst.BackAccountTrans.BackAccountTransID].ToString();

			// SAreaID and SystemID are the only nullable columns read here. Every other column is
			// converted directly, so a DBNull in any of them makes Convert throw.
			Int32? saId;
			saId = null;
			// Смотрим SAreaID (ID ТА из особого поля).
			if (row[SyncConst.BackAccountTrans.SAreaID] != DBNull.Value) {
				saId = Convert.ToInt32(row[SyncConst.BackAccountTrans.SAreaID]);
			}

			Int32? systemID;
			systemID = null;
			if (row[SyncConst.BackAccountTrans.SystemID] != DBNull.Value) {
				systemID = Convert.ToInt32(row[SyncConst.BackAccountTrans.SystemID]);
			}
			Int32 clientID = Convert.ToInt32(row[SyncConst.BackAccountTrans.ClientID]);
			Int32 currencyID = Convert.ToInt32(row[SyncConst.BackAccountTrans.CurrencyID]);
			// The integer is cast to the enum without a range check, so an unknown code becomes an
			// unnamed enum value.
			AccountActionType accountActionType = (AccountActionType)Convert.ToInt32(row[SyncConst.BackAccountTrans.TransType]);
			DateTime transTime = DateTimeHelper.LogToDate(row[SyncConst.BackAccountTrans.TransTime].ToString());
			Int32 accountID = Convert.ToInt32(row[SyncConst.BackAccountTrans.AccountTypeID]);
			Decimal transSum = Convert.ToDecimal(row[SyncConst.BackAccountTrans.TransSum]);
			// Flags are stored as integers. Any value above zero counts as true, so 2 becomes true
			// and 0 or -1 become false.
			Boolean accountAutoCreate = Convert.ToInt32(row[SyncConst.BackAccountTrans.AutoCreateAccount]) > 0;

			Int32 accountDocSource = Convert.ToInt32(row[SyncConst.BackAccountTrans.AccountDocSource]);
			Boolean delFlag = Convert.ToInt32(row[SyncConst.DelFlagField]) > 0;
			Int32 updateNum = Convert.ToInt32(row[SyncConst.UpdateNumField]);

			return new ProblemBackAccountTransDoc(
				transLogID, saId, systemID, clientID, currencyID, accountActionType, transTime, accountID,
				transSum, accountAutoCreate, accountDocSource, delFlag, updateNum,
				errorCode, message, parseTime);
		}
	}
}
