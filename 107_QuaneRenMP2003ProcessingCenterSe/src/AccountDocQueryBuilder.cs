/*
 * Builds parameterized SQL for account documents and their entries, both in the main tables and in
 * the sync tables. Each public method formats a statement with @name placeholders taken from
 * SyncConst names. It pairs the statement with QueryParam objects in placeholder order and passes
 * both through Build. The class holds no state, so each call returns a new PrepQuery. In the sync
 * table a document moves by its UPDATENUM code: DocAdded rows are selected for processing, DocDone
 * rows for the root, and Synchronization rows are deleted once old enough.
 */
using System;
using System.Collections.Generic;

using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.ProcessingCenter.AccountManagement;

namespace QuaneRen.MP2003.ProcessingCenter.Service
{
	/// <summary>
	/// Запросы к документам счетов (ACCOUNTDOC, ACCOUNTDOCSYNC) и их проводкам (ACCOUNTTRANS,
	/// ACCOUNTTRANSSYNC). Поле UPDATENUM документа: не 0 - документ еще не передан головному ЦО;
	/// в ACCOUNTDOCSYNC оно хранит код состояния обработки (AccountSyncStatusCode).
	/// </summary>
	internal static class AccountDocQueryBuilder
	{
		#region Поля

		/// <summary>
		/// Short table aliases for the format arguments; four come from SyncConst and TS is a
		/// literal.
		/// </summary>
		private const string D = SyncConst.AccountDoc.TableName;
		private const string DS = SyncConst.AccountDoc.SyncTableName;
		private const string T = SyncConst.AccountTrans.TableName;
		private const string TS = "ACCOUNTTRANSSYNC";
		private const string A = SyncConst.Account.TableName;

		/// <summary>
		/// Both date placeholders bind to AccountDocTime, so separate names tell the lower bound
		/// from the upper one.
		/// </summary>
		private const string TimeFromParam = "PRM_TIME_FROM";
		private const string TimeToParam = "PRM_TIME_TO";

		/// <summary>
		/// Column lists shared by inserts and selects, both ending with UPDATENUM. Reading from and
		/// inserting into the sync table therefore use the same column set.
		/// </summary>
		private static readonly string[] DocFields = new string[] {
			SyncConst.AccountDoc.AccountDocID1, SyncConst.AccountDoc.AccountDocID2, SyncConst.AccountDoc.AccountDocSource,
			SyncConst.AccountDoc.AccountDocTime, SyncConst.AccountDoc.AccountDocType, SyncConst.AccountDoc.CurrencyID,
			SyncConst.AccountDoc.CurrencyRate, SyncConst.AccountDoc.DCardID, SyncConst.AccountDoc.DocSum,
			SyncConst.AccountDoc.ParentDocID1, SyncConst.AccountDoc.ParentDocID2, SyncConst.AccountDoc.SAreaID,
			SyncConst.AccountDoc.SystemID, SyncConst.AccountDoc.TransItemsCount, SyncConst.UpdateNumField };

		private static readonly string[] TransFields = new string[] {
			SyncConst.AccountTrans.AccountDocID1, SyncConst.AccountTrans.AccountDocID2, SyncConst.AccountTrans.AccountID1,
			SyncConst.AccountTrans.AccountID2, SyncConst.AccountTrans.ActionType, SyncConst.AccountTrans.CurrencyRate,
			SyncConst.AccountTrans.DocTransSum, SyncConst.AccountTrans.ItemOrder, SyncConst.AccountTrans.TransSum,
			SyncConst.UpdateNumField };

		/// <summary>
		/// Equality on both parts of the document id; the same text is reused for D, DS, T and TS,
		/// so each of those tables is queried by these column names.
		/// </summary>
		private static readonly string DocKey = string.Format("{0}=@{0} and {1}=@{1}",
			SyncConst.AccountDoc.AccountDocID1, SyncConst.AccountDoc.AccountDocID2);

		private static readonly string ParentKey = string.Format("{0}=@{0} and {1}=@{1}",
			SyncConst.AccountDoc.ParentDocID1, SyncConst.AccountDoc.ParentDocID2);

		#endregion

		#region Помощники

		private static PrepQuery Build(string text, params QueryParam[] parameters)
		{
			QueryParamCollection collection = new QueryParamCollection();
			foreach (QueryParam param in parameters)
				collection.Add(param);
			// Replaces every '@' in the text with QueryParam.ParamsPref and adds the parameters to
			// the collection in the order given.
			return new PrepQuery(text.Replace('@', QueryParam.ParamsPref), collection);
		}

