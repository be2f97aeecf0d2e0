using System;

namespace QuaneRen.MP2003.ProcessingCenter
{
	/// <summary>
	/// Ограничение списка событий, запрашиваемых у сервера: события за последние LastSecondsLimit секунд.
	/// </summary>
	[Serializable]
	public class SystemEventFilter
	{
		private int lastSecondsLimit = 600;

		public SystemEventFilter()
		{
		}

		public int LastSecondsLimit
		{
			get { return lastSecondsLimit; }
			set { lastSecondsLimit = value; }
		}
	}
}
