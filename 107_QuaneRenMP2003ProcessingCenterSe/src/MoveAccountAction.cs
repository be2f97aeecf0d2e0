using System;
using System.Data;
using QuaneRen.Globals;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.ProcessingCenter.AccountManagement;

namespace QuaneRen.MP2003.ProcessingCenter.Service
{
	/// <summary>
	/// Действие перемещения средств между счетами.
	/// </summary>
	internal sealed class MoveAccountAction : DocumentAction
	{
		private MoveDocumentBase document;

		/// <summary>
		/// Создает экземпляр <see cref="MoveAccountAction"/>.
		/// </summary>
		/// <param name="document">Документ действия.</param>
		/// <param name="checkedDocument">Признак того что документ проверен.</param>
		/// <param name="isRootServer">Корневой сервер.</param>
		public MoveAccountAction( MoveDocument document, bool checkedDocument, bool isRootServer )
			: base( checkedDocument, isRootServer )
		{
			if( document == null )
				throw new ArgumentNullException();
			this.document = document;
		}// MoveAccountAction( document, checkedDocument )

		/// <summary>
		/// Создает экземпляр <see cref="MoveAccountAction"/>.
		/// </summary>
		/// <param name="document">Документ действия.</param>
		/// <param name="checkedDocument">Признак того что документ проверен.</param>
		/// <param name="isRootServer">Корневой сервер.</param>
		public MoveAccountAction( ConversionDocument document, bool checkedDocument, bool isRootServer )
			: base( checkedDocument, isRootServer )
		{
			if( document == null )
				throw new ArgumentNullException();
			this.document = document;
		}// MoveAccountAction( document, checkedDocument )

		#region DocumentAction

		/// <summary>
		/// Производит обработку действия с счетами.
		/// </summary>
		/// <param name="dataBase">База данных для обработки действия.</param>
		protected override void ProcessAccountAction( IMPDataBase dataBase )
		{
			// Validation runs before the lock is taken, so a malformed document is rejected
			// without waiting for other actions on the same database.
			document.Check();

			// Everything below, from the account lookups to the commit, runs under this lock, so
			// two actions sharing the same database object never interleave their balance reads
			// and writes.
			lock( dataBase )
			{
				IMPDbCommandExecuter dbCE = dataBase;

				DataTable dirAccountFrom = GetAccountFKByID( dataBase, document.AccountIDFrom );

				int clientFromID = GetClientID( dbCE, dirAccountFrom );
				int currencyFromID;
				decimal currencyFromRate;
				GetCurrency( dataBase, dirAccountFrom, out currencyFromID, out currencyFromRate );
				AccountTargetType accountFromType = GetAccountType( dataBase, dirAccountFrom );

				DataTable dirAccountTo = GetAccountFKByID( dataBase, document.AccountIDTo );

				int clientToID = GetClientID( dbCE, dirAccountTo );
				int currencyToID;
				decimal currencyToRate;
				GetCurrency( dataBase, dirAccountTo, out currencyToID, out currencyToRate );
				AccountTargetType accountToType = GetAccountType( dataBase, dirAccountTo );

				// A move within one client's own accounts would otherwise list that client twice;
				// the context receives each client only once.
				int[] clientIDs = clientFromID == clientToID ?
					new int[] { clientFromID } : new int[] { clientFromID, clientToID };
				using( new ClientAccountsAccessContext( clientIDs ) )
				{
					// An unchecked document may already be on file, for example when it is
					// delivered again. If its ID is found the method returns without error, so
					// posting the same document twice changes no balance.
					if( !CheckedDocument )
					{
						object queryResult = dbCE.GetScalar( BuildIsDocExistsQuery( document.DocID ) );
						if( queryResult != null && !( queryResult is DBNull ) )
							return;
					}

					// Запускаем транзакцию.
					using( TransactionContext tx = new TransactionContext( dataBase ) )
					{
						// Записываем документ.
						dbCE.ExecuteNonQuery( BuildCreateAccountDocQuery( currencyFromID, currencyFromRate ) );
						// Обрабатываем счета.
						ProcessAccounts( dataBase, accountFromType, accountToType );
						// Подтверждаем транзакцию
						tx.Commit();
					}
				}
			}
		}// ProcessAccountAction( dataBase )

