/*
 * A modal dialog for entering a product pack's price in four linked forms: unit price without VAT,
 * unit price with VAT, total sum without VAT and total sum with VAT for a given quantity. Execute
 * stores the pack, quantity and VAT flag, puts the caller's price into one field and shows the
 * dialog. Each field's TextChanged handler recomputes the other three and records itself as the
 * last edited type. The handlers share a flag so that their own writes do not start another round
 * of recalculation. After the dialog closes, Price and PriceType report the field that was edited
 * last.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data.SqlClient;
using QuaneRen.Globals;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.Forms;
using QuaneRen.MP2003.DocManager;
using QuaneRen.MP2003.Documents.Domain;
using QuaneRen.MP2003.Documents;



namespace QuaneRen.MP2003.DocManager.Forms
{
	internal class ItemPriceForm : System.Windows.Forms.Form
	{
		#region Private Members

		private System.Windows.Forms.Label lblCurrencyName;
		private QuaneRen.MP2003.Globals.Forms.MoneyTextBox ctlPrice;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.Label lblCurrencyNameVAT;
		private QuaneRen.MP2003.Globals.Forms.MoneyTextBox ctlPriceVAT;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label lblCurrencyNameSum;
		private QuaneRen.MP2003.Globals.Forms.MoneyTextBox ctlSum;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label lblCurrencyNameSumVAT;
		private QuaneRen.MP2003.Globals.Forms.MoneyTextBox ctlSumVAT;
		private System.Windows.Forms.Label label7;

		// Required designer variable.
		private System.ComponentModel.IContainer components;


		#endregion

		//---------------------------------------------------------------------------------------

		#region Construction

		public ItemPriceForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		#endregion

		//---------------------------------------------------------------------------------------

		#region Properties

		public QuaneRen.Globals.Units.Money Price
		{
			// Returns the Money of the field that matches lastPriceType, so the caller gets the
			// value in the form the user last typed.
			get
			{
				switch (lastPriceType)
				{
					case PriceType.Price:
						return ctlPrice.Money;

					case PriceType.PriceVAT:
						return ctlPriceVAT.Money;

					case PriceType.Sum:
						return ctlSum.Money;

					case PriceType.SumVAT:
						return ctlSumVAT.Money;

					default:
						throw new DocumentException("unknown price type");
				}
			}
		}

		public PriceType PriceType
		{
			get { return lastPriceType; }
		}

		#endregion

		//---------------------------------------------------------------------------------------

		#region Private Methods

		/// <summary>
		/// Основной метод для показа "как модальной" формы. Из этого диалога вернется цена (см. Price)
		/// и Yes или No.
		/// </summary>
		/// <param name="pack"></param>
		/// <param name="quantity"></param>
		/// <param name="price"></param>
		/// <param name="includeVAT"></param>
		/// <param name="lastPriceType"></param>
		/// <param name="useVAT">Если включено использование НДС</param>
		/// <returns></returns>
		public DialogResult Execute(Pack pack, Quantity quantity, Money price, bool includeVAT, PriceType lastPriceType, bool useVAT)
		{
			// The handlers read pack, quantity and useVAT, so these must be assigned before any
			// field is written below.
			this.pack = pack;
			this.quantity = quantity;
			this.useVAT = useVAT;

			// All four unit labels show Money.CurrencyName in place of the text set at design
			// time.
			lblCurrencyName.Text = Money.CurrencyName;
			lblCurrencyNameVAT.Text = Money.CurrencyName;
			lblCurrencyNameSum.Text = Money.CurrencyName;
			lblCurrencyNameSumVAT.Text = Money.CurrencyName;

			// The incoming price goes into the with-VAT field when includeVAT is true, and into
			// the without-VAT field otherwise.
			if (includeVAT)
			{
				ctlPriceVAT.Money = price;
			}
			else
			{
				ctlPrice.Money = price;
			}
			// Assigned after the price is written. If that write raises TextChanged, the handler
			// sets lastPriceType to the written field, and this line restores the caller's choice.
			this.lastPriceType = lastPriceType;

			return ShowDialog();
		}

		/// <summary>
		/// Called from the Shown handler. It selects the text in the field for the given type and
		/// focuses it, so the user can type over it at once. A value outside the four types throws.
		/// </summary>
		private void SetFocusType(PriceType priceType)
		{
			switch (priceType)
			{
				case PriceType.Price:
					ctlPrice.SelectAll();
					ctlPrice.Focus();
					break;

				case PriceType.PriceVAT:
					ctlPriceVAT.SelectAll();
					ctlPriceVAT.Focus();
					break;

				case PriceType.Sum:
					ctlSum.SelectAll();
					ctlSum.Focus();
					break;

				case PriceType.SumVAT:
					ctlSumVAT.SelectAll();
					ctlSumVAT.Focus();
					break;

				default:
					throw new ArgumentOutOfRangeException("Unknown focusType");
			}
		}

		#endregion

		//---------------------------------------------------------------------------------------

		#region Member Variables

		private Pack pack;
		private Quantity quantity;

		/// <summary>
		/// Если включено использовать ндс.
		/// </summary>
		private bool useVAT;

		/// <summary>
		/// Guard flag shared by the four TextChanged handlers. While it is false, the handlers
		/// return at once, so the values they write into the other fields are not processed again.
		/// </summary>
		private bool processPriceEvent = true;
		/// <summary>
		/// Price is the default, so the Price getter and SetFocusType still work if Execute never
		/// changes this field.
		/// </summary>
		private PriceType lastPriceType = PriceType.Price;

		#endregion


		#region Windows Form Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ItemPriceForm));
			this.lblCurrencyName = new System.Windows.Forms.Label();
			this.ctlPrice = new QuaneRen.MP2003.Globals.Forms.MoneyTextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.panel3 = new System.Windows.Forms.Panel();
			this.lblCurrencyNameVAT = new System.Windows.Forms.Label();
			this.ctlPriceVAT = new QuaneRen.MP2003.Globals.Forms.MoneyTextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.lblCurrencyNameSum = new System.Windows.Forms.Label();
			this.ctlSum = new QuaneRen.MP2003.Globals.Forms.MoneyTextBox();
			this.label5 = new System.Windows.Forms.Label();
			this.lblCurrencyNameSumVAT = new System.Windows.Forms.Label();
			this.ctlSumVAT = new QuaneRen.MP2003.Globals.Forms.MoneyTextBox();
			this.label7 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// lblCurrencyName
			// 
			this.lblCurrencyName.AutoSize = true;
			this.lblCurrencyName.Location = new System.Drawing.Point(256, 12);
			this.lblCurrencyName.Name = "lblCurrencyName";
			this.lblCurrencyName.Size = new System.Drawing.Size(24, 13);
			this.lblCurrencyName.TabIndex = 57;
			this.lblCurrencyName.Text = "грн";
			// 
			// ctlPrice
			// 
			this.ctlPrice.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.ctlPrice.Location = new System.Drawing.Point(107, 9);
			this.ctlPrice.MaxValue = ((QuaneRen.Globals.Units.Money)(resources.GetObject("ctlPrice.MaxValue")));
			this.ctlPrice.MinValue = ((QuaneRen.Globals.Units.Money)(resources.GetObject("ctlPrice.MinValue")));
			this.ctlPrice.Money = ((QuaneRen.Globals.Units.Money)(resources.GetObject("ctlPrice.Money")));
			this.ctlPrice.Name = "ctlPrice";
			this.ctlPrice.Size = new System.Drawing.Size(145, 20);
			this.ctlPrice.TabIndex = 0;
			this.ctlPrice.Text = "0";
			this.ctlPrice.TextChanged += new System.EventHandler(this.ctlPrice_TextChanged);
			// 
			// label3
			// 
			this.label3.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.label3.Location = new System.Drawing.Point(3, 9);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(98, 16);
			this.label3.TabIndex = 56;
			this.label3.Text = "Цена без НДС:";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Image = ((System.Drawing.Image)(resources.GetObject("btnCancel.Image")));
			this.btnCancel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnCancel.Location = new System.Drawing.Point(155, 125);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(125, 34);
			this.btnCancel.TabIndex = 5;
			this.btnCancel.Text = "Отменить";
			this.btnCancel.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// btnOK
			// 
			this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Image = ((System.Drawing.Image)(resources.GetObject("btnOK.Image")));
			this.btnOK.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnOK.Location = new System.Drawing.Point(3, 125);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(125, 34);
			this.btnOK.TabIndex = 4;
			this.btnOK.Text = "Принять";
			this.btnOK.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.btnOK.UseVisualStyleBackColor = true;
			// 
			// panel3
			// 
			this.panel3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panel3.Location = new System.Drawing.Point(1, 118);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(280, 2);
			this.panel3.TabIndex = 55;
			// 
			// lblCurrencyNameVAT
			// 
			this.lblCurrencyNameVAT.AutoSize = true;
			this.lblCurrencyNameVAT.Location = new System.Drawing.Point(256, 38);
			this.lblCurrencyNameVAT.Name = "lblCurrencyNameVAT";
			this.lblCurrencyNameVAT.Size = new System.Drawing.Size(24, 13);
			this.lblCurrencyNameVAT.TabIndex = 60;
			this.lblCurrencyNameVAT.Text = "грн";
			// 
			// ctlPriceVAT
			// 
			this.ctlPriceVAT.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.ctlPriceVAT.Location = new System.Drawing.Point(107, 35);
			this.ctlPriceVAT.MaxValue = ((QuaneRen.Globals.Units.Money)(resources.GetObject("ctlPriceVAT.MaxValue")));
			this.ctlPriceVAT.MinValue = ((QuaneRen.Globals.Units.Money)(resources.GetObject("ctlPriceVAT.MinValue")));
			this.ctlPriceVAT.Money = ((QuaneRen.Globals.Units.Money)(resources.GetObject("ctlPriceVAT.Money")));
			this.ctlPriceVAT.Name = "ctlPriceVAT";
			this.ctlPriceVAT.Size = new System.Drawing.Size(145, 20);
			this.ctlPriceVAT.TabIndex = 1;
			this.ctlPriceVAT.Text = "0";
			this.ctlPriceVAT.TextChanged += new System.EventHandler(this.ctlPriceVAT_TextChanged);
			// 
			// label2
			// 
			this.label2.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.label2.Location = new System.Drawing.Point(3, 35);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(98, 16);
			this.label2.TabIndex = 59;
			this.label2.Text = "Цена с НДС:";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// lblCurrencyNameSum
			// 
			this.lblCurrencyNameSum.AutoSize = true;
			this.lblCurrencyNameSum.Location = new System.Drawing.Point(256, 64);
			this.lblCurrencyNameSum.Name = "lblCurrencyNameSum";
			this.lblCurrencyNameSum.Size = new System.Drawing.Size(24, 13);
			this.lblCurrencyNameSum.TabIndex = 63;
			this.lblCurrencyNameSum.Text = "грн";
			// 
			// ctlSum
			// 
			this.ctlSum.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.ctlSum.Location = new System.Drawing.Point(107, 61);
			this.ctlSum.MaxValue = ((QuaneRen.Globals.Units.Money)(resources.GetObject("ctlSum.MaxValue")));
			this.ctlSum.MinValue = ((QuaneRen.Globals.Units.Money)(resources.GetObject("ctlSum.MinValue")));
			this.ctlSum.Money = ((QuaneRen.Globals.Units.Money)(resources.GetObject("ctlSum.Money")));
			this.ctlSum.Name = "ctlSum";
			this.ctlSum.Size = new System.Drawing.Size(145, 20);
			this.ctlSum.TabIndex = 2;
			this.ctlSum.Text = "0";
			this.ctlSum.TextChanged += new System.EventHandler(this.ctlSum_TextChanged);
			// 
			// label5
			// 
			this.label5.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.label5.Location = new System.Drawing.Point(3, 61);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(98, 16);
			this.label5.TabIndex = 62;
			this.label5.Text = "Сумма без НДС:";
			this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// lblCurrencyNameSumVAT
			// 
			this.lblCurrencyNameSumVAT.AutoSize = true;
			this.lblCurrencyNameSumVAT.Location = new System.Drawing.Point(257, 86);
			this.lblCurrencyNameSumVAT.Name = "lblCurrencyNameSumVAT";
			this.lblCurrencyNameSumVAT.Size = new System.Drawing.Size(24, 13);
			this.lblCurrencyNameSumVAT.TabIndex = 66;
			this.lblCurrencyNameSumVAT.Text = "грн";
			// 
			// ctlSumVAT
			// 
			this.ctlSumVAT.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.ctlSumVAT.Location = new System.Drawing.Point(107, 85);
			this.ctlSumVAT.MaxValue = ((QuaneRen.Globals.Units.Money)(resources.GetObject("ctlSumVAT.MaxValue")));
			this.ctlSumVAT.MinValue = ((QuaneRen.Globals.Units.Money)(resources.GetObject("ctlSumVAT.MinValue")));
			this.ctlSumVAT.Money = ((QuaneRen.Globals.Units.Money)(resources.GetObject("ctlSumVAT.Money")));
			this.ctlSumVAT.Name = "ctlSumVAT";
			this.ctlSumVAT.Size = new System.Drawing.Size(145, 20);
			this.ctlSumVAT.TabIndex = 3;
			this.ctlSumVAT.Text = "0";
			this.ctlSumVAT.TextChanged += new System.EventHandler(this.ctlSumVAT_TextChanged);
			// 
			// label7
			// 
			this.label7.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.label7.Location = new System.Drawing.Point(4, 85);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(98, 16);
			this.label7.TabIndex = 65;
			this.label7.Text = "Сумма с НДС:";
			this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// ItemPriceForm
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(284, 163);
			this.Controls.Add(this.lblCurrencyNameSumVAT);
			this.Controls.Add(this.ctlSumVAT);
			this.Controls.Add(this.label7);
			this.Controls.Add(this.lblCurrencyNameSum);
			this.Controls.Add(this.ctlSum);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.lblCurrencyNameVAT);
			this.Controls.Add(this.ctlPriceVAT);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.lblCurrencyName);
			this.Controls.Add(this.ctlPrice);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.panel3);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ItemPriceForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Цена упаковки товара";
			this.Shown += new System.EventHandler(this.ItemPriceForm_Shown);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		private void ctlPrice_TextChanged( object sender, System.EventArgs e )
		{
			// Returns when the text change comes from another handler's write.
			if (!processPriceEvent) return;
			lastPriceType = PriceType.Price;
			processPriceEvent = false;
			// An emptied box is reset to "0" before its Money is read. Because the guard is
			// already false, this write does not start the handler again.
			if ( ctlPrice.Text.Length == 0 ) {
				ctlPrice.Text = "0";
			}

			if (useVAT)
			{
				// With VAT enabled, the pack's tax group rate links the with-VAT price to the
				// price without VAT. With VAT disabled, the two prices are equal.
				ctlPriceVAT.Money = ctlPrice.Money + pack.Art.TaxGrp.TaxGrpRate;
			}
			else
			{
				ctlPriceVAT.Money = ctlPrice.Money;
			}
			// Both sums are the quantity times the matching unit price. For example, with VAT
			// disabled, a price of 10 and a quantity of 3 give 10 with VAT, and 30 for both sums.
			ctlSum.Money = quantity*ctlPrice.Money;
			ctlSumVAT.Money = quantity * ctlPriceVAT.Money;
			processPriceEvent = true;
		}


		private void ctlPriceVAT_TextChanged( object sender, System.EventArgs e )
		{
			if (!processPriceEvent) return;
			lastPriceType = PriceType.PriceVAT;
			processPriceEvent = false;
			if ( ctlPriceVAT.Text.Length == 0 ) {
				ctlPriceVAT.Text = "0";
			}
			if (useVAT)
			{
				// Removes from the with-VAT price the tax part that GetInTax computes for the
				// pack's tax group rate.
				ctlPrice.Money = ctlPriceVAT.Money - ctlPriceVAT.Money.GetInTax(pack.Art.TaxGrp.TaxGrpRate);
			}
			else
			{
				ctlPrice.Money = ctlPriceVAT.Money;
			}
			ctlSum.Money = quantity*ctlPrice.Money;
			ctlSumVAT.Money = quantity * ctlPriceVAT.Money;
			processPriceEvent = true;
		}


		private void ctlSum_TextChanged( object sender, System.EventArgs e )
		{
			if (!processPriceEvent) return;
			lastPriceType = PriceType.Sum;
			processPriceEvent = false;
			if ( ctlSum.Text.Length == 0 ) {
				ctlSum.Text = "0";
			}
			if (useVAT)
			{
				// Works like the unit-price handler, but on the totals.
				ctlSumVAT.Money = ctlSum.Money + pack.Art.TaxGrp.TaxGrpRate;
			}
			else
			{
				ctlSumVAT.Money = ctlSum.Money;
			}
			// Unit prices are found by dividing the sums by the quantity. For example, a sum of 30
			// and a quantity of 3 give a price of 10.
			ctlPrice.Money = ctlSum.Money/quantity;
			ctlPriceVAT.Money = ctlSumVAT.Money/quantity;

			processPriceEvent = true;
		}

		private void ctlSumVAT_TextChanged( object sender, System.EventArgs e )
		{
			if (!processPriceEvent) return;
			lastPriceType = PriceType.SumVAT;
			processPriceEvent = false;
			if ( ctlSumVAT.Text.Length == 0 ) {
				ctlSumVAT.Text = "0";
			}
			if (useVAT)
			{
				// Takes the sum without VAT from the with-VAT total, removing the tax part as the
				// price handler does.
				ctlSum.Money = ctlSumVAT.Money - ctlSumVAT.Money.GetInTax(pack.Art.TaxGrp.TaxGrpRate);
			}
			else
			{
				ctlSum.Money = ctlSumVAT.Money;
			}
			ctlPrice.Money = ctlSum.Money/quantity;
			ctlPriceVAT.Money = ctlSumVAT.Money/quantity;

			processPriceEvent = true;
		}

		/// <summary>
		/// Runs once the dialog is on screen, which lets the focus move to the field matching the
		/// caller's last price type.
		/// </summary>
		private void ItemPriceForm_Shown(object sender, EventArgs e)
		{
			SetFocusType(lastPriceType);
		}
	}
}
