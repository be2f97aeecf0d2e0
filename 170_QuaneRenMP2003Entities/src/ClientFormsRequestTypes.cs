using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.Entities
{
	/// <summary>
	/// Типы запросов, создаваемых клиентскими анкетами (значения из <see cref="RequestType"/>).
	/// </summary>
	public enum RequestTypes
	{
		/// <summary>Анкета: создание клиента с картой.</summary>
		ClientForm = RequestType.CreateClientWithCard,
		/// <summary>Создание виртуальной карты.</summary>
		VirtualCardCreation = RequestType.CreateCard
	}

	/// <summary>
	/// Ключи строк запросов (RequestItem.RequestKey) по типам запросов.
	/// </summary>
	public static class RequestItemTypes
	{
		/// <summary>
		/// Строки запроса на создание виртуальной карты.
		/// </summary>
		public enum VirtualCardCreation
		{
			OperatorID = 1,
			CardCode,
			Password,
			CardName,
			IsPayment,
			IsLock
		}
	}

	/// <summary>
	/// Ключи строк запроса на изменение карты клиента.
	/// </summary>
	public static class RequestItemType
	{
		public const int ClientID = 1;
		public const int CardID = 2;
		public const int CardName = 3;
		public const int IsPayment = 4;
		public const int IsLocked = 5;
		public const int CardPassword = 6;
	}

	/// <summary>
	/// Ключи строк запроса на создание клиента с картой (анкета).
	/// </summary>
	public enum ClientFormsRequestItemTags
	{
		GroupId = 1,
		ClientName,
		Birthday,
		BlockingFlag,
		EMail,
		Phone,
		CardCode,
		Password,
		DCardKinds,
		DCardBlocked
	}

	/// <summary>
	/// Системы, которым адресуются локальные запросы (значения из <see cref="SystemType"/>).
	/// </summary>
	public enum DistributedSystems
	{
		/// <summary>Учет дисконтных карт - локальный процессинг.</summary>
		DCard = SystemType.LocalProcessing
	}

	/// <summary>
	/// Системы-получатели запросов (значения из <see cref="SystemType"/>).
	/// </summary>
	public enum SystemTags
	{
		LocalProcessingCenter = SystemType.LocalProcessing
	}

	/// <summary>
	/// Коды систем-получателей локальных запросов и анкет.
	/// </summary>
	public static class TargetSystemConsts
	{
		/// <summary>Система мониторинга (SAM).</summary>
		public const int Monitoring = (int)SystemType.SAM;
	}
}
