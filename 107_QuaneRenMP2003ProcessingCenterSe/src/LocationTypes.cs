namespace QuaneRen.MP2003.ProcessingCenter.Service
{
	/// <summary>
	/// Значение поля ACCOUNT.ISLOCAL: счет головного (глобальный) или локального ЦО
	/// </summary>
	internal enum LocalType
	{
		Global = 0,
		Local = 1
	}

	/// <summary>
	/// Значение поля ISLOCAL проводки синхронизации
	/// </summary>
	internal enum AccountLocationType
	{
		Global = LocalType.Global,
		Local = LocalType.Local
	}

	/// <summary>
	/// Значение поля ACCOUNT.SYNCSTATUSFLAG
	/// </summary>
	internal enum SyncStatus
	{
		Actual = 0,
		Changed = 1
	}

	/// <summary>
	/// Направление проводки для оборотов (ACCOUNTTRANS.ACTIONTYPE)
	/// </summary>
	internal enum AccountTransactionActionType
	{
		Credit = AccountManagement.AccountActionType.Credit,
		Debet = AccountManagement.AccountActionType.Debit
	}
}
