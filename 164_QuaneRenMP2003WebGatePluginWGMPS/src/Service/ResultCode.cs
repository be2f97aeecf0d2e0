namespace QuaneRen.MP2003.WebGate.Plugin.WGMPState.Service
{
	/// <summary>
	/// Коды типов результата обработки запроса
	/// </summary>
	public enum ResultCode : int
	{
		/// <summary>
		/// Only zero means success; every other value is an error.
		/// </summary>
		Successful = 0,

		/// <summary>
		/// Ошибка при обработке запроса, связанного с неверной формой
		/// запроса или отсутствием полей
		/// </summary>
		BadRequest = 1,

		/// <summary>
		/// Внутренняя ошибка обработки запроса
		/// </summary>
		InternalError = 4,

		/// <summary>
		/// Запрет доступа
		/// </summary>
		DeniedAccess = 8,

		/// <summary>
		/// Ошибка при аутентификации пользователя
		/// </summary>
		AuthenticationError = 13,

		/// <summary>
		/// Неверный код карты
		/// </summary>
		BadCardCode = 15,

    NotPrivilege = 16
	}
}
