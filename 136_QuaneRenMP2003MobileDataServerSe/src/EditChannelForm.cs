/*
 * Edits one device channel in a modal dialog. The channel name can be typed freely or picked from
 * the names its driver reports, and the billed place is picked from the profile's area/hall/place
 * tree. Execute loads the channel into the controls and shows the dialog. btnOk_Click checks the
 * choice and writes it back into the same TRChannel object, so the caller sees the changes through
 * its own reference. The place list comes from profile.Sareas, which is empty unless the profile
 * was loaded with places.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.MobileDataServer.Service.Tariffication
{
	/// <summary>
	/// Канал устройства тарификации: имя канала на устройстве и место зала, которое он тарифицирует.
	/// </summary>
	internal class EditChannelForm : Form
	{
		private readonly ComboBox cbChannel = new ComboBox();
		private readonly ComboBox cbPlace = new ComboBox();
		private readonly Button btnOk = new Button();
		private readonly Button btnCancel = new Button();

		private TRChannel channel;

		/// <summary>Место в списке: площадь, зал и место.</summary>
		private class PlaceItem
		{
			public readonly Place Place;

			public PlaceItem(Place place)
			{
				this.Place = place;
			}

			public override string ToString()
			{
				// This is the text shown in the combo, e.g. "Area / Hall 2 / Place 5". It is read
				// through the place's ParentHall and that hall's ParentSarea.
				return String.Format("{0} / {1} / {2}", Place.ParentHall.ParentSarea.SareaName, Place.ParentHall.HallName, Place.PlaceName);
			}
		}

		public EditChannelForm()
		{
			this.Text = "Канал тарификации";
			this.ClientSize = new Size(380, 110);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;

			AddRow("Канал", cbChannel, 10);
			AddRow("Место", cbPlace, 38);
			cbPlace.DropDownStyle = ComboBoxStyle.DropDownList;

			btnOk.Text = "Принять";
			btnOk.Location = new Point(214, 75);
			btnOk.Click += new EventHandler(btnOk_Click);
			btnCancel.Text = "Отменить";
			btnCancel.Location = new Point(295, 75);
			btnCancel.DialogResult = DialogResult.Cancel;
			this.Controls.Add(btnOk);
			this.Controls.Add(btnCancel);
			this.AcceptButton = btnOk;
			this.CancelButton = btnCancel;
		}

		private void AddRow(string caption, Control control, int top)
		{
			Label label = new Label();
			label.Text = caption;
			// The label sits 3 px below the control's top so the two texts line up, and callers
			// pass rows 28 px apart.
			label.Location = new Point(10, top + 3);
			label.AutoSize = true;
			control.Location = new Point(120, top);
			control.Width = 250;
			this.Controls.Add(label);
			this.Controls.Add(control);
		}

		/// <summary>Показывает канал; true - канал принят (и изменён).</summary>
		public bool Execute(TRProfile profile, TRChannel channel, bool isReadonly)
		{
			this.channel = channel;
			if (channel.ParentDevice.Device != null)
				cbChannel.Items.AddRange(channel.ParentDevice.Device.ChannelNames);
			cbChannel.Text = channel.ChannelName;
			foreach (Sarea sarea in profile.Sareas)
				foreach (Hall hall in sarea.Halls)
					foreach (Place place in hall.Places)
					{
						int index = cbPlace.Items.Add(new PlaceItem(place));
						// A place is matched by hall and place id together, because place ids
						// repeat across halls (PLACE is keyed by both). When nothing matches, no
						// place is selected and Accept then reports an empty place.
						if (hall.HallId == channel.HallId && place.PlaceId == channel.PlaceId)
							cbPlace.SelectedIndex = index;
					}
			cbChannel.Enabled = cbPlace.Enabled = btnOk.Enabled = !isReadonly;
			// The result is true only for an accepted, editable dialog. In read-only mode it is
			// false whatever closes the form.
			return ShowDialog() == DialogResult.OK && !isReadonly;
		}

		private void btnOk_Click(object sender, EventArgs e)
		{
			try
			{
				PlaceItem item = cbPlace.SelectedItem as PlaceItem;
				if (item == null)
					throw new MPOnlineException(CultureStrings.ChannelPlaceIsEmpty);
				// The name goes through the setter only when it differs. An exception from the
				// setter lands in the catch below before hall and place are touched.
				if (cbChannel.Text.Trim() != channel.ChannelName)
					channel.ChannelName = cbChannel.Text;
				channel.HallId = item.Place.ParentHall.HallId;
				channel.PlaceId = item.Place.PlaceId;
				// DialogResult is set only after every step succeeded. On an exception the message
				// box is shown and the dialog stays open.
				this.DialogResult = DialogResult.OK;
			}
			catch (Exception err)
			{
				MessageBox.Show(err.Message, CultureStrings.ErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
	}
}
