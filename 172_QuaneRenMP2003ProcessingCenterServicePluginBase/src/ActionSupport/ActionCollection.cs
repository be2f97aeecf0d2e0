using System;
using System.Collections.Generic;

namespace QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.ActionSupport
{
	/// <summary>
	/// Read-only list of plug-in actions
	/// </summary>
	public class ActionCollection : IEnumerable<GUIAction>
	{
		private List<GUIAction> items;

		/// <summary>
		/// Constructs object
		/// </summary>
		/// <param name="actions">Actions (copied)</param>
		public ActionCollection(IEnumerable<GUIAction> actions)
		{
			if (actions == null)
			{
				throw new ArgumentNullException("actions");
			}

			items = new List<GUIAction>(actions);
		}

		/// <summary>
		/// Action by index
		/// </summary>
		public GUIAction this[int index]
		{
			get { return items[index]; }
		}

		/// <summary>
		/// Actions count
		/// </summary>
		public int Count
		{
			get { return items.Count; }
		}

		public IEnumerator<GUIAction> GetEnumerator()
		{
			return items.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return items.GetEnumerator();
		}
	}
}
