/*
 * Turns a problem type into Russian text for display. Listed codes get a fixed phrase, and any
 * other code falls back to the enum's ToString, which gives the member name or, for a value
 * outside the enum, its number as text.
 */
using System;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.SAMRequestService.RequestEntities
{
	/// <summary>
	/// Описание причины проблемного запроса для пользователя.
	/// </summary>
	public static class RequestInfoHelper
	{
		public static string GetRequestProblemTypeDescription(ProblemRequestType problemType)
		{
			// Each case returns at once, so no breaks are needed; an enum member added without a
			// case here is shown by its identifier.
			switch (problemType)
			{
				case ProblemRequestType.ApplicationError: return "Ошибка приложения";
				case ProblemRequestType.KindOfRequestIsNotSupported: return "Вид запроса не поддерживается";
				case ProblemRequestType.ProhibitedByProfile: return "Запрещено профилем синхронизации";
				case ProblemRequestType.RequestContainsUnallowableItem: return "Запрос содержит недопустимый параметр";
				case ProblemRequestType.NotEnoughDataToCreate: return "Недостаточно данных для создания записи";
				case ProblemRequestType.NotEnoughDataToEdit: return "Недостаточно данных для изменения записи";
				case ProblemRequestType.NotEnoughDataInRequest: return "Недостаточно данных в запросе";
				case ProblemRequestType.WrongDataFormat: return "Неверный формат данных";
				case ProblemRequestType.ReferencedRecordIsNotExlist: return "Ошибка ссылки на запись";
				case ProblemRequestType.RecordIsNotExist: return "Запись не существует";
				case ProblemRequestType.WrongDCompanyIDInRequest: return "Неверные данные компании в запросе";
				case ProblemRequestType.MissingRegistryNumberAndTaxNumberFieldsForCompanyUpdate: return "Нет регистрационного номера или ИНН компании";
				case ProblemRequestType.LogicError_WrongID: return "Неверный идентификатор";
				case ProblemRequestType.LogicError_EmptyID: return "Не указан идентификатор";
				case ProblemRequestType.AttemptCreateUnfillableTable: return "Таблица не заполняется по запросам";
			}
			// Reached for every value that has no case above.
			return problemType.ToString();
		}
	}
}
