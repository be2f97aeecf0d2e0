/*
 * Shows a product's composition card in a read-only modal dialog and lets the user print it.
 * Execute stores the product, InitControls fills the header and technology fields and wraps each
 * loaded ingredient with the current portion count, then the dialog opens. Editing the portion
 * count pushes the new count into every wrapper, repaints the grid and re-sums the total weight
 * label. Printing needs a selected area, which is kept in the area text box's Tag.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using QuaneRen.Globals;
using QuaneRen.Globals.Forms;

using QuaneRen.MP2003.Documents;
using QuaneRen.MP2003.Documents.Domain;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.Forms;
using QuaneRen.MP2003.DocManager.Reports;
using QuaneRen.MP2003.DocManager.Wrappers;

using CultureStrings = QuaneRen.MP2003.DocManager.CultureStrings;

namespace QuaneRen.MP2003.DocManager.Forms
{
	public class ComposCardForm : Form
	{
		/// <summary>
		/// Set by Execute before InitControls runs; every handler reads it, so the form must be
		/// opened through Execute.
		/// </summary>
		Art art;

		private System.ComponentModel.IContainer components;
		private Panel panelBottom;
		private Button btnCancel;
		private Panel panelTop;
		private Panel panelMid;
		private TabControl tabControl;
		private TabPage tabPageIngr;
		private TabPage tabPageProduction;
		private DataGridView ctlComposIngr;
		private BindingSource composIngrBiSource;
		private Label label6;
		private TextBox ctlTaste;
		private Label label7;
		private TextBox ctlMenuWeight;
		private TextBox ctlApperarence;
		private Label label8;
		private TextBox ctlNormMB;
		private Label label9;
		private TextBox ctlNormFX;
		private Label label10;
		private TextBox ctlComment;
		private Label label11;
		private TextBox ctlFeature;
		private Label label12;
		private TextBox ctlProduction;
		private Label label13;
		private GroupBox groupBox2;
		private Button btnPrint;
		private FramedComboBox ctlPrintType;
		private TextBox ctlCardDate;
		private Label label5;
		private IntTextBox ctlPortionCount;
		private Label label4;
		private Button btnSelectSArea;
		private TextBox ctlCardNum;
		private TextBox ctlSArea;
		private TextBox ctlArtName;
		private Label label3;
		private Label label2;
		private Label label1;
		private Label lblTotalWeight;
		private DataGridViewTextBoxColumn colIngrName;
		private DataGridViewTextBoxColumn colGrossWeight;
		private DataGridViewTextBoxColumn colNetWeight;
		private DataGridViewTextBoxColumn colUnitName;
		private DataGridViewTextBoxColumn colWeight;

		public ComposCardForm()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Blocks until the dialog closes; a null product is rejected before any control is filled.
		/// </summary>
		public void Execute(Art art)
		{
			if (art == null)
				throw new ArgumentNullException("art");

			this.art = art;
			InitControls();

			ShowDialog();
		}

		private void InitControls()
		{
			// Index 0 is what GetPrintType maps to the calculation print type.
			ctlPrintType.SelectedIndex = 0;
			ctlArtName.Text    = art.ArtName;
			ctlCardNum.Text    = art.ComposCard.CardNum;
			ctlCardDate.Text   = art.ComposCard.CardDate.ToString("dd.MM.yyyy");
			ctlMenuWeight.Text = art.ComposCard.MenuWeight;
			ctlTaste.Text      = art.ComposCard.Taste;
			ctlApperarence.Text= art.ComposCard.Appearence;
			ctlNormMB.Text     = art.ComposCard.NormMB;
			ctlNormFX.Text     = art.ComposCard.NormFX;
			ctlComment.Text    = art.ComposCard.Comment;
			ctlFeature.Text    = art.ComposCard.Feature;
			ctlProduction.Text = art.ComposCard.Production;

			List<ComposIngrWrapper> wrappers = new List<ComposIngrWrapper>();
			// Each wrapper starts with the current portion count, which the designer sets to 1;
			// the grid's columns bind to wrapper properties by name.
			foreach (ComposIngr ingr in art.ComposCard.LoadComposIngr())
				wrappers.Add(new ComposIngrWrapper(ingr, ctlPortionCount.Value));

			composIngrBiSource.DataSource = wrappers;
			UpdateTotalWeight();
		}

		private void btnSelectSArea_Click(object sender, EventArgs e)
		{
			try
			{
				SAreaForm formSArea = new SAreaForm();
				// Preselects the area already chosen, if any.
				if (SelectedSArea != null)
					formSArea.SArea = SelectedSArea;
				if (formSArea.Execute(SAreaForm.ModeType.SelectMode) != DialogResult.OK)
					return;
				// Only an OK result replaces the selection; cancelling keeps the previous one.
				SelectedSArea = formSArea.SArea;
			}
			catch (DocumentException dex)
			{
				Log.Write(dex, this);
				MPMessage.ShowWarning(dex.Message);
			}
			catch (Exception ex)
			{
				Log.Write(ex, this);
				MPMessage.ShowErrorEx(CultureStrings.UnknownError, ex);
			}
		}

		/// <summary>
		/// The selected area lives in the text box's Tag, and the text mirrors its name; setting
		/// null clears both.
		/// </summary>
		private SArea SelectedSArea
		{
			get { return (SArea) ctlSArea.Tag; }
			set
			{
				ctlSArea.Tag = value;
				if (value != null)
					ctlSArea.Text = value.Name;
				else
					ctlSArea.Text = "";
			}
		}

		/// <summary>
		/// Runs on every text edit, so each keystroke recalculates the rows and the total.
		/// </summary>
		private void ctlPortionCount_TextChanged(object sender, EventArgs e)
		{
			RecalculateWeight();
			UpdateTotalWeight();
		}

		private void RecalculateWeight()
		{
			// A count below 1 leaves every wrapper at its previous count.
			if (ctlPortionCount.Value < 1)
				return;

			foreach (ComposIngrWrapper wrapper in composIngrBiSource)
				wrapper.PortionCount = ctlPortionCount.Value;

			// Repaints the grid so the recalculated Weight values show without rebinding.
			ctlComposIngr.Refresh();
		}

		private void btnPrint_Click(object sender, EventArgs e)
		{
			try
			{
				// The price level sent to the report comes from the area, so nothing is printed
				// without one.
				if (SelectedSArea == null)
				{
					MPMessage.ShowWarning(CultureStrings.SAreaNotSelected);
					return;
				}

				ReportsProvider.PrintComposCard(this, new Art[] {art}, SelectedSArea.DefaultAlivePrcLevel, GetPrintType(), ctlPortionCount.Value);
			}
			catch (FileNotFoundException fex)
			{
				// A missing file is logged and shown as a plain warning; any other exception is
				// reported as an unknown error.
				Log.Write(fex, this);
				MPMessage.ShowWarning(fex.Message);
			}
			catch (Exception ex)
			{
				Log.Write(ex, this);
				MPMessage.ShowErrorEx(CultureStrings.UnknownError, ex);
			}
		}

		private ComposCardPrintType GetPrintType()
		{
			// Any index other than 0 selects the technology print type.
			if (ctlPrintType.SelectedIndex == 0)
				return ComposCardPrintType.Calculation;
			return ComposCardPrintType.Technology;
		}

		private void UpdateTotalWeight()
		{
			// Example: rows weighing 0.6 and 0.45 sum to 1.05, which is passed as the format
			// argument.
			decimal weight = 0;

			foreach (ComposIngrWrapper wrapper in composIngrBiSource)
				weight += wrapper.Weight;

			lblTotalWeight.Text = string.Format(CultureStrings.TotalComposCardWeightLabel, weight);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The portion count box is limited to 1 through 100 here, and its TextChanged event is
		/// wired to the recalculation handler.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ComposCardForm));
            this.panelBottom = new System.Windows.Forms.Panel();
            this.lblTotalWeight = new System.Windows.Forms.Label();
            this.btnCancel = new System.Windows.Forms.Button();
            this.panelTop = new System.Windows.Forms.Panel();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.btnPrint = new System.Windows.Forms.Button();
            this.ctlPrintType = new QuaneRen.Globals.Forms.FramedComboBox();
            this.ctlCardDate = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.ctlPortionCount = new QuaneRen.MP2003.Globals.Forms.IntTextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.btnSelectSArea = new System.Windows.Forms.Button();
            this.ctlCardNum = new System.Windows.Forms.TextBox();
            this.ctlSArea = new System.Windows.Forms.TextBox();
            this.ctlArtName = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.panelMid = new System.Windows.Forms.Panel();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabPageIngr = new System.Windows.Forms.TabPage();
            this.ctlComposIngr = new System.Windows.Forms.DataGridView();
            this.composIngrBiSource = new System.Windows.Forms.BindingSource(this.components);
            this.tabPageProduction = new System.Windows.Forms.TabPage();
            this.ctlProduction = new System.Windows.Forms.TextBox();
            this.label13 = new System.Windows.Forms.Label();
            this.ctlFeature = new System.Windows.Forms.TextBox();
            this.label12 = new System.Windows.Forms.Label();
            this.ctlComment = new System.Windows.Forms.TextBox();
            this.label11 = new System.Windows.Forms.Label();
            this.ctlNormFX = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.ctlNormMB = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.ctlApperarence = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.ctlTaste = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.ctlMenuWeight = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.colIngrName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colGrossWeight = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colNetWeight = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colUnitName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colWeight = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.panelBottom.SuspendLayout();
            this.panelTop.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.panelMid.SuspendLayout();
            this.tabControl.SuspendLayout();
            this.tabPageIngr.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ctlComposIngr)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.composIngrBiSource)).BeginInit();
            this.tabPageProduction.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelBottom
            // 
            this.panelBottom.Controls.Add(this.lblTotalWeight);
            this.panelBottom.Controls.Add(this.btnCancel);
            this.panelBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelBottom.Location = new System.Drawing.Point(0, 467);
            this.panelBottom.Name = "panelBottom";
            this.panelBottom.Size = new System.Drawing.Size(791, 44);
            this.panelBottom.TabIndex = 1;
            // 
            // lblTotalWeight
            // 
            this.lblTotalWeight.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lblTotalWeight.Location = new System.Drawing.Point(3, 13);
            this.lblTotalWeight.Name = "lblTotalWeight";
            this.lblTotalWeight.Size = new System.Drawing.Size(430, 19);
            this.lblTotalWeight.TabIndex = 35;
            this.lblTotalWeight.Text = "Вес готового изделия: 1.05 кг:";
            this.lblTotalWeight.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Image = ((System.Drawing.Image)(resources.GetObject("btnCancel.Image")));
            this.btnCancel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCancel.Location = new System.Drawing.Point(661, 6);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(125, 34);
            this.btnCancel.TabIndex = 7;
            this.btnCancel.Text = "Закрыть";
            this.btnCancel.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // panelTop
            // 
            this.panelTop.BackColor = System.Drawing.Color.Gainsboro;
            this.panelTop.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelTop.Controls.Add(this.groupBox2);
            this.panelTop.Controls.Add(this.ctlCardDate);
            this.panelTop.Controls.Add(this.label5);
            this.panelTop.Controls.Add(this.ctlPortionCount);
            this.panelTop.Controls.Add(this.label4);
            this.panelTop.Controls.Add(this.btnSelectSArea);
            this.panelTop.Controls.Add(this.ctlCardNum);
            this.panelTop.Controls.Add(this.ctlSArea);
            this.panelTop.Controls.Add(this.ctlArtName);
            this.panelTop.Controls.Add(this.label3);
            this.panelTop.Controls.Add(this.label2);
            this.panelTop.Controls.Add(this.label1);
            this.panelTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelTop.Location = new System.Drawing.Point(0, 0);
            this.panelTop.Name = "panelTop";
            this.panelTop.Size = new System.Drawing.Size(791, 145);
            this.panelTop.TabIndex = 2;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.btnPrint);
            this.groupBox2.Controls.Add(this.ctlPrintType);
            this.groupBox2.Location = new System.Drawing.Point(333, 84);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(260, 51);
            this.groupBox2.TabIndex = 38;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Печать карточки";
            // 
            // btnPrint
            // 
            this.btnPrint.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnPrint.Image = ((System.Drawing.Image)(resources.GetObject("btnPrint.Image")));
            this.btnPrint.Location = new System.Drawing.Point(216, 16);
            this.btnPrint.Name = "btnPrint";
            this.btnPrint.Size = new System.Drawing.Size(31, 28);
            this.btnPrint.TabIndex = 25;
            this.btnPrint.UseVisualStyleBackColor = true;
            this.btnPrint.Click += new System.EventHandler(this.btnPrint_Click);
            // 
            // ctlPrintType
            // 
            this.ctlPrintType.AutoCompleteCustomSource.AddRange(new string[] {
            "Печать калькуляционной карточки",
            "Печать технологической карточки"});
            this.ctlPrintType.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ctlPrintType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ctlPrintType.FormattingEnabled = true;
            this.ctlPrintType.Items.AddRange(new object[] {
            "Печать калькуляционной карточки",
            "Печать технологической карточки"});
            this.ctlPrintType.Location = new System.Drawing.Point(6, 19);
            this.ctlPrintType.Name = "ctlPrintType";
            this.ctlPrintType.Size = new System.Drawing.Size(203, 21);
            this.ctlPrintType.TabIndex = 24;
            // 
            // ctlCardDate
            // 
            this.ctlCardDate.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ctlCardDate.Location = new System.Drawing.Point(166, 87);
            this.ctlCardDate.MaxLength = 30;
            this.ctlCardDate.Name = "ctlCardDate";
            this.ctlCardDate.ReadOnly = true;
            this.ctlCardDate.Size = new System.Drawing.Size(132, 20);
            this.ctlCardDate.TabIndex = 37;
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(17, 86);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(143, 19);
            this.label5.TabIndex = 36;
            this.label5.Text = "Дата карточки:";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // ctlPortionCount
            // 
            this.ctlPortionCount.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ctlPortionCount.Location = new System.Drawing.Point(166, 115);
            this.ctlPortionCount.MaxLength = 30;
            this.ctlPortionCount.MaxValue = 100;
            this.ctlPortionCount.MinValue = 1;
            this.ctlPortionCount.Name = "ctlPortionCount";
            this.ctlPortionCount.Size = new System.Drawing.Size(132, 20);
            this.ctlPortionCount.TabIndex = 35;
            this.ctlPortionCount.Text = "1";
            this.ctlPortionCount.Value = 1;
            this.ctlPortionCount.TextChanged += new System.EventHandler(this.ctlPortionCount_TextChanged);
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(17, 115);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(143, 19);
            this.label4.TabIndex = 34;
            this.label4.Text = "Закладка на:";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // btnSelectSArea
            // 
            this.btnSelectSArea.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btnSelectSArea.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnSelectSArea.Location = new System.Drawing.Point(748, 35);
            this.btnSelectSArea.Name = "btnSelectSArea";
            this.btnSelectSArea.Size = new System.Drawing.Size(31, 20);
            this.btnSelectSArea.TabIndex = 33;
            this.btnSelectSArea.Text = "...";
            this.btnSelectSArea.UseVisualStyleBackColor = true;
            this.btnSelectSArea.Click += new System.EventHandler(this.btnSelectSArea_Click);
            // 
            // ctlCardNum
            // 
            this.ctlCardNum.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ctlCardNum.Location = new System.Drawing.Point(166, 61);
            this.ctlCardNum.MaxLength = 30;
            this.ctlCardNum.Name = "ctlCardNum";
            this.ctlCardNum.ReadOnly = true;
            this.ctlCardNum.Size = new System.Drawing.Size(132, 20);
            this.ctlCardNum.TabIndex = 32;
            // 
            // ctlSArea
            // 
            this.ctlSArea.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ctlSArea.Location = new System.Drawing.Point(166, 35);
            this.ctlSArea.MaxLength = 30;
            this.ctlSArea.Name = "ctlSArea";
            this.ctlSArea.ReadOnly = true;
            this.ctlSArea.Size = new System.Drawing.Size(583, 20);
            this.ctlSArea.TabIndex = 31;
            // 
            // ctlArtName
            // 
            this.ctlArtName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ctlArtName.Location = new System.Drawing.Point(166, 7);
            this.ctlArtName.MaxLength = 30;
            this.ctlArtName.Name = "ctlArtName";
            this.ctlArtName.ReadOnly = true;
            this.ctlArtName.Size = new System.Drawing.Size(613, 20);
            this.ctlArtName.TabIndex = 30;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(16, 60);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(143, 19);
            this.label3.TabIndex = 29;
            this.label3.Text = "Номер карточки:";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(10, 34);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(149, 19);
            this.label2.TabIndex = 28;
            this.label2.Text = "Торговая площадка:";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(13, 8);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(147, 19);
            this.label1.TabIndex = 27;
            this.label1.Text = "Наименование продукции:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // panelMid
            // 
            this.panelMid.Controls.Add(this.tabControl);
            this.panelMid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelMid.Location = new System.Drawing.Point(0, 145);
            this.panelMid.Name = "panelMid";
            this.panelMid.Size = new System.Drawing.Size(791, 322);
            this.panelMid.TabIndex = 3;
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tabPageIngr);
            this.tabControl.Controls.Add(this.tabPageProduction);
            this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl.Location = new System.Drawing.Point(0, 0);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(791, 322);
            this.tabControl.TabIndex = 0;
            // 
            // tabPageIngr
            // 
            this.tabPageIngr.Controls.Add(this.ctlComposIngr);
            this.tabPageIngr.Location = new System.Drawing.Point(4, 22);
            this.tabPageIngr.Name = "tabPageIngr";
            this.tabPageIngr.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageIngr.Size = new System.Drawing.Size(783, 296);
            this.tabPageIngr.TabIndex = 0;
            this.tabPageIngr.Text = "Состав";
            this.tabPageIngr.UseVisualStyleBackColor = true;
            // 
            // ctlComposIngr
            // 
            this.ctlComposIngr.AllowUserToAddRows = false;
            this.ctlComposIngr.AllowUserToDeleteRows = false;
            this.ctlComposIngr.AllowUserToResizeRows = false;
            this.ctlComposIngr.AutoGenerateColumns = false;
            this.ctlComposIngr.BackgroundColor = System.Drawing.Color.White;
            this.ctlComposIngr.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.ctlComposIngr.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colIngrName,
            this.colGrossWeight,
            this.colNetWeight,
            this.colUnitName,
            this.colWeight});
            this.ctlComposIngr.DataSource = this.composIngrBiSource;
            this.ctlComposIngr.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ctlComposIngr.Location = new System.Drawing.Point(3, 3);
            this.ctlComposIngr.MultiSelect = false;
            this.ctlComposIngr.Name = "ctlComposIngr";
            this.ctlComposIngr.ReadOnly = true;
            this.ctlComposIngr.RowHeadersVisible = false;
            this.ctlComposIngr.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.ctlComposIngr.Size = new System.Drawing.Size(777, 290);
            this.ctlComposIngr.TabIndex = 0;
            // 
            // tabPageProduction
            // 
            this.tabPageProduction.Controls.Add(this.ctlProduction);
            this.tabPageProduction.Controls.Add(this.label13);
            this.tabPageProduction.Controls.Add(this.ctlFeature);
            this.tabPageProduction.Controls.Add(this.label12);
            this.tabPageProduction.Controls.Add(this.ctlComment);
            this.tabPageProduction.Controls.Add(this.label11);
            this.tabPageProduction.Controls.Add(this.ctlNormFX);
            this.tabPageProduction.Controls.Add(this.label10);
            this.tabPageProduction.Controls.Add(this.ctlNormMB);
            this.tabPageProduction.Controls.Add(this.label9);
            this.tabPageProduction.Controls.Add(this.ctlApperarence);
            this.tabPageProduction.Controls.Add(this.label8);
            this.tabPageProduction.Controls.Add(this.ctlTaste);
            this.tabPageProduction.Controls.Add(this.label7);
            this.tabPageProduction.Controls.Add(this.ctlMenuWeight);
            this.tabPageProduction.Controls.Add(this.label6);
            this.tabPageProduction.Location = new System.Drawing.Point(4, 22);
            this.tabPageProduction.Name = "tabPageProduction";
            this.tabPageProduction.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageProduction.Size = new System.Drawing.Size(783, 296);
            this.tabPageProduction.TabIndex = 1;
            this.tabPageProduction.Text = "Технология";
            this.tabPageProduction.UseVisualStyleBackColor = true;
            // 
            // ctlProduction
            // 
            this.ctlProduction.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ctlProduction.Location = new System.Drawing.Point(162, 213);
            this.ctlProduction.MaxLength = 30;
            this.ctlProduction.Multiline = true;
            this.ctlProduction.Name = "ctlProduction";
            this.ctlProduction.ReadOnly = true;
            this.ctlProduction.Size = new System.Drawing.Size(613, 77);
            this.ctlProduction.TabIndex = 35;
            // 
            // label13
            // 
            this.label13.Location = new System.Drawing.Point(9, 212);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(147, 19);
            this.label13.TabIndex = 34;
            this.label13.Text = "Технология производства:";
            this.label13.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // ctlFeature
            // 
            this.ctlFeature.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ctlFeature.Location = new System.Drawing.Point(162, 169);
            this.ctlFeature.MaxLength = 30;
            this.ctlFeature.Multiline = true;
            this.ctlFeature.Name = "ctlFeature";
            this.ctlFeature.ReadOnly = true;
            this.ctlFeature.Size = new System.Drawing.Size(613, 38);
            this.ctlFeature.TabIndex = 33;
            // 
            // label12
            // 
            this.label12.Location = new System.Drawing.Point(9, 168);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(147, 19);
            this.label12.TabIndex = 32;
            this.label12.Text = "Характеристика:";
            this.label12.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // ctlComment
            // 
            this.ctlComment.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ctlComment.Location = new System.Drawing.Point(162, 143);
            this.ctlComment.MaxLength = 30;
            this.ctlComment.Name = "ctlComment";
            this.ctlComment.ReadOnly = true;
            this.ctlComment.Size = new System.Drawing.Size(613, 20);
            this.ctlComment.TabIndex = 31;
            // 
            // label11
            // 
            this.label11.Location = new System.Drawing.Point(9, 142);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(147, 19);
            this.label11.TabIndex = 30;
            this.label11.Text = "Комментарий:";
            this.label11.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // ctlNormFX
            // 
            this.ctlNormFX.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ctlNormFX.Location = new System.Drawing.Point(162, 117);
            this.ctlNormFX.MaxLength = 30;
            this.ctlNormFX.Name = "ctlNormFX";
            this.ctlNormFX.ReadOnly = true;
            this.ctlNormFX.Size = new System.Drawing.Size(613, 20);
            this.ctlNormFX.TabIndex = 29;
            // 
            // label10
            // 
            this.label10.Location = new System.Drawing.Point(9, 116);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(147, 19);
            this.label10.TabIndex = 28;
            this.label10.Text = "Норма ФХ:";
            this.label10.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // ctlNormMB
            // 
            this.ctlNormMB.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ctlNormMB.Location = new System.Drawing.Point(162, 91);
            this.ctlNormMB.MaxLength = 30;
            this.ctlNormMB.Name = "ctlNormMB";
            this.ctlNormMB.ReadOnly = true;
            this.ctlNormMB.Size = new System.Drawing.Size(613, 20);
            this.ctlNormMB.TabIndex = 27;
            // 
            // label9
            // 
            this.label9.Location = new System.Drawing.Point(9, 90);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(147, 19);
            this.label9.TabIndex = 26;
            this.label9.Text = "Норма МБ:";
            this.label9.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // ctlApperarence
            // 
            this.ctlApperarence.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ctlApperarence.Location = new System.Drawing.Point(162, 65);
            this.ctlApperarence.MaxLength = 30;
            this.ctlApperarence.Name = "ctlApperarence";
            this.ctlApperarence.ReadOnly = true;
            this.ctlApperarence.Size = new System.Drawing.Size(613, 20);
            this.ctlApperarence.TabIndex = 25;
            // 
            // label8
            // 
            this.label8.Location = new System.Drawing.Point(9, 64);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(147, 19);
            this.label8.TabIndex = 24;
            this.label8.Text = "Внешний вид:";
            this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // ctlTaste
            // 
            this.ctlTaste.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ctlTaste.Location = new System.Drawing.Point(162, 39);
            this.ctlTaste.MaxLength = 30;
            this.ctlTaste.Name = "ctlTaste";
            this.ctlTaste.ReadOnly = true;
            this.ctlTaste.Size = new System.Drawing.Size(613, 20);
            this.ctlTaste.TabIndex = 23;
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(9, 38);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(147, 19);
            this.label7.TabIndex = 22;
            this.label7.Text = "Запах и вкус:";
            this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // ctlMenuWeight
            // 
            this.ctlMenuWeight.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ctlMenuWeight.Location = new System.Drawing.Point(162, 13);
            this.ctlMenuWeight.MaxLength = 30;
            this.ctlMenuWeight.Name = "ctlMenuWeight";
            this.ctlMenuWeight.ReadOnly = true;
            this.ctlMenuWeight.Size = new System.Drawing.Size(613, 20);
            this.ctlMenuWeight.TabIndex = 21;
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(9, 12);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(147, 19);
            this.label6.TabIndex = 16;
            this.label6.Text = "Вес готового продукта:";
            this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // colIngrName
            // 
            this.colIngrName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colIngrName.DataPropertyName = "ArtName";
            this.colIngrName.HeaderText = "Ингредиент";
            this.colIngrName.Name = "colIngrName";
            this.colIngrName.ReadOnly = true;
            // 
            // colGrossWeight
            // 
            this.colGrossWeight.DataPropertyName = "GrossWeight";
            this.colGrossWeight.FillWeight = 140F;
            this.colGrossWeight.HeaderText = "Кол-во брутто";
            this.colGrossWeight.Name = "colGrossWeight";
            this.colGrossWeight.ReadOnly = true;
            this.colGrossWeight.Width = 120;
            // 
            // colNetWeight
            // 
            this.colNetWeight.DataPropertyName = "NetWeight";
            this.colNetWeight.FillWeight = 130F;
            this.colNetWeight.HeaderText = "Кол-во нетто";
            this.colNetWeight.Name = "colNetWeight";
            this.colNetWeight.ReadOnly = true;
            this.colNetWeight.Width = 120;
            // 
            // colUnitName
            // 
            this.colUnitName.DataPropertyName = "UnitName";
            this.colUnitName.HeaderText = "Ед. изм.";
            this.colUnitName.Name = "colUnitName";
            this.colUnitName.ReadOnly = true;
            // 
            // colWeight
            // 
            this.colWeight.DataPropertyName = "Weight";
            this.colWeight.FillWeight = 130F;
            this.colWeight.HeaderText = "Вес нетто (кг)";
            this.colWeight.Name = "colWeight";
            this.colWeight.ReadOnly = true;
            this.colWeight.Width = 120;
            // 
            // ComposCardForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(791, 511);
            this.Controls.Add(this.panelMid);
            this.Controls.Add(this.panelTop);
            this.Controls.Add(this.panelBottom);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ComposCardForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Калькуляционная карточка";
            this.panelBottom.ResumeLayout(false);
            this.panelTop.ResumeLayout(false);
            this.panelTop.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.panelMid.ResumeLayout(false);
            this.tabControl.ResumeLayout(false);
            this.tabPageIngr.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ctlComposIngr)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.composIngrBiSource)).EndInit();
            this.tabPageProduction.ResumeLayout(false);
            this.tabPageProduction.PerformLayout();
            this.ResumeLayout(false);

        }
		#endregion
	}
}
