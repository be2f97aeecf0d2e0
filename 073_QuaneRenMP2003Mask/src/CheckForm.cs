/*
 * Checks the mask's links in two passes and lists the results in a modeless window. The static
 * Check reads only the MaskDataset. It first matches front directories and their fields to back
 * tables and back fields, then matches sales back tables and their fields to front directories and
 * front fields. Execute stores the parser and runs a first check; Проверить reruns the check on
 * the parser's current Mask, and closing only hides the window so the same instance can be shown
 * again.
 */
using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;

namespace QuaneRen.MP2003.Mask
{
	/// <summary>
	/// Проверка маски: связи справочников и полей фронта и бэка, типы связанных полей, поля без
	/// значения. Окно немодальное: его можно держать открытым, правя маску, и проверять снова.
	/// </summary>
	public class CheckForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ListBox resultList;
		private System.Windows.Forms.Button checkButton;
		private System.Windows.Forms.Button closeButton;
		/// <summary>
		/// Set by Execute and read by every RunCheck, so Execute must come before the button is
		/// used.
		/// </summary>
		private MaskParser maskParser;

		public CheckForm()
		{
			InitializeComponent();
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.resultList = new System.Windows.Forms.ListBox();
			this.checkButton = new System.Windows.Forms.Button();
			this.closeButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			this.resultList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
				| System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.resultList.HorizontalScrollbar = true;
			this.resultList.Location = new System.Drawing.Point(8, 8);
			this.resultList.Name = "resultList";
			this.resultList.Size = new System.Drawing.Size(476, 303);
			this.resultList.TabIndex = 0;
			this.checkButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.checkButton.Location = new System.Drawing.Point(316, 320);
			this.checkButton.Name = "checkButton";
			this.checkButton.Size = new System.Drawing.Size(80, 24);
			this.checkButton.TabIndex = 1;
			this.checkButton.Text = "Проверить";
			this.checkButton.Click += new System.EventHandler(this.checkButton_Click);
			this.closeButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.closeButton.Location = new System.Drawing.Point(404, 320);
			this.closeButton.Name = "closeButton";
			this.closeButton.Size = new System.Drawing.Size(80, 24);
			this.closeButton.TabIndex = 2;
			this.closeButton.Text = "Закрыть";
			this.closeButton.Click += new System.EventHandler(this.closeButton_Click);
			this.ClientSize = new System.Drawing.Size(492, 352);
			this.Controls.Add(this.resultList);
			this.Controls.Add(this.checkButton);
			this.Controls.Add(this.closeButton);
			this.MinimizeBox = false;
			this.Name = "CheckForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Проверка маски";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.CheckForm_Closing);
			this.ResumeLayout(false);
		}
		#endregion

		public void Execute(MaskParser maskParser)
		{
			this.maskParser = maskParser;
			RunCheck();
			Show();
		}

		private void RunCheck()
		{
			resultList.Items.Clear();
			foreach (string line in Check(maskParser.Mask))
			{
				resultList.Items.Add(line);
			}
			// An empty result becomes a single success line, so the list is never left blank.
			if (resultList.Items.Count == 0)
			{
				resultList.Items.Add("Ошибок в маске не найдено.");
			}
		}

		/// <summary>
		/// Ошибки маски, по строке на каждую.
		/// </summary>
		public static string[] Check(MaskDataset mask)
		{
			ArrayList errors = new ArrayList();

			foreach (MaskDataset.FrontDirsRow dir in mask.FrontDirs.Rows)
			{
				// Deleted rows are skipped because their current values can no longer be read.
				if (dir.RowState == DataRowState.Deleted) continue;
				bool isFixed = !dir.IsFixedNull() && dir.Fixed;
				if (dir.IsBackDirNameNull())
				{
					continue;
				}
				MaskDataset.BackDirsRow backDir = mask.BackDirs.FindByBackDirName(dir.BackDirName);
				if (backDir == null)
				{
					errors.Add(string.Format("Справочник {0}: таблицы бэка {1} нет в маске.", dir.FrontDirName, dir.BackDirName));
					continue;
				}
				// A fixed directory still needs its back table to exist, but its fields are not
				// compared.
				if (isFixed) continue;
				foreach (MaskDataset.FrontFieldsRow field in dir.GetFrontFieldsRows())
				{
					string fieldName = field.IsFieldNameNull() ? "" : field.FieldName;
					// A field with UseDefault set needs no link; any other field must name a back
					// field.
					if (!field.IsUseDefaultNull() && field.UseDefault) continue;
					if (field.IsBackFieldIdNull())
					{
						errors.Add(string.Format("Справочник {0}, поле {1}: нет ни поля бэка, ни значения по умолчанию.", dir.FrontDirName, fieldName));
						continue;
					}
					MaskDataset.BackFieldsRow backField = mask.BackFields.FindByBackFieldId(field.BackFieldId);
					// The back field must exist and belong to the directory's back table, compared
					// ignoring case, so a BackDirName of 'Goods' matches 'GOODS'.
					if (backField == null || string.Compare(backField.BackDirName, dir.BackDirName, true) != 0)
					{
						errors.Add(string.Format("Справочник {0}, поле {1}: связанного поля нет в таблице {2}.", dir.FrontDirName, fieldName, dir.BackDirName));
					}
					else if (!backField.IsFieldTypeNull() && !field.IsFieldTypeNull() && backField.FieldType != field.FieldType)
					{
						// Types are compared only when both sides have one; a null type on either
						// side passes.
						errors.Add(string.Format("Справочник {0}, поле {1}: тип не совпадает с типом поля {2}.{3}.", dir.FrontDirName, fieldName, dir.BackDirName, backField.IsFieldNameNull() ? "" : backField.FieldName));
					}
				}
			}

			foreach (MaskDataset.BackDirsRow dir in mask.BackDirs.Rows)
			{
				if (dir.RowState == DataRowState.Deleted) continue;
				// Only back tables flagged Sales are checked in this pass, and each must name a
				// front directory that exists in the mask.
				if (dir.IsSalesNull() || !dir.Sales) continue;
				if (dir.IsFrontDirNameNull())
				{
					errors.Add(string.Format("Таблица {0}: не задан справочник фронта, из которого она выгружается.", dir.BackDirName));
					continue;
				}
				if (mask.FrontDirs.FindByFrontDirName(dir.FrontDirName) == null)
				{
					errors.Add(string.Format("Таблица {0}: справочника фронта {1} нет в маске.", dir.BackDirName, dir.FrontDirName));
					continue;
				}
				foreach (MaskDataset.BackFieldsRow field in dir.GetBackFieldsRows())
				{
					string fieldName = field.IsFieldNameNull() ? "" : field.FieldName;
					if (!field.IsUseDefaultNull() && field.UseDefault) continue;
					if (field.IsFrontFieldIdNull())
					{
						errors.Add(string.Format("Таблица {0}, поле {1}: нет ни поля фронта, ни значения по умолчанию.", dir.BackDirName, fieldName));
						continue;
					}
					MaskDataset.FrontFieldsRow frontField = mask.FrontFields.FindByFrontFieldId(field.FrontFieldId);
					// Mirrors the first pass: the front field must exist and sit in the table's
					// front directory, compared ignoring case.
					if (frontField == null || string.Compare(frontField.FrontDirName, dir.FrontDirName, true) != 0)
					{
						errors.Add(string.Format("Таблица {0}, поле {1}: связанного поля нет в справочнике {2}.", dir.BackDirName, fieldName, dir.FrontDirName));
					}
					else if (!frontField.IsFieldTypeNull() && !field.IsFieldTypeNull() && frontField.FieldType != field.FieldType)
					{
						errors.Add(string.Format("Таблица {0}, поле {1}: тип не совпадает с типом поля {2}.{3}.", dir.BackDirName, fieldName, dir.FrontDirName, frontField.IsFieldNameNull() ? "" : frontField.FieldName));
					}
				}
			}

			// Lines come back in the order found: all front-directory errors first, then the
			// sales-table errors.
			return (string[])errors.ToArray(typeof(string));
		}

		private void checkButton_Click(object sender, EventArgs e)
		{
			RunCheck();
		}

		private void closeButton_Click(object sender, EventArgs e)
		{
			Hide();
		}

		private void CheckForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// the one instance of MainForm stays for the next check
			e.Cancel = true;
			// Cancelling the close keeps this instance and its parser for the next Execute, and
			// Hide makes the close act like Закрыть.
			Hide();
		}
	}
}
