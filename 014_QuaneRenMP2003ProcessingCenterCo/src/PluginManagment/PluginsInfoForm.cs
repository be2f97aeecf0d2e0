/*
 * Shows one row per loaded plug-in in a details list: its name with an optional 16x16 icon, its
 * system type, its description and the file name of its assembly. The constructor first builds the
 * controls and then fills the rows from the collection.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace QuaneRen.MP2003.ProcessingCenter.ConsoleBase.PluginManagment
{
	/// <summary>
	/// Shows the loaded plug-ins.
	/// </summary>
	public class PluginsInfoForm : Form
	{
		private ListView pluginsListView;
		private ImageList imageList;
		private Button okButton;

		/// <summary>
		/// Constructs object
		/// </summary>
		/// <param name="items">Loaded plug-ins</param>
		public PluginsInfoForm(PluginManagerItemCollection items)
		{
			if (items == null)
				throw new ArgumentNullException("items");

			InitializeComponent();

			foreach (PluginManagerItem item in items)
			{
				// Rows without an icon use an empty key and show no image. Icons are keyed by the
				// system type's string form.
				string imageKey = String.Empty;
				Image image = item.PluginAttribute.Image16x16Bmp;
				if (image != null)
				{
					imageKey = item.PluginAttribute.SystemType.ToString();
					imageList.Images.Add(imageKey, image);
				}

				ListViewItem listItem = new ListViewItem(item.PluginAttribute.Name, imageKey);
				listItem.SubItems.Add(item.PluginAttribute.SystemType.ToString());
				listItem.SubItems.Add(item.PluginAttribute.Description);
				// Only the file name is shown; the folder part of Location is dropped.
				listItem.SubItems.Add(Path.GetFileName(item.Assembly.Location));
				pluginsListView.Items.Add(listItem);
			}
		}

		private void InitializeComponent()
		{
			imageList = new ImageList();
			pluginsListView = new ListView();
			okButton = new Button();

			pluginsListView.View = View.Details;
			pluginsListView.FullRowSelect = true;
			pluginsListView.SmallImageList = imageList;
			pluginsListView.Columns.Add(CultureStrings.PluginNameColumn, 160);
			pluginsListView.Columns.Add(CultureStrings.PluginSystemTypeColumn, 120);
			pluginsListView.Columns.Add(CultureStrings.PluginDescriptionColumn, 220);
			pluginsListView.Columns.Add(CultureStrings.PluginAssemblyColumn, 200);
			pluginsListView.SetBounds(12, 12, 710, 260);
			pluginsListView.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom;

			okButton.Text = CultureStrings.OkButtonText;
			okButton.DialogResult = DialogResult.OK;
			okButton.SetBounds(647, 282, 75, 25);
			okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

			Text = CultureStrings.PluginsInfoFormCaption;
			StartPosition = FormStartPosition.CenterParent;
			ShowInTaskbar = false;
			MinimizeBox = false;
			ClientSize = new Size(734, 319);
			AcceptButton = okButton;
			CancelButton = okButton;
			Controls.Add(pluginsListView);
			Controls.Add(okButton);
		}
	}
}
