using System;

namespace QuaneRen.MP2003.ProcessingCenter.AccountManagement
{
	// Лежат здесь, а не в 037: тип и вид счета, тип группы клиентов - свойства сущностей (Account.AccountTypeValue,
	// Account.AccountKindValue, Client.ClientTypeValue).
	/// <summary>
	/// Тип счета (ACCOUNTTYPE.ACCOUNTTYPEVALUE): 3 - активный (кредитный: сумма счета - использованный
	/// кредит до MaxCredit), 4 - пассивный (депозитный: сумма счета - остаток средств).
	/// Номера 3 и 4 - ключи даты клиринга PCServerCfg.DateTimeClearAccountType3/4.
	/// </summary>
	[Serializable]
	public enum AccountTargetType
	{
		Credit = 3,
		// Счёт с кредитным лимитом (095 CommonOpenLoopController открывает его как кредитный).
		Type_Property = Credit,
		PCServer = Credit,
		PC = Credit,
		ATT_ACTIVE = Credit,
		Actual = Credit,
		Stock = Credit,
		UserAccount = Credit,
		Expense = Credit,
		Cash = Credit,
		Debet = 4,
		// Счёт с остатком (095 CommonOpenLoopController отправляет его начальную сумму).
		Type_Activ = Debet,
		Deposit = Debet,
		SC = Debet,
		Passive = Debet,
		Current = Debet
	}

	/// <summary>
	/// Тип группы клиентов (CLNTGRP.CLNTGRPTYPE)
	/// </summary>
	[Serializable]
	public enum ClientGrpType
	{
		Person = 1,
		Organization = 2,
		FizExtended = 3,
		Local = 4,
		Anonymous = 5
	}

	/// <summary>
	/// Вид счета (ACCOUNTTYPE.ACCOUNTKIND)
	/// </summary>
	[Serializable]
	public enum AccountKind
	{
		CashlessCurrent = 1,
		Bonus = 2
	}
}
