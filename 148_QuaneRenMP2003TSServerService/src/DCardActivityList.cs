/*
 * Counts repeated requests per virtual device for an unchanged pack and card code. The list keeps
 * one item per device ID in a hashtable. UpdateActivity increments the count while the pack and
 * card stay the same, and replaces the entry with a count of 1 when either changes.
 * GetCurrentActivity returns the count only for a matching pack and card, and 0 otherwise. Every
 * method locks the table.
 */
using System.Collections;

namespace QuaneRen.MP2003.TSServer.Service
{
	internal class DCardActivityItem
	{
		#region Constructors
		public DCardActivityItem(int virtualDeviceID, int packID, string cardCode)
		{
			this.virtualDeviceID = virtualDeviceID;
			this.packID = packID;
			this.cardCode = cardCode;
		}
		#endregion

		#region Public methods

		public int VirtualDeviceID
		{
			get
			{
				return virtualDeviceID;
			}
		}

		public int PackID
		{
			get
			{
				return packID;
			}
		}

		public string CardCode
		{
			get
			{
				return cardCode;
			}
		}

		public int RequestCount
		{
			get
			{
				return requestCount;
			}
			set
			{
				requestCount = value;
			}
		}

		#endregion

		#region Private data
		private int virtualDeviceID;
		private int packID;
		private string cardCode;
		/// <summary>
		/// Set to 1 by UpdateActivity when the item is created, then raised on each matching
		/// request.
		/// </summary>
		private int requestCount = 0;
		#endregion
	}

	internal class DCardActivityList
	{
		/// <summary>
		/// Returns number of requests for given virtualDeviceID
		/// </summary>
		public int GetCurrentActivity(int virtualDeviceID, int packID, string cardCode)
		{
			lock(list)
			{
				if(list.ContainsKey(virtualDeviceID))
				{
					DCardActivityItem item = (DCardActivityItem)list[virtualDeviceID];
					if((item.PackID == packID) && (item.CardCode == cardCode))
						return item.RequestCount;
				}

				return 0;
			}
		}

		/// <summary>
		/// Update request count or reset it
		/// </summary>
		public void UpdateActivity(int virtualDeviceID, int packID, string cardCode)
		{
			lock(list)
			{
				if(list.ContainsKey(virtualDeviceID))
				{
					DCardActivityItem item = (DCardActivityItem)list[virtualDeviceID];
					// Example: two calls for device 5, pack 7, card A give a count of 2. Then one
					// call with card B for device 5 replaces the entry and the count is 1 again.
					if((item.PackID == packID) && (item.CardCode == cardCode))
					{
						item.RequestCount++;
						return;
					}
				}

				DCardActivityItem newItem = new DCardActivityItem(virtualDeviceID, packID, cardCode);
				newItem.RequestCount = 1;
				list[virtualDeviceID] = newItem;
			}
		}

		/// <summary>
		/// Clears history
		/// </summary>
		public void Clear()
		{
			lock(list)
			{
				list.Clear();
			}
		}

		#region Private data
		Hashtable list = new Hashtable();
		#endregion
	}
}