		private static QueryParam P(string table, string field)
		{
			// Uses the field name both as the column and as the placeholder name, matching the
			// @field form the format strings write.
			return new QueryParam(table, field, field);
		}

		private static QueryParam[] Params(string table, params string[] fields)
		{
			QueryParam[] result = new QueryParam[fields.Length];
			for (int i = 0; i < fields.Length; i++)
				result[i] = P(table, fields[i]);
			return result;
		}

		private static QueryParam[] DocKeyParams(string table)
		{
			return Params(table, SyncConst.AccountDoc.AccountDocID1, SyncConst.AccountDoc.AccountDocID2);
		}

		private static PrepQuery BuildInsert(string table, string[] fields, params string[] extraFields)
		{
			List<string> all = new List<string>(fields);
			all.AddRange(extraFields);
			string[] names = all.ToArray();
			return Build(string.Format("insert into {0} ({1}) values (@{2})", table,
				string.Join(", ", names), string.Join(", @", names)), Params(table, names));
		}

		/// <summary>
		/// Prefixes each field with its table, e.g. {A, B} on X gives "X.A, X.B".
		/// </summary>
		private static string Columns(string table, string[] fields)
		{
			string[] result = new string[fields.Length];
			for (int i = 0; i < fields.Length; i++)
				result[i] = table + "." + fields[i];
			return string.Join(", ", result);
		}

		/// <summary>
		/// Проводки счета клиента заданного типа и валюты (альтернативный ключ счета)
		/// </summary>
		private static string AccountAKJoin()
		{
			// Joins documents to entries on the document id and entries to accounts on the account
			// id. It then filters the account by currency, client and type placeholders, which
			// AccountAKParams lists in the same order.
			return string.Format(
				"{0}.{3}={1}.{3} and {0}.{4}={1}.{4} and {1}.{5}={2}.{5} and {1}.{6}={2}.{6} " +
				"and {2}.{7}=@{7} and {2}.{8}=@{8} and {2}.{9}=@{9}",
				D, T, A,
				SyncConst.AccountDoc.AccountDocID1, SyncConst.AccountDoc.AccountDocID2,
				SyncConst.Account.AccountID1, SyncConst.Account.AccountID2,
				SyncConst.Account.CurrencyID, SyncConst.Account.ClntID, SyncConst.Account.AccountTypeID);
		}

		private static QueryParam[] AccountAKParams()
		{
			return Params(A, SyncConst.Account.CurrencyID, SyncConst.Account.ClntID, SyncConst.Account.AccountTypeID);
		}

		/// <summary>
		/// Two parameters on the same column under different names, bound to the inclusive lower
		/// and upper bounds in DateCondition.
		/// </summary>
		private static QueryParam[] DateParams()
		{
			return new QueryParam[] {
				new QueryParam(D, SyncConst.AccountDoc.AccountDocTime, TimeFromParam),
				new QueryParam(D, SyncConst.AccountDoc.AccountDocTime, TimeToParam) };
		}

		private static string DateCondition()
		{
			// Starts with " and" so it can be appended to a where clause that already has
			// conditions.
			return string.Format(" and {0}.{1}>=@{2} and {0}.{1}<=@{3}", D, SyncConst.AccountDoc.AccountDocTime,
				TimeFromParam, TimeToParam);
		}

		private static QueryParam[] Join(params QueryParam[][] parts)
		{
			List<QueryParam> list = new List<QueryParam>();
			foreach (QueryParam[] part in parts)
				list.AddRange(part);
			return list.ToArray();
		}

		#endregion

		#region Документы

		public static PrepQuery GetCreateAccountDocQuery()
		{
			return BuildInsert(D, DocFields);
		}

		/// <summary>
		/// Produces the same insert as GetCreateAccountDocQuery; likewise
		/// GetCreateAccountTransRootQuery matches GetCreateAccountTransQuery.
		/// </summary>
		public static PrepQuery GetCreateAccountDocRootQuery()
		{
			return BuildInsert(D, DocFields);
		}

		public static PrepQuery GetCreateAccountDocSyncQuery()
		{
			return BuildInsert(DS, DocFields);
		}

		public static PrepQuery GetCreateAccountTransQuery()
		{
			return BuildInsert(T, TransFields);
		}

