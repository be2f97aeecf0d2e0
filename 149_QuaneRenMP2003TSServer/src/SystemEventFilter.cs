using System;

namespace QuaneRen.MP2003.TSServer
{
	/// <summary>
	/// The filter is used to restrict the list of new events
	/// requested from the server.
	/// </summary>
	[Serializable]
	public class SystemEventFilter
	{
		public SystemEventFilter()
		{
		}

		/// <summary>
		/// When true, new events are limited to the last LastSecondsLimit seconds.
		/// </summary>
		public bool UseLastSecondsLimit
		{
			get
			{
				return useLastSecondsLimit;
			}

			set
			{
				useLastSecondsLimit = value;
			}
		}

		public int LastSecondsLimit
		{
			get
			{
				return lastSecondsLimit;
			}

			set
			{
				lastSecondsLimit = value;
			}
		}

		bool useLastSecondsLimit = true;
		/// <summary>
		/// Default window is 600 seconds; the setter accepts any value.
		/// </summary>
		int lastSecondsLimit = 600;
	}
}
