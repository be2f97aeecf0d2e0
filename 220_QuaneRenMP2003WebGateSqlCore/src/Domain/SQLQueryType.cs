namespace QuaneRen.MP2003.WebGate.Plugin.WebGateSqlCore.Domain
{
	/// <summary>
	/// Вид запроса функции: выборка строк, одно значение, запрос без результата.
	/// </summary>
	public enum SQLQueryType
	{
		SQLSelect = 0,
		SQLScalar = 1,
		SQLNonQuery = 2
	}
}