		public static PrepQuery GetCreateAccountTransRootQuery()
		{
			return BuildInsert(T, TransFields);
		}

		public static PrepQuery GetCreateAccountTransSyncQuery()
		{
			// The sync entry insert adds the IsLocal column after TransFields, so its parameter
			// comes last.
			return BuildInsert(TS, TransFields, SyncConst.Account.IsLocal);
		}

		public static PrepQuery GetAccountDocByIDQuery()
		{
			return Build(string.Format("select * from {0} where {1}", D, DocKey), DocKeyParams(D));
		}

		public static PrepQuery GetExistsAccountDocByIDQuery()
		{
			// Yields one row of 1 when the document exists and no rows otherwise.
			return Build(string.Format("select 1 from {0} where {1}", D, DocKey), DocKeyParams(D));
		}

		public static PrepQuery IsAccountDocSyncExistsQuery()
		{
			return Build(string.Format("select 1 from {0} where {1}", DS, DocKey), DocKeyParams(DS));
		}

		public static PrepQuery GetAccountTransByDocIDQuery()
		{
			return Build(string.Format("select * from {0} where {1} order by {2}", T, DocKey, SyncConst.AccountTrans.ItemOrder),
				DocKeyParams(T));
		}

		public static PrepQuery GetFullAccountTransByDocIDQuery()
		{
			return GetAccountTransByDocIDQuery();
		}

		/// <summary>
		/// Счета проводок документа вместе с проводкой и значением типа счета
		/// </summary>
		public static PrepQuery GetAccountsByDocTransQuery()
		{
			// Returns one row per entry of the document, ordered by ItemOrder. Each row holds the
			// full account row plus the entry's sums and rate and the account type value. Accounts
			// are joined on both id parts and the account type on AccountTypeID.
			string text = string.Format(
				"select {1}.*, {0}.{4}, {0}.{5}, {0}.{6}, {2}.{7} from {0}, {1}, {2} " +
				"where {0}.{8}=@{8} and {0}.{9}=@{9} and {0}.{10}={1}.{10} and {0}.{11}={1}.{11} and {1}.{12}={2}.{12} " +
				"order by {0}.{3}",
				T, A, SyncConst.AccountType.TableName,
				SyncConst.AccountTrans.ItemOrder, SyncConst.AccountTrans.TransSum, SyncConst.AccountTrans.DocTransSum,
				SyncConst.AccountTrans.CurrencyRate, SyncConst.AccountType.AccountTypeValue,
				SyncConst.AccountTrans.AccountDocID1, SyncConst.AccountTrans.AccountDocID2,
				SyncConst.AccountTrans.AccountID1, SyncConst.AccountTrans.AccountID2, SyncConst.Account.AccountTypeID);
			return Build(text, DocKeyParams(T));
		}

		public static PrepQuery GetIsCancelDocExistsByParentIDQuery()
		{
			// The document type is written into the text as an integer literal, so only the two
			// parent id parts are bound; the count is 0 when no cancel document exists.
			return Build(string.Format("select count(*) from {0} where {1} and {2}={3}", D, ParentKey,
				SyncConst.AccountDoc.AccountDocType, (int)AccountDocType.CancelPayment),
				Params(D, SyncConst.AccountDoc.ParentDocID1, SyncConst.AccountDoc.ParentDocID2));
		}

		public static PrepQuery GetIsPaymentRefundDocExistsByParentIDQuery()
		{
			return Build(string.Format("select count(*) from {0} where {1} and {2}={3}", D, ParentKey,
				SyncConst.AccountDoc.AccountDocType, (int)AccountDocType.PaymentRefund),
				Params(D, SyncConst.AccountDoc.ParentDocID1, SyncConst.AccountDoc.ParentDocID2));
		}

		public static PrepQuery GetPaymentRefundDocByParentQuery()
		{
			// Same filter as the refund count query, but it returns the refund documents
			// themselves.
			return Build(string.Format("select * from {0} where {1} and {2}={3}", D, ParentKey,
				SyncConst.AccountDoc.AccountDocType, (int)AccountDocType.PaymentRefund),
				Params(D, SyncConst.AccountDoc.ParentDocID1, SyncConst.AccountDoc.ParentDocID2));
		}

