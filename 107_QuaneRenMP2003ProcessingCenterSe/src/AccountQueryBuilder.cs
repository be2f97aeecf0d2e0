/*
 * Builds parameterised SQL statements over the account, account sync, account type, currency and
 * payment scheme tables, and each public method returns a fresh PrepQuery that the caller fills
 * and runs. The text is assembled with string.Format from SyncConst column names and written with
 * '@' placeholders, which Build swaps for QueryParam.ParamsPref. Every placeholder is named after
 * its column, so the parameters from P, KeyParams and the insert/update helpers line up with the
 * text by name. Account rows are addressed by the pair AccountID1 and AccountID2. Statements that
 * change a row also write the update number, and most mark the sync status as Changed, which is
 * the value the sync-status queries select on.
 */
using System;

using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.ProcessingCenter.AccountManagement;

namespace QuaneRen.MP2003.ProcessingCenter.Service
{
	/// <summary>
	/// Запросы к таблицам лицевых счетов (ACCOUNT, ACCOUNTSYNC), их типов (ACCOUNTTYPE), валют (CURRENCY)
	/// и схем оплаты (PAYMENTSCHEME). Каждый вызов возвращает новый PrepQuery; значения параметров
	/// задает вызывающий по именам полей (SyncConst).
	/// </summary>
	internal static class AccountQueryBuilder
	{
		#region Поля

		/// <summary>
		/// Short aliases for table names. A is the account table and AS is the sync table, which
		/// uses the same key columns and AccountKey condition.
		/// </summary>
		private const string A = SyncConst.Account.TableName;
		private const string AS = SyncConst.Account.SyncTableName;
		private const string AT = SyncConst.AccountType.TableName;
		private const string CUR = SyncConst.Currency.TableName;

		/// <summary>
		/// Таблица схем оплаты: порядок списания по типам счетов и валютам.
		/// </summary>
		private const string PaymentSchemeTable = "PAYMENTSCHEME";
		/// <summary>
		/// Column that orders payment scheme items; GetJointPaymentSchemeItemsQuery sorts its
		/// result by it.
		/// </summary>
		private const string PaymentSchemeItemOrder = "ITEMORDER";

		/// <summary>
		/// Поля счета, которые пишутся при создании и полном обновлении строки.
		/// </summary>
		private static readonly string[] AccountDataFields = new string[] {
			SyncConst.Account.AccountSum, SyncConst.Account.AccountTypeID, SyncConst.Account.ClntID,
			SyncConst.Account.CloseTime, SyncConst.Account.CurrencyID, SyncConst.Account.Description,
			SyncConst.Account.IsBlocked, SyncConst.Account.IsClosed, SyncConst.Account.IsLocal,
			SyncConst.Account.MaxCredit, SyncConst.Account.OpenTime };

		private static readonly string AccountKey = string.Format("{0}=@{0} and {1}=@{1}",
			SyncConst.Account.AccountID1, SyncConst.Account.AccountID2);

		#endregion

		#region Помощники

		/// <summary>
		/// Собирает запрос: '@' в тексте заменяется префиксом параметров.
		/// </summary>
		private static PrepQuery Build(string text, params QueryParam[] parameters)
		{
			QueryParamCollection collection = new QueryParamCollection();
			foreach (QueryParam param in parameters)
				collection.Add(param);
			// Replace changes every '@' in the text, so no literal value written into a statement
			// may contain one. All text here is built only from column names and integers.
			return new PrepQuery(text.Replace('@', QueryParam.ParamsPref), collection);
		}

		private static QueryParam P(string table, string field)
		{
			return new QueryParam(table, field, field);
		}

		/// <summary>
		/// The two-part account key, in the order AccountID1 then AccountID2, matching AccountKey
		/// and QualifiedKey.
		/// </summary>
		private static QueryParam[] KeyParams(string table)
		{
			return new QueryParam[] { P(table, SyncConst.Account.AccountID1), P(table, SyncConst.Account.AccountID2) };
		}

