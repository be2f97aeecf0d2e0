/*
 * Builds the SQL texts and parameter lists the service runs, with each static method returning a
 * new PrepQuery. In most formats {0} is QueryParam.ParamsPref, so a pattern such as {3}={0}{3}
 * compares a column with a parameter of the same name. The caller fills those parameters by name
 * before execution, as UpdateNumLoader does with DirName. The SArea, firm and loyalty lookups skip
 * rows whose delete flag is nonzero. The clearing-date and account-type queries write their key
 * values into the text as literals instead of binding them.
 */
namespace QuaneRen.MP2003.ProcessingCenter.Service
{
    using System;
    using System.Data;

    using DataProviders;
	using Globals;
	using ProcessingCenter.AccountManagement;
	using C = QuaneRen.MP2003.Globals.SyncConst;

	class SystemQueryBuilder
	{
		/// <summary>
		/// Получение запроса для обновления номера последней синхронизации таблицы (++)
		/// </summary>
		public static PrepQuery GetReservePCDataSyncDirsUpdateNumQuery()
		{
            QueryParamCollection paramCollection = new QueryParamCollection();
			// Increments the counter inside the database ({2}={2}+1), so the read and the add
			// happen in one statement. Only the DirName parameter is needed, and a name with no
			// matching row updates zero rows.
			string s = string.Format("update {1} set {2}={2}+1 where {3}={0}{3}",
				QueryParam.ParamsPref,
				C.PCDataSyncDirs.TableName,
				C.UpdateNumField,
				C.PCDataSyncDirs.DirName);
			paramCollection.Add(new QueryParam(C.PCDataSyncDirs.TableName, 
				C.PCDataSyncDirs.DirName, 
				C.PCDataSyncDirs.DirName));

			return new PrepQuery(s, paramCollection);
		}

		/// <summary>
		/// Получение запроса для загрузки номера последней синхронизации таблицы
		/// </summary>
		public static PrepQuery LoadPCDataSyncDirsUpdateNumQuery()
		{
            QueryParamCollection paramCollection = new QueryParamCollection();
			// Returns a single UpdateNum value for one directory. UpdateNumLoader reads it with
			// GetScalar and treats a null or DBNull result as a missing row.
			string s = string.Format("select {2} from {1} where {3}={0}{3}",
				QueryParam.ParamsPref,
				C.PCDataSyncDirs.TableName,
				C.UpdateNumField,
				C.PCDataSyncDirs.DirName);
			paramCollection.Add(new QueryParam(C.PCDataSyncDirs.TableName, 
				C.PCDataSyncDirs.DirName, 
				C.PCDataSyncDirs.DirName));

			return new PrepQuery(s, paramCollection);
		}


		/// <summary>
		/// Получение запроса для установки номера последней синхронизации таблицы
		/// </summary>
		public static PrepQuery SetPCDataSyncDirsUpdateNumQuery()
		{
			QueryParamCollection paramCollection = new QueryParamCollection();
			// Overwrites the counter with a caller-given value instead of incrementing it. Both
			// parameters, DirName and UpdateNumField, must be set before execution.
			string s = string.Format("update {1} set {2}={0}{2} where {3}={0}{3}",
				QueryParam.ParamsPref,
				C.PCDataSyncDirs.TableName,
				C.UpdateNumField,
				C.PCDataSyncDirs.DirName);
			paramCollection.Add(new QueryParam(C.PCDataSyncDirs.TableName, 
				C.PCDataSyncDirs.DirName, 
				C.PCDataSyncDirs.DirName));
			
			paramCollection.Add(new QueryParam(C.PCDataSyncDirs.TableName,
									C.UpdateNumField,
									C.UpdateNumField));

			return new PrepQuery(s, paramCollection);
		}

