using System;
using System.Runtime.Serialization;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.DBManager.Cleaner
{
	/// <summary>
	/// Отмена очистки базы данных (повторный запуск, закрытая база, останов по запросу).
	/// </summary>
	[Serializable]
	public class MPBaseManagerException : MPException
	{
		public MPBaseManagerException()
		{
		}

		public MPBaseManagerException(string message) : base(message)
		{
		}

		protected MPBaseManagerException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