		/// <summary>
		/// Flattens single parameters and parameter arrays into one array, keeping argument order.
		/// Any other argument type fails the cast with InvalidCastException, and a null argument
		/// fails inside AddRange.
		/// </summary>
		private static QueryParam[] Join(params object[] parts)
		{
			System.Collections.Generic.List<QueryParam> list = new System.Collections.Generic.List<QueryParam>();
			foreach (object part in parts)
			{
				if (part is QueryParam)
					list.Add((QueryParam)part);
				else
					list.AddRange((QueryParam[])part);
			}
			return list.ToArray();
		}

		/// <summary>
		/// Строки счета вместе со значением и видом его типа.
		/// </summary>
		private static string FullAccountSelect(string table)
		{
			// Inner join of the given account table with the account type table on AccountTypeID,
			// adding the type value and kind columns, so an account whose type row is missing is
			// not returned. The text ends inside the where clause, so callers append further
			// conditions beginning with ' and '.
			return string.Format("select {0}.*, {1}.{2}, {1}.{3} from {0}, {1} where {0}.{4}={1}.{4}",
				table, AT, SyncConst.AccountType.AccountTypeValue, SyncConst.AccountType.AccountKindValue,
				SyncConst.Account.AccountTypeID);
		}

		private static string QualifiedKey(string table)
		{
			// The key columns are qualified with the table name so they stay unambiguous once the
			// account type table is joined in. The placeholder names stay unqualified and still
			// match KeyParams.
			return string.Format("{0}.{1}=@{1} and {0}.{2}=@{2}", table,
				SyncConst.Account.AccountID1, SyncConst.Account.AccountID2);
		}

		/// <summary>
		/// insert всех полей счета (ключ, данные, extraFields, UPDATENUM).
		/// </summary>
		private static PrepQuery BuildInsertAccount(string table, params string[] extraFields)
		{
			// Columns are ordered as key, AccountDataFields, extras, then UpdateNumField. The
			// parameter array is built from this same list, so the text and the parameters always
			// agree.
			System.Collections.Generic.List<string> fields = new System.Collections.Generic.List<string>();
			fields.Add(SyncConst.Account.AccountID1);
			fields.Add(SyncConst.Account.AccountID2);
			fields.AddRange(AccountDataFields);
			fields.AddRange(extraFields);
			fields.Add(SyncConst.UpdateNumField);

			QueryParam[] parameters = new QueryParam[fields.Count];
			for (int i = 0; i < fields.Count; i++)
				parameters[i] = P(table, fields[i]);

			// The values list is '@' followed by the names joined with ', @': for columns a, b, c
			// this gives '(a, b, c) values (@a, @b, @c)'. With no extras the statement has 14
			// columns: two key, eleven data and the update number.
			return Build(string.Format("insert into {0} ({1}) values (@{2})", table,
				string.Join(", ", fields.ToArray()), string.Join(", @", fields.ToArray())), parameters);
		}

		/// <summary>
		/// update всех полей данных счета (и extraFields) по ключу.
		/// </summary>
		private static PrepQuery BuildUpdateAccount(string table, params string[] extraFields)
		{
			// Only data fields and extras are set. The key columns never enter the set list, so a
			// row keeps its identity, and UpdateNumField changes only when a caller passes it as
			// an extra.
			System.Collections.Generic.List<string> fields = new System.Collections.Generic.List<string>(AccountDataFields);
			fields.AddRange(extraFields);

			System.Collections.Generic.List<QueryParam> parameters = new System.Collections.Generic.List<QueryParam>();
			string[] sets = new string[fields.Count];
			for (int i = 0; i < fields.Count; i++)
			{
				sets[i] = string.Format("{0}=@{0}", fields[i]);
				parameters.Add(P(table, fields[i]));
			}
			// Key parameters are appended after the set parameters, matching their place in the
			// where clause.
			parameters.AddRange(KeyParams(table));

			return Build(string.Format("update {0} set {1} where {2}", table, string.Join(", ", sets), AccountKey),
				parameters.ToArray());
		}

