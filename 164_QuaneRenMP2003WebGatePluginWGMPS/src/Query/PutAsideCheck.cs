/*
 * Creates a deferred sales receipt from a mobile request and answers with a result code and, on
 * success, the receipt barcode. ExecuteQuery checks the receipt profile, SAreaID, Password and the
 * request body, which is validated against an XML schema. It then reads the system and cashier
 * identifiers from the database and fills a SimpleReceipt with an optional discount card, the
 * pack/quantity pairs from each Wares element and a cash payment type. The serialized receipt goes
 * as one row to PostponedRecOnlineService, and a barcode built from area, system, session and
 * receipt number is returned. Failures come back as a ResultCode row in the DataSet; only the
 * initialization checks throw.
 */
using System;
using System.Collections.Specialized;
using System.Data;
using System.Globalization;
using System.Xml;

using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.MP2003.Wrappers;
using QuaneRen.MP2003.WebGate.Plugin.WGMPState.Service;
using QuaneRen.MP2003.WebGate.Plugin.WGMPState;
using QuaneRen.MP2003.DataProviders;

namespace QuaneRen.MP2003.WebGate.Plugin.WGMPState.Query
{
	/// <summary>
	/// Класс для работы с Отложенными чеками
	/// </summary>
	public class PutAsideCheck : QueryBase, IWGMPStateQuery
	{
		/// <summary>
		/// These are schema templates built by Iniialize, and GetResultDataSet and
		/// GetCheckDataTable clone them for each reply. Clone copies schema only, so every reply
		/// starts empty.
		/// </summary>
		private DataTable resultCodeTable;
		private DataTable checkDataTable;
		private readonly string sareaID = "SAreaID";
		private readonly string password = "Password";
		private readonly string discountCardID = "DiscountCardID";
		private readonly string wares = "Wares";

		private readonly string resultCodeTableName = "ResultCodeSection";
		private readonly string resultCode = "ResultCode";

		private readonly string checkDataTableName = "CheckIDSection";
		private readonly string checkID = "CheckID";

		private readonly string packID = "PackId";
		private readonly string quantity = "Quantity";

		public PutAsideCheck()
		{
			this.ID						= "5CE83A01-A882-446f-80ED-53ED9A6AFBE2";
			this.Name					= "PutAsideCheck";
			this.Description			= CultureStrings.PutAsideCheckDesc;
			this.ConnectionID			= SettingsManager.GetConnectionIDByItsName(Service.PluginConst.MobileDataServerDBName);
			
			this.queryParamList.Add(new WGMPStateQueryParam(this.sareaID, true));
			this.queryParamList.Add(new WGMPStateQueryParam(this.password, true));
			// DiscountCardID is registered with flag false and is optional in ExecuteQuery: a
			// missing or empty value skips the discount card step.
			this.queryParamList.Add(new WGMPStateQueryParam(this.discountCardID, false));
		}

		#region IWGMPStateQuery Members
		/// <summary>
		/// Инициализация связки запрос-провайдер
		/// </summary>
		public void Iniialize()
		{
			if (this.IsInitialized)
			{
				throw new MPException(string.Format(CultureStrings.QueryAlreadyInitialized, this.ID));
			}
			this.resultCodeTable = new DataTable(this.resultCodeTableName);
			this.resultCodeTable.Columns.Add(this.resultCode, typeof (int));

			this.checkDataTable = new DataTable(this.checkDataTableName);
			this.checkDataTable.Columns.Add(this.checkID, typeof (string));

			this.IsInitialized = true;
		}