		/// <summary>
		/// Документы по счету клиента (типу и валюте)
		/// </summary>
		public static PrepQuery GetAccountDocIDByAccountAKQuery()
		{
			// distinct stops a document with several entries on that account from appearing once
			// per entry. AccountDocTime is selected too, since with distinct the order by column
			// must be in the select list.
			return Build(string.Format("select distinct {0}.{1}, {0}.{2}, {0}.{3} from {0}, {4}, {5} where {6} order by {0}.{3}",
				D, SyncConst.AccountDoc.AccountDocID1, SyncConst.AccountDoc.AccountDocID2, SyncConst.AccountDoc.AccountDocTime,
				T, A, AccountAKJoin()), AccountAKParams());
		}

		public static PrepQuery GetAccountDocIDByAccountAKAndDateQuery()
		{
			// Adds the inclusive time window; the parameters follow the text: account key first,
			// then the two dates.
			return Build(string.Format("select distinct {0}.{1}, {0}.{2}, {0}.{3} from {0}, {4}, {5} where {6}{7} order by {0}.{3}",
				D, SyncConst.AccountDoc.AccountDocID1, SyncConst.AccountDoc.AccountDocID2, SyncConst.AccountDoc.AccountDocTime,
				T, A, AccountAKJoin(), DateCondition()), Join(AccountAKParams(), DateParams()));
		}

		/// <summary>
		/// Сумма проводок заданного направления по счету клиента
		/// </summary>
		public static PrepQuery GetAccountTurnoverQuery()
		{
			// Sums TransSum over the account's entries with the given ActionType; with no matching
			// entries the SQL sum yields NULL rather than 0.
			return Build(string.Format("select sum({1}.{2}) from {0}, {1}, {3} where {4} and {1}.{5}=@{5}",
				D, T, SyncConst.AccountTrans.TransSum, A, AccountAKJoin(), SyncConst.AccountTrans.ActionType),
				Join(AccountAKParams(), Params(T, SyncConst.AccountTrans.ActionType)));
		}

		public static PrepQuery GetAccountTurnoverByDateQuery()
		{
			return Build(string.Format("select sum({1}.{2}) from {0}, {1}, {3} where {4} and {1}.{5}=@{5}{6}",
				D, T, SyncConst.AccountTrans.TransSum, A, AccountAKJoin(), SyncConst.AccountTrans.ActionType, DateCondition()),
				Join(AccountAKParams(), Params(T, SyncConst.AccountTrans.ActionType), DateParams()));
		}

		/// <summary>
		/// Сумма проводок заданного направления по документам заданного вида
		/// </summary>
		public static PrepQuery GetAccountDocTurnoverQuery()
		{
			// Adds a document type filter. The parameter order is account key, ActionType and
			// document type, followed by the two dates in the ByDate variant.
			return Build(string.Format("select sum({1}.{2}) from {0}, {1}, {3} where {4} and {1}.{5}=@{5} and {0}.{6}=@{6}",
				D, T, SyncConst.AccountTrans.TransSum, A, AccountAKJoin(), SyncConst.AccountTrans.ActionType,
				SyncConst.AccountDoc.AccountDocType),
				Join(AccountAKParams(), Params(T, SyncConst.AccountTrans.ActionType), Params(D, SyncConst.AccountDoc.AccountDocType)));
		}

		public static PrepQuery GetAccountDocTurnoverByDateQuery()
		{
			return Build(string.Format("select sum({1}.{2}) from {0}, {1}, {3} where {4} and {1}.{5}=@{5} and {0}.{6}=@{6}{7}",
				D, T, SyncConst.AccountTrans.TransSum, A, AccountAKJoin(), SyncConst.AccountTrans.ActionType,
				SyncConst.AccountDoc.AccountDocType, DateCondition()),
				Join(AccountAKParams(), Params(T, SyncConst.AccountTrans.ActionType), Params(D, SyncConst.AccountDoc.AccountDocType),
				DateParams()));
		}

		#endregion

		#region Синхронизация документов

		/// <summary>
		/// Документы, еще не переданные головному ЦО
		/// </summary>
		public static PrepQuery GetAccountDocByUpdateNumQuery()
		{
			// Oldest first by AccountDocTime; no parameters are bound.
			return Build(string.Format("select * from {0} where {1}<>0 order by {2}", D, SyncConst.UpdateNumField,
				SyncConst.AccountDoc.AccountDocTime));
		}

