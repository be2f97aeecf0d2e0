/*
 * Turns a DocumentFilter into one parameterized select over the local document table, returned as
 * a PrepQuery that holds the SQL text and its parameter list. BuildQuery first clears the
 * builder's fields, then adds one condition to a shared where clause for each filter criterion
 * that is set. The first condition is joined with "where" and later ones with "and". Criteria
 * stored in the document header table go through AddSubQuery, which nests one subquery per
 * criterion and counts them so the closing parentheses can be added at the end. All of this state
 * lives in instance fields, so one instance must not build two queries at the same time.
 */
using System;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Documents;
using QuaneRen.Globals;

namespace QuaneRen.MP2003.Documents.Gateways
{
	internal class DBQueryBuilder
	{
		/// <summary>
		/// Per-build state: Reset rebuilds all of it at the start of each BuildQuery except
		/// subQueryPrefix, and every condition appends to it.
		/// </summary>
		private QueryParamCollection paramList = new QueryParamCollection();
		private string queryText = "";
		private string whereClause = "";
		private string subQuery = "";
		/// <summary>
		/// BuildQuery assigns this before any AddSubQuery call, and it is used only to open the
		/// first subquery.
		/// </summary>
		private string subQueryPrefix = "";
		/// <summary>
		/// Current subquery nesting depth, which is also the number of ")" appended to close the
		/// subqueries.
		/// </summary>
		private int numSubQueriesPassed;

		public DBQueryBuilder() {}