		/// <summary>
		/// Выполнение запроса
		/// </summary>
		/// <param name="queryParams">Параметры запроса</param>
		/// <param name="dataProvider">Провайдер данных</param>
		/// <param name="body">тело запроса</param>
		/// <returns>Результат выполнения запроса</returns>
		public DataSet ExecuteQuery(NameValueCollection queryParams, DataProvider dataProvider, byte[] body)
		{
			if (!this.IsInitialized)
			{
				throw new MPException(CultureStrings.QueryNotInitialized);
			}

			// Without a receipt profile the SimpleReceipt below cannot be given a profile ID, so
			// the request is answered with InternalError before any parameter is read.
			if (SettingsManager.ReceiptProfileInfo == null)
			{
				Log.Write(CultureStrings.CashProfileNotSpecified, Log.MessageType.Error);
				return GetResultDataSet(ResultCode.InternalError);
			}

			int? saID = this.ConvertToInt32(queryParams[this.sareaID]);
			if (!saID.HasValue)
			{
				Log.Write(string.Format(CultureStrings.ArgumentError, this.sareaID), Log.MessageType.Error);
				return GetResultDataSet(ResultCode.BadRequest);
			}

			// GetCashierID uses the password as the cashier key. An empty value is refused here as
			// BadRequest.
			string operatorPassword = queryParams[this.password];
			if (string.IsNullOrEmpty(operatorPassword))
			{
				Log.Write(string.Format(CultureStrings.ArgumentError, this.password), Log.MessageType.Error);
				return GetResultDataSet(ResultCode.BadRequest);
			}
			
			string discountCode = queryParams[this.discountCardID];

			if (body == null)
			{
				Log.Write(string.Format(CultureStrings.ArgumentError, "QueryParamSet"), Log.MessageType.Error);
				return GetResultDataSet(ResultCode.BadRequest);
			}

			// Список обязательных полей набора параметров
			System.Collections.Generic.List<string> paramList = new System.Collections.Generic.List<string>(
				new [] {quantity});
		
			// Создаем XML-документ и подгружаем в него параметры запроса для проверки
			XmlDocument bodyXMLDoc = this.CreateXmlDocument(StringConstants.PACXmlSchema);
			// An empty string means the body loaded and passed validation with Quantity among the
			// required fields. Any other text is the reason it failed and is logged.
			string checkBodyResult = this.LoadAndValidateData(bodyXMLDoc, body, paramList);

			if (checkBodyResult != string.Empty)
			{
				Log.Write(CultureStrings.IncorrectParamSet + ": " + checkBodyResult, Log.MessageType.Error);
				return GetResultDataSet(ResultCode.BadRequest);
			}

			// The session and auxiliary session numbers are fixed at 1. sessID also goes into the
			// stored row and into the barcode.
			int auxSessID = 1;

			int sessID = 1;

			int systemID = this.GetSystemID(dataProvider);

			int cashierID = 0;

			// An unknown or disabled cashier surfaces as AuthenticationException, whose numeric
			// ResultCode is returned to the client unchanged.
			try
			{
				cashierID = this.GetCashierID(dataProvider, operatorPassword);
			}
			catch (AuthenticationException ex)
			{
				Log.Write(ex.Message, Log.MessageType.Error);
				return GetResultDataSet((ResultCode)ex.ResultCode);
			}

			SimpleReceipt sr = new SimpleReceipt(sessID, saID.Value, systemID, cashierID,
				string.Empty, auxSessID, QuaneRen.MP2003.Globals.SystemType.Mobile, SettingsManager.ReceiptProfileInfo.ProfileID);

			try
			{
				sr.Open();

				// A card code is checked only when one is given. A rejected card ends the request
				// with BadCardCode, and the finally block still runs.
				if (!string.IsNullOrEmpty(discountCode))
				{
					if (!sr.AddDiscountCard(discountCode))
					{
						Log.Write(string.Format(CultureStrings.ArgumentError,
							this.discountCardID), Log.MessageType.Error);

						return GetResultDataSet(ResultCode.BadCardCode);
					}
				}

				int intQuantity = 0;
				decimal decQuantity =0;

				foreach (XmlNode nodeItem in bodyXMLDoc.GetElementsByTagName(this.wares))
				{
					// The flags reset for every Wares element, so a PackId and a Quantity in
					// different elements never form a pair.
					bool validPackID = false, validQuantity = false;

					foreach (XmlNode aItem in nodeItem.ChildNodes)
					{
						if ((aItem.NodeType == XmlNodeType.Element) && (aItem.Name == this.packID))
						{
							// The pack identifier is parsed into intQuantity, which AddReceiptItem
							// receives as its first argument.
							validPackID = int.TryParse(aItem.InnerText, out intQuantity);
						}

						if ((aItem.NodeType == XmlNodeType.Element) && (aItem.Name == this.quantity))
						{
							// The invariant culture with Float style is tried first, so "1.5"
							// parses in any locale. A value such as "1,5" fails that parse and
							// falls back to the current culture's rules.
							validQuantity = decimal.TryParse(aItem.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out decQuantity)
								|| decimal.TryParse(aItem.InnerText, out decQuantity);
						}

						// An item is added as soon as both values of an element have been seen, in
						// either order. Both flags then clear, so a further PackId/Quantity pair
						// in the same element adds a second item. Any failure from AddReceiptItem
						// aborts the whole receipt with NotPrivilege.
						if (validPackID && validQuantity)
						{
							if (!sr.AddReceiptItem(intQuantity, decQuantity))
							{
								Log.Write(sr.LastMessage, Log.MessageType.Error);
								return GetResultDataSet(ResultCode.NotPrivilege);
							}

							validPackID = validQuantity = false;
						}
					}
				}

				if (!sr.SetPaymentType(CashDeskPaymentType.CashPayment))
				{
					Log.Write(sr.LastMessage, Log.MessageType.Error);
					return GetResultDataSet(ResultCode.NotPrivilege);
				}

				PostponedRecOnlineService pros = new PostponedRecOnlineService(
					SettingsManager.ServerAddress, SettingsManager.ServerTimeout * 1000);

				// Clone copies the service's table schema without rows, so the service receives
				// exactly the one row built below.
				DataTable postponedRecDataTable = pros.PostponedTable.Clone();

				DataRow destinationRow = postponedRecDataTable.NewRow();

				destinationRow[MP2003.Globals.SyncConst.PostponedRec.CashierID]		= cashierID;
				destinationRow[MP2003.Globals.SyncConst.PostponedRec.CashierName]	= string.Empty;
				destinationRow[MP2003.Globals.SyncConst.PostponedRec.PostponedRecNum] = sr.SystemNumber;
				destinationRow[MP2003.Globals.SyncConst.PostponedRec.PostponedRecTime] = DateTimeHelper.ToLogDate(DateTime.Now);
				destinationRow[MP2003.Globals.SyncConst.PostponedRec.SareaID]		= saID;
				destinationRow[MP2003.Globals.SyncConst.PostponedRec.SessID]		= sessID;
				destinationRow[MP2003.Globals.SyncConst.PostponedRec.SystemID]		= systemID;
				// The row is sent as a new record: update number 1, delete flag 0, and the
				// serialized receipt under PostponedRecData.
				destinationRow[QuaneRen.MP2003.Globals.SyncConst.UpdateNumField]	= 1;
				destinationRow[QuaneRen.MP2003.Globals.SyncConst.DelFlagField]	= 0;
				destinationRow[MP2003.Globals.SyncConst.PostponedRec.PostponedRecData] = sr.SerializeReceipt();

				postponedRecDataTable.Rows.Add(destinationRow);
				pros.AddReceipt(postponedRecDataTable);

				// The barcode is computed only after AddReceipt returns, so an exception while
				// storing the receipt yields InternalError and no barcode.
				string receiptBarcode = CashDeskHelper.CreateReceiptBarcode(saID.Value, systemID, sessID, sr.SystemNumber);
				// The field is replaced by a new one-row table holding the barcode; later calls
				// clone only its schema.
				this.checkDataTable = this.GetCheckDataTable(receiptBarcode);
			}
			catch (Exception ex)
			{
				Log.Write(ex.Message, Log.MessageType.Error);
				return GetResultDataSet(ResultCode.InternalError);
			}
			finally
			{
				// CancelReceipt runs on every exit from the try, including successful storage and
				// the early returns above. Its own exceptions are swallowed, so they cannot
				// replace the result code or the original error.
				try
				{
					sr.CancelReceipt();
				}
				catch
				{
				}
			}
			
			DataSet result = GetResultDataSet(ResultCode.Successful);

			result.Tables.Add(this.checkDataTable);

			return result;
		}

