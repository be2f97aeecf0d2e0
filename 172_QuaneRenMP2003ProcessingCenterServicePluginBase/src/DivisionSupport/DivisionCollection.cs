using System;
using System.Collections.Generic;

namespace QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.DivisionSupport
{
	/// <summary>
	/// Read-only list of plug-in divisions
	/// </summary>
	public class DivisionCollection : IEnumerable<Division>
	{
		private List<Division> items;

		/// <summary>
		/// Constructs object
		/// </summary>
		/// <param name="divisions">Divisions (copied)</param>
		public DivisionCollection(IEnumerable<Division> divisions)
		{
			if (divisions == null)
			{
				throw new ArgumentNullException("divisions");
			}

			items = new List<Division>(divisions);
		}

		/// <summary>
		/// Division by index
		/// </summary>
		public Division this[int index]
		{
			get { return items[index]; }
		}

		/// <summary>
		/// Divisions count
		/// </summary>
		public int Count
		{
			get { return items.Count; }
		}

		public IEnumerator<Division> GetEnumerator()
		{
			return items.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return items.GetEnumerator();
		}
	}
}
