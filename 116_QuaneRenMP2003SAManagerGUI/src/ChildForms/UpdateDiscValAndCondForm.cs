/*
 * Dialog for one discount value and condition pair. The caller drives it through AddDiscValCond or
 * ModifyDiscValCond, each of which shows it modally and hands back trimmed text only when OK was
 * accepted. OK is accepted only after DataIsValid. The value must be non-empty and pass
 * DiscDataConverter.ValueToInfoString, and the condition must pass
 * DiscDataConverter.ParseCondition. Each failure shows its own message and keeps the dialog open.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using QuaneRen.MP2003.SAManager.Domain;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms
{
	/// <summary>
	/// Значение и условие одной записи скидки (окно изменения скидки): текстом, как их хранит DISC
	/// (см. DiscDataConverter); неверное значение или условие окно не принимает.
	/// </summary>
	public class UpdateDiscValAndCondForm : Form
	{
		private Label valueLabel;
		private TextBox valueTextBox;
		private Label conditionLabel;
		private TextBox conditionTextBox;
		private Button okButton;
		private Button cancelButton;

		private IUpdateDiscValAndCondFormDomain mainDomain;

		public UpdateDiscValAndCondForm(IUpdateDiscValAndCondFormDomain mainDomain, Form owner)
		{
			InitializeComponent();
			this.mainDomain = mainDomain;
			Owner = owner;
			// Positioning relative to the owner works because InitializeComponent sets
			// StartPosition to Manual.
			Location = Owner.PointToScreen(new Point(30, 30));
		}

		/// <summary>Новая запись; false — отменена.</summary>
		public bool AddDiscValCond(out string value, out string condition)
		{
			Text = UIResourceManager.GetString(2100);
			// Both outputs stay null when the dialog is cancelled.
			value = null;
			condition = null;
			if (ShowDialog() != DialogResult.OK)
				return false;
			value = valueTextBox.Text.Trim();
			condition = conditionTextBox.Text.Trim();
			return true;
		}

		/// <summary>Изменение записи; при отмене значения остаются прежними.</summary>
		public bool ModifyDiscValCond(ref string value, ref string condition)
		{
			Text = UIResourceManager.GetString(2101);
			valueTextBox.Text = value;
			conditionTextBox.Text = condition;
			if (ShowDialog() != DialogResult.OK)
				return false;
			value = valueTextBox.Text.Trim();
			condition = conditionTextBox.Text.Trim();
			return true;
		}

		/// <summary>
		/// Checks stop at the first failure, and a thrown DiscDataConverterException means the text
		/// is rejected. The converters receive the untrimmed box text, while the caller receives
		/// trimmed text.
		/// </summary>
		private bool DataIsValid()
		{
			if (valueTextBox.Text.Trim().Length == 0)
			{
				SAMessage.ShowInformation(this, UIResourceManager.GetString(2104));
				return false;
			}
			try
			{
				DiscDataConverter.ValueToInfoString(valueTextBox.Text);
			}
			catch (DiscDataConverterException)
			{
				SAMessage.ShowInformation(this, UIResourceManager.GetString(2105));
				return false;
			}
			try
			{
				DiscDataConverter.ParseCondition(conditionTextBox.Text);
			}
			catch (DiscDataConverterException)
			{
				SAMessage.ShowInformation(this, UIResourceManager.GetString(2125));
				return false;
			}
			return true;
		}

		private void okButton_Click(object sender, EventArgs e)
		{
			if (DataIsValid())
				DialogResult = DialogResult.OK;
		}

		private void InitializeComponent()
		{
			valueLabel = new Label();
			valueTextBox = new TextBox();
			conditionLabel = new Label();
			conditionTextBox = new TextBox();
			okButton = new Button();
			cancelButton = new Button();
			SuspendLayout();
			// 
			// valueLabel
			// 
			valueLabel.Location = new Point(8, 12);
			valueLabel.Size = new Size(80, 20);
			valueLabel.Text = "Значение:";
			// 
			// valueTextBox
			// 
			valueTextBox.Location = new Point(92, 10);
			valueTextBox.Size = new Size(300, 20);
			valueTextBox.MaxLength = 255;
			valueTextBox.TabIndex = 0;
			// 
			// conditionLabel
			// 
			conditionLabel.Location = new Point(8, 40);
			conditionLabel.Size = new Size(80, 20);
			conditionLabel.Text = "Условие:";
			// 
			// conditionTextBox
			// 
			conditionTextBox.Location = new Point(92, 38);
			conditionTextBox.Size = new Size(300, 20);
			conditionTextBox.MaxLength = 4000;
			conditionTextBox.TabIndex = 1;
			// 
			// okButton
			// 
			okButton.Location = new Point(236, 72);
			okButton.Size = new Size(75, 25);
			okButton.Text = "OK";
			okButton.TabIndex = 2;
			okButton.Click += new EventHandler(okButton_Click);
			// 
			// cancelButton
			// 
			cancelButton.DialogResult = DialogResult.Cancel;
			cancelButton.Location = new Point(317, 72);
			cancelButton.Size = new Size(75, 25);
			cancelButton.Text = "Отмена";
			cancelButton.TabIndex = 3;
			// 
			// UpdateDiscValAndCondForm
			// 
			AcceptButton = okButton;
			CancelButton = cancelButton;
			ClientSize = new Size(402, 106);
			Controls.Add(valueLabel);
			Controls.Add(valueTextBox);
			Controls.Add(conditionLabel);
			Controls.Add(conditionTextBox);
			Controls.Add(okButton);
			Controls.Add(cancelButton);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "UpdateDiscValAndCondForm";
			StartPosition = FormStartPosition.Manual;
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
