using System;
using System.Runtime.Serialization;

namespace QuaneRen.MP2003.CashDesk.Globals.Exceptions
{
	/// <summary>
	/// Профиль кассы не загружен.
	/// </summary>
	[Serializable]
	public class MPProfileException : MPCashDeskException
	{
		/// <summary>
		/// Что не так с профилем.
		/// </summary>
		public enum ProfileExceptionType
		{
			/// <summary>Нет локального профиля (или его онлайн-профиля): его надо задать в настройках.</summary>
			LocalProfly = 0
		}

		private ProfileExceptionType exceptionType;

		public MPProfileException(ProfileExceptionType exceptionType, string message) : base(message)
		{
			this.exceptionType = exceptionType;
		}

		protected MPProfileException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			exceptionType = (ProfileExceptionType)info.GetInt32("ExceptionType");
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("ExceptionType", (int)exceptionType);
		}

		public ProfileExceptionType ExceptionType
		{
			get { return exceptionType; }
		}
	}
}
