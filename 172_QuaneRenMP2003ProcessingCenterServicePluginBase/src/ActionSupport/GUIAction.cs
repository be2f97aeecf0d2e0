using System;
using System.Drawing;

namespace QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.ActionSupport
{
	/// <summary>
	/// Action shown by the console as a menu item and a tool bar button.
	/// </summary>
	public abstract class GUIAction
	{
		/// <summary>
		/// Size of the image drawn for an action
		/// </summary>
		public enum ImageSize
		{
			NoImage,
			SmallImage,
			MediumImage
		}

		/// <summary>
		/// Separator between groups of actions (compared by reference)
		/// </summary>
		public static readonly GUIAction Separator = new SeparatorAction();

		private string name;
		private Image image16x16;
		private Image image32x32;
		private bool enabled = true;

		/// <summary>
		/// Occurs when <see cref="Enabled"/> changes
		/// </summary>
		public event EventHandler<ActionEventArgs> EnabledChanged;

		/// <summary>
		/// Constructs object
		/// </summary>
		/// <param name="name">Action name (menu text and tool tip)</param>
		/// <param name="image16x16">Small image</param>
		/// <param name="image32x32">Medium image</param>
		protected GUIAction(string name, Image image16x16, Image image32x32)
		{
			if (name == null)
			{
				throw new ArgumentNullException("name");
			}

			this.name = name;
			this.image16x16 = image16x16;
			this.image32x32 = image32x32;
		}

		/// <summary>
		/// Action name
		/// </summary>
		public string Name
		{
			get { return name; }
		}

		/// <summary>
		/// Small image
		/// </summary>
		public Image Image16x16
		{
			get { return image16x16; }
		}

		/// <summary>
		/// Medium image
		/// </summary>
		public Image Image32x32
		{
			get { return image32x32; }
		}

		/// <summary>
		/// Whether the action can be executed; a change raises <see cref="EnabledChanged"/>
		/// </summary>
		public bool Enabled
		{
			get { return enabled; }
			set
			{
				if (enabled == value)
				{
					return;
				}

				enabled = value;

				EventHandler<ActionEventArgs> handler = EnabledChanged;
				if (handler != null)
				{
					handler(this, new ActionEventArgs(value));
				}
			}
		}

		/// <summary>
		/// Executes action
		/// </summary>
		public abstract void Execute();

		/// <summary>
		/// Separator: does nothing
		/// </summary>
		private sealed class SeparatorAction : GUIAction
		{
			public SeparatorAction()
				: base(String.Empty, null, null)
			{
			}

			public override void Execute()
			{
			}
		}
	}
}