		private static PrepQuery BuildChangeSum(string sign, bool setSyncStatusFlag)
		{
			// The sum changes relative to the stored value. With sign '-' the text is
			// AccountSum=AccountSum-@AccountSum, so a parameter of 100 lowers a balance of 500 to
			// 400 inside the one statement. The AccountSum parameter therefore carries the amount,
			// not the new balance. The Changed status is written as an integer literal only when
			// setSyncStatusFlag is true.
			string text = string.Format("update {0} set {1}={1}{2}@{1}, {3}=@{3}{4} where {5}",
				A, SyncConst.Account.AccountSum, sign, SyncConst.UpdateNumField,
				setSyncStatusFlag ? string.Format(", {0}={1}", SyncConst.Account.SyncStatusFlag, (int)SyncStatus.Changed) : "",
				AccountKey);
			return Build(text, Join(P(A, SyncConst.Account.AccountSum), P(A, SyncConst.UpdateNumField), KeyParams(A)));
		}

		private static PrepQuery BuildSetFlag(string field, int value)
		{
			// The flag value and the Changed status are inlined as literals, so only the update
			// number and the key remain as parameters.
			string text = string.Format("update {0} set {1}={2}, {3}=@{3}, {4}={5} where {6}",
				A, field, value, SyncConst.UpdateNumField, SyncConst.Account.SyncStatusFlag, (int)SyncStatus.Changed, AccountKey);
			return Build(text, Join(P(A, SyncConst.UpdateNumField), KeyParams(A)));
		}

		#endregion

		#region Счет

		/// <summary>
		/// Returns the full account row plus the type value and kind for one key. The Full and
		/// ForCancel variants below return this same statement, each as a new instance.
		/// </summary>
		public static PrepQuery GetAccountByIDQuery()
		{
			return Build(FullAccountSelect(A) + " and " + QualifiedKey(A), KeyParams(A));
		}

		public static PrepQuery GetFullAccountByIDQuery()
		{
			return GetAccountByIDQuery();
		}

		public static PrepQuery GetAccountForCancelByIDQuery()
		{
			return GetAccountByIDQuery();
		}

		/// <summary>
		/// Reads type, currency, client and IsLocal for one key without joining the account type
		/// table.
		/// </summary>
		public static PrepQuery GetAccountFKByIDQuery()
		{
			return Build(string.Format("select {1}, {2}, {3}, {4} from {0} where {5}", A,
				SyncConst.Account.AccountTypeID, SyncConst.Account.CurrencyID, SyncConst.Account.ClntID,
				SyncConst.Account.IsLocal, AccountKey), KeyParams(A));
		}

		public static PrepQuery GetClientByAccountQuery()
		{
			return Build(string.Format("select {1} from {0} where {2}", A, SyncConst.Account.ClntID, AccountKey),
				KeyParams(A));
		}

		public static PrepQuery IsAccountExistsQuery()
		{
			// Yields one row holding 1 when the key exists and no row otherwise, so callers test
			// for an empty result rather than a value.
			return Build(string.Format("select 1 from {0} where {1}", A, AccountKey), KeyParams(A));
		}

		public static PrepQuery IsAccountRootExistsQuery()
		{
			// Same statement as IsAccountExistsQuery, run against the account table.
			return IsAccountExistsQuery();
		}

		public static PrepQuery IsAccountSyncExistsQuery()
		{
			// Checks the sync table instead; the key parameters are tagged with AS.
			return Build(string.Format("select 1 from {0} where {1}", AS, AccountKey), KeyParams(AS));
		}

		/// <summary>
		/// Открытые счета клиента
		/// </summary>
		public static PrepQuery BuildOpenedAccountsByClientIDQuery()
		{
			// IsClosed=0 is a literal and only the client ID is a parameter. Rows are ordered by
			// opening time, oldest first.
			return Build(string.Format("select * from {0} where {1}=@{1} and {2}=0 order by {3}", A,
				SyncConst.Account.ClntID, SyncConst.Account.IsClosed, SyncConst.Account.OpenTime),
				P(A, SyncConst.Account.ClntID));
		}

