using System;

namespace QuaneRen.MP2003.SAManager.Domain
{
	/// <summary>
	/// Операцию запрещают правила данных (нет прав, запись уже удалена, имя занято ...):
	/// показывается как предупреждение, а не как ошибка программы.
	/// </summary>
	[Serializable]
	public class ServerPolicyException : Exception
	{
		public ServerPolicyException(string message)
			: base(message)
		{
		}

		public ServerPolicyException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}
}