		public static PrepQuery GetSAreaQuery()
		{
			QueryParamCollection paramCollection = new QueryParamCollection();
			// Reads FirmID and AskPINCode for the SArea row matching the SAreaID parameter; {5}=0
			// excludes rows marked deleted.
			string s = string.Format("select {2},{3} from {1} where {4}={0}{4} and {5}=0",
				QueryParam.ParamsPref,
				C.SArea.TableName,
				C.SArea.FirmID,
				C.SArea.AskPINCode,
				C.SArea.SAreaID,
				C.DelFlagField);
			paramCollection.Add(new QueryParam(C.SArea.TableName, C.SArea.SAreaID, C.SArea.SAreaID));
			return new PrepQuery(s, paramCollection);
		}

		/// <summary>
		/// Запрос для загрузки кодов фирмы
		/// </summary>
		public static PrepQuery GetFirmQuery()
		{
			QueryParamCollection paramCollection = new QueryParamCollection();
			// Same pattern for a firm row: LoyaltyClubID and AskPINCode, keyed by the FirmID
			// parameter.
			string s = string.Format("select {2},{3} from {1} where {4}={0}{4} and {5}=0",
				QueryParam.ParamsPref,
				C.Firm.TableName,
				C.Firm.LoyaltyClubID,
				C.Firm.AskPINCode,
				C.Firm.FirmID,
				C.DelFlagField);
			paramCollection.Add(new QueryParam(C.Firm.TableName, C.Firm.FirmID, C.Firm.FirmID));
			return new PrepQuery(s, paramCollection);
		}

		/// <summary>
		/// Запрос для загрузки параметров клуба лояльности
		/// </summary>
		public static PrepQuery GetLoyaltyQuery()
		{
			QueryParamCollection paramCollection = new QueryParamCollection();
			// Same pattern for one loyalty club, returning its PIN flag and both account type ids.
			string s = string.Format("select {2},{3},{4} from {1} where {5}={0}{5} and {6}=0",
				QueryParam.ParamsPref,
				C.LoyaltyClub.TableName,
				C.LoyaltyClub.AskPINCode,
				C.LoyaltyClub.AccumAccountTypeID,
				C.LoyaltyClub.BonusAccountTypeID,
				C.LoyaltyClub.LoyaltyClubID,
				C.DelFlagField);
			paramCollection.Add(new QueryParam(C.LoyaltyClub.TableName, C.LoyaltyClub.LoyaltyClubID, C.LoyaltyClub.LoyaltyClubID));
			return new PrepQuery(s, paramCollection);
		}


		/// <summary>
		/// Запрос для загрузки всех параметров клубов лояльности 
		/// </summary>
		public static PrepQuery GetAllLoyaltyParamQuery()
		{
            QueryParamCollection paramCollection = new QueryParamCollection();
			// Has no where-parameter, so the collection stays empty and {0} goes unused; it
			// returns every loyalty club not marked deleted.
			string s = string.Format("select {2},{3},{4},{5},{6} from {1} where {7}=0",
				QueryParam.ParamsPref,
				C.LoyaltyClub.TableName,
				C.LoyaltyClub.CurrencyID,
				C.LoyaltyClub.AccumAccountTypeID,
				C.LoyaltyClub.BonusAccountTypeID,
				C.LoyaltyClub.LoyaltyClubID,
				C.LoyaltyClub.LoyaltyClubName,
				C.DelFlagField);
			return new PrepQuery(s, paramCollection);
		}

		/// <summary>
		/// Получить запрос для удаления записи из указанного справочника
		/// </summary>
		/// <param name="dirSchema">Схема справочника</param>
		/// <returns>Запрос удаления записи справочника</returns>
        public static PrepQuery GetDeleteRecordQuery(DataTable dirSchema)
        {
            // Without key columns the text would end in a bare where, so an empty primary key is
            // rejected with MPException.
            if (dirSchema.PrimaryKey.Length == 0)
            {
                throw new MPException(String.Format(CultureStrings.PrimaryKeysListIsEmpty, dirSchema.TableName));
            }

            QueryParamCollection paramCollection = new QueryParamCollection();
            String s = String.Format("delete from {0} where ", dirSchema.TableName, C.UpdateNumField);
            // Appends one K={prefix}K test and a same-named parameter per key column, joined with
            // and. For keys A and B the text becomes delete from T where A=<prefix>A and
            // B=<prefix>B.
            for (int i = 0; i < dirSchema.PrimaryKey.Length; i++)
            {
                DataColumn dataColumn = dirSchema.PrimaryKey[i];

                s += String.Format("{1}={0}{1}", QueryParam.ParamsPref, dataColumn.ColumnName);
                paramCollection.Add(new QueryParam(dirSchema.TableName, dataColumn.ColumnName, dataColumn.ColumnName));
                if (i < dirSchema.PrimaryKey.Length - 1)
                {
                    s += " and ";
                }
            }

            return new PrepQuery(s, paramCollection);
        }