		/// <summary>
		/// Открытые и не заблокированные счета клиента
		/// </summary>
		public static PrepQuery BuildOpenedUnlockedAccountsByClientIDQuery()
		{
			return Build(string.Format("select * from {0} where {1}=@{1} and {2}=0 and {3}=0 order by {4}", A,
				SyncConst.Account.ClntID, SyncConst.Account.IsClosed, SyncConst.Account.IsBlocked,
				SyncConst.Account.OpenTime), P(A, SyncConst.Account.ClntID));
		}

		/// <summary>
		/// Открытый счет клиента данного типа и валюты (альтернативный ключ)
		/// </summary>
		public static PrepQuery GetFindOpenedAccountByAKQuery()
		{
			// Nothing here limits the number of matches, so several rows can come back for one
			// type, currency and client.
			return Build(string.Format("select * from {0} where {1}=@{1} and {2}=@{2} and {3}=@{3} and {4}=0", A,
				SyncConst.Account.AccountTypeID, SyncConst.Account.CurrencyID, SyncConst.Account.ClntID,
				SyncConst.Account.IsClosed),
				P(A, SyncConst.Account.AccountTypeID), P(A, SyncConst.Account.CurrencyID), P(A, SyncConst.Account.ClntID));
		}

		/// <summary>
		/// Открытый и не заблокированный счет клиента данного типа и валюты
		/// </summary>
		public static PrepQuery GetFindOpenedActiveAccountByAKQuery()
		{
			// Same as the query above, with IsBlocked=0 added.
			return Build(string.Format("select * from {0} where {1}=@{1} and {2}=@{2} and {3}=@{3} and {4}=0 and {5}=0", A,
				SyncConst.Account.AccountTypeID, SyncConst.Account.CurrencyID, SyncConst.Account.ClntID,
				SyncConst.Account.IsClosed, SyncConst.Account.IsBlocked),
				P(A, SyncConst.Account.AccountTypeID), P(A, SyncConst.Account.CurrencyID), P(A, SyncConst.Account.ClntID));
		}

		/// <summary>
		/// Клиенты, у которых есть счет с данным комментарием
		/// </summary>
		public static PrepQuery GetAccountClientByCommentQuery(string accountComment)
		{
			// Only the description is preset; the caller must fill the IsLocal parameter before
			// the query runs.
			PrepQuery query = Build(string.Format("select distinct {1} from {0} where {2}=@{2} and {3}=@{3}", A,
				SyncConst.Account.ClntID, SyncConst.Account.Description, SyncConst.Account.IsLocal),
				P(A, SyncConst.Account.Description), P(A, SyncConst.Account.IsLocal));
			// Parameters are looked up by name, and the name equals the column name because P uses
			// the column for both.
			query.Parameters[SyncConst.Account.Description].ParamValue = accountComment;
			return query;
		}

		/// <summary>
		/// Счета заданного значения типа (для клиринга)
		/// </summary>
		public static PrepQuery BuildAccountsByAccountType(AccountTargetType accountTargetType)
		{
			// The type-value filter applies to the joined account type table, so its parameter is
			// tagged with AT. WithValue presets it to the enum's integer value, and only open
			// accounts are returned.
			return Build(FullAccountSelect(A) + string.Format(" and {0}.{1}=@{1} and {2}.{3}=0",
				AT, SyncConst.AccountType.AccountTypeValue, A, SyncConst.Account.IsClosed),
				P(AT, SyncConst.AccountType.AccountTypeValue)).WithValue(SyncConst.AccountType.AccountTypeValue, (int)accountTargetType);
		}

		/// <summary>
		/// Also writes the sync status flag. GetCreateAccountRootQuery leaves that column out.
		/// </summary>
		public static PrepQuery GetCreateAccountQuery()
		{
			return BuildInsertAccount(A, SyncConst.Account.SyncStatusFlag);
		}

		public static PrepQuery GetCreateAccountRootQuery()
		{
			return BuildInsertAccount(A);
		}

		public static PrepQuery GetCreateAccountSyncQuery()
		{
			// The sync-table row stores its own copy of the account type value and kind, which the
			// account table gets only through the join.
			return BuildInsertAccount(AS, SyncConst.Account.SyncStatusFlag,
				SyncConst.AccountType.AccountTypeValue, SyncConst.AccountType.AccountKindValue);
		}