		#endregion // DocumentAction

		#region Account Processors

		/// <summary>
		/// Производит обработку счетов.
		/// </summary>
		/// <param name="dataBase">База данных для обработки действия.</param>
		/// <param name="accountTypeFrom">Тип счета, с которого списываются средства.</param>
		/// <param name="accountTypeTo">Тип счета, на который зачисляются средства.</param>
		private void ProcessAccounts( IMPDataBase dataBase, AccountTargetType accountTypeFrom, AccountTargetType accountTypeTo )
		{
			long updateNum = 0;
			IMPDbCommandExecuter dbCE = dataBase;

			// Reading the accounts again inside the transaction repeats the closed and blocked
			// checks, and gives the balances that the updates below actually change.
			DataRow accountFrom = GetAccount( dataBase, document.AccountIDFrom ).Rows[ 0 ];
			DataRow accountTo = GetAccount( dataBase, document.AccountIDTo ).Rows[ 0 ];

			int accountFromCurID = Convert.ToInt32( accountFrom[ SyncConst.Account.CurrencyID ] );
			int accountToCurID = Convert.ToInt32( accountTo[ SyncConst.Account.CurrencyID ] );

			// A plain move requires both accounts to be in the same currency; only a conversion
			// document may cross currencies.
			if( !IsConversion && accountFromCurID != accountToCurID )
			{
				throw new ProcessingException(
					CultureStrings.InvalidCurrencyMove,
					147015 );
			}

			long accountFromID1 = Convert.ToInt64( accountFrom[ SyncConst.Account.AccountID1 ] );
			long accountFromID2 = Convert.ToInt64( accountFrom[ SyncConst.Account.AccountID2 ] );
			int clientFromID = Convert.ToInt32( accountFrom[ SyncConst.Account.ClntID ] );
			decimal accountFromSum = Convert.ToDecimal( accountFrom[ SyncConst.Account.AccountSum ] );
			decimal currencyFromRate = GetCurrencyRate( dataBase, accountFromCurID );

			// On a user account the stored sum counts up towards MaxCredit, so the amount still
			// available is MaxCredit minus AccountSum. Example: MaxCredit 1000 and AccountSum 300
			// give 700 available.
			if( accountTypeFrom == AccountTargetType.UserAccount )
			{
				accountFromSum = Convert.ToDecimal( accountFrom[ SyncConst.Account.MaxCredit ] )
					- Convert.ToDecimal( accountFrom[ SyncConst.Account.AccountSum ] );
			}

			// This rejects a debit larger than what is available. A DocSum exactly equal to the
			// available amount passes.
			if( accountFromSum < document.DocSum )
			{
				throw new ProcessingException(
					string.Format( CultureStrings.AccountMoveNotEnoughMoney, clientFromID ),
					147005 );
			}

			long accountToID1 = Convert.ToInt64( accountTo[ SyncConst.Account.AccountID1 ] );
			long accountToID2 = Convert.ToInt64( accountTo[ SyncConst.Account.AccountID2 ] );
			int clientToID = Convert.ToInt32( accountTo[ SyncConst.Account.ClntID ] );
			decimal accountToSum = Convert.ToDecimal( accountTo[ SyncConst.Account.AccountSum ] );
			decimal currencyToRate = GetCurrencyRate( dataBase, accountToCurID );

			decimal accountToTransSum = document.DocSum;

			// A rate of zero would make the division below fail and a negative rate would flip the
			// sign, so both are rejected before any conversion. The check also runs for
			// same-currency moves.
			if( currencyFromRate <= 0 || currencyToRate <= 0 )
			{
				throw new ProcessingException(
					CultureStrings.InvalidCurrencyRate,
					147039 );
			}

			// DocSum is in the source currency. It is converted through the two rates and rounded
			// down, so the receiving account never gets more than the exact value. Example: 100 at
			// rate 3 into rate 7 gives 42.857…, which is floored to 42.
			if( accountFromCurID != accountToCurID )
			{
				accountToTransSum = document.DocSum * currencyFromRate / currencyToRate;
				accountToTransSum = Math.Floor( accountToTransSum );
				// A sum small enough to floor to zero is refused instead of debiting the source
				// while crediting nothing.
				if( accountToTransSum == 0 )
				{
					throw new ProcessingException(
						CultureStrings.MoveSumTooLow,
						147038 );
				}
			}

			// For a user account a credit lowers AccountSum, so it cannot take more than its
			// current AccountSum and the result never drops below zero.
			if( accountTypeTo == AccountTargetType.UserAccount
				&& accountToSum < accountToTransSum )
			{
				throw new ProcessingException(
					CultureStrings.TransactionAccountSubZerro,
					147006 );
			}

			bool isLocalFrom = Convert.ToInt32( accountFrom[ SyncConst.Account.IsLocal ] ) != 0;
			bool isLocalTo = Convert.ToInt32( accountTo[ SyncConst.Account.IsLocal ] ) != 0;

			// An update number is reserved only on the root server, and only when at least one of
			// the two accounts is not local. Otherwise updateNum stays 0.
			if( IsRootServer && ( !isLocalFrom || !isLocalTo ) )
			{
				// Генерация номера обновления, если это не распределенная транзакция.
				dbCE.ExecuteNonQuery( BuildReserveUpdateNumQuery( SyncConst.Account.TableName ) );
				updateNum = Convert.ToInt64( dbCE.GetScalar( BuildSelectUpdateNumQuery( SyncConst.Account.TableName ) ) );
			}

			// Заполняем запросы на добавления и списания средств со счетов.
			long fromUpdateNum = isLocalFrom ? 0 : updateNum;
			long toUpdateNum = isLocalTo ? 0 : updateNum;

			PrepQuery fromAccountSumQuery = null, toAccountSumQuery = null;

			// The direction is inverted for user accounts: a debit raises AccountSum and a credit
			// lowers it. This matches the available-amount rules checked above.
			if( accountTypeFrom == AccountTargetType.UserAccount )
				fromAccountSumQuery = BuildIncreaseAccountSumQuery( accountFromID1, accountFromID2, document.DocSum, fromUpdateNum, isLocalFrom );
			else
				fromAccountSumQuery = BuildDecreaseAccountSumQuery( accountFromID1, accountFromID2, document.DocSum, fromUpdateNum, isLocalFrom );

			if( accountTypeTo == AccountTargetType.UserAccount )
				toAccountSumQuery = BuildDecreaseAccountSumQuery( accountToID1, accountToID2, accountToTransSum, toUpdateNum, isLocalTo );
			else
				toAccountSumQuery = BuildIncreaseAccountSumQuery( accountToID1, accountToID2, accountToTransSum, toUpdateNum, isLocalTo );

			// Выполняем запросы на добавления и списания средств со счетов.
			dbCE.ExecuteNonQuery( fromAccountSumQuery );
			dbCE.ExecuteNonQuery( toAccountSumQuery );

			// Добавляем запись о факте проведения.
			long accountDocID1, accountDocID2;
			// The ledger rows share the document's ID halves, which ties them to the document row
			// written earlier in this transaction.
			GuidHelper.ToInt64( document.DocID, out accountDocID1, out accountDocID2 );

			// Заполняем данные для AccountTrans.
			AccountTrans accountFromTrans = new AccountTrans();
			accountFromTrans.AccountDocID1 = accountDocID1;
			accountFromTrans.AccountDocID2 = accountDocID2;
			accountFromTrans.AccountID1 = accountFromID1;
			accountFromTrans.AccountID2 = accountFromID2;
			accountFromTrans.ActionType = AccountActionType.Debit;
			accountFromTrans.DocTransSum = document.DocSum;
			accountFromTrans.ItemOrder = 0;
			// The debit leg records the unconverted sum in the source currency at the source rate.
			accountFromTrans.TransSum = document.DocSum;
			accountFromTrans.CurrencyRate = currencyFromRate;
			accountFromTrans.UpdateNum = 0;

			AccountTrans accountToTrans = new AccountTrans();
			accountToTrans.AccountDocID1 = accountDocID1;
			accountToTrans.AccountDocID2 = accountDocID2;
			accountToTrans.AccountID1 = accountToID1;
			accountToTrans.AccountID2 = accountToID2;
			accountToTrans.ActionType = AccountActionType.Credit;
			accountToTrans.DocTransSum = document.DocSum;
			// ItemOrder 0 is the debit and 1 is the credit, which gives the two rows that
			// TransItemsCount = 2 declares on the document.
			accountToTrans.ItemOrder = 1;
			// The credit leg records the converted, floored sum at the target rate, while
			// DocTransSum keeps the original document sum.
			accountToTrans.TransSum = accountToTransSum;
			accountToTrans.CurrencyRate = currencyToRate;
			accountToTrans.UpdateNum = 0;

			PrepQuery accountFromTransQuery = BuildCreateAccountTransQuery( accountFromTrans );
			dbCE.ExecuteNonQuery( accountFromTransQuery );

			PrepQuery accountToTransQuery = BuildCreateAccountTransQuery( accountToTrans );
			dbCE.ExecuteNonQuery( accountToTransQuery );
		}// ProcessAccounts( dataBase )

