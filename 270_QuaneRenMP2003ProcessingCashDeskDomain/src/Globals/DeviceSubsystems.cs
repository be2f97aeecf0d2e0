namespace QuaneRen.MP2003.ProcessingCashDesk.Globals
{
	/// <summary>
	/// Подсистемы процессинговой кассы, к которым привязываются устройства профиля (LOCALSUBSYSTEM.SUBSYSTEM;
	/// с 101, чтобы не совпасть с подсистемами кассы 180 Const.Subsystems в той же таблице).
	/// </summary>
	public enum DeviceSubsystems
	{
		/// <summary>Авторизация кассира (карта, ключ).</summary>
		Cashier = 101,
		/// <summary>Ввод артикула (сканер).</summary>
		Article = 102,
		Scale = 103,
		BankTerminal = 104,
		PrimaryPrinter = 105,
		SecondaryPrinter = 106,
		OrderPrinter = 107,
		/// <summary>Ввод суммы.</summary>
		SumEnter = 108,
		/// <summary>Ввод дисконтной карты.</summary>
		DiscountEnter = 109,
		/// <summary>Денежный ящик.</summary>
		DrawerBox = 110,
		Auction = 111,
		FrpSmart = 112,
		VtpClient = 113,
		FiscalRegistrar = 114
	}
}
