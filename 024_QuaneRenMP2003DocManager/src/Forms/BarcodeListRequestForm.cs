/*
 * Dialog for a barcode request's pack name, quantity in pack and price with VAT. It is used to
 * create a new request, to edit one, or to view one read-only. The request is held in a field and
 * written only on OK, after validation, so cancelling leaves it unchanged.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using QuaneRen.Globals.Forms;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.Documents.Domain;

namespace QuaneRen.MP2003.DocManager.Forms
{
	/// <summary>
	/// Заявка на штрих-код упаковки: название упаковки, количество в ней и цена с НДС.
	/// </summary>
	internal class BarcodeListRequestForm : Form
	{
		private TextBox ctlPackName, ctlQuantityInPack, ctlPrice;
		private Button btnOK, btnCancel;
		private BarcodeRequest request;

		public BarcodeListRequestForm()
		{
			InitializeComponent();
		}

		public BarcodeRequest BarcodeRequest
		{
			get { return request; }
		}

		public DialogResult CreateRequest()
		{
			return Execute(BarcodeRequest.Create(Program.UserSession), false);
		}

		public DialogResult EditRequest(BarcodeRequest request)
		{
			return Execute(request, false);
		}

		public DialogResult ViewRequest(BarcodeRequest request)
		{
			return Execute(request, true);
		}

		private DialogResult Execute(BarcodeRequest request, bool readOnly)
		{
			this.request = request;
			ctlPackName.Text = request.PackName;
			ctlQuantityInPack.Text = request.QuantityInPack.ToString();
			ctlPrice.Text = request.PackPriceVAT.ToString();
			// In view mode the fields are read-only and the OK button is hidden, so the dialog can
			// only be closed.
			ctlPackName.ReadOnly = ctlQuantityInPack.ReadOnly = ctlPrice.ReadOnly = readOnly;
			btnOK.Visible = !readOnly;
			btnCancel.Text = readOnly ? CultureStrings.CloseLabel : CultureStrings.CancelLabel;
			return ShowDialog();
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			int quantity;
			decimal price;
			if (ctlPackName.Text.Trim().Length == 0)
			{
				MPMessage.ShowWarning(CultureStrings.PackNameIsEmpty);
				return;
			}
			// The quantity must be a positive integer: "0", "-3" and "2.5" each show a warning and
			// keep the dialog open.
			if (!int.TryParse(ctlQuantityInPack.Text, out quantity) || quantity <= 0)
			{
				MPMessage.ShowWarning(CultureStrings.InvalidQuantityInPack);
				return;
			}
			// An unparsable price is taken as 0 rather than rejected. Parsing uses the current
			// culture, so the decimal separator must be the user's own.
			if (!decimal.TryParse(ctlPrice.Text, out price))
				price = 0;
			request.PackName = ctlPackName.Text.Trim();
			request.QuantityInPack = quantity;
			request.PackPriceVAT = new Money(price);
			// Setting DialogResult here is what makes ShowDialog return OK. The OK button has no
			// DialogResult of its own, so a failed check leaves the dialog open.
			DialogResult = DialogResult.OK;
			Close();
		}

		/// <summary>
		/// The label sits 3 pixels lower than its text box so their text lines up; the method
		/// returns the box.
		/// </summary>
		private TextBox AddField(string caption, int top, string name)
		{
			Label label = new Label();
			label.Location = new Point(12, top + 3);
			label.Size = new Size(120, 20);
			label.Text = caption;
			TextBox box = new TextBox();
			box.Location = new Point(140, top);
			box.Size = new Size(180, 20);
			box.Name = name;
			Controls.Add(label);
			Controls.Add(box);
			return box;
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.ctlPackName = AddField("Упаковка:", 12, "ctlPackName");
			this.ctlQuantityInPack = AddField("Количество:", 42, "ctlQuantityInPack");
			this.ctlPrice = AddField("Цена с НДС:", 72, "ctlPrice");
			this.btnOK = new Button();
			this.btnOK.Location = new Point(164, 108);
			this.btnOK.Size = new Size(75, 23);
			this.btnOK.Text = "OK";
			this.btnOK.Name = "btnOK";
			this.btnOK.Click += new EventHandler(this.btnOK_Click);
			this.btnCancel = new Button();
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new Point(245, 108);
			this.btnCancel.Size = new Size(75, 23);
			this.btnCancel.Name = "btnCancel";
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new Size(334, 143);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "BarcodeListRequestForm";
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Заявка на штрих-код";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