		/// <summary>
		/// Возвращает флаг, указывающий требуется ли эксклюзивное подключение к БД для этого запроса
		/// </summary>
		/// <param name="queryParams">Параметры запроса</param>
		/// <returns>флаг</returns>
		public bool IsNeedExclusiveConnection(NameValueCollection queryParams)
		{
			// Returns true for every request, unlike GroupInfoQuery, PackPropertyQuery and
			// SaleAreasQuery, which return false.
			return true;
		}
		#endregion

		#region Private methods

		/// <summary>
		/// Читает из базы СУБД-кассы системный идентификатор
		/// </summary>
		/// <returns>номер системы</returns>
		private int GetSystemID(DataProvider dataProvider)
		{
			// Идентификатор СУБД-Кассы
			int systemID = 0;

			DataTable resultTable = this.GetDirByName(
				MP2003.Globals.SyncConst.MDSCfg.TableName, dataProvider);

			// Rows.Contains and Rows.Find look up by the table's primary key, so the table from
			// GetDirByName must have one. A missing key row or a DBNull value leaves systemID at
			// 0.
			if (resultTable.Rows.Contains(MP2003.Globals.SyncConst.MDSCfg.SystemIDKey))
			{
				DataRow systemRow = resultTable.Rows.Find(MP2003.Globals.SyncConst.MDSCfg.SystemIDKey);

				if (!Convert.IsDBNull(systemRow[MP2003.Globals.SyncConst.MDSCfg.CfgValue]))
				{
					systemID = Convert.ToInt32(
						systemRow[MP2003.Globals.SyncConst.MDSCfg.CfgValue]);
				}
			}

			return systemID;
		}

