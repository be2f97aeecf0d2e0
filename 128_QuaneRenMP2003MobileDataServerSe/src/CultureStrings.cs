namespace QuaneRen.MP2003.MobileDataServer.Service.KioskTerm
{
	/// <summary>
	/// Тексты сервиса (CultureStrings.resx).
	/// </summary>
	internal class CultureStrings
	{
		private static global::System.Resources.ResourceManager resourceMan;

		internal static global::System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if (resourceMan == null)
					resourceMan = new global::System.Resources.ResourceManager("QuaneRen.MP2003.MobileDataServer.Service.KioskTerm.CultureStrings", typeof(CultureStrings).Assembly);
				return resourceMan;
			}
		}

		/// <summary>
		///   Looks up a localized string similar to Корзина сетевого киоска.
		/// </summary>
		internal static string ServiceFriendlyName
		{
			get { return ResourceManager.GetString("ServiceFriendlyName"); }
		}

		/// <summary>
		///   Looks up a localized string similar to Сервис уже запущен..
		/// </summary>
		internal static string ServiceAlreadyRunning
		{
			get { return ResourceManager.GetString("ServiceAlreadyRunning"); }
		}

		/// <summary>
		///   Looks up a localized string similar to Не выбран профиль кассы..
		/// </summary>
		internal static string CashProfileNotSelected
		{
			get { return ResourceManager.GetString("CashProfileNotSelected"); }
		}

		/// <summary>
		///   Looks up a localized string similar to Сервер киосков запущен..
		/// </summary>
		internal static string ServerStarted
		{
			get { return ResourceManager.GetString("ServerStarted"); }
		}

		/// <summary>
		///   Looks up a localized string similar to Сервер киосков остановлен..
		/// </summary>
		internal static string ServerStopped
		{
			get { return ResourceManager.GetString("ServerStopped"); }
		}

		/// <summary>
		///   Looks up a localized string similar to Сервер киосков остановлен с ошибкой: .
		/// </summary>
		internal static string ServerErrorShutdown
		{
			get { return ResourceManager.GetString("ServerErrorShutdown"); }
		}

		/// <summary>
		///   Looks up a localized string similar to Сервер киосков остановлен из-за неизвестной ошибки..
		/// </summary>
		internal static string ServerErrorShutdownUnknown
		{
			get { return ResourceManager.GetString("ServerErrorShutdownUnknown"); }
		}

		/// <summary>
		///   Looks up a localized string similar to Киоск {0} подключен..
		/// </summary>
		internal static string KioskConnected
		{
			get { return ResourceManager.GetString("KioskConnected"); }
		}

		/// <summary>
		///   Looks up a localized string similar to Киоск {0} отключен..
		/// </summary>
		internal static string KioskDisconnected
		{
			get { return ResourceManager.GetString("KioskDisconnected"); }
		}

		/// <summary>
		///   Looks up a localized string similar to Устройство "{0}" не найдено..
		/// </summary>
		internal static string DeviceIsAbsent
		{
			get { return ResourceManager.GetString("DeviceIsAbsent"); }
		}

		/// <summary>
		///   Looks up a localized string similar to У устройства "{0}" не задана площадь получения..
		/// </summary>
		internal static string DeviceSAreaIsZero
		{
			get { return ResourceManager.GetString("DeviceSAreaIsZero"); }
		}

		/// <summary>
		///   Looks up a localized string similar to Площадь получения {0} не найдена..
		/// </summary>
		internal static string SAreaNotFound
		{
			get { return ResourceManager.GetString("SAreaNotFound"); }
		}

		/// <summary>
		///   Looks up a localized string similar to Найдено более одной упаковки.
		/// </summary>
		internal static string FoundSeveralPacks
		{
			get { return ResourceManager.GetString("FoundSeveralPacks"); }
		}

		/// <summary>
		///   Looks up a localized string similar to Профиль кассы не найден..
		/// </summary>
		internal static string ProfileNotFound
		{
			get { return ResourceManager.GetString("ProfileNotFound"); }
		}

		/// <summary>
		///   Looks up a localized string similar to Площадь не входит в программу лояльности.
		/// </summary>
		internal static string SAreaNotInLoyaltyClub
		{
			get { return ResourceManager.GetString("SAreaNotInLoyaltyClub"); }
		}

		/// <summary>
		///   Looks up a localized string similar to Покупки: .
		/// </summary>
		internal static string TurnoverLabel
		{
			get { return ResourceManager.GetString("TurnoverLabel"); }
		}

		/// <summary>
		///   Looks up a localized string similar to Бонусы: .
		/// </summary>
		internal static string BonusLabel
		{
			get { return ResourceManager.GetString("BonusLabel"); }
		}

		/// <summary>
		///   Looks up a localized string similar to Ошибка открытия чека.
		/// </summary>
		internal static string ErrOpenReceipt
		{
			get { return ResourceManager.GetString("ErrOpenReceipt"); }
		}

		/// <summary>
		///   Looks up a localized string similar to Сумма: {0}.
		/// </summary>
		internal static string ReceiptSumInfo
		{
			get { return ResourceManager.GetString("ReceiptSumInfo"); }
		}

		/// <summary>
		///   Looks up a localized string similar to Не найден открытый рабочий день.
		/// </summary>
		internal static string WorkDayNotFound
		{
			get { return ResourceManager.GetString("WorkDayNotFound"); }
		}
	}
}