		/// <summary>
		/// Запрос для получения даты последнего клирринга по типу счета
		/// </summary>
		/// <param name="accountTargetType">Тип счета </param>
		public static PrepQuery GetDateTimeClearAccountType(AccountTargetType accountTargetType)
		{
			int configKey;
			// Only PCServer and Deposit have a config key for the last clearing date; any other
			// AccountTargetType throws MPException.
			switch (accountTargetType)
			{
				case AccountTargetType.PCServer:	configKey = C.PCServerCfg.DateTimeClearAccountType3;
					break;
				case AccountTargetType.Deposit:		configKey = C.PCServerCfg.DateTimeClearAccountType4;
					break;
				default:
					throw new MPException("Не верный тип счета!");
			}

			QueryParamCollection paramCollection = new QueryParamCollection();
			// The key is formatted into the text as a number rather than bound, so the parameter
			// collection stays empty.
			string s = string.Format("select {2} from {1} where {3}={4}",
				QueryParam.ParamsPref,
				C.PCServerCfg.TableName,
				C.PCServerCfg.Value,
				C.PCServerCfg.Key,
				configKey);
			return new PrepQuery(s, paramCollection);
		}

		public static PrepQuery GetCountAccountType(AccountTargetType accountTargetType)
		{
			QueryParamCollection paramCollection = new QueryParamCollection();
			// Counts AccountType rows whose value equals the enum's integer value, which is
			// written into the text as a literal.
			string s = string.Format("select count(*) from {1} where {2}={3}",
				QueryParam.ParamsPref,
				C.AccountType.TableName,
				C.AccountType.AccountTypeValue,
				(int)accountTargetType);
			return new PrepQuery(s, paramCollection);
		}

		/// <summary>
		/// Запрос для редактирования даты последнего клирринга по типу счета
		/// </summary>
		/// <param name="accountTargetType">тип счета</param>
		/// <param name="isInsert">true - Добавление, false - обновление</param>
		public static PrepQuery EditDateTimeClearAccountType(AccountTargetType accountTargetType, bool isInsert)
		{
			int configKey;
			// Uses the same key mapping as GetDateTimeClearAccountType; the two switches must stay
			// in step.
			switch (accountTargetType)
			{
				case AccountTargetType.PCServer:
					configKey = C.PCServerCfg.DateTimeClearAccountType3;
					break;
				case AccountTargetType.Deposit:
					configKey = C.PCServerCfg.DateTimeClearAccountType4;
					break;
				default:
					throw new MPException("Не верный тип счета!");
			}

			QueryParamCollection paramCollection = new QueryParamCollection();
			// isInsert chooses between adding a new config row (key literal, value parameter) and
			// updating the existing one. Both forms bind only the Value parameter, which the
			// caller sets before execution.
			string s = string.Format(isInsert? "insert into {1} ({3}, {2}) values ({4}, {0}{2})": "update {1} set {2}={0}{2} where {3}={4}",
				QueryParam.ParamsPref,
				C.PCServerCfg.TableName,
				C.PCServerCfg.Value,
				C.PCServerCfg.Key,
				configKey);
			paramCollection.Add(new QueryParam(C.PCServerCfg.TableName, C.PCServerCfg.Value, C.PCServerCfg.Value));
			return new PrepQuery(s, paramCollection);
		}

	}
}
