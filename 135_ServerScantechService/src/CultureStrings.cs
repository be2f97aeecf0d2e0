namespace ServerScantechService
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
                    resourceMan = new global::System.Resources.ResourceManager("ServerScantechService.CultureStrings", typeof(CultureStrings).Assembly);
                return resourceMan;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Прайс-чекер Scantech.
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
        ///   Looks up a localized string similar to Сервер прайс-чекеров Scantech запущен..
        /// </summary>
        internal static string ServerStarted
        {
            get { return ResourceManager.GetString("ServerStarted"); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Устройство &quot;{0}&quot; не найдено..
        /// </summary>
        internal static string DeviceIsAbsent
        {
            get { return ResourceManager.GetString("DeviceIsAbsent"); }
        }

        /// <summary>
        ///   Looks up a localized string similar to У устройства &quot;{0}&quot; не задана площадь получения..
        /// </summary>
        internal static string DeviceSAreaIsZero
        {
            get { return ResourceManager.GetString("DeviceSAreaIsZero"); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Не обслуживается.
        /// </summary>
        internal static string OutOfService
        {
            get { return ResourceManager.GetString("OutOfService"); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Площадь получения {0} не найдена..
        /// </summary>
        internal static string SAreaNotFound
        {
            get { return ResourceManager.GetString("SAreaNotFound"); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Информация не найдена.
        /// </summary>
        internal static string InfoNotFound
        {
            get { return ResourceManager.GetString("InfoNotFound"); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Ошибка сервиса.
        /// </summary>
        internal static string ServiceErrorResponse
        {
            get { return ResourceManager.GetString("ServiceErrorResponse"); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Найдено более одной упаковки.
        /// </summary>
        internal static string FoundSeveralPacks
        {
            get { return ResourceManager.GetString("FoundSeveralPacks"); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Ошибка поиска товара.
        /// </summary>
        internal static string GoodFindError
        {
            get { return ResourceManager.GetString("GoodFindError"); }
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
        ///   Looks up a localized string similar to Ошибка поиска карты.
        /// </summary>
        internal static string DiscFindError
        {
            get { return ResourceManager.GetString("DiscFindError"); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Профиль кассы не выбран..
        /// </summary>
        internal static string ProfileIsNotSelected
        {
            get { return ResourceManager.GetString("ProfileIsNotSelected"); }
        }
    }
}
