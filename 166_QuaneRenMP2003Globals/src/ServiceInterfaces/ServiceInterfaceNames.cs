namespace QuaneRen.MP2003.Globals.ServiceInterfaces
{
	/// <summary>
	/// Имена, под которыми онлайн-сервисы публикуются через remoting. Сервер регистрирует
	/// объект под этим именем, клиент строит по нему адрес tcp://сервер:порт/имя, поэтому
	/// значения менять нельзя.
	/// </summary>
	public static class ServiceInterfaceNames
	{
		/// <summary>Сервис тарификации (<see cref="ITarifService"/>).</summary>
		public const string TarifficationService = "TarifficationService";

		/// <summary>Сервис ресторана (<see cref="IRestaurantService"/>).</summary>
		public const string RestaurantService = "RestaurantService";
	}
}
