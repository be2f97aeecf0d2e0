/*
 * A read-only list of event channels, built once from any sequence and then exposed by index,
 * count and enumeration with no way to add or remove items.
 */
using System;
using System.Collections.Generic;

namespace QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.EventsSupport
{
	/// <summary>
	/// Read-only list of plug-in event channels
	/// </summary>
	public class ServiceEventChannelCollection : IEnumerable<IServiceEventChannel>
	{
		private List<IServiceEventChannel> items;

		/// <summary>
		/// Constructs object
		/// </summary>
		/// <param name="channels">Channels (copied)</param>
		public ServiceEventChannelCollection(IEnumerable<IServiceEventChannel> channels)
		{
			if (channels == null)
			{
				throw new ArgumentNullException("channels");
			}

			// Copies the sequence at construction, so later changes to the source do not show
			// here. A null source throws.
			items = new List<IServiceEventChannel>(channels);
		}

		public IServiceEventChannel this[int index]
		{
			// An index outside 0 to Count minus 1 throws ArgumentOutOfRangeException from the
			// list.
			get { return items[index]; }
		}

		public int Count
		{
			get { return items.Count; }
		}

		public IEnumerator<IServiceEventChannel> GetEnumerator()
		{
			return items.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return items.GetEnumerator();
		}
	}
}
