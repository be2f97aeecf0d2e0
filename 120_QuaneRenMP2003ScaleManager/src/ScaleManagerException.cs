using System;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.ScaleManager
{
	/// <summary>
	/// Неверные настройки менеджера весов (сообщение для пользователя).
	/// </summary>
	[Serializable]
	public class ScaleManagerException : MPException
	{
		public ScaleManagerException(string message) : base(message)
		{
		}
	}
}