		public static PrepQuery MarkAccountDocAsReadByIDQuery()
		{
			// Setting UPDATENUM to 0 drops the document from the results of
			// GetAccountDocByUpdateNumQuery and AccountDocSentStatusQuery.
			return Build(string.Format("update {0} set {1}=0 where {2}", D, SyncConst.UpdateNumField, DocKey),
				DocKeyParams(D));
		}

		/// <summary>
		/// Есть ли по счету не переданные головному ЦО документы
		/// </summary>
		public static PrepQuery AccountDocSentStatusQuery()
		{
			// Returns a row for each entry on the given account whose document still has a nonzero
			// UPDATENUM, so any row at all means something is pending.
			return Build(string.Format(
				"select 1 from {0}, {1} where {1}.{2}=@{2} and {1}.{3}=@{3} and {0}.{4}={1}.{4} and {0}.{5}={1}.{5} and {0}.{6}<>0",
				D, T, SyncConst.AccountTrans.AccountID1, SyncConst.AccountTrans.AccountID2,
				SyncConst.AccountTrans.AccountDocID1, SyncConst.AccountTrans.AccountDocID2, SyncConst.UpdateNumField),
				Params(T, SyncConst.AccountTrans.AccountID1, SyncConst.AccountTrans.AccountID2));
		}

		/// <summary>
		/// Код состояния обработки принятого документа
		/// </summary>
		public static PrepQuery SetAccountsDocSyncStatusCodeQuery()
		{
			// The status code is the first parameter, followed by the two document id parts,
			// matching the placeholder order.
			return Build(string.Format("update {0} set {1}=@{1} where {2}", DS, SyncConst.UpdateNumField, DocKey),
				Join(Params(DS, SyncConst.UpdateNumField), DocKeyParams(DS)));
		}

		/// <summary>
		/// Документы с ошибкой обработки возвращаются в очередь
		/// </summary>
		public static PrepQuery ResetFailedAccountsDocSyncStatusCodeQuery()
		{
			// Every code other than DocAdded, DocDone and Synchronization is set back to DocAdded,
			// so GetAccountsDocSyncToProcessQuery selects those documents again.
			return Build(string.Format("update {0} set {1}={2} where {1} not in ({2}, {3}, {4})", DS, SyncConst.UpdateNumField,
				(int)AccountSyncStatusCode.DocAdded, (int)AccountSyncStatusCode.DocDone, (int)AccountSyncStatusCode.Synchronization));
		}

		/// <summary>
		/// Удаление обработанных документов старше срока хранения
		/// </summary>
		public static PrepQuery DeleteRootProcessedAccountDocSyncQuery()
		{
			// Removes only rows already in Synchronization, and only when AccountDocTime is
			// strictly before the bound value.
			return Build(string.Format("delete from {0} where {1}={2} and {3}<@{3}", DS, SyncConst.UpdateNumField,
				(int)AccountSyncStatusCode.Synchronization, SyncConst.AccountDoc.AccountDocTime),
				Params(DS, SyncConst.AccountDoc.AccountDocTime));
		}

		/// <summary>
		/// Принятые документы, ожидающие проведения
		/// </summary>
		public static PrepQuery GetAccountsDocSyncToProcessQuery()
		{
			return Build(string.Format("select * from {0} where {1}={2} order by {3}", DS, SyncConst.UpdateNumField,
				(int)AccountSyncStatusCode.DocAdded, SyncConst.AccountDoc.AccountDocTime));
		}

		/// <summary>
		/// Проведенные документы, ожидающие передачи в базу головного ЦО
		/// </summary>
		public static PrepQuery GetAccountsDocSyncForRootQuery()
		{
			// Selects the DocFields columns by table-prefixed name instead of *, so the result has
			// exactly those columns in DocFields order.
			return Build(string.Format("select {0} from {1} where {2}={3} order by {4}", Columns(DS, DocFields), DS,
				SyncConst.UpdateNumField, (int)AccountSyncStatusCode.DocDone, SyncConst.AccountDoc.AccountDocTime));
		}

		public static PrepQuery GetAccountsTransSyncQuery()
		{
			// Entries of one document from the sync entry table, ordered by ItemOrder and limited
			// to TransFields, so the IsLocal column written by the sync insert is not returned.
			return Build(string.Format("select {0} from {1} where {2} order by {3}", Columns(TS, TransFields), TS,
				DocKey, SyncConst.AccountTrans.ItemOrder), DocKeyParams(TS));
		}

		#endregion
	}
}
