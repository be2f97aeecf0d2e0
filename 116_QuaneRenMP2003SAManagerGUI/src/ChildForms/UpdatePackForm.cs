/*
 * Edits one pack of an article at one price level in a modal dialog, for either a new pack or a
 * stored one, and saves it through the pack domain taken from the main domain. The constructor
 * binds the unit list, the barcode-mask list and the barcode list, then fills the fields from the
 * stored pack or from defaults. The barcode buttons open child dialogs or delete through the
 * domain. OK validates the fields, converts them to stored units (quantity in thousandths, prices
 * times 100) and calls add or modify before the dialog closes.
 */
using System;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using QuaneRen.MP2003.SAManager.Domain;
using PackKeys = QuaneRen.MP2003.SAManager.GUI.Consts.ResourceKeys.UpdatePackForm;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms
{
	/// <summary>
	/// Окно упаковки товара: наименование, единица, количество, маска штрихкода, цена на уровне
	/// цен окна товара и штрихкоды. Изменения остаются в окне товара до его сохранения.
	/// </summary>
	public class UpdatePackForm : Form
	{
		private readonly IUpdatePackFormDomain mainDomain;
		private readonly IUpdatePackFormPackDomain packDomain;
		private readonly UserActionType userAction;
		private readonly int currentArtId;
		private readonly int currentPackId;
		private readonly int currentPrcLevelId;
		/// <summary>
		/// Read from the stored pack and copied unchanged into the saved info; no control edits it,
		/// so a new pack keeps false.
		/// </summary>
		private bool isDefault;
		/// <summary>
		/// Rows shown by the barcode list; VerifyValuesOfUIElements refuses to save while the view
		/// has no rows.
		/// </summary>
		private DataView exBarcSource;

		private TextBox packNameTextBox = new TextBox();
		private ComboBox unitComboBox = new ComboBox();
		private TextBox quantTextBox = new TextBox();
		private ComboBox barcComboBox = new ComboBox();
		private TextBox priceTextBox = new TextBox();
		private TextBox minPriceTextBox = new TextBox();
		private ListBox exBarcListBox = new ListBox();
		private Button addExBarcButton = new Button();
		private Button modifyExBarcButton = new Button();
		private Button deleteExBarcButton = new Button();
		private Button okButton = new Button();
		private Button cancelButton = new Button();

		public UpdatePackForm(Form owner, UserActionType action, IUpdatePackFormDomain mainDomain, int artId, int packId, int prcLevelId)
		{
			// InitializeComponent runs first, so its StartPosition.Manual is already set when
			// Location is placed 30,30 pixels inside the owner.
			InitializeComponent();
			this.Owner = owner;
			this.Location = owner.PointToScreen(new Point(30, 30));
			this.userAction = action;
			this.mainDomain = mainDomain;
			this.packDomain = mainDomain.IPackDomain;
			this.currentArtId = artId;
			this.currentPackId = packId;
			this.currentPrcLevelId = prcLevelId;
			this.Text = UIResourceManager.GetString(action == UserActionType.ADD
				? (int)PackKeys.AddPackFormCaptionText : (int)PackKeys.ModifyPackFormCaptionText);

			// Both lists start with nothing selected (see BindList), so a unit and a mask must be
			// picked before OK passes.
			BindList(unitComboBox, packDomain.GetUnits(), "UNITID", "UNITNAME");
			BindList(barcComboBox, packDomain.GetBarcs(), "BARCID", "BARCNAME");
			exBarcSource = packDomain.GetExBarcSource(packId);
			exBarcListBox.DisplayMember = "EXBARCBODY";
			exBarcListBox.ValueMember = "EXBARCID";
			exBarcListBox.DataSource = exBarcSource;

			PackEditInfo info = action == UserActionType.ADD ? null : packDomain.GetPackInfo(packId, prcLevelId);
			if (info != null)
			{
				isDefault = info.IsDefault;
				packNameTextBox.Text = info.PackName;
				if (info.UnitId.HasValue)
					unitComboBox.SelectedValue = info.UnitId.Value;
				if (info.BarcId.HasValue)
					barcComboBox.SelectedValue = info.BarcId.Value;
				// The stored quantity is in thousandths: 1500 shows as 1.5, in the current culture
				// so that TryParse reads it back the same way.
				quantTextBox.Text = (info.PackQuant / 1000m).ToString(CultureInfo.CurrentCulture);
				// Stored prices are divided by 100 for display, so 1250 shows as 12.5; a missing
				// price leaves the box empty, which ReadPrice rejects on OK.
				priceTextBox.Text = info.PackPrice.HasValue ? (info.PackPrice.Value / 100).ToString(CultureInfo.CurrentCulture) : "";
				minPriceTextBox.Text = info.PackMinPrice.HasValue ? (info.PackMinPrice.Value / 100).ToString(CultureInfo.CurrentCulture) : "";
			}
			else
			{
				// New pack defaults: quantity 1 and minimum price 0, while the price stays empty
				// and has to be typed.
				quantTextBox.Text = 1m.ToString(CultureInfo.CurrentCulture);
				minPriceTextBox.Text = 0m.ToString(CultureInfo.CurrentCulture);
			}
		}

		/// <summary>
		/// The members are set while the source is null and the source is bound last; SelectedIndex
		/// -1 then clears the first row that binding selects.
		/// </summary>
		private static void BindList(ComboBox comboBox, DataTable source, string valueMember, string displayMember)
		{
			comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			comboBox.DataSource = null;
			comboBox.ValueMember = valueMember;
			comboBox.DisplayMember = displayMember;
			comboBox.DataSource = source;
			comboBox.SelectedIndex = -1;
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.ClientSize = new Size(420, 360);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.StartPosition = FormStartPosition.Manual;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			int y = 12;
			AddRow("Наименование", packNameTextBox, ref y);
			AddRow("Единица", unitComboBox, ref y);
			AddRow("Количество", quantTextBox, ref y);
			AddRow("Маска штрихкода", barcComboBox, ref y);
			AddRow("Цена", priceTextBox, ref y);
			AddRow("Мин. цена", minPriceTextBox, ref y);
			Label exBarcLabel = new Label();
			exBarcLabel.Text = "Штрихкоды";
			exBarcLabel.Location = new Point(12, y + 3);
			exBarcLabel.AutoSize = true;
			this.Controls.Add(exBarcLabel);
			exBarcListBox.Location = new Point(130, y);
			exBarcListBox.Size = new Size(180, 108);
			exBarcListBox.DoubleClick += delegate { ModifyExBarc(); };
			this.Controls.Add(exBarcListBox);
			AddButton(addExBarcButton, "Добавить", new Point(320, y), delegate { AddExBarc(); });
			AddButton(modifyExBarcButton, "Изменить", new Point(320, y + 30), delegate { ModifyExBarc(); });
			AddButton(deleteExBarcButton, "Удалить", new Point(320, y + 60), delegate { DeleteExBarc(); });
			AddButton(okButton, "OK", new Point(230, 320), okButton_Click);
			AddButton(cancelButton, "Отмена", new Point(320, 320), delegate { this.DialogResult = DialogResult.Cancel; });
			this.AcceptButton = okButton;
			this.CancelButton = cancelButton;
			this.ResumeLayout(false);
		}

		/// <summary>
		/// The label sits 3 pixels lower than its control to line up the text; six rows from y 12
		/// end at 192, where the barcode list and its buttons (192, 222, 252) go.
		/// </summary>
		private void AddRow(string text, Control control, ref int y)
		{
			Label label = new Label();
			label.Text = text;
			label.Location = new Point(12, y + 3);
			label.AutoSize = true;
			this.Controls.Add(label);
			control.Location = new Point(130, y);
			control.Width = 270;
			this.Controls.Add(control);
			y += 30;
		}

		private void AddButton(Button button, string text, Point location, EventHandler click)
		{
			button.Text = text;
			button.Location = location;
			button.Size = new Size(85, 24);
			button.Click += click;
			this.Controls.Add(button);
		}

		#region Barcodes

		private void AddExBarc()
		{
			try
			{
				// Id -1 asks the barcode dialog for a new barcode of the current pack; an
				// exception is logged and shown, and the pack form stays open.
				UpdateExBarcForm form = new UpdateExBarcForm(this, UserActionType.Add, mainDomain.IUpdateExBarcFormDomain, -1, currentPackId);
				form.ShowInTaskbar = false;
				form.ShowDialog();
			}
			catch (Exception exc)
			{
				SAMessage.ShowAndLogApplicationErrorEx(this, UIResourceManager.GetString((int)PackKeys.ExBarcWasNotAddedOrModifiedMessageText), exc);
			}
		}

		private void ModifyExBarc()
		{
			// Nothing is selected when the list is empty, so the double-click and the button do
			// nothing then.
			DataRowView row = exBarcListBox.SelectedItem as DataRowView;
			if (row == null)
				return;
			try
			{
				UpdateExBarcForm form = new UpdateExBarcForm(this, UserActionType.Modify, mainDomain.IUpdateExBarcFormDomain,
					(int)row["EXBARCID"], currentPackId);
				form.ShowInTaskbar = false;
				form.ShowDialog();
			}
			catch (Exception exc)
			{
				SAMessage.ShowAndLogApplicationErrorEx(this, UIResourceManager.GetString((int)PackKeys.ExBarcWasNotAddedOrModifiedMessageText), exc);
			}
		}

		private void DeleteExBarc()
		{
			DataRowView row = exBarcListBox.SelectedItem as DataRowView;
			if (row != null)
				packDomain.DeleteExBarc((int)row["EXBARCID"]);
		}

		#endregion

		/// <summary>
		/// Проверяет окно: единица выбрана, количество больше нуля и не более трёх знаков после
		/// запятой, цены не отрицательны и не более трёх знаков после запятой, есть штрихкод.
		/// </summary>
		private bool VerifyValuesOfUIElements(out PackEditInfo info)
		{
			// info stays null on every failed check; the checks run in field order and stop at the
			// first message shown.
			info = null;
			if (unitComboBox.SelectedIndex < 0)
				return Fail(PackKeys.UnitWasNotSelectedMessageText);
			decimal quant;
			if (quantTextBox.Text.Trim().Length == 0)
				return Fail(PackKeys.PackQuantityValueWasNotEnteredMessageText);
			if (!decimal.TryParse(quantTextBox.Text.Trim(), NumberStyles.Number, CultureInfo.CurrentCulture, out quant))
				return Fail(PackKeys.PackQuantityValueIsNotInRangeAllowableIntegrValuesMessageText);
			// The upper bound keeps quant * 1000 inside int for the cast below, so at most
			// 2147483.647 is accepted.
			if (quant <= 0 || quant * 1000 > int.MaxValue)
				return Fail(PackKeys.PackQuantityValueIsNotInRangeAllowableValuesMessageText);
			// Only values with more than three decimals change when rounded: 1.2341 becomes 1.234
			// and is rejected, while 1.234 passes.
			if (decimal.Round(quant, 3) != quant)
				return Fail(PackKeys.PackQuantityHasMoreThanThreeDigitsAfterSeparatorMessageText);
			if (barcComboBox.SelectedIndex < 0)
				return Fail(PackKeys.BarcWasNotSelectedMessageText);
			decimal? price;
			if (!ReadPrice(priceTextBox, PackKeys.PackPriceIsEmptyMessgeText, PackKeys.PackPriceValueIsNotInRangeAllowableValuesMessageText,
				PackKeys.PackPriceHasMoreThanThreeDigitsAfterSeparatorMessageText, out price))
				return false;
			decimal? minPrice;
			if (!ReadPrice(minPriceTextBox, PackKeys.PackMinPriceFieldIsEmptyMessgeText, PackKeys.PackMinPriceValueIsNotInRangeAllowableValuesMessageText,
				PackKeys.PackMinPriceHasMoreThanThreeDigitsAfterSeparatorMessageText, out minPrice))
				return false;
			// Checked after all the values, so a pack without a barcode is refused even when every
			// field is valid.
			if (exBarcSource.Count == 0)
				return Fail(PackKeys.PackHasNotGotAnyExbarcMessageText);

			info = new PackEditInfo();
			info.PackId = currentPackId;
			info.ArtId = currentArtId;
			info.PrcLevelId = currentPrcLevelId;
			info.IsDefault = isDefault;
			info.PackName = packNameTextBox.Text.Trim();
			info.UnitId = (int)unitComboBox.SelectedValue;
			info.BarcId = (int)barcComboBox.SelectedValue;
			// A typed 1.5 becomes 1500; the checks above keep the product whole and inside int.
			info.PackQuant = (int)(quant * 1000);
			// PACKPRC holds kopecks (the price is typed in roubles).
			info.PackPrice = price * 100;
			// A typed 12.5 becomes 1250; three decimals are allowed, so 12.345 is stored as
			// 1234.5.
			info.PackMinPrice = minPrice * 100;
			return true;
		}

		private bool ReadPrice(TextBox textBox, PackKeys empty, PackKeys range, PackKeys digits, out decimal? value)
		{
			value = null;
			string text = textBox.Text.Trim();
			if (text.Length == 0)
				return Fail(empty);
			decimal price;
			// Zero passes; text that doesn't parse in the current culture, a negative value or a
			// value above 9999999999999 gets the range message.
			if (!decimal.TryParse(text, NumberStyles.Number, CultureInfo.CurrentCulture, out price) || price < 0 || price > 9999999999999m)
				return Fail(range);
			if (decimal.Round(price, 3) != price)
				return Fail(digits);
			value = price;
			return true;
		}

		private bool Fail(PackKeys key)
		{
			SAMessage.ShowInformation(this, UIResourceManager.GetString((int)key));
			return false;
		}

		private void okButton_Click(object sender, EventArgs e)
		{
			PackEditInfo info;
			if (!VerifyValuesOfUIElements(out info))
				return;
			try
			{
				// The dialog closes with OK only after the domain call returns; a
				// ServerPolicyException shows a warning and leaves the form open for another try.
				if (userAction == UserActionType.ADD)
					packDomain.IAdd.AddPack(info);
				else
					packDomain.IModify.ModifyPack(info);
				this.DialogResult = DialogResult.OK;
			}
			catch (ServerPolicyException spe)
			{
				SAMessage.ShowAndLogServerPolicyWarning(this, spe);
			}
		}
	}
}