		/// <summary>
		/// Является ли документ документом конвертации валюты.
		/// </summary>
		private bool IsConversion
		{
			// A conversion is detected by the runtime type of the document, so it depends on which
			// constructor created this action.
			get { return document is ConversionDocument; }
		}

		/// <summary>
		/// Проверяет наличие, закрытость и блокировку счета.
		/// </summary>
		/// <param name="dataBase">База данных для обработки действия.</param>
		/// <param name="accountID">Идентификатор счета.</param>
		private DataTable GetAccount( IMPDataBase dataBase, Guid accountID )
		{
			// Unlike GetAccountFKByID, this lookup also refuses closed and blocked accounts, and
			// it is the one used while the transaction is open.
			DataTable dirAccount = dataBase.GetDir( BuildAccountByIDQuery( accountID ), false );
			if( dirAccount.Rows.Count == 0 )
			{
				throw new ProcessingException(
					CultureStrings.AccountNotFound,
					147002 );
			}

			DataRow accountFrom = dirAccount.Rows[ 0 ];

			// These flags are compared with zero as integers, so any non-zero stored value counts
			// as set.
			if( Convert.ToInt32( accountFrom[ SyncConst.Account.IsClosed ] ) != 0 )
			{
				throw new ProcessingException(
					CultureStrings.AccountIsClosed,
					147003 );
			}

			if( Convert.ToInt32( accountFrom[ SyncConst.Account.IsBlocked ] ) != 0 )
			{
				throw new ProcessingException(
					CultureStrings.AccountIsBlocked,
					147004 );
			}

			return dirAccount;
		}// GetAccount( dataBase, accountID )

