namespace QuaneRen.MP2003.ProcessingCashDesk.Globals
{
	/// <summary>
	/// Подсистемы кассы, к которым привязываются устройства профиля (LOCALSUBSYSTEM.SUBSYSTEM).
	/// </summary>
	public enum DeviceSubsystems
	{
		/// <summary>Авторизация кассира (карта, ключ).</summary>
		Cashier = 1,
		/// <summary>Ввод артикула (сканер).</summary>
		Article = 2,
		Scale = 3,
		BankTerminal = 4,
		PrimaryPrinter = 5,
		SecondaryPrinter = 6,
		OrderPrinter = 7,
		/// <summary>Ввод суммы.</summary>
		SumEnter = 8,
		/// <summary>Ввод дисконтной карты.</summary>
		DiscountEnter = 9,
		/// <summary>Денежный ящик.</summary>
		DrawerBox = 10,
		Auction = 11,
		FrpSmart = 12,
		VtpClient = 13,
		FiscalRegistrar = 14
	}
}
