/*
 * Dialog for adding or modifying one extra barcode of a pack. The constructor picks the mode from
 * userActionType. Add asks the domain for the next primary key and pre-fills the type with "CODE".
 * Modify loads the existing record by id into both text boxes. Scanner input comes through the
 * base view's InputBarCodeSubsystemMessageReceived event and is marshalled with Invoke before it
 * fills the fields. The OK button checks the body for emptiness and duplicates, then passes one
 * ExBarcInfo to the add or modify interface. The event handler is removed when the form closes.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using QuaneRen.MP2003.SAManager.Domain;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.Views;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms
{
	#region Class UpdateExBarcForm

	/// <summary>
	/// Окно для ввода информации о доп. коде
	/// </summary>
	public class UpdateExBarcForm : BaseView
	{
		#region User Infrostructure

			#region UI Controls
				private System.Windows.Forms.Label label1;
				private System.Windows.Forms.TextBox exBarcBodyTextBox;
				private System.Windows.Forms.GroupBox actionGroupBox;
				private System.Windows.Forms.Button cancelButton;
				private System.Windows.Forms.Button okButton;
				private System.Windows.Forms.GroupBox infoGroupBox;
				private System.Windows.Forms.TextBox exBarcTypeTextBox;
				private System.Windows.Forms.Label label2;
			#endregion // UI Controls

		#endregion

		private System.ComponentModel.Container components = null;
		private IUpdateExBarcFormDomain mainDomain = null;
		private IUpdateExBarcFormExBarcDomain exBarcDomain = null;

		/// <summary>
		/// Chooses the constructor setup and the save call; okButton_Click handles only Add and
		/// Modify, and any other value saves nothing but still returns OK.
		/// </summary>
		private UserActionType userActionType;
		/// <summary>
		/// In Add mode it comes from GetLatestPrimaryKey, otherwise it is the id passed in. It is
		/// written into the saved record and lets validation tell the edited record apart from a
		/// duplicate.
		/// </summary>
		private int currentExBarcId;
		private int currentPackId;

		#region Constructors

		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="owner"></param>
		/// <param name="userActionType"></param>
		/// <param name="mainDomain"></param>
		/// <param name="exbarckId"></param>
		/// <param name="packId"></param>
		internal UpdateExBarcForm(Form owner, UserActionType userActionType, IUpdateExBarcFormDomain mainDomain, int exbarckId, int packId)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			this.Owner = owner;
			// Places the dialog 30 pixels right and down from the owner's client origin, converted
			// to screen coordinates; Owner must already be set.
			this.Location = this.Owner.PointToScreen(new System.Drawing.Point(30,30));
			this.userActionType = userActionType;
			this.currentPackId = packId;

			// Инициализация домена
			this.mainDomain = mainDomain;
			this.exBarcDomain = mainDomain.IExBarcDomain;

			// Если пользователь намерен добавить ШК, тогда мы получаем код для нового ШК
			// и на него же инициализируем наш текущий код ШК
			if (userActionType == UserActionType.Add)
			{
				this.Text = UIResourceManager.GetString("UpdateExbarcWindow_AddingExBarc");
				// The key is fetched before anything is saved and is later sent as ExBarcId to
				// AddExBarc.
				this.currentExBarcId = this.exBarcDomain.IAdd.GetLatestPrimaryKey();
				exBarcTypeTextBox.Text = "CODE";
			}
			else
			{
				this.Text = UIResourceManager.GetString("UpdateExbarcWindow_UpdatingExBarc");
				this.currentExBarcId = exbarckId;
				ExBarcInfo info = this.exBarcDomain.GetExBarcInfo(exbarckId);
				this.exBarcBodyTextBox.Text = info.ExBarcBody;
				this.exBarcTypeTextBox.Text = info.ExBarcType;
			}

			// Регистрируемся на события ввода информации с ТСД
			this.InputBarCodeSubsystemMessageReceived += new InputBarCodeSubsystemMessageWasReceivedEventHandler(UpdateExBarcForm_InputBarCodeSubsystemMessageReceived);
		}

		#endregion Constructors

		#region Disposing

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null) components.Dispose();

			base.Dispose( disposing );
		}

		#endregion


		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.exBarcBodyTextBox = new System.Windows.Forms.TextBox();
			this.actionGroupBox = new System.Windows.Forms.GroupBox();
			this.cancelButton = new System.Windows.Forms.Button();
			this.okButton = new System.Windows.Forms.Button();
			this.infoGroupBox = new System.Windows.Forms.GroupBox();
			this.exBarcTypeTextBox = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.actionGroupBox.SuspendLayout();
			this.infoGroupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(7, 23);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(103, 17);
			this.label1.TabIndex = 0;
			this.label1.Text = "Штриховой код:";
			// 
			// exBarcBodyTextBox
			// 
			this.exBarcBodyTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.exBarcBodyTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.exBarcBodyTextBox.Location = new System.Drawing.Point(130, 20);
			this.exBarcBodyTextBox.MaxLength = 30;
			this.exBarcBodyTextBox.Name = "exBarcBodyTextBox";
			this.exBarcBodyTextBox.Size = new System.Drawing.Size(181, 20);
			this.exBarcBodyTextBox.TabIndex = 1;
			// 
			// actionGroupBox
			// 
			this.actionGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.actionGroupBox.Controls.Add(this.cancelButton);
			this.actionGroupBox.Controls.Add(this.okButton);
			this.actionGroupBox.Location = new System.Drawing.Point(4, 83);
			this.actionGroupBox.Name = "actionGroupBox";
			this.actionGroupBox.Size = new System.Drawing.Size(324, 56);
			this.actionGroupBox.TabIndex = 1;
			this.actionGroupBox.TabStop = false;
			this.actionGroupBox.Text = "Действия";
			// 
			// cancelButton
			// 
			this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.cancelButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.cancelButton.Location = new System.Drawing.Point(236, 20);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(80, 23);
			this.cancelButton.TabIndex = 1;
			this.cancelButton.Text = "Отменить";
			this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
			// 
			// okButton
			// 
			this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.okButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.okButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.okButton.Location = new System.Drawing.Point(156, 20);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(75, 23);
			this.okButton.TabIndex = 0;
			this.okButton.Text = "Принять";
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			// 
			// infoGroupBox
			// 
			this.infoGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.infoGroupBox.Controls.Add(this.exBarcTypeTextBox);
			this.infoGroupBox.Controls.Add(this.label2);
			this.infoGroupBox.Controls.Add(this.exBarcBodyTextBox);
			this.infoGroupBox.Controls.Add(this.label1);
			this.infoGroupBox.Location = new System.Drawing.Point(4, 0);
			this.infoGroupBox.Name = "infoGroupBox";
			this.infoGroupBox.Size = new System.Drawing.Size(324, 82);
			this.infoGroupBox.TabIndex = 0;
			this.infoGroupBox.TabStop = false;
			this.infoGroupBox.Text = "Информация";
			// 
			// exBarcTypeTextBox
			// 
			this.exBarcTypeTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.exBarcTypeTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.exBarcTypeTextBox.Location = new System.Drawing.Point(130, 46);
			this.exBarcTypeTextBox.MaxLength = 30;
			this.exBarcTypeTextBox.Name = "exBarcTypeTextBox";
			this.exBarcTypeTextBox.Size = new System.Drawing.Size(181, 20);
			this.exBarcTypeTextBox.TabIndex = 3;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(7, 49);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(103, 17);
			this.label2.TabIndex = 2;
			this.label2.Text = "Доп. код:";
			// 
			// UpdateExBarcForm
			// 
			this.AcceptButton = this.okButton;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(332, 144);
			this.Controls.Add(this.infoGroupBox);
			this.Controls.Add(this.actionGroupBox);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "UpdateExBarcForm";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.UpdateExBarcForm_FormClosing);
			this.actionGroupBox.ResumeLayout(false);
			this.infoGroupBox.ResumeLayout(false);
			this.infoGroupBox.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion

		#region reaction methods

		/// <summary>
		/// User interface verification
		/// </summary>
		/// <returns></returns>
		private bool VerifyValuesOfUIElements()
		{
			// 1.Проверяем текстовое поле (оно не должно быть пустым)
			string tbValue = this.exBarcBodyTextBox.Text.Trim();
			// Trimming makes whitespace-only input count as empty, e.g. "   " becomes length 0.
			if (tbValue.Length == 0)
			{
				string messageBoxMessage = UIResourceManager.GetString("Verification_ExBarcMustHaveValue");
				SAMessage.ShowInformation(this, messageBoxMessage);
				return false;
			}

			// 2.Проверка не должны совпадать доп коды
			ExBarcInfo foundExBarc = this.exBarcDomain.GetExBarcInfo(tbValue);
			// Only a live match clashes; a record with the same body whose Delfalg is set does not
			// block the save.
			if (foundExBarc.ExBarcWasFound && !foundExBarc.Delfalg)
			{
				// When adding, any live record with this body is a duplicate.
				if (this.userActionType != UserActionType.Modify)
				{
					string messageBoxMessage = UIResourceManager.GetString("Verification_ExBarcAlreadyExists");
					SAMessage.ShowInformation(this, messageBoxMessage);
					return false;
				}
				else
				{
					// When modifying, a match is allowed only if it is the record being edited.
					// Editing id 5 and keeping its body finds id 5 and passes; a match on id 7
					// fails.
					if (this.currentExBarcId != foundExBarc.ExBarcId)
					{
						string messageBoxMessage = UIResourceManager.GetString("Verification_ExBarcAlreadyExists");
						SAMessage.ShowInformation(this, messageBoxMessage);
						return false;
					}
				}
			}

			return true;
		}

		#endregion

		private void okButton_Click(object sender, System.EventArgs e)
		{
			if (!this.VerifyValuesOfUIElements())
			{
				return;
			}

			// The saved record carries trimmed text and Delfalg false, so it is stored as live.
			ExBarcInfo exBarc = new ExBarcInfo();
			exBarc.ExBarcId = currentExBarcId;
			exBarc.PackId = this.currentPackId;
			exBarc.ExBarcType = exBarcTypeTextBox.Text.Trim();
			exBarc.ExBarcBody = exBarcBodyTextBox.Text.Trim();
			exBarc.Delfalg = false;		
		
			switch (this.userActionType)
			{
				case UserActionType.Add:
					this.exBarcDomain.IAdd.AddExBarc(exBarc);
					break;

				case UserActionType.Modify:
					this.exBarcDomain.IModify.ModifyExBarc(exBarc);
					break;
			}
	
			// Setting DialogResult closes the modal dialog and reports success to the caller.
			this.DialogResult = DialogResult.OK;
		}

		private void cancelButton_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
		}

		private void UpdateExBarcForm_InputBarCodeSubsystemMessageReceived(object sender, InputBarCodeSubsystemMessageEventArgs e)
		{
			InputBarCodeSubsystemMessageWasReceivedEventHandler invoker = 
				new InputBarCodeSubsystemMessageWasReceivedEventHandler(this._UpdateExBarcForm_InputBarCodeSubsystemMessageReceived);

			// Invoke runs the real handler on the form's own thread and blocks the caller until it
			// finishes.
			this.Invoke(invoker, new object[]{sender, e});
		}

		private void _UpdateExBarcForm_InputBarCodeSubsystemMessageReceived(object sender, InputBarCodeSubsystemMessageEventArgs e)
		{		
			this.exBarcBodyTextBox.Text = e.Message;
			// The scanned text fills the body as is and the type with a "G:0" prefix: a scan of
			// "123" gives body "123" and type "G:0123".
			this.exBarcTypeTextBox.Text = "G:0" + e.Message;
		}

		private void UpdateExBarcForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			// A new delegate with the same target and method removes the handler added in the
			// constructor, so scans stop reaching this form after it closes.
			this.InputBarCodeSubsystemMessageReceived -= new InputBarCodeSubsystemMessageWasReceivedEventHandler(this.UpdateExBarcForm_InputBarCodeSubsystemMessageReceived);
		}

	}

	#endregion Class UpdateExBarcForm
}
