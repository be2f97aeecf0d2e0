/*
 * Prices a basket posted as XML for one trading area by building a temporary receipt, optionally
 * applying a discount card, adding each posted pack, and reading back per-item discount, cost and
 * quantity. Iniialize prepares two template tables once, and ExecuteQuery clones them for every
 * call. Items that the receipt refuses are reported in a separate ServiceMessage table, which is
 * attached only when it has rows. The receipt is always cancelled in a finally block, so nothing
 * stays open after the prices are read.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Collections.Specialized;
using System.Globalization;
using System.Xml;

using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Wrappers;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.WebGate;
using QuaneRen.Globals.Units;

using QuaneRen.MP2003.WebGate.Plugin.WGMPState.Service;

namespace QuaneRen.MP2003.WebGate.Plugin.WGMPState.Query
{
	/// <summary>
	/// Calls must follow the order constructor, Iniialize once, then any number of ExecuteQuery
	/// calls.
	/// </summary>
	public class DiscountSumByReceipt : QueryBase, IWGMPStateQuery
	{
		#region Query params

		private readonly string SAreaID = "SAreaID";
		// Формат даты подается либо в виде yyyymmdd
		// Либо long-значение, с плавающей точкой, поэтому
		// int'ом интерпретировать его нельзя !!!
		private readonly string searchDateTime = "SearchDateTime";
		private readonly string DCardID = "DCardID";
		private readonly string receipt = "Receipt";
		private readonly string packID = "PackID";
		private readonly string discountSum = "DiscountSum";
		private readonly string positionSum = "PositionSum";
		private readonly string packQuantity = "PackQuantity";

		#endregion

		/// <summary>
		/// Name of the quantity element inside each posted Receipt element; it is also passed to
		/// LoadAndValidateData in the parameter list.
		/// </summary>
		private readonly string quantity = "Quantity";
		private readonly string serviceTableName = "ServiceMessage";
		private readonly string message = "Message";
		private readonly string messageType = "MessageType";

		/// <summary>
		/// Built once in Iniialize; ExecuteQuery uses DataTable.Clone, which copies the columns but
		/// no rows, so calls never share rows.
		/// </summary>
		private DataTable templateResultTable;
		private DataTable templateServiceTable;

		public DiscountSumByReceipt()
		{
			ID = "012714E7-B189-487f-B8DE-6BA699AF7018";
			Name = "DiscountSumByReceipt";
			Description = CultureStrings.DiscountSumByReceiptDesc;
			ConnectionID = SettingsManager.GetConnectionIDByItsName(PluginConst.MobileDataServerDBName);

			queryParamList.Add(new WGMPStateQueryParam(SAreaID, true));
			queryParamList.Add(new WGMPStateQueryParam(searchDateTime, false));
			queryParamList.Add(new WGMPStateQueryParam(DCardID, false));
		}

		#region IWGMPStateQuery Members

		/// <summary>
		/// Инициализация
		/// </summary>
		public void Iniialize()
		{
			if(IsInitialized)
				throw new MPException(string.Format(CultureStrings.QueryAlreadyInitialized, ID));

			// The sums are int columns and PackQuantity is decimal, because weight-type quantities
			// become fractions below.
			templateResultTable = new DataTable(Name);
			templateResultTable.Columns.Add(packID, typeof(int));
			templateResultTable.Columns.Add(discountSum, typeof(int));
			templateResultTable.Columns.Add(positionSum, typeof(int));
			templateResultTable.Columns.Add(packQuantity, typeof(decimal));

			templateServiceTable = new DataTable(serviceTableName);
			templateServiceTable.Columns.Add(packID, typeof(int));
			templateServiceTable.Columns.Add(messageType, typeof(string));
			templateServiceTable.Columns.Add(message, typeof(string));

			IsInitialized = true;
		}

		/// <summary>
		/// Выполнение запроса 
		/// </summary>
		/// <param name="queryParams">Набор входных параметров</param>
		/// <param name="dataProvider">Поставщик данных</param>
		/// <param name="body">POST-данные</param>
		/// <returns>Dataset с результатом запроса</returns>
		public DataSet ExecuteQuery(NameValueCollection queryParams, DataProvider dataProvider, byte[] body)
		{
			if(!IsInitialized)
				throw new MPException(CultureStrings.QueryNotInitialized);

			// The receipt profile is required because its ProfileID goes into the SimpleReceipt
			// constructor.
			if(SettingsManager.ReceiptProfileInfo == null)
				throw new MPException(CultureStrings.CashProfileNotSpecified);

			int? tradearea = ConvertToInt32(queryParams[SAreaID]);
			if(!tradearea.HasValue)
				throw new WebGateBadRequestException(string.Format(CultureStrings.ArgumentError, SAreaID));

			// The basket arrives only in the POST body, so a request without one is rejected.
			if(body == null)
				throw new WebGateBadRequestException(string.Format(CultureStrings.ArgumentError, "QueryParamSet"));

			// The card number is optional; null or empty skips card handling entirely.
			string DiscountCard = queryParams[DCardID];

			string searchDateTimeValue = DateTimeHelper.ToLogDate(DateTime.Now);
			int? searchDateTimeParam = ConvertToInt32(queryParams[searchDateTime]);
			if(searchDateTimeParam.HasValue)
			{
				searchDateTimeValue = ConvertToLogDate(searchDateTimeParam.Value);
				if(!DateTimeHelper.IsFormatCorrect(searchDateTimeValue)) 
					searchDateTimeValue = DateTimeHelper.ToLogDate(DateTime.Now);
			}

			List<string> parametersList = new List<string>(new string[] {quantity});

			XmlDocument document = CreateXmlDocument(StringConstants.DSRXmlSchema);
			// A non-empty returned string means the body failed loading or validation against
			// DSRXmlSchema, and it becomes the bad-request message.
			string loadDataErrorMessage = LoadAndValidateData(document, body, parametersList);
			if(loadDataErrorMessage != string.Empty)
				throw new WebGateBadRequestException(CultureStrings.IncorrectParamSet + ": " + loadDataErrorMessage);

			// Falls back to 0 when the configuration holds no system ID.
			int systemID = GetSystemID(dataProvider);

			DataTable dtResult = templateResultTable.Clone();
			DataTable dtService = templateServiceTable.Clone();

			// The receipt is created for the requested area and configured system as a Mobile
			// system using the profile checked above.
			SimpleReceipt receipt = new SimpleReceipt(0, tradearea.Value, systemID, 0,
				string.Empty, 0, SystemType.Mobile, SettingsManager.ReceiptProfileInfo.ProfileID);
			try
			{
				receipt.Open();

				if(!string.IsNullOrEmpty(DiscountCard))
				{
					// A rejected card is only logged at debug level; pricing continues without the
					// card's discount.
					if(!receipt.AddDiscountCard(DiscountCard))
						Log.Write(string.Format(CultureStrings.ArgumentError, DCardID), Log.MessageType.Debug);
				}

				// Добавление проданных упаковок
				int packId = 0;
				decimal quant = 0;
				// Flags are reset for each Receipt element, so a pack ID from one element is never
				// paired with a quantity from another.
				foreach(XmlNode xmlNode in document.GetElementsByTagName(this.receipt))
				{
					bool packIDVal = false;
					bool quantityVal = false;

					// Child order does not matter: an item is added as soon as both PackID and
					// Quantity have parsed, then both flags reset, so one Receipt element may
					// carry several pairs. Example: PackID 5 followed by Quantity 2.5 calls
					// AddReceiptItem(5, 2.5).
					foreach(XmlNode node in xmlNode.ChildNodes)
					{
						if(node.NodeType == XmlNodeType.Element && node.Name == packID)
							packIDVal = Int32.TryParse(node.InnerText, out packId);
						// Invariant culture is tried first ("2.5"), then the current culture,
						// which accepts forms such as "2,5" where that culture uses a comma.
						if(node.NodeType == XmlNodeType.Element && node.Name == quantity)
							quantityVal = Decimal.TryParse(node.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out quant)
								|| Decimal.TryParse(node.InnerText, out quant);
						if(quantityVal && packIDVal)
						{
							// Refused items do not stop processing; their pack ID and the
							// receipt's last message are recorded as a service row.
							if(!receipt.AddReceiptItem(packId, quant))
							{
								DataRow resultRow = dtService.NewRow();
								resultRow[packID] = packId;
								resultRow[messageType] = receipt.LastMessageType.ToString();
								resultRow[message] = receipt.LastMessage;

								dtService.Rows.Add(resultRow);
							}

							packIDVal = false;
							quantityVal = false;
						}
					}
				}
				
				// Заполнение результирующего массива
				foreach(SimpleReceiptItem receiptItem in receipt.GetReceiptItems())
				{
					// Rows come from the receipt's own item list, so only accepted items appear,
					// with totals after the receipt applied its discounts.
					DataRow resultRow = dtResult.NewRow();
					resultRow[packID] = receiptItem.PackID;
					resultRow[discountSum] = receiptItem.TotalDiscountSum.Amount;
					resultRow[positionSum] = receiptItem.TotalCost.Amount;
					
					// Piece quantities are returned as is; any other type is divided by 1000, so
					// an amount of 2500 becomes 2.5.
					if(receiptItem.Quantity.Type == Quantity.QuantityTypes.Pieces)
						resultRow[packQuantity] = receiptItem.Quantity.Amount;
					else
						resultRow[packQuantity] = (decimal)receiptItem.Quantity.Amount/(decimal)1000;

					dtResult.Rows.Add(resultRow);
				}
			}
			finally
			{
				// Отменяем накладную, чтоб не повисла в точке продаж
				try { receipt.CancelReceipt(); }
				catch(Exception) {}
			}

			DataSet resultSet = new DataSet();
			resultSet.Tables.Add(dtResult);
			// The service table is attached only when at least one item was refused, so callers
			// see one table in the normal case.
			if(dtService.Rows.Count > 0)
				resultSet.Tables.Add(dtService);

			return resultSet;
		}

		/// <summary>
		/// Возвращает признак необходимости использования эксклюзивного соединения
		/// с БД для выполнения данного запроса
		/// </summary>
		/// <param name="queryParams">Входные параметры запроса</param>
		/// <returns></returns>
		public bool IsNeedExclusiveConnection(NameValueCollection queryParams)
		{
			// Always requests an exclusive connection.
			return true;
		}

		#endregion

		/// <summary>
		/// Reads the configuration directory table and looks up the system ID key; Rows.Contains
		/// and Rows.Find need a primary key on that table. A missing key or a DBNull value both
		/// yield 0.
		/// </summary>
		private int GetSystemID(DataProvider dataProvider)
		{
			// Заполнение входных параметров для ReceiptWrapper
			DataTable CfgDataTable = GetDirByName(SyncConst.MDSCfg.TableName, dataProvider);

			if (CfgDataTable.Rows.Contains(SyncConst.MDSCfg.SystemIDKey))
			{
				DataRow cfgRow = CfgDataTable.Rows.Find(SyncConst.MDSCfg.SystemIDKey);
				if (!Convert.IsDBNull(cfgRow[SyncConst.MDSCfg.CfgValue]))
				{
					return Convert.ToInt32(cfgRow[SyncConst.MDSCfg.CfgValue]);
				}
			}

			return 0;
		}
	}
}
