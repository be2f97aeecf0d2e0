/*
 * Fetches one property value of a pack, where the property may be stored as a number, a string or
 * binary data. Iniialize builds three SQL texts once, one for each storage kind. ExecuteQuery
 * parses the PackID, PropertyType and PropertyKey request values, uses PropertyType to pick one of
 * those texts and its key parameter, binds the two identifiers and runs the query through the base
 * class. Every text joins the pack to its property group, then to the kind-specific property table
 * and value table. The result is therefore empty unless each joined row exists and has a zero
 * delete flag.
 */
using System;
using System.Collections.Specialized;
using System.Data;
using System.Windows.Forms;

using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.WebGate.Plugin.WGMPState.Service;
using QuaneRen.MP2003.WebGate.Plugin.WGMPState;
using QuaneRen.MP2003.DataProviders;

namespace QuaneRen.MP2003.WebGate.Plugin.WGMPState.Query
{
	/// <summary>
	/// Класс для работы с Вложенными свойствами
	/// </summary>
	public class PackPropertyQuery : QueryBase, IWGMPStateQuery
	{
		/// <summary>
		/// Типы свойств
		/// </summary>
		private enum PropertyValueType
		{
			/// <summary>
			/// The members keep their default values 0, 1 and 2. Clients send these numbers as
			/// PropertyType, and the same numbers come back in the PropertyType column, so
			/// reordering the members changes what requests mean.
			/// </summary>
			Number,
			String,
			Binary
		}

		#region Params

		private readonly string PackID = "PackID";
		private readonly string PropertyType = "PropertyType";
		private readonly string PropertyKey = "PropertyKey";

		#endregion

		#region Constructor
		public PackPropertyQuery()
		{
			this.ID						= "BBBE22F5-19E7-45aa-A1C2-BEDEF0AEBB14";
			this.Name					= "PackProperty";
			this.Description			= CultureStrings.PackPropertyDesc;
			this.ConnectionID			= SettingsManager.GetConnectionIDByItsName(Service.PluginConst.MobileDataServerDBName);
			
			// All three parameters carry the flag true, and ExecuteQuery rejects a request if any
			// of them is not a valid integer.
			this.queryParamList.Add(new WGMPStateQueryParam(this.PackID, true));
			this.queryParamList.Add(new WGMPStateQueryParam(this.PropertyType, true));
			this.queryParamList.Add(new WGMPStateQueryParam(this.PropertyKey, true));
		}
		#endregion

		/// <summary>
		/// These stay empty until Iniialize fills them; ExecuteQuery reads them only after checking
		/// IsInitialized.
		/// </summary>
		private string queryTextNumber = string.Empty;
		private string queryTextString = string.Empty;
		private string queryTextBinary = string.Empty;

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
			this.CreateQueryText();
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

			int? intPackID = this.ConvertToInt32(queryParams[this.PackID]);
			if (!intPackID.HasValue)
			{
				throw new QuaneRen.MP2003.WebGate.WebGateBadRequestException(string.Format(CultureStrings.ArgumentError, this.PackID));
			}

			// PropertyType must parse as an integer here and must also be one of the three enum
			// values, or the switch below rejects it.
			int? intPropType = this.ConvertToInt32(queryParams[this.PropertyType]);
			if (!intPropType.HasValue)
			{
				throw new QuaneRen.MP2003.WebGate.WebGateBadRequestException(string.Format(CultureStrings.ArgumentError, this.PropertyType));
			}

			int? intPropKey = this.ConvertToInt32(queryParams[this.PropertyKey]);
			if (!intPropKey.HasValue)
			{
				throw new QuaneRen.MP2003.WebGate.WebGateBadRequestException(string.Format(CultureStrings.ArgumentError, this.PropertyKey));
			}

			MP2003.DataProviders.QueryParamCollection queryCollection =
				new MP2003.DataProviders.QueryParamCollection();

			// The pack parameter is always needed. The key parameter added in the switch depends
			// on which property table the chosen text filters by.
			queryCollection.Add(new MP2003.DataProviders.QueryParam(
				MP2003.Globals.SyncConst.Pack.TableName,
				MP2003.Globals.SyncConst.Pack.PackID,
				this.PackID));

			string queryText = string.Empty;
			if (intPropType.HasValue)
			{
				// Example: PropertyType=1 selects queryTextString and adds a parameter on the
				// string property key column. PropertyType=7 reaches default and fails as a bad
				// request naming PropertyType.
				switch(intPropType.Value)
				{
					case (int)PropertyValueType.Number:
						queryText = this.queryTextNumber;
						queryCollection.Add(new MP2003.DataProviders.QueryParam(
							MP2003.Globals.SyncConst.NumProperty.TableName,
							MP2003.Globals.SyncConst.NumProperty.NumPropertyKey,
							this.PropertyKey));
						break;
					case (int)PropertyValueType.String:
						queryText = this.queryTextString;
						queryCollection.Add(new MP2003.DataProviders.QueryParam(
							MP2003.Globals.SyncConst.StrProperty.TableName,
							MP2003.Globals.SyncConst.StrProperty.StrPropertyKey,
							this.PropertyKey));
						break;
					case (int)PropertyValueType.Binary:
						queryText = this.queryTextBinary;
						queryCollection.Add(new MP2003.DataProviders.QueryParam(
							MP2003.Globals.SyncConst.BinaryProperty.TableName,
							MP2003.Globals.SyncConst.BinaryProperty.BinPropertyKey,
							this.PropertyKey));
						break;
					default:
						throw new QuaneRen.MP2003.WebGate.WebGateBadRequestException(string.Format(CultureStrings.ArgumentError, this.PropertyType));
				}
			}

