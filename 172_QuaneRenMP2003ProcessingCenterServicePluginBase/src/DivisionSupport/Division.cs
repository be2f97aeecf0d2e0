using System;
using System.Drawing;
using System.Windows.Forms;

namespace QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.DivisionSupport
{
	/// <summary>
	/// Division of a plug-in: a mode shown by the console as a tab.
	/// </summary>
	public abstract class Division : CommonMode
	{
		private string name;
		private string description;
		private Image image;
		private bool visible;

		/// <summary>
		/// Occurs when <see cref="Visible"/> changes (the console adds or removes the tab)
		/// </summary>
		public event EventHandler OnVisibleChanged;

		/// <summary>
		/// Constructs object. The division control is created here by <see cref="GetControl"/>,
		/// so it exists while the division is hidden too.
		/// </summary>
		/// <param name="name">Tab text</param>
		/// <param name="description">Division description</param>
		/// <param name="image">Tab image</param>
		/// <param name="visible">Whether the tab is shown</param>
		protected Division(string name, string description, Image image, bool visible)
		{
			if (name == null)
			{
				throw new ArgumentNullException("name");
			}

			this.name = name;
			this.description = description;
			this.image = image;
			this.visible = visible;
			control = GetControl();
		}

		/// <summary>
		/// Creates the division control
		/// </summary>
		protected abstract Control GetControl();

		/// <summary>
		/// Tab text
		/// </summary>
		public string Name
		{
			get { return name; }
		}

		/// <summary>
		/// Division description
		/// </summary>
		public string Description
		{
			get { return description; }
		}

		/// <summary>
		/// Tab image
		/// </summary>
		public Image Image
		{
			get { return image; }
		}

		/// <summary>
		/// Whether the tab is shown; a change raises <see cref="OnVisibleChanged"/>
		/// </summary>
		public virtual bool Visible
		{
			get { return visible; }
			set
			{
				if (visible == value)
				{
					return;
				}

				visible = value;

				EventHandler handler = OnVisibleChanged;
				if (handler != null)
				{
					handler(this, EventArgs.Empty);
				}
			}
		}
	}
}
