/*
 * Throttles requests per virtual device. UpdateActivity keeps the UTC time of each device's last
 * accepted request and refuses any new one that arrives within eventBlockTime milliseconds of it.
 * All access locks the shared table.
 */
using System;
using System.Collections;

namespace QuaneRen.MP2003.TSServer.Service
{
	internal class ActivityManager
	{
		#region Constructors
    
		public ActivityManager()
		{
			requests = new Hashtable();
		}

		#endregion
		#region Public methods

		public void Clear()
		{
			lock(requests)
			{
				requests.Clear();
			}
		}

		public bool UpdateActivity(int virtualDeviceID, int eventBlockTime)
		{
			lock(requests)
			{
				if(false == requests.ContainsKey(virtualDeviceID))
				{
					requests[virtualDeviceID] = DateTime.UtcNow;
					return true;
				}

				DateTime date = (DateTime)requests[virtualDeviceID];
				// Example: a request accepted at 10:00:00.000 with eventBlockTime 500 blocks calls
				// until 10:00:00.500. A refused call keeps the stored time, so the window runs
				// from the last accepted request.
				if(DateTime.UtcNow < (date + TimeSpan.FromMilliseconds(eventBlockTime)))
					return false;

				requests[virtualDeviceID] = DateTime.UtcNow;

				return true;
			}
		}

		#endregion
		#region Private data

		private Hashtable requests;

		#endregion
	}
}
