using System;
using System.Drawing;
using System.Windows.Forms;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.ActionSupport;

namespace QuaneRen.MP2003.ProcessingCenter.ConsoleBase.ActionsSupport
{
	/// <summary>
	/// Encapsolates logic of connection between signle action and its tool strip item
	/// </summary>
	public class ToolStripActionMediator : IDisposable
	{
		#region Fields
		private ToolStripItem item;
		private GUIAction action;
		private GUIAction.ImageSize imageSize;
		/// <summary>
		/// Method draws its action text or not
		/// </summary>
		private bool setActionText;
		#endregion

		#region Constructor
		/// <summary>
		/// Constructs object
		/// </summary>
		/// <param name="item">ToolStrip item</param>
		/// <param name="action">Action</param>
		/// <param name="imageSize">Image size on tool buttons (if needed)</param>
		/// <param name="setActionText">
		/// If true mediator will draw action text ( in case if it is menu item for example )
		/// </param>
		public ToolStripActionMediator(
			ToolStripItem item,
			GUIAction action,
			GUIAction.ImageSize imageSize,
			bool setActionText)
		{
			if (item == null)
			{
				throw new ArgumentNullException("item");
			}
			if (action == null)
			{
				throw new ArgumentNullException("action");
			}

			this.item = item;
			this.action = action;
			this.imageSize = imageSize;
			this.setActionText = setActionText;

			// Handlers are attached here, so every mediator must be disposed to release them.
			SetItem();
		}
		#endregion

		#region GUI Actions
		/// <summary>
		/// Inits item and action events
		/// </summary>
		private void SetItem()
		{
			// Text is set only when requested, but the tooltip always carries the action name.
			if (setActionText)
			{
				item.Text = action.Name;
			}
			item.ToolTipText = action.Name;
			item.Enabled = action.Enabled;

			// NoImage and any other size leave the item's existing image unchanged.
			if (imageSize == GUIAction.ImageSize.SmallImage)
			{
				item.Image = action.Image16x16;
			}
			else if (imageSize == GUIAction.ImageSize.MediumImage)
			{
				item.Image = action.Image32x32;
			}

			item.Click += new EventHandler(item_Click);
			// This subscription lets the action keep the mediator alive until Dispose removes it.
			action.EnabledChanged += new EventHandler<ActionEventArgs>(action_EnabledChanged);
		}

		/// <summary>
		/// Updates item enabled state when action enabled state changes
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void action_EnabledChanged(object sender, ActionEventArgs e)
		{
			// The item follows the state reported in the event args, not a fresh read of
			// action.Enabled.
			item.Enabled = e.Enabled;
		}

		/// <summary>
		/// Called when user clicks gui item. executes action.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void item_Click(object sender, EventArgs e)
		{
			action.Execute();
		}

		/// <summary>
		/// GUI Item
		/// </summary>
		public ToolStripItem Item
		{
			get { return item; }
		}

		/// <summary>
		/// Action
		/// </summary>
		public GUIAction Action
		{
			get { return action; }
		}

		/// <summary>
		/// Action image size
		/// </summary>
		public GUIAction.ImageSize ImageSize
		{
			get { return imageSize; }
		}

		/// <summary>
		/// Disposes mediator system (deletes all event links)
		/// </summary>
		public void Dispose()
		{
			// Removing a new delegate works because delegates with the same target and method
			// compare equal.
			item.Click -= new EventHandler(item_Click);
			action.EnabledChanged -= new EventHandler<ActionEventArgs>(action_EnabledChanged);
		}
		#endregion
	}
}
