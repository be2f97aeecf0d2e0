/*
 * Controller error that carries a message and can wrap the exception that caused it; both
 * constructors pass straight to MPException.
 */
using System;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.CommonUnits.ControllerManagement
{
	/// <summary>
	/// Ошибка контроллера, показываемая пользователю своим текстом.
	/// </summary>
	public class MPControllerException : MPException
	{
		public MPControllerException(string message)
			: base(message)
		{
		}

		public MPControllerException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}
}
