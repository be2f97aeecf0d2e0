namespace QuaneRen.MP2003.CommonUnits.DataAccess
{
	/// <summary>
	/// Создает контексты работы с базой над одним соединением.
	/// </summary>
	public interface IDbContextManager
	{
		/// <summary>
		/// Создает контекст. Контекст, созданный, пока жив другой контекст этого менеджера,
		/// вложен в него и работает в его транзакции.
		/// </summary>
		IDbAccessContext CreateContext();

		/// <summary>
		/// Соединение, над которым работают контексты.
		/// </summary>
		IConnectionManager ConnectionManager
		{
			get;
		}
	}
}
