/*
 * Turns a RequestType into a Russian label for display; client, company and card request types
 * have fixed texts.
 */
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.Entities.RequestEntities
{
	/// <summary>
	/// Описание вида запроса для пользователя.
	/// </summary>
	public static class RequestTypeHelper
	{
		public static string GetRequestTypeDescription(RequestType type)
		{
			switch (type)
			{
				case RequestType.CreateClient: return "Создание клиента";
				case RequestType.UpdateClient: return "Изменение клиента";
				case RequestType.LockClient: return "Блокировка клиента";
				case RequestType.UnlockClient: return "Разблокировка клиента";
				case RequestType.CreateClientWithCard: return "Создание клиента с картой";
				case RequestType.UpdateCompany: return "Изменение компании";
				case RequestType.CreateCard: return "Создание карты";
				case RequestType.UpdateCard: return "Изменение карты";
				case RequestType.LockCard: return "Блокировка карты";
				case RequestType.UnlockCard: return "Разблокировка карты";
			}
			// Any other value, including an undefined number, falls back to ToString, which shows
			// the enum name or the number.
			return type.ToString();
		}
	}
}