		/// <summary>
		/// Touches neither the update number nor the sync status. The next variant adds the update
		/// number, and the sync-table variant adds both.
		/// </summary>
		public static PrepQuery UpdateAccountRootParamByIDQuery()
		{
			return BuildUpdateAccount(A);
		}

		public static PrepQuery UpdateSyncAccountParamByIDQuery()
		{
			return BuildUpdateAccount(A, SyncConst.UpdateNumField);
		}

		public static PrepQuery UpdateAccountSyncAndSyncStatusFlagParamByIDQuery()
		{
			return BuildUpdateAccount(AS, SyncConst.Account.SyncStatusFlag, SyncConst.UpdateNumField);
		}

		public static PrepQuery GetCloseAccountQuery()
		{
			// IsClosed=1 and the Changed status are literals. The caller supplies the close time,
			// the new update number and the key.
			string text = string.Format("update {0} set {1}=1, {2}=@{2}, {3}=@{3}, {4}={5} where {6}",
				A, SyncConst.Account.IsClosed, SyncConst.Account.CloseTime, SyncConst.UpdateNumField,
				SyncConst.Account.SyncStatusFlag, (int)SyncStatus.Changed, AccountKey);
			return Build(text, Join(P(A, SyncConst.Account.CloseTime), P(A, SyncConst.UpdateNumField), KeyParams(A)));
		}

		public static PrepQuery LockAccountQuery()
		{
			// Block and unblock differ only in the literal written to IsBlocked: 1 or 0.
			return BuildSetFlag(SyncConst.Account.IsBlocked, 1);
		}

		public static PrepQuery UnlockAccountQuery()
		{
			return BuildSetFlag(SyncConst.Account.IsBlocked, 0);
		}

		public static PrepQuery SetAccountMaxCreditQuery()
		{
			// Sets MaxCredit to an absolute value from the caller, unlike the sum queries, which
			// add or subtract.
			string text = string.Format("update {0} set {1}=@{1}, {2}=@{2}, {3}={4} where {5}",
				A, SyncConst.Account.MaxCredit, SyncConst.UpdateNumField, SyncConst.Account.SyncStatusFlag,
				(int)SyncStatus.Changed, AccountKey);
			return Build(text, Join(P(A, SyncConst.Account.MaxCredit), P(A, SyncConst.UpdateNumField), KeyParams(A)));
		}

		public static PrepQuery GetIncreaseAccountSumQuery()
		{
			return BuildChangeSum("+", false);
		}

		public static PrepQuery GetIncreaseAccountSumAndSyncStatusFlagQuery()
		{
			return BuildChangeSum("+", true);
		}

		public static PrepQuery GetDecreaseAccountSumQuery()
		{
			return BuildChangeSum("-", false);
		}

		public static PrepQuery GetDecreaseAccountSumAndSyncStatusFlagQuery()
		{
			return BuildChangeSum("-", true);
		}

		#endregion

		#region Синхронизация счетов

		/// <summary>
		/// Глобальные счета, измененные в интервале номеров обновления (UpdateNumFromParam; UpdateNumToParam]
		/// </summary>
		public static PrepQuery GetAccountsByUpdateNumQuery()
		{
			// Two parameters bind the same column under different names to form a half-open range:
			// from 10 and to 20 return update numbers 11 to 20. Only rows with IsLocal=0 are
			// included, sorted ascending so that the last row has the highest number read.
			return Build(FullAccountSelect(A) + string.Format(
				" and {0}.{1}>@UpdateNumFromParam and {0}.{1}<=@UpdateNumToParam and {0}.{2}=0 order by {0}.{1}",
				A, SyncConst.UpdateNumField, SyncConst.Account.IsLocal),
				new QueryParam(A, SyncConst.UpdateNumField, "UpdateNumFromParam"),
				new QueryParam(A, SyncConst.UpdateNumField, "UpdateNumToParam"));
		}

