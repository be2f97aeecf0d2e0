namespace CustomDiscount.SymeRen
{
	/// <summary>
	/// Тип операции с интернет ресурсом SymeRen
	/// </summary>
	public enum SymeRenOperationType
	{
		/// <summary>
		/// Запрос на клиенте
		/// </summary>
		RequestOnClient,
		/// <summary>
		/// Ответ на клиенте
		/// </summary>
		ResponseOnClient
	}

	/// <summary>
	/// Вид ответа от интернет сервиса SymeRen
	/// </summary>
	public enum SymeRenProxyResponse
	{
		/// <summary>
		/// Ошибка
		/// </summary>
		Error,
		/// <summary>
		/// Успех
		/// </summary>
		Succsess,
		/// <summary>
		/// Клиент не найден
		/// </summary>
		NoClient
	}
}