		private static readonly string PRM_DATEFROM = "PRM_DATEFROM";
		private static readonly string PRM_DATETO   = "PRM_DATETO";
		/// <summary>
		/// Parameter names are built from the header table's name, so a table named T gives
		/// PRM_T_KEY and PRM_T_VAL, and each criterion gets its own names.
		/// </summary>
		private static readonly string PRM_KEY_FIELD_FORMAT = "PRM_{0}_KEY";
		private static readonly string PRM_VAL_FIELD_FORMAT = "PRM_{0}_VAL";
		public PrepQuery BuildQuery(DocumentFilter filter)
		{
			Reset();

			// A null filter yields the bare "select * from" query with no parameters.
			if ( filter == null ) return new PrepQuery(queryText, paramList);

			String linker = " and ";

			if ( filter.DateFrom != null )
			{
				linker = " and ";
				// The first condition opens the clause with "where", and every later one is joined
				// with "and".
				if ( whereClause.Length == 0 ) linker = " where ";
				whereClause += string.Format(" {1} {2}>={0}{3}", 
					QueryParam.ParamsPref, 
					linker,
					SyncConst.LocalDoc.DocDate,
					PRM_DATEFROM);
				paramList.Add( new QueryParam(
					SyncConst.LocalDoc.TableName, 
					SyncConst.LocalDoc.DocDate, 
					PRM_DATEFROM, 
					DateTimeHelper.ToLogDate(filter.DateFrom.Value)) );
			}

			if ( filter.DateTo != null )
			{
				linker = " and ";
				if ( whereClause.Length == 0 ) linker = " where ";
				whereClause += string.Format(" {1} {2}<={0}{3}", 
					QueryParam.ParamsPref, 
					linker,
					SyncConst.LocalDoc.DocDate,
					PRM_DATETO);
				paramList.Add( new QueryParam(
					SyncConst.LocalDoc.TableName, 
					SyncConst.LocalDoc.DocDate, 
					PRM_DATETO, 
					DateTimeHelper.ToLogDate(filter.DateTo.Value)) );
			}

			if ( filter.DocumentType.Length > 0 )
			{
				linker = " and ";
				if ( whereClause.Length == 0 ) linker = " where ";

				DocumentType[] types = filter.DocumentType;
				String strTypes = "";
				for(int typesCounter = 0; typesCounter < types.Length; typesCounter++)
				{
					// Document types are written into the SQL as their integer values, not passed
					// as parameters, so types with values 2 and 5 give "in (2,5)".
					strTypes += Convert.ToInt32(types[typesCounter]);
					if ( typesCounter < filter.DocumentType.Length-1 )
						strTypes += ",";
				}
				whereClause += string.Format(" {0} {1} in ({2})", 
					linker,
					SyncConst.LocalDoc.DocType,
					strTypes);
			}

			if ( filter.DocID != null )
			{
				linker = " and ";
				if ( whereClause.Length == 0 ) linker = " where ";
				// Index {2} is used twice, so the parameter is named after the column itself.
				whereClause += string.Format(" {1} {2}={0}{2}", 
					QueryParam.ParamsPref, 
					linker,
					SyncConst.LocalDoc.DocID);
				paramList.Add( new QueryParam(
					SyncConst.LocalDoc.TableName, 
					SyncConst.LocalDoc.DocID, 
					SyncConst.LocalDoc.DocID, 
					filter.DocID) );
			}

			if ( filter.DocNumber.Length > 0 )
			{
				linker = " and ";
				if ( whereClause.Length == 0 ) linker = " where ";

				if(filter.IsDocFullNum)
				{
					whereClause += string.Format(" {1} {2}={0}{2}", 
						QueryParam.ParamsPref, 
						linker,
						SyncConst.LocalDoc.DocNum);
					paramList.Add( new QueryParam(
						SyncConst.LocalDoc.TableName, 
						SyncConst.LocalDoc.DocNum, 
						SyncConst.LocalDoc.DocNum, 
						filter.DocNumber) );
				}
				else
				{
					// For a partial number, 126 wraps the value in "%", so the number matches
					// anywhere within DocNum.
					whereClause += string.Format("{1} {2} like {0}{2}", 
						QueryParam.ParamsPref, 
						linker, 
						SyncConst.LocalDoc.DocNum);
					paramList.Add( new QueryParam(
						SyncConst.LocalDoc.TableName, 
						SyncConst.LocalDoc.DocNum, 
						SyncConst.LocalDoc.DocNum, 
						"%" + filter.DocNumber + "%") );
				}
			}

			if ( filter.Delflag != DocumentFilter.DelflagStatus.NoMatter )
			{
				linker = " and ";
				if ( whereClause.Length == 0 ) linker = " where ";
				whereClause += string.Format(" {1} {2}.{3}={0}{3}", 
					QueryParam.ParamsPref, 
					linker,
					SyncConst.LocalDoc.TableName,
					SyncConst.DelFlagField);

				// OnlyActive compares the flag with 0, and any other setting except NoMatter
				// compares it with 1.
				if(filter.Delflag==DocumentFilter.DelflagStatus.OnlyActive)
				{
					paramList.Add( new QueryParam(
						SyncConst.LocalDoc.TableName, 
						SyncConst.DelFlagField, 
						SyncConst.DelFlagField, 
						0) );	
				}
				else
				{
					paramList.Add( new QueryParam(
						SyncConst.LocalDoc.TableName, 
						SyncConst.DelFlagField, 
						SyncConst.DelFlagField, 
						1) );	
				}
			}

			if ( filter.DocState != DocumentFilter.DocumentState.NoMatter )
			{
				linker = " and ";
				if ( whereClause.Length == 0 ) linker = " where ";

				string strOp = "=";

				// Every state except NoMatter and IsTransfered becomes a "!=" test, and 177 always
				// binds the IsTransfered value, so such states mean "not transferred".
				if ( filter.DocState != DocumentFilter.DocumentState.IsTransfered )
					strOp = "!=";

				whereClause += string.Format(" {1} {2}.{3}{4}{0}{3}", 
					QueryParam.ParamsPref, 
					linker,
					SyncConst.LocalDoc.TableName,
					SyncConst.LocalDoc.DocStatus,strOp);
				paramList.Add( new QueryParam(
					SyncConst.LocalDoc.TableName, 
					SyncConst.LocalDoc.DocStatus, 
					SyncConst.LocalDoc.DocStatus, 
					Convert.ToInt32(DocumentFilter.DocumentState.IsTransfered)) );
			}
			//can limit search by ANY combination id
			linker = " and ";
			// The linker is chosen after all main conditions are added, so the header subquery
			// opens with "where" only when no other condition exists.
			if ( whereClause.Length == 0 ) linker = " where ";
			subQueryPrefix = string.Format(" {1} {2} in (select distinct {3} from {0} where ",
				SyncConst.LocalDocHeader.TableName, linker, SyncConst.LocalDoc.DocID, SyncConst.LocalDocHeader.DocID);

			if ( filter.CompanyID != null)
			{
				AddSubQuery(SyncConst.Company.TableName, DocumentHeaderKey.Company, filter.CompanyID);
			}

			if ( filter.FirmID != null)
			{
				AddSubQuery(SyncConst.Firm.TableName, DocumentHeaderKey.Firm, filter.FirmID);
			}			
			if ( filter.PrimaryWarehouseID != null)
			{
				AddSubQuery(SyncConst.Warehouse.TableName, DocumentHeaderKey.PrimaryWarehouse, filter.PrimaryWarehouseID);
			}
			if ( filter.DocumentOwnerID != null)
			{
				AddSubQuery(SyncConst.SAUser.TableName, DocumentHeaderKey.DocOwner, filter.DocumentOwnerID);
			}
			// With Company and Firm set, the text ends "DocID in (select ... where key/value and
			// DocID in (select ... where key/value))", and the document must match both pairs;
			// with none set, nothing is added.
			subQuery += new String(')', numSubQueriesPassed);

			return new PrepQuery(queryText+whereClause+subQuery, paramList);
		}

