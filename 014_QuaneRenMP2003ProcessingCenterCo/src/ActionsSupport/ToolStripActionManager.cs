using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.ActionSupport;

namespace QuaneRen.MP2003.ProcessingCenter.ConsoleBase.ActionsSupport
{
	/// <summary>
	/// Manages actions. Creates action mediators and removes them from
	/// tools strip
	/// </summary>
	public abstract class ToolStripActionManager
	{
		#region Fields
		private IEnumerable<GUIAction> actions;

		/// <summary>
		/// Mediators list
		/// </summary>
		private List<ToolStripActionMediator> mediators = new List<ToolStripActionMediator>();
		#endregion

		#region Constructor
		/// <summary>
		/// Constructs object
		/// </summary>
		/// <param name="actions">Main menu actions</param>
		protected ToolStripActionManager(IEnumerable<GUIAction> actions)
		{
			if (actions == null)
			{
				throw new ArgumentNullException("actions");
			}

			this.actions = actions;
		}
		#endregion

		#region Abstract Methods
		/// <summary>
		/// Creates item for action
		/// </summary>
		/// <returns></returns>
		protected abstract ToolStripItem CreateItem();
		/// <summary>
		/// Creates item for separator
		/// </summary>
		/// <returns></returns>
		protected abstract ToolStripItem CreateSeparator();
		/// <summary>
		/// Gets image size used by form
		/// </summary>
		/// <returns>Small or medium image</returns>
		protected abstract GUIAction.ImageSize GetImageSize();
		/// <summary>
		/// Removes item from window
		/// </summary>
		/// <param name="item"></param>
		protected abstract void RemoveItem(ToolStripItem item);

		/// <summary>
		/// When true actions will draw its text else no
		/// </summary>
		protected abstract bool SetActionText
		{
			get;
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Creates mediators and init gui items
		/// </summary>
		public void Connect()
		{
			ToolStripActionMediator mediator;

			// The sequence is enumerated on every call. Calling Connect twice without Disconnect
			// adds duplicate items and mediators.
			foreach (GUIAction action in actions)
			{
				// GUIAction.Separator is compared by reference and receives a separator item with
				// no image.
				if (action != GUIAction.Separator)
				{
					mediator = new ToolStripActionMediator(
						CreateItem(),
						action,
						GetImageSize(),
						SetActionText);
				}
				else
				{
					mediator = new ToolStripActionMediator(
						CreateSeparator(),
						action,
						GUIAction.ImageSize.NoImage,
						SetActionText);
				}

				mediators.Add(mediator);
			}
		}

		/// <summary>
		/// Removes mediators and disposes them
		/// </summary>
		public void Disconnect()
		{
			foreach (ToolStripActionMediator mediator in mediators)
			{
				// The item is removed from its container before it is disposed. Disposing the
				// mediator first unhooks the events, so no handler remains attached to a disposed
				// item.
				RemoveItem(mediator.Item);
				ToolStripItem item = mediator.Item;
				mediator.Dispose();
				item.Dispose();
			}
			// Clearing after the loop lets Connect be called again.
			mediators.Clear();
		}
		#endregion
	}
}