		/// <summary>
		/// Получает курс валюты.
		/// </summary>
		/// <param name="dataBase">База данных для обработки действия.</param>
		/// <param name="currencyID">Идентификатор валюты.</param>
		private decimal GetCurrencyRate( IMPDataBase dataBase, int currencyID )
		{
			PrepQuery currencyFromQuery = BuildCurrencyQuery( currencyID );
			DataTable dirCurrencyFrom = dataBase.GetDir( currencyFromQuery, false );
			if( dirCurrencyFrom.Rows.Count == 0 )
			{
				throw new ProcessingException(
					string.Format( CultureStrings.CurrencyNotFound, currencyID ),
					147016 );
			}

			return Convert.ToDecimal( dirCurrencyFrom.Rows[ 0 ][ SyncConst.Currency.CurrencyRate ] );
		}// GetCurrencyRate( dataBase, currencyID )

		/// <summary>
		/// Получает счет.
		/// </summary>
		/// <param name="dataBase">База данных для обработки действия.</param>
		/// <param name="accountID">Идентификатор счета.</param>
		private DataTable GetAccountFKByID( IMPDataBase dataBase, Guid accountID )
		{
			DataTable dirAccount = dataBase.GetDir( BuildAccountFKByIDQuery( accountID ), false );
			if( dirAccount.Rows.Count == 0 )
			{
				throw new ProcessingException(
					CultureStrings.AccountNotFound,
					147002 );
			}
			return dirAccount;
		}// GetAccountFKByID( dataBase, accountID )

