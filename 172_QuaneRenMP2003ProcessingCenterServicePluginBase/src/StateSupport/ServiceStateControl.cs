using System;
using System.Drawing;
using System.Windows.Forms;

namespace QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.StateSupport
{
	/// <summary>
	/// Image of the status panel showing the state of one state channel
	/// </summary>
	public class ServiceStateControl : UserControl
	{
		/// <summary>
		/// Side of the image
		/// </summary>
		public const int ImageSide = 18;

		private PictureBox pictureBox;
		private ToolTip toolTip;

		/// <summary>
		/// Occurs when the user clicks the image
		/// </summary>
		public event EventHandler StateClick;

		/// <summary>
		/// Constructs object
		/// </summary>
		public ServiceStateControl()
		{
			pictureBox = new PictureBox();
			pictureBox.Dock = DockStyle.Fill;
			pictureBox.SizeMode = PictureBoxSizeMode.Zoom;
			pictureBox.Click += new EventHandler(pictureBox_Click);
			toolTip = new ToolTip();

			Controls.Add(pictureBox);
			Size = new Size(ImageSide, ImageSide);
		}

		/// <summary>
		/// Shown state text
		/// </summary>
		public string StateText
		{
			get { return toolTip.GetToolTip(pictureBox); }
		}

		/// <summary>
		/// Shows the state image and text
		/// </summary>
		public void SetState(Image image, string text)
		{
			pictureBox.Image = image;
			toolTip.SetToolTip(pictureBox, text != null ? text : String.Empty);
		}

		private void pictureBox_Click(object sender, EventArgs e)
		{
			EventHandler handler = StateClick;
			if (handler != null)
			{
				handler(this, EventArgs.Empty);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				pictureBox.Click -= new EventHandler(pictureBox_Click);
				toolTip.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