		private void Reset()
		{
			paramList = new QueryParamCollection();
			queryText = string.Format("select * from {0}", SyncConst.LocalDoc.TableName);
			whereClause = "";
			subQuery = "";
			numSubQueriesPassed = 0;
		}

		/// <summary>
		/// Appends one key/value match against the header table, nesting it inside the previous
		/// subquery when one already exists, and binds the header key as an int and the value as a
		/// string.
		/// </summary>
		private void AddSubQuery(string paramSubName, DocumentHeaderKey headerKey, object value)
		{
			string PRM_KEY_SUB = string.Format(PRM_KEY_FIELD_FORMAT, paramSubName);
			string PRM_VAL_SUB = string.Format(PRM_VAL_FIELD_FORMAT, paramSubName);

			string linker = "";
			// Later criteria open a nested "in (select ...)" instead of adding to the current one,
			// so each pair is tested against its own header row.
			if ( numSubQueriesPassed > 0 )
				linker = string.Format(" and {1} in (select distinct {1} from {0} where ",
					SyncConst.LocalDocHeader.TableName, SyncConst.LocalDocHeader.DocID);

			if ( subQuery.Length == 0) 
				subQuery = subQueryPrefix;

			subQuery += string.Format("{1} {2}={0}{3} and {4}={0}{5}", 
				QueryParam.ParamsPref,
				linker,
				SyncConst.LocalDocHeader.FieldKey,
				PRM_KEY_SUB,
				SyncConst.LocalDocHeader.FieldValue,
				PRM_VAL_SUB);

			paramList.Add( new QueryParam(
				SyncConst.LocalDocHeader.TableName, 
				SyncConst.LocalDocHeader.FieldKey, 
				PRM_KEY_SUB, 
				Convert.ToInt32(headerKey)) );

			paramList.Add( new QueryParam(
				SyncConst.LocalDocHeader.TableName, 
				SyncConst.LocalDocHeader.FieldValue, 
				PRM_VAL_SUB, 
				Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture)) );

			// BuildQuery reads this count to append the matching number of ")".
			numSubQueriesPassed++;
		}
	}
}