		/// <summary>
		/// Все счета, измененные в интервале номеров обновления, для пересчета сумм клиентов
		/// </summary>
		public static PrepQuery GetAccountsForClntSumByUpdateNumQuery()
		{
			// Uses the same range without the IsLocal filter, so local accounts are included too.
			return Build(FullAccountSelect(A) + string.Format(
				" and {0}.{1}>@UpdateNumFromParam and {0}.{1}<=@UpdateNumToParam order by {0}.{1}",
				A, SyncConst.UpdateNumField),
				new QueryParam(A, SyncConst.UpdateNumField, "UpdateNumFromParam"),
				new QueryParam(A, SyncConst.UpdateNumField, "UpdateNumToParam"));
		}

		/// <summary>
		/// Принятые от клиентских ЦО счета, ожидающие записи в головную базу
		/// </summary>
		public static PrepQuery GetAccountsSyncQuery()
		{
			// Returns the whole sync table with no parameters, in update number order.
			return Build(string.Format("select * from {0} order by {1}", AS, SyncConst.UpdateNumField));
		}

		public static PrepQuery GetFullAllAccountBySyncStatusFlagQuery()
		{
			// Returns every changed row, local or global; the next query narrows this to
			// IsLocal<>0.
			return Build(FullAccountSelect(A) + string.Format(" and {0}.{1}={2}", A, SyncConst.Account.SyncStatusFlag,
				(int)SyncStatus.Changed));
		}

		public static PrepQuery GetFullLocalAccountBySyncStatusFlagQuery()
		{
			return Build(FullAccountSelect(A) + string.Format(" and {0}.{1}={2} and {0}.{3}<>0", A,
				SyncConst.Account.SyncStatusFlag, (int)SyncStatus.Changed, SyncConst.Account.IsLocal));
		}

		/// <summary>
		/// Сброс признака изменения, если он не менялся после чтения
		/// </summary>
		public static PrepQuery ClearAccountSyncStatusFlagByIDQuery()
		{
			// Resets the status to Actual only while it still equals the value passed in. If the
			// flag holds any other value, the statement updates no row.
			return Build(string.Format("update {0} set {1}={2} where {3} and {1}=@{1}", A,
				SyncConst.Account.SyncStatusFlag, (int)SyncStatus.Actual, AccountKey),
				Join(KeyParams(A), P(A, SyncConst.Account.SyncStatusFlag)));
		}

		public static PrepQuery DeleteAccountSyncByIDAndSyncStatusFlagQuery()
		{
			// Deletes the sync row only when both the key and the passed status flag match, the
			// same conditional pattern as the reset above.
			return Build(string.Format("delete from {0} where {1} and {2}=@{2}", AS, AccountKey,
				SyncConst.Account.SyncStatusFlag), Join(KeyParams(AS), P(AS, SyncConst.Account.SyncStatusFlag)));
		}

		/// <summary>
		/// Запись проводки по счету для кассы (клиринг)
		/// </summary>
		public static PrepQuery InsertBackAccountTrans()
		{
			string t = SyncConst.BackAccountTrans.TableName;
			string[] fields = new string[] {
				SyncConst.BackAccountTrans.BackAccountTransID, SyncConst.BackAccountTrans.ClientID,
				SyncConst.BackAccountTrans.CurrencyID, SyncConst.BackAccountTrans.AccountTypeID,
				SyncConst.BackAccountTrans.TransType, SyncConst.BackAccountTrans.TransTime,
				SyncConst.BackAccountTrans.TransSum };
			QueryParam[] parameters = new QueryParam[fields.Length];
			for (int i = 0; i < fields.Length; i++)
				parameters[i] = P(t, fields[i]);
			// Seven parameterised columns plus two literals: AutoCreateAccount is always 0 and
			// AccountDocSource is always the integer of AccountDocSource.Posting. The values list
			// therefore reads '@a, …, @g, 0, n', and those two columns need no parameters.
			return Build(string.Format("insert into {0} ({1}, {2}, {3}) values (@{4}, {5}, {6})", t,
				string.Join(", ", fields), SyncConst.BackAccountTrans.AutoCreateAccount, SyncConst.BackAccountTrans.AccountDocSource,
				string.Join(", @", fields), 0, (int)AccountDocSource.Posting), parameters);
		}