		/// <summary>
		/// Формирует DataSet для возвращения клиенту, содержащий только код ошибки
		/// </summary>
		/// <param name="resultCode">Код ошибки</param>
		/// <returns>Готовый DataSet</returns>
		private DataSet GetResultDataSet(ResultCode resultCode)
		{
			DataSet dsResult = new DataSet();

			// Clone gives a new table with the single integer ResultCode column, and the reply
			// holds one row with the enum's numeric value.
			DataTable result = this.resultCodeTable.Clone();
			DataRow destResult = result.NewRow();

			destResult[this.resultCode] = (int)resultCode;
			result.Rows.Add(destResult);

			dsResult.Tables.Add(result);
			return dsResult;
		}

		/// <summary>
		/// Формирует DataTable для возвращения клиенту, содержащий идентификатор чека
		/// </summary>
		/// <param name="checkID">Идентификатор чека</param>
		/// <returns>Таблица с идентификатором чека</returns>
		private DataTable GetCheckDataTable(string checkID)
		{
			DataTable result = this.checkDataTable.Clone();
			DataRow destResultCode = result.NewRow();

			destResultCode[this.checkID] = checkID;
			result.Rows.Add(destResultCode);

			return result;
		}

		/// <summary>
		/// Возвращает ID кассира продавца по его паролю
		/// </summary>
		/// <param name="dataProvider">Провайдер данных</param>
		/// <param name="password">Пароль кассира</param>
		private int GetCashierID(DataProvider dataProvider, string password)
		{
			// The query matches rows whose key column equals the given password and whose disabled
			// and delete-flag columns are both 0. The placeholder is the parameter prefix followed
			// by the key column name.
			string fullText = string.Format(
				"SELECT * FROM {1} WHERE {2} = {0}{2} AND {3} = 0 AND {4} = 0 ",
				MP2003.DataProviders.QueryParam.ParamsPref,
				MP2003.Globals.SyncConst.Cashier.TableName,
				MP2003.Globals.SyncConst.Cashier.CashierKey,
				MP2003.Globals.SyncConst.Cashier.CashierDisabled,
				MP2003.Globals.SyncConst.DelFlagField);

			MP2003.DataProviders.QueryParamCollection parameters =
				new MP2003.DataProviders.QueryParamCollection();

			parameters.Add(new MP2003.DataProviders.QueryParam(
				MP2003.Globals.SyncConst.Cashier.TableName,
				MP2003.Globals.SyncConst.Cashier.CashierKey,
				MP2003.Globals.SyncConst.Cashier.CashierKey,
				password));

			MP2003.DataProviders.PrepQuery query2Do = new MP2003.DataProviders.PrepQuery(fullText, parameters);

			DataTable dataTable = dataProvider.GetDir(query2Do);

			if (dataTable.Rows.Count == 0)
			{
				// When no active cashier matches, code 13 is raised, and the caller casts it to
				// ResultCode and returns it.
				throw new AuthenticationException("Cashier not exist", 13);
			}

			// When several rows match, the first row's CashierID is used.
			return Convert.ToInt32(
				dataTable.Rows[0][MP2003.Globals.SyncConst.Cashier.CashierID]);
		}

		#endregion
	}
}
