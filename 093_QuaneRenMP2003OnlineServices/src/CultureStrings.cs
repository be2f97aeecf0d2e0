namespace QuaneRen.MP2003.OnlineServices
{
	/// <summary>
	/// Тексты клиентов онлайн-сервисов (CultureStrings.resx).
	/// </summary>
	internal class CultureStrings
	{
		private static global::System.Resources.ResourceManager resourceMan;

		internal static global::System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if (resourceMan == null)
					resourceMan = new global::System.Resources.ResourceManager("QuaneRen.MP2003.OnlineServices.CultureStrings", typeof(CultureStrings).Assembly);
				return resourceMan;
			}
		}

		/// <summary>
		///   Looks up a localized string similar to Нет связи с сервером онлайн-сервисов..
		/// </summary>
		internal static string ServerConnectionFailed
		{
			get { return ResourceManager.GetString("ServerConnectionFailed"); }
		}

		/// <summary>
		///   Looks up a localized string similar to Сервер онлайн-сервисов не ответил вовремя..
		/// </summary>
		internal static string ResponseTimeout
		{
			get { return ResourceManager.GetString("ResponseTimeout"); }
		}
	}
}
