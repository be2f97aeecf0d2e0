using System;
using System.Runtime.Serialization;

namespace QuaneRen.Globals
{
	/// <summary>
	/// Выход из программы по выбору пользователя ("Выход" в стартовом окне): программа
	/// завершается без сообщения об ошибке.
	/// </summary>
	[Serializable]
	public class AppExitException : Exception
	{
		public AppExitException()
			: base()
		{
		}

		public AppExitException(string message)
			: base(message)
		{
		}

		protected AppExitException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