		/// <summary>
		/// Получает идентификаор клиента и проверяет его наличие.
		/// </summary>
		/// <param name="dbCE">База данных для обработки запроса.</param>
		/// <param name="dirAccount">Список счетов.</param>
		/// <returns>Идентификаор клиента.</returns>
		private int GetClientID( IMPDbCommandExecuter dbCE, DataTable dirAccount )
		{
			// Only the first row is used; callers pass a table that has already been checked to be
			// non-empty.
			int clientID = Convert.ToInt32( dirAccount.Rows[ 0 ][ SyncConst.Account.ClntID ] );

			object qResult = dbCE.GetScalar( BuildIsClientAliveQuery( clientID ) );
			// A missing row and a DB NULL are both treated as "client not found".
			if( qResult == null || qResult is DBNull )
			{
				throw new ProcessingException(
					string.Format( CultureStrings.AccountClientNotFound, clientID ),
					147011 );
			}
			return clientID;
		}// GetClientID( dbCE, dirAccount )

		/// <summary>
		/// Получает идентификаор валюты и курс.
		/// </summary>
		/// <param name="dataBase">База данных для обработки запроса.</param>
		/// <param name="dirAccount">Список счетов.</param>
		/// <param name="currencyID">Идентификаор валюты.</param>
		/// <param name="rate">Курс.</param>
		private void GetCurrency( IMPDataBase dataBase, DataTable dirAccount, out int currencyID, out decimal rate )
		{
			currencyID = Convert.ToInt32( dirAccount.Rows[ 0 ][ SyncConst.Account.CurrencyID ] );

			PrepQuery currencyQuery = BuildCurrencyQuery( currencyID );
			DataTable dirCurrency = dataBase.GetDir( currencyQuery, false );
			if( dirCurrency.Rows.Count == 0 )
			{
				throw new ProcessingException(
					string.Format( CultureStrings.CurrencyNotFound, currencyID ),
					147016 );
			}

			rate = Convert.ToDecimal( dirCurrency.Rows[ 0 ][ SyncConst.Currency.CurrencyRate ] );
		}

		/// <summary>
		/// Получает тип счета.
		/// </summary>
		/// <param name="dataBase">База данных для обработки запроса.</param>
		/// <param name="dirAccount">Список счетов.</param>
		/// <returns>Тип счета.</returns>
		private AccountTargetType GetAccountType( IMPDataBase dataBase, DataTable dirAccount )
		{
			int accountTypeID = Convert.ToInt32( dirAccount.Rows[ 0 ][ SyncConst.Account.AccountTypeID ] );

			PrepQuery accountTypeQuery = BuildAccountTypeQuery( accountTypeID );
			DataTable dirAccountType = dataBase.GetDir( accountTypeQuery, false );
			if( dirAccountType.Rows.Count == 0 )
			{
				throw new ProcessingException(
					string.Format( CultureStrings.AccountTypeNotFound, accountTypeID ),
					147017 );
			}

			// The stored type value is mapped to the enum; the rules above branch on whether it is
			// UserAccount.
			return TypeConverter.ToAccountType( Convert.ToInt32( dirAccountType.Rows[ 0 ][ SyncConst.AccountType.AccountTypeValue ] ) );
		}

		#endregion // Account Processors

		#region Queries

		/// <summary>
		/// Строит запрос на получение внешних ключей счета по идентификатору.
		/// </summary>
		/// <param name="accountID">Идентификатор счета.</param>
		private PrepQuery BuildAccountFKByIDQuery( Guid accountID )
		{
			long accountID1, accountID2;
			// Guid IDs are stored as two 64-bit halves, and every account and document query keys
			// on that pair.
			GuidHelper.ToInt64( accountID, out accountID1, out accountID2 );

			PrepQuery query = AccountQueryBuilder.GetAccountFKByIDQuery();
			query.Parameters[ SyncConst.Account.AccountID1 ].ParamValue = accountID1;
			query.Parameters[ SyncConst.Account.AccountID2 ].ParamValue = accountID2;
			return query;
		}// BuildAccountFKByIDQuery( accountID )

		/// <summary>
		/// Строит запрос на получение счета по идентификатору.
		/// </summary>
		/// <param name="accountID">Идентификатор счета.</param>
		private PrepQuery BuildAccountByIDQuery( Guid accountID )
		{
			long accountID1, accountID2;
			GuidHelper.ToInt64( accountID, out accountID1, out accountID2 );

			PrepQuery query = AccountQueryBuilder.GetAccountByIDQuery();
			query.Parameters[ SyncConst.Account.AccountID1 ].ParamValue = accountID1;
			query.Parameters[ SyncConst.Account.AccountID2 ].ParamValue = accountID2;
			return query;
		}// BuildAccountByIDQuery( accountID )