			// The selected text is prepared here with the pack parameter and exactly one key
			// parameter.
			MP2003.DataProviders.PrepQuery query2Do = new MP2003.DataProviders.PrepQuery(queryText, queryCollection);

			// These names match the {0}{1} and {0}{2} placeholders that CreateQueryText builds
			// from the PackID and PropertyKey field values.
			query2Do.Parameters.SetValue(PackID, intPackID);
			query2Do.Parameters.SetValue(PropertyKey, intPropKey);

			return base.GetResultDataset(query2Do, dataProvider);
		}

		/// <summary>
		/// Возвращает флаг, указывающий требуется ли эксклюзивное подключение к БД для этого запроса
		/// </summary>
		/// <param name="queryParams">Параметры запроса</param>
		/// <returns>флаг</returns>
		public bool IsNeedExclusiveConnection(NameValueCollection queryParams)
		{
			return false;
		}
		#endregion

		private void CreateQueryText()
		{
			// Argument {3} embeds the enum number as a literal, so every row of this text reports
			// PropertyType 0 next to its numeric value. The string and binary texts below repeat
			// the pattern with 1 and 2.
			this.queryTextNumber = string.Format(
				" SELECT PACK.PACKID, PROPERTYGRP.PROPERTYGRPID, " +
				"  {3} AS PropertyType, NUMBERS.NUMBERVALUE AS PropertyValue  " +
				"FROM PACK " +
				"INNER JOIN " +
				"   PROPERTYGRP ON PACK.PROPERTYGRPID = PROPERTYGRP.PROPERTYGRPID AND PROPERTYGRP.DELFLAG = 0 " +
				"INNER JOIN " +
				"   NUMPROPERTY ON PROPERTYGRP.PROPERTYGRPID = NUMPROPERTY.PROPERTYGRPID AND NUMPROPERTY.DELFLAG = 0 " +
				"INNER JOIN " +
				"   NUMBERS ON NUMPROPERTY.NUMBERID = NUMBERS.NUMBERID AND NUMBERS.DELFLAG = 0  " +
				"WHERE PACK.DELFLAG = 0 AND PACK.PACKID = {0}{1} AND NUMPROPERTY.NUMPROPERTYKEY = {0}{2} ",
				MP2003.DataProviders.QueryParam.ParamsPref,
				this.PackID,
				this.PropertyKey,
				(int)PropertyValueType.Number);

			this.queryTextString = string.Format(
				" SELECT PACK.PACKID, PROPERTYGRP.PROPERTYGRPID, " +
				"  {3} AS PropertyType, STRINGS.STRINGVALUE AS PropertyValue  " +
				"FROM PACK " +
				"INNER JOIN " +
				"  PROPERTYGRP ON PACK.PROPERTYGRPID = PROPERTYGRP.PROPERTYGRPID AND PROPERTYGRP.DELFLAG = 0 " +
				"INNER JOIN " +
				"  STRPROPERTY ON PROPERTYGRP.PROPERTYGRPID = STRPROPERTY.PROPERTYGRPID AND STRPROPERTY.DELFLAG = 0 " +
				"INNER JOIN " +
				"  STRINGS ON STRPROPERTY.STRINGID = STRINGS.STRINGID AND STRINGS.DELFLAG = 0  " +
				"WHERE PACK.DELFLAG = 0 AND PACK.PACKID = {0}{1} AND STRPROPERTY.STRPROPERTYKEY = {0}{2} ",
				MP2003.DataProviders.QueryParam.ParamsPref,
				this.PackID,
				this.PropertyKey,
				(int)PropertyValueType.String);

			// The binary variant differs only in joining BINPROPERTY to BINARYDATA through
			// BINARYDATAID and filtering by BINPROPERTYKEY.
			this.queryTextBinary = string.Format(
				" SELECT PACK.PACKID, PROPERTYGRP.PROPERTYGRPID, " +
				"  {3} AS PropertyType, BINARYDATA.BINARYDATAVALUE AS PropertyValue  " +
				"FROM PACK " +
				"INNER JOIN " +
				"  PROPERTYGRP ON PACK.PROPERTYGRPID = PROPERTYGRP.PROPERTYGRPID AND PROPERTYGRP.DELFLAG = 0 " +
				"INNER JOIN " +
				"  BINPROPERTY ON PROPERTYGRP.PROPERTYGRPID = BINPROPERTY.PROPERTYGRPID AND BINPROPERTY.DELFLAG = 0 " +
				"INNER JOIN " +
				"  BINARYDATA ON BINPROPERTY.BINARYDATAID = BINARYDATA.BINARYDATAID AND BINARYDATA.DELFLAG = 0  " +
				"WHERE PACK.DELFLAG = 0 AND PACK.PACKID = {0}{1} AND BINPROPERTY.BINPROPERTYKEY = {0}{2} ",
				MP2003.DataProviders.QueryParam.ParamsPref,
				this.PackID,
				this.PropertyKey,
				(int)PropertyValueType.Binary);

		}
	}
}
