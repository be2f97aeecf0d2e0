using System;

namespace QuaneRen.MP2003.Globals
{
	/// <summary>
	/// Тип запроса на изменение данных клиента, карты, счёта
	/// </summary>
	public enum RequestType
	{
		CreateClient = 1,
		UpdateClient,
		LockClient,
		UnlockClient,
		CreateClientWithCard,
		UpdateCompany,
		CreateCard = 10,
		UpdateCard,
		SetCard,
		LockCard,
		UnlockCard,
		LockDCard,
		UnlockDCard,
		OpenAccount = 20,
		CloseAccount,
		BlockAccount,
		UnblockAccount,
		SetMaximumCredit,
	}
}