		/// <summary>
		/// Строит запрос на получение типа счета.
		/// </summary>
		/// <param name="accountTypeID">Идентификатор типа счета.</param>
		private PrepQuery BuildAccountTypeQuery( int accountTypeID )
		{
			PrepQuery query = AccountQueryBuilder.GetAccountTypeDataQuery();
			query.Parameters[ SyncConst.AccountType.AccountTypeID ].ParamValue = accountTypeID;
			return query;
		}// BuildAccountTypeQuery( accountTypeID )

		/// <summary>
		/// Строит запрос на получение клиента.
		/// </summary>
		/// <param name="clientID">Идентификатор клиента.</param>
		private PrepQuery BuildIsClientAliveQuery( int clientID )
		{
			PrepQuery query = ClientQueryBuilder.GetIsClientAliveQuery();
			query.Parameters[ SyncConst.Clnt.ClntID ].ParamValue = clientID;
			return query;
		}// BuildIsClientAliveQuery( clientID )

		/// <summary>
		/// Строит запрос на получение валюты.
		/// </summary>
		/// <param name="currencyID">Идентификатор валюты.</param>
		/// <returns>Запрос.</returns>
		private PrepQuery BuildCurrencyQuery( int currencyID )
		{
			PrepQuery query = AccountQueryBuilder.GetCurrencyDataQuery();
			query.Parameters[ SyncConst.Currency.CurrencyID ].ParamValue = currencyID;
			return query;
		}// BuildCurrencyQuery( currencyID )

		/// <summary>
		/// Строит запрос на добавление документа.
		/// </summary>
		/// <param name="currencyID">Идентификатор валюты документа.</param>
		/// <param name="currencyRate">Курс валюты документа.</param>
		private PrepQuery BuildCreateAccountDocQuery( int currencyID, decimal currencyRate )
		{
			long accountDocID1, accountDocID2;
			GuidHelper.ToInt64( document.DocID, out accountDocID1, out accountDocID2 );

			PrepQuery query = AccountDocQueryBuilder.GetCreateAccountDocQuery();
			query.Parameters[ SyncConst.AccountDoc.AccountDocID1 ].ParamValue = accountDocID1;
			query.Parameters[ SyncConst.AccountDoc.AccountDocID2 ].ParamValue = accountDocID2;
			query.Parameters[ SyncConst.AccountDoc.AccountDocSource ].ParamValue = ( int )document.AccountDocSource;
			// The document time is local server time, not UTC.
			query.Parameters[ SyncConst.AccountDoc.AccountDocTime ].ParamValue = DateTimeHelper.ToLogDate( DateTime.Now );
			query.Parameters[ SyncConst.AccountDoc.AccountDocType ].ParamValue = ( int )document.AccountDocType;
			query.Parameters[ SyncConst.AccountDoc.CurrencyID ].ParamValue = currencyID;
			query.Parameters[ SyncConst.AccountDoc.CurrencyRate ].ParamValue = currencyRate;
			query.Parameters[ SyncConst.AccountDoc.DCardID ].ParamValue = DBNull.Value;
			query.Parameters[ SyncConst.AccountDoc.DocSum ].ParamValue = document.DocSum;
			query.Parameters[ SyncConst.AccountDoc.ParentDocID1 ].ParamValue = DBNull.Value;
			query.Parameters[ SyncConst.AccountDoc.ParentDocID2 ].ParamValue = DBNull.Value;
			query.Parameters[ SyncConst.AccountDoc.SAreaID ].ParamValue = document.SAreaID;
			query.Parameters[ SyncConst.AccountDoc.SystemID ].ParamValue = document.SystemID;
			// This must equal the number of ledger rows that ProcessAccounts writes.
			query.Parameters[ SyncConst.AccountDoc.TransItemsCount ].ParamValue = 2;
			query.Parameters[ SyncConst.UpdateNumField ].ParamValue = 0;

			return query;
		}// BuildCreateAccountDocQuery()

