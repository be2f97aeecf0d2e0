/*
 * A read-only list of state channels, built once from any sequence and then exposed by index,
 * count and enumeration with no way to add or remove items.
 */
using System;
using System.Collections.Generic;

namespace QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.StateSupport
{
	/// <summary>
	/// Read-only list of plug-in state channels
	/// </summary>
	public class ServiceStateChannelCollection : IEnumerable<IServiceStateChannel>
	{
		private List<IServiceStateChannel> items;

		/// <summary>
		/// Constructs object
		/// </summary>
		/// <param name="channels">Channels (copied)</param>
		public ServiceStateChannelCollection(IEnumerable<IServiceStateChannel> channels)
		{
			if (channels == null)
			{
				throw new ArgumentNullException("channels");
			}

			// Copies the sequence at construction, so later changes to the source do not show
			// here. A null source throws.
			items = new List<IServiceStateChannel>(channels);
		}

		public IServiceStateChannel this[int index]
		{
			// An index outside 0 to Count minus 1 throws ArgumentOutOfRangeException from the
			// list.
			get { return items[index]; }
		}

		public int Count
		{
			get { return items.Count; }
		}

		public IEnumerator<IServiceStateChannel> GetEnumerator()
		{
			return items.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return items.GetEnumerator();
		}
	}
}
