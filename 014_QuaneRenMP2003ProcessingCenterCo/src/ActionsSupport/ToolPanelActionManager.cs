using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.ActionSupport;

namespace QuaneRen.MP2003.ProcessingCenter.ConsoleBase.ActionsSupport
{
	/// <summary>
	/// Manages actions. Creates action mediators and removes them from
	/// tools strip. Use if you want to draw toolbutons using actions.
	/// </summary>
	public class ToolPanelActionManager : ToolStripActionManager
	{
		private ToolStrip toolStrip;

		private GUIAction.ImageSize imageSize;

		/// <summary>
		/// Constructs object
		/// </summary>
		/// <param name="toolStrip">Toolbar to draw actions</param>
		/// <param name="actions">Toolbar actions</param>
		/// <param name="imageSize">Buttons image size</param>
		public ToolPanelActionManager(ToolStrip toolStrip,
			IEnumerable<GUIAction> actions,
			GUIAction.ImageSize imageSize)
			: base(actions)
		{
			if (toolStrip == null)
			{
				throw new ArgumentNullException("toolStrip");
			}

			this.toolStrip = toolStrip;
			this.imageSize = imageSize;
		}

		/// <summary>
		/// Creates tool strip item for tool strip
		/// </summary>
		/// <returns>Action item</returns>
		protected override ToolStripItem CreateItem()
		{
			// Buttons are appended to the toolbar in action order, after any items already on it.
			ToolStripItem item = new ToolStripButton();
			toolStrip.Items.Add(item);
			return item;
		}

		/// <summary>
		/// Creates separator for tool strip
		/// </summary>
		/// <returns>Separator item</returns>
		protected override ToolStripItem CreateSeparator()
		{
			ToolStripItem item = new ToolStripSeparator();
			toolStrip.Items.Add(item);
			return item;
		}

		/// <summary>
		/// Gets actions image size
		/// </summary>
		/// <returns></returns>
		protected override GUIAction.ImageSize GetImageSize()
		{
			// Unlike the menu manager, the image size is chosen by the caller, so a toolbar can
			// use small or medium images.
			return imageSize;
		}

		/// <summary>
		/// Removes item from toolbar
		/// </summary>
		/// <param name="item">Item to remove</param>
		protected override void RemoveItem(ToolStripItem item)
		{
			// Removal only detaches the item from the toolbar; the manager disposes it afterwards.
			toolStrip.Items.Remove(item);
		}

		/// <summary>
		/// Draws action text or no
		/// </summary>
		protected override bool SetActionText
		{
			// Buttons show only an image, with the name available as a tooltip.
			get { return false; }
		}
	}
}
