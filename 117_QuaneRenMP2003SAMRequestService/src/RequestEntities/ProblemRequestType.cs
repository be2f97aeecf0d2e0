namespace QuaneRen.MP2003.SAMRequestService.RequestEntities
{
	/// <summary>
	/// Причина, по которой запрос помечен как проблемный.
	/// </summary>
	public enum ProblemRequestType
	{
		ApplicationError = 1,
		KindOfRequestIsNotSupported,
		ProhibitedByProfile,
		RequestContainsUnallowableItem,
		NotEnoughDataToCreate,
		NotEnoughDataToEdit,
		NotEnoughDataInRequest,
		WrongDataFormat,
		ReferencedRecordIsNotExlist,
		RecordIsNotExist,
		WrongDCompanyIDInRequest,
		MissingRegistryNumberAndTaxNumberFieldsForCompanyUpdate,
		LogicError_WrongID,
		LogicError_EmptyID,
		AttemptCreateUnfillableTable
	}

	/// <summary>
	/// Номер обновления (UPDATENUM), который получает строка запроса при пометке: 0 (или номер
	/// обновления от синхронизации, 1 и больше) — запрос ждет выполнения, отрицательные значения —
	/// запрос отложен или проблемный.
	/// </summary>
	public enum RequestUpdateNumberCodes
	{
		NotAssigned = 0,
		NonIntegrity = -1,
		SAIsUnkown = -2,
		UnableToCheckRecordState = -3,
		RequestKindIsNotSupported = -4
	}
}