		/// <summary>
		/// Строит запрос на добавление трансфера по счету.
		/// </summary>
		/// <param name="accountTrans">Транспортная структура трансфера.</param>
		private PrepQuery BuildCreateAccountTransQuery( AccountTrans accountTrans )
		{
			PrepQuery query = AccountDocQueryBuilder.GetCreateAccountTransQuery();
			query.Parameters[ SyncConst.AccountTrans.AccountDocID1 ].ParamValue = accountTrans.AccountDocID1;
			query.Parameters[ SyncConst.AccountTrans.AccountDocID2 ].ParamValue = accountTrans.AccountDocID2;
			query.Parameters[ SyncConst.AccountTrans.AccountID1 ].ParamValue = accountTrans.AccountID1;
			query.Parameters[ SyncConst.AccountTrans.AccountID2 ].ParamValue = accountTrans.AccountID2;
			query.Parameters[ SyncConst.AccountTrans.ActionType ].ParamValue = ( int )accountTrans.ActionType;
			query.Parameters[ SyncConst.AccountTrans.DocTransSum ].ParamValue = accountTrans.DocTransSum;
			query.Parameters[ SyncConst.AccountTrans.ItemOrder ].ParamValue = accountTrans.ItemOrder;
			query.Parameters[ SyncConst.AccountTrans.TransSum ].ParamValue = accountTrans.TransSum;
			query.Parameters[ SyncConst.AccountTrans.CurrencyRate ].ParamValue = accountTrans.CurrencyRate;
			query.Parameters[ SyncConst.UpdateNumField ].ParamValue = accountTrans.UpdateNum;

			return query;
		}// BuildCreateAccountTransQuery( accountTrans )

		/// <summary>
		/// Строит запрос на добавления средств на счет.
		/// </summary>
		/// <param name="accountID1">Первая половина идентификатора счета.</param>
		/// <param name="accountID2">Вторая половина идентификатора счета.</param>
		/// <param name="sum">Сумма добавлени.</param>
		/// <param name="updateNum">Номер обновления.</param>
		/// <param name="isLocal">Признак локального счета.</param>
		private PrepQuery BuildIncreaseAccountSumQuery( long accountID1, long accountID2, decimal sum, long updateNum, bool isLocal )
		{
			PrepQuery query;

			// Only a non-local account on a non-root server gets the plain update; every other
			// case also sets the sync status flag.
			if( !IsRootServer && !isLocal )
				query = AccountQueryBuilder.GetIncreaseAccountSumQuery();
			else
				query = AccountQueryBuilder.GetIncreaseAccountSumAndSyncStatusFlagQuery();

			query.Parameters[ SyncConst.Account.AccountID1 ].ParamValue = accountID1;
			query.Parameters[ SyncConst.Account.AccountID2 ].ParamValue = accountID2;
			query.Parameters[ SyncConst.Account.AccountSum ].ParamValue = sum;
			query.Parameters[ SyncConst.UpdateNumField ].ParamValue = updateNum;

			return query;
		}// BuildIncreaseAccountSumQuery( accountID1, accountID2, sum, updateNum )

		/// <summary>
		/// Строит запрос на списания средств со счета.
		/// </summary>
		/// <param name="accountID1">Первая половина идентификатора счета.</param>
		/// <param name="accountID2">Вторая половина идентификатора счета.</param>
		/// <param name="sum">Сумма списаний.</param>
		/// <param name="updateNum">Номер обновления.</param>
		/// <param name="isLocal">Признак локального счета.</param>
		private PrepQuery BuildDecreaseAccountSumQuery( long accountID1, long accountID2, decimal sum, long updateNum, bool isLocal )
		{
			PrepQuery query;

			// The query choice follows the same rule as the increase builder.
			if( !IsRootServer && !isLocal )
				query = AccountQueryBuilder.GetDecreaseAccountSumQuery();
			else
				query = AccountQueryBuilder.GetDecreaseAccountSumAndSyncStatusFlagQuery();

			query.Parameters[ SyncConst.Account.AccountID1 ].ParamValue = accountID1;
			query.Parameters[ SyncConst.Account.AccountID2 ].ParamValue = accountID2;
			query.Parameters[ SyncConst.Account.AccountSum ].ParamValue = sum;
			query.Parameters[ SyncConst.UpdateNumField ].ParamValue = updateNum;

			return query;
		}// BuildDecreaseAccountSumQuery( accountID1, accountID2, sum, updateNum )

		#endregion // Queries
	}// class MoveAccountAction
}
