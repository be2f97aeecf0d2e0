/*
 * Base dialog for reference lists. Subclasses pass an array of items, shown by ToString in a list
 * box, with an optional search line and an OK button only in select mode. FillItems rebuilds the
 * list and keeps OK enabled only while an item is selected. Search and AcceptSelection are hooks
 * for subclasses, and callers read SelectedItem after ShowItems returns OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace QuaneRen.MP2003.DocManager.Forms
{
	/// <summary>
	/// Основа справочников-выборщиков: список записей (по ToString), строка поиска, если справочник
	/// ищет, OK в режиме выбора.
	/// </summary>
	internal class PickerForm : Form
	{
		protected ListBox ctlList;
		protected TextBox ctlFilter;
		protected Button btnFind;
		protected Button btnOK;
		protected Button btnCancel;
		private Panel panelTop;
		private Panel panelBottom;

		public PickerForm()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Показывает записи; в режиме выбора OK доступен, когда запись выбрана.
		/// </summary>
		protected DialogResult ShowItems(string caption, object[] items, object selected, bool selectMode, bool searchable)
		{
			Text = caption;
			panelTop.Visible = searchable;
			btnOK.Visible = selectMode;
			// The close button reads Cancel in select mode and Close in view mode.
			btnCancel.Text = selectMode ? CultureStrings.CancelLabel : CultureStrings.CloseLabel;
			FillItems(items, selected);
			return ShowDialog();
		}

		protected void FillItems(object[] items, object selected)
		{
			ctlList.BeginUpdate();
			ctlList.Items.Clear();
			if (items != null)
				foreach (object item in items)
				{
					int index = ctlList.Items.Add(item);
					// Matching uses Equals, so a separately loaded record highlights only if its
					// type compares by value.
					if (selected != null && selected.Equals(item))
						ctlList.SelectedIndex = index;
				}
			ctlList.EndUpdate();
			// With no match, the first item is selected; an empty list leaves nothing selected and
			// OK disabled.
			if (ctlList.SelectedIndex < 0 && ctlList.Items.Count > 0)
				ctlList.SelectedIndex = 0;
			UpdateButtons();
		}

		protected object SelectedItem
		{
			get { return ctlList.SelectedItem; }
		}

		/// <summary>Записи по строке поиска; справочники с поиском переопределяют.</summary>
		protected virtual object[] Search(string text)
		{
			// The default returns null, which FillItems shows as an empty list.
			return null;
		}

		/// <summary>Проверка выбора перед OK (false - форма остаётся открытой).</summary>
		protected virtual bool AcceptSelection()
		{
			return true;
		}

		private void UpdateButtons()
		{
			btnOK.Enabled = ctlList.SelectedItem != null;
		}

		private void btnFind_Click(object sender, EventArgs e)
		{
			try
			{
				// Results replace the list with nothing preselected, so the first result becomes
				// current.
				FillItems(Search(ctlFilter.Text.Trim()), null);
			}
			catch (Exception ex)
			{
				QuaneRen.Globals.Log.Write(ex, this);
				QuaneRen.Globals.Forms.MPMessage.ShowErrorEx(CultureStrings.UnknownError, ex);
			}
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			// OK needs both a selection and the subclass check; a false check leaves the dialog
			// open.
			if (ctlList.SelectedItem == null || !AcceptSelection())
				return;
			DialogResult = DialogResult.OK;
			Close();
		}

		private void ctlList_DoubleClick(object sender, EventArgs e)
		{
			// Double-click confirms only in select mode, where OK is visible.
			if (btnOK.Visible)
				btnOK_Click(sender, e);
		}

		private void InitializeComponent()
		{
			this.panelTop = new Panel();
			this.ctlFilter = new TextBox();
			this.btnFind = new Button();
			this.ctlList = new ListBox();
			this.panelBottom = new Panel();
			this.btnOK = new Button();
			this.btnCancel = new Button();
			this.panelTop.SuspendLayout();
			this.panelBottom.SuspendLayout();
			this.SuspendLayout();
			this.panelTop.Controls.Add(this.btnFind);
			this.panelTop.Controls.Add(this.ctlFilter);
			this.panelTop.Dock = DockStyle.Top;
			this.panelTop.Size = new Size(384, 32);
			this.ctlFilter.Location = new Point(8, 6);
			this.ctlFilter.Size = new Size(280, 20);
			this.ctlFilter.Name = "ctlFilter";
			this.btnFind.Location = new Point(296, 4);
			this.btnFind.Size = new Size(80, 23);
			this.btnFind.Text = "Найти";
			this.btnFind.Name = "btnFind";
			this.btnFind.Click += new EventHandler(this.btnFind_Click);
			this.ctlList.Dock = DockStyle.Fill;
			this.ctlList.IntegralHeight = false;
			this.ctlList.Name = "ctlList";
			this.ctlList.SelectedIndexChanged += delegate { UpdateButtons(); };
			this.ctlList.DoubleClick += new EventHandler(this.ctlList_DoubleClick);
			this.panelBottom.Controls.Add(this.btnOK);
			this.panelBottom.Controls.Add(this.btnCancel);
			this.panelBottom.Dock = DockStyle.Bottom;
			this.panelBottom.Size = new Size(384, 40);
			this.btnOK.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.btnOK.Location = new Point(208, 8);
			this.btnOK.Size = new Size(80, 23);
			this.btnOK.Text = "OK";
			this.btnOK.Name = "btnOK";
			this.btnOK.Click += new EventHandler(this.btnOK_Click);
			this.btnCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new Point(296, 8);
			this.btnCancel.Size = new Size(80, 23);
			this.btnCancel.Name = "btnCancel";
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new Size(384, 361);
			this.Controls.Add(this.ctlList);
			this.Controls.Add(this.panelTop);
			this.Controls.Add(this.panelBottom);
			this.MinimizeBox = false;
			this.MaximizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.panelTop.ResumeLayout(false);
			this.panelTop.PerformLayout();
			this.panelBottom.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
