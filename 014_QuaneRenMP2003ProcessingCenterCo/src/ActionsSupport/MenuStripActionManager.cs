using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.ActionSupport;

namespace QuaneRen.MP2003.ProcessingCenter.ConsoleBase.ActionsSupport
{
	/// <summary>
	/// Manages actions. Creates action mediators and removes them from
	/// tools strip. Use if you want to menu using actions.
	/// </summary>
	public class MenuStripActionManager : ToolStripActionManager
	{
		private ToolStripMenuItem menuItem;

		/// <summary>
		/// Constructs object
		/// </summary>
		/// <param name="actions">Main menu actions</param>
		/// <param name="menuItem">Menu Item from form</param>
		public MenuStripActionManager(IEnumerable<GUIAction> actions, ToolStripMenuItem menuItem)
			: base(actions)
		{
			if (menuItem == null)
			{
				throw new ArgumentNullException("menuItem");
			}

			this.menuItem = menuItem;
		}

		/// <summary>
		/// Creates tool strip item for tool strip
		/// </summary>
		/// <returns>Action item</returns>
		protected override ToolStripItem CreateItem()
		{
			// The item is added to the drop-down as it is created, so menu order follows the order
			// of the actions.
			ToolStripItem item = new ToolStripMenuItem();
			menuItem.DropDownItems.Add(item);
			return item;
		}

		/// <summary>
		/// Creates separator for tool strip
		/// </summary>
		/// <returns>Separator item</returns>
		protected override ToolStripItem CreateSeparator()
		{
			ToolStripItem item = new ToolStripSeparator();
			menuItem.DropDownItems.Add(item);
			return item;
		}

		/// <summary>
		/// Gets image size for menu. Context menu uses only small images
		/// </summary>
		/// <returns></returns>
		protected override GUIAction.ImageSize GetImageSize()
		{
			// Menu items always use small images, whatever size the actions provide.
			return GUIAction.ImageSize.SmallImage;
		}

		/// <summary>
		/// Removes item from menu
		/// </summary>
		/// <param name="item">Item to remove</param>
		protected override void RemoveItem(ToolStripItem item)
		{
			// Removal only detaches the item from the drop-down; the manager disposes it
			// afterwards.
			menuItem.DropDownItems.Remove(item);
		}

		/// <summary>
		/// Draws action text or no
		/// </summary>
		protected override bool SetActionText
		{
			// Menu items show the action name as text; toolbar buttons show it only as a tooltip.
			get { return true; }
		}
	}
}