		#endregion

		#region Типы счетов и валюты

		public static PrepQuery GetAccountTypeDataQuery()
		{
			// The Data and Alive queries skip rows with the delete flag set. GetAccountTypeQuery
			// returns the row whatever its delete flag.
			return Build(string.Format("select * from {0} where {1}=@{1} and {2}=0", AT,
				SyncConst.AccountType.AccountTypeID, SyncConst.DelFlagField), P(AT, SyncConst.AccountType.AccountTypeID));
		}

		public static PrepQuery GetAccountTypeQuery()
		{
			return Build(string.Format("select * from {0} where {1}=@{1}", AT, SyncConst.AccountType.AccountTypeID),
				P(AT, SyncConst.AccountType.AccountTypeID));
		}

		public static PrepQuery GetIsAccountTypeAliveQuery()
		{
			return Build(string.Format("select 1 from {0} where {1}=@{1} and {2}=0", AT,
				SyncConst.AccountType.AccountTypeID, SyncConst.DelFlagField), P(AT, SyncConst.AccountType.AccountTypeID));
		}

		public static PrepQuery GetCurrencyDataQuery()
		{
			return Build(string.Format("select * from {0} where {1}=@{1} and {2}=0", CUR,
				SyncConst.Currency.CurrencyID, SyncConst.DelFlagField), P(CUR, SyncConst.Currency.CurrencyID));
		}

		/// <summary>
		/// Returns the currency even when it is marked deleted.
		/// </summary>
		public static PrepQuery GetCurrencyQuery()
		{
			return Build(string.Format("select * from {0} where {1}=@{1}", CUR, SyncConst.Currency.CurrencyID),
				P(CUR, SyncConst.Currency.CurrencyID));
		}

		public static PrepQuery GetAllCurrencyDataQuery()
		{
			// Still selects one currency by ID; this is the same statement as GetCurrencyQuery.
			return GetCurrencyQuery();
		}

		public static PrepQuery GetIsCurrencyAliveQuery()
		{
			return Build(string.Format("select 1 from {0} where {1}=@{1} and {2}=0", CUR,
				SyncConst.Currency.CurrencyID, SyncConst.DelFlagField), P(CUR, SyncConst.Currency.CurrencyID));
		}

		/// <summary>
		/// Элементы схемы оплаты в порядке списания, с валютой и типом счета
		/// </summary>
		public static PrepQuery GetJointPaymentSchemeItemsQuery()
		{
			// Indices 3 and 8 both expand to PaymentSchemeID, and 5 and 10 both expand to
			// AccountTypeID, so one name serves both the select list and the join. An item is
			// dropped when its joined currency or account type has the delete flag set, and rows
			// come in ITEMORDER order. Only the scheme ID is a parameter.
			string text = string.Format(
				"select {0}.{3}, {0}.{4}, {1}.*, {2}.{5}, {2}.{6}, {2}.{7} from {0}, {1}, {2} " +
				"where {0}.{8}=@{8} and {0}.{9}={1}.{9} and {0}.{10}={2}.{10} and {1}.{11}=0 and {2}.{11}=0 order by {0}.{4}",
				PaymentSchemeTable, CUR, AT,
				SyncConst.PaymentScheme.PaymentSchemeID, PaymentSchemeItemOrder,
				SyncConst.AccountType.AccountTypeID, SyncConst.AccountType.AccountTypeValue, SyncConst.AccountType.AccountKindValue,
				SyncConst.PaymentScheme.PaymentSchemeID, SyncConst.Currency.CurrencyID, SyncConst.AccountType.AccountTypeID,
				SyncConst.DelFlagField);
			return Build(text, P(PaymentSchemeTable, SyncConst.PaymentScheme.PaymentSchemeID));
		}

		#endregion

		/// <summary>
		/// Extension method that sets a named parameter and returns the same query, so the value
		/// can be chained onto Build as BuildAccountsByAccountType does.
		/// </summary>
		private static PrepQuery WithValue(this PrepQuery query, string paramName, object value)
		{
			query.Parameters[paramName].ParamValue = value;
			return query;
		}
	}
}
