/*
 * Edits hall places (tables) in a modal dialog that has two entry points. Add binds the
 * print-scheme list, shows the form and, on OK, builds a list of places with consecutive numbers.
 * Modify fills the fields from an existing place and, on OK, writes them back into that same
 * object. OK closes the form only after Verify passes. Verify checks each number field, the view
 * type, the picture and the print scheme, and asks the domain whether each place number is taken.
 * ReadPlace then turns the fields into a PlaceInfo.
 */
namespace QuaneRen.MP2003.SAManager.GUI.ChildForms
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Windows.Forms;
	using QuaneRen.MP2003.SAManager.Domain;

	/// <summary>
	/// Окно столика зала (открывается окном UpdateHallForm): номер, имя, положение и размер на
	/// плане, вид (квадратный, круглый), размер шрифта, картинка, схема печати. При добавлении —
	/// сразу несколько столиков с номерами подряд, по одному ряду на плане.
	/// </summary>
	public class UpdatePlaceForm : Form
	{
		private IUpdatePlaceFormDomain domain;
		/// <summary>
		/// Converts between the image shown in lblPicture and the byte array kept in PlacePicture.
		/// </summary>
		private GUI.ImageConverter imageConverter = new GUI.ImageConverter();
		/// <summary>
		/// Stays null while adding; Modify sets it, and Verify passes it to every PlaceIdIsUsed
		/// call.
		/// </summary>
		private PlaceInfo modifiedPlace;
		private int hallId;

		private TextBox tbPlaceId;
		private TextBox tbPlaceName;
		private TextBox tbQuantity;
		private TextBox tbX;
		private TextBox tbY;
		private TextBox tbSizeX;
		private TextBox tbSizeY;
		private TextBox tbFontSize;
		private ComboBox cbViewType;
		private CheckBox cbUsePicture;
		private Label lblPicture;
		private Button btnChoosePicture;
		private CheckBox cbUsePrnScheme;
		private ComboBox cbPrnScheme;
		/// <summary>
		/// Kept as a field so that Modify can hide it with tbQuantity; Verify uses
		/// tbQuantity.Visible to tell adding from editing.
		/// </summary>
		private Label lblQuantity;

		public UpdatePlaceForm(Form owner, IUpdatePlaceFormDomain domain)
		{
			this.domain = domain;
			Owner = owner;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			int y = 10;
			tbPlaceId = AddField("Номер", ref y);
			tbPlaceName = AddField("Имя", ref y);
			tbPlaceName.Width = 200;
			lblQuantity = new Label();
			tbQuantity = AddField("Количество", ref y, lblQuantity);
			tbQuantity.Text = "1";
			tbX = AddField("X", ref y);
			tbY = AddField("Y", ref y);
			tbSizeX = AddField("Ширина", ref y);
			tbSizeY = AddField("Высота", ref y);
			tbFontSize = AddField("Размер шрифта", ref y);
			tbX.Text = tbY.Text = "0";
			tbSizeX.Text = tbSizeY.Text = "50";
			tbFontSize.Text = "8";

			cbViewType = new ComboBox();
			cbViewType.DropDownStyle = ComboBoxStyle.DropDownList;
			cbViewType.Items.Add(UIResourceManager.GetString(6765));
			cbViewType.Items.Add(UIResourceManager.GetString(6766));
			AddRow("Вид", cbViewType, ref y);

			cbUsePicture = new CheckBox();
			cbUsePicture.Text = "Картинка";
			cbUsePicture.Location = new Point(10, y);
			cbUsePicture.CheckedChanged += delegate { lblPicture.Enabled = btnChoosePicture.Enabled = cbUsePicture.Checked; };
			btnChoosePicture = new Button();
			btnChoosePicture.Text = "...";
			btnChoosePicture.Location = new Point(120, y);
			btnChoosePicture.Width = 30;
			btnChoosePicture.Enabled = false;
			btnChoosePicture.Click += new EventHandler(btnChoosePicture_Click);
			lblPicture = new Label();
			lblPicture.Location = new Point(160, y);
			lblPicture.Size = new Size(64, 64);
			lblPicture.BorderStyle = BorderStyle.FixedSingle;
			lblPicture.Enabled = false;
			Controls.AddRange(new Control[] { cbUsePicture, btnChoosePicture, lblPicture });
			y += 72;

			cbUsePrnScheme = new CheckBox();
			cbUsePrnScheme.Text = "Схема печати";
			cbUsePrnScheme.Location = new Point(10, y);
			cbPrnScheme = new ComboBox();
			cbPrnScheme.DropDownStyle = ComboBoxStyle.DropDownList;
			cbPrnScheme.Location = new Point(120, y);
			cbPrnScheme.Width = 200;
			cbPrnScheme.Enabled = false;
			cbUsePrnScheme.CheckedChanged += delegate { cbPrnScheme.Enabled = cbUsePrnScheme.Checked; };
			Controls.AddRange(new Control[] { cbUsePrnScheme, cbPrnScheme });
			y += 34;

			Button okButton = new Button();
			okButton.Text = "OK";
			okButton.Location = new Point(164, y);
			okButton.Click += new EventHandler(okButton_Click);
			Button cancelButton = new Button();
			cancelButton.Text = "Отмена";
			cancelButton.Location = new Point(245, y);
			cancelButton.DialogResult = DialogResult.Cancel;
			Controls.AddRange(new Control[] { okButton, cancelButton });
			AcceptButton = okButton;
			CancelButton = cancelButton;

			ClientSize = new Size(335, y + 34);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
		}

		private TextBox AddField(string caption, ref int y)
		{
			return AddField(caption, ref y, new Label());
		}

		private TextBox AddField(string caption, ref int y, Label label)
		{
			TextBox box = new TextBox();
			box.Width = 80;
			AddRow(caption, box, ref y, label);
			return box;
		}

		private void AddRow(string caption, Control control, ref int y)
		{
			AddRow(caption, control, ref y, new Label());
		}

		/// <summary>
		/// Rows are 28 pixels apart, and each label sits 3 pixels lower to line up with its
		/// control.
		/// </summary>
		private void AddRow(string caption, Control control, ref int y, Label label)
		{
			label.Text = caption;
			label.Location = new Point(10, y + 3);
			label.AutoSize = true;
			control.Location = new Point(120, y);
			Controls.Add(label);
			Controls.Add(control);
			y += 28;
		}

		/// <summary>
		/// Must run before Modify sets SelectedValue, so that the value has bound rows to match.
		/// </summary>
		private void BindPrnSchemes()
		{
			cbPrnScheme.DisplayMember = domain.PrnSchemeNameColumnName;
			cbPrnScheme.ValueMember = domain.PrnSchemeIdColumnName;
			cbPrnScheme.DataSource = domain.PrnSchemeSource;
		}

		/// <summary>Новые столики зала hallId: по окну — один или несколько с номерами подряд.</summary>
		public DialogResult Add(int hallId, out List<PlaceInfo> places)
		{
			this.hallId = hallId;
			Text = UIResourceManager.GetString(6763);
			BindPrnSchemes();
			cbViewType.SelectedIndex = 0;
			// Binding selects the first scheme, so the index is reset to leave the list empty
			// until the user picks one.
			cbPrnScheme.SelectedIndex = -1;
			places = null;
			DialogResult result = ShowDialog();
			if (result == DialogResult.OK)
			{
				places = new List<PlaceInfo>();
				// These parses don't fail here, because OK sets the result only after Verify has
				// accepted every field.
				int quantity = int.Parse(tbQuantity.Text.Trim());
				PlaceInfo first = ReadPlace(new PlaceInfo());
				// Example: number 5, X 0, width 50 and quantity 3 give numbers 5, 6 and 7 at X 0,
				// 60 and 120, each cloned from the first.
				for (int i = 0; i < quantity; i++)
				{
					PlaceInfo place = first.Clone();
					place.PlaceId = first.PlaceId + i;
					place.PlaceX = first.PlaceX + i * (first.PlaceSizeX + 10);
					// Only a batch appends the number, so name T gives T 5 and T 6; a single place
					// keeps the name as typed.
					if (quantity > 1)
						place.PlaceName = first.PlaceName + " " + place.PlaceId;
					places.Add(place);
				}
			}
			return result;
		}

		/// <summary>Правит переданный столик; по OK он изменён (тот же экземпляр).</summary>
		public DialogResult Modify(ref PlaceInfo place)
		{
			modifiedPlace = place;
			hallId = place.HallId;
			Text = UIResourceManager.GetString(6764);
			lblQuantity.Visible = tbQuantity.Visible = false;
			BindPrnSchemes();
			tbPlaceId.Text = place.PlaceId.ToString();
			tbPlaceName.Text = place.PlaceName;
			tbX.Text = place.PlaceX.ToString();
			tbY.Text = place.PlaceY.ToString();
			tbSizeX.Text = place.PlaceSizeX.ToString();
			tbSizeY.Text = place.PlaceSizeY.ToString();
			tbFontSize.Text = place.PlaceFontSize.ToString();
			// The list index is the enum's numeric value, so the items must stay in enum order;
			// ReadPlace casts back the same way.
			cbViewType.SelectedIndex = (int)place.PlaceViewType;
			if (place.PlacePicture != null)
			{
				cbUsePicture.Checked = true;
				lblPicture.Image = imageConverter.BytesToImage(place.PlacePicture);
			}
			cbUsePrnScheme.Checked = place.PrnSchemeId.HasValue;
			if (place.PrnSchemeId.HasValue)
				cbPrnScheme.SelectedValue = place.PrnSchemeId.Value;
			DialogResult result = ShowDialog();
			if (result == DialogResult.OK)
				ReadPlace(place);
			return result;
		}

		private PlaceInfo ReadPlace(PlaceInfo place)
		{
			place.HallId = hallId;
			place.PlaceId = int.Parse(tbPlaceId.Text.Trim());
			place.PlaceName = tbPlaceName.Text.Trim();
			place.PlaceX = int.Parse(tbX.Text.Trim());
			place.PlaceY = int.Parse(tbY.Text.Trim());
			place.PlaceSizeX = int.Parse(tbSizeX.Text.Trim());
			place.PlaceSizeY = int.Parse(tbSizeY.Text.Trim());
			place.PlaceFontSize = int.Parse(tbFontSize.Text.Trim());
			place.PlaceViewType = (PlaceViewType)cbViewType.SelectedIndex;
			// Unchecking the box drops the picture even while lblPicture still shows it.
			place.PlacePicture = cbUsePicture.Checked ? imageConverter.ImageToBytes(lblPicture.Image) : null;
			place.PrnSchemeId = cbUsePrnScheme.Checked ? (int?)Convert.ToInt32(cbPrnScheme.SelectedValue) : null;
			return place;
		}

		/// <summary>Поле — целое не меньше нуля (размеры, количество — больше нуля).</summary>
		private bool CheckNumber(TextBox box, int emptyText, int wrongText, bool positive)
		{
			string text = box.Text.Trim();
			int value;
			string message = null;
			// Empty text and bad text give different messages; 0 passes unless positive is set.
			if (text.Length == 0)
				message = UIResourceManager.GetString(emptyText);
			else if (!int.TryParse(text, out value) || value < 0 || (positive && value == 0))
				message = UIResourceManager.GetString(wrongText);
			if (message == null)
				return true;
			SAMessage.ShowInformation(this, message);
			box.Focus();
			return false;
		}

		private bool Verify()
		{
			if (!CheckNumber(tbPlaceId, 6750, 6751, false))
				return false;
			if (tbPlaceName.Text.Trim().Length == 0)
			{
				SAMessage.ShowInformation(this, UIResourceManager.GetString(6752));
				tbPlaceName.Focus();
				return false;
			}
			if (tbQuantity.Visible && !CheckNumber(tbQuantity, 6770, 6771, true))
				return false;
			if (!CheckNumber(tbX, 6753, 6754, false) || !CheckNumber(tbY, 6755, 6756, false)
				|| !CheckNumber(tbSizeX, 6757, 6758, true) || !CheckNumber(tbSizeY, 6759, 6760, true)
				|| !CheckNumber(tbFontSize, 6768, 6769, true))
				return false;
			if (cbViewType.SelectedIndex < 0)
			{
				SAMessage.ShowInformation(this, UIResourceManager.GetString(6761));
				return false;
			}
			if (cbUsePicture.Checked && lblPicture.Image == null)
			{
				SAMessage.ShowInformation(this, UIResourceManager.GetString(6762));
				return false;
			}
			if (cbUsePrnScheme.Checked && cbPrnScheme.SelectedValue == null)
			{
				SAMessage.ShowInformation(this, UIResourceManager.GetString(6772));
				return false;
			}
			// With number 5 and quantity 3, each of 5, 6 and 7 is checked, so no place of the
			// batch takes a used number.
			int placeId = int.Parse(tbPlaceId.Text.Trim());
			int quantity = tbQuantity.Visible ? int.Parse(tbQuantity.Text.Trim()) : 1;
			for (int i = 0; i < quantity; i++)
			{
				if (domain.PlaceIdIsUsed(placeId + i, modifiedPlace))
				{
					SAMessage.ShowInformation(this, UIResourceManager.GetString(6767));
					tbPlaceId.Focus();
					return false;
				}
			}
			return true;
		}

		private void okButton_Click(object sender, EventArgs e)
		{
			if (Verify())
				DialogResult = DialogResult.OK;
		}

		private void btnChoosePicture_Click(object sender, EventArgs e)
		{
			OpenFileDialog dlgOpen = new OpenFileDialog();
			dlgOpen.Filter = "Image files(*.gif;*.jpg;*.jpeg;*.bmp;*.png)|*.gif;*.jpg;*.jpeg;*.bmp;*.png";
			dlgOpen.InitialDirectory = Consts.HallPicPath;
			dlgOpen.RestoreDirectory = true;
			if (dlgOpen.ShowDialog() == DialogResult.OK)
				lblPicture.Image = Image.FromFile(dlgOpen.FileName);
		}
	}
}
