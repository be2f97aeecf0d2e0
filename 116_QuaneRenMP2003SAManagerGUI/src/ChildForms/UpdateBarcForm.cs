/*
 * A modal dialog that creates or edits one Barc record made of a name, a mask and a prefix length.
 * The constructor centres the form on its owner, chooses Insert or Modify, and subscribes to
 * events on the domain objects. In Modify mode, Load starts a background read, and the
 * SourceUpdatingWasFinished event copies the result into the controls on the UI thread. OK
 * validates on the UI thread and then saves on a worker thread, which reads the controls through
 * Invoke and sets DialogResult.OK once the save succeeds. Closing removes the event subscriptions
 * and clears the main domain.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms
{
	public class UpdateBarcForm : Form
	{

		#region Signatures of delegates

		/// <summary>
		/// Return types for Control.Invoke, so the worker thread in _SaveData can read control
		/// values that belong to the UI thread.
		/// </summary>
		private delegate int  Int32Delegate();
		private delegate string   StringDelegate();

		#endregion

		private System.Windows.Forms.GroupBox infoGroupBox;
		private System.Windows.Forms.Label nameLabel;
		private System.Windows.Forms.GroupBox actionGroupBox;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox barcNameTextBox;
		private System.Windows.Forms.TextBox barcMaskTextBox;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.Button okButton;

		private System.ComponentModel.Container components = null;

		#region Fields

		/// <summary>
		/// The three domain views form a chain: barcDomain comes from mainDomain.IBarc, and
		/// showBarcDomain comes from barcDomain.IShowDomain.
		/// </summary>
		private Domain.IUpdateBarcFormDomain        mainDomain;
		private Domain.IUpdateBarcFormBarcDomain    barcDomain;
		private Domain.IUpdateBarcFormShowBarcDomain showBarcDomain;
		 
		#endregion

		#region Variables contained the passed parameters

		/// <summary>
		/// Type of action (Committed by the user into the form).
		/// </summary>
		private Domain.UserActionType userAction;

		/// <summary>
		/// Identificator saving record.
		/// </summary>
		private int currentBarcId;

		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.NumericUpDown prefixLenNumericUpDown;

		#endregion
		
		#region Constructor and proper class preparations

		/// <summary>
		/// Port-constructor.
		/// </summary>
		public UpdateBarcForm(Form owner, Domain.IUpdateBarcFormDomain mainDomain, Domain.UserActionType userAction, int barcId) 
		{
			InitializeComponent();

			Owner = owner;

			// Centres the form on the owner's client area. For example, an owner 800 wide and a
			// form 310 wide give x = 400 and i = 245, which PointToScreen then turns into screen
			// coordinates.
			int x = Owner.ClientRectangle.Width/2;  
			int y = Owner.ClientRectangle.Height/2;  
			int i = x - this.Width/2;                 
			int j = y - this.Height/2;                
			this.Location = Owner.PointToScreen(new Point(i, j));

			this.userAction   = userAction;

			// Insert uses -1 as the id, so the duplicate checks in VerificationValuesOfUIElements
			// reject any existing record. Any other action leaves currentBarcId at 0.
			switch(userAction)
			{
				case Domain.UserActionType.Insert:
						currentBarcId = -1;
						this.Text = UIResourceManager.GetString(955);
					break;

				case Domain.UserActionType.Modify:
						currentBarcId = barcId;
						this.Text = UIResourceManager.GetString(956);
					break;
			}
		
			//Preparation: the main part of the interface process.
			this.mainDomain = mainDomain;
			// Each subscription here is removed in UpdateBarcForm_Closing. Adding a subscription
			// here without removing it there keeps the form attached to the domain after it
			// closes.
			this.mainDomain.NeedToUpdateDBOperationInformation += new QuaneRen.MP2003.SAManager.Domain.InfoEventHandler(mainDomain_NeedToUpdateDBOperationInformation);

			this.barcDomain = this.mainDomain.IBarc;
			this.barcDomain.SourceUpdatingWasFinished += new MethodInvoker(barcDomain_SourceUpdatingWasFinished);
			this.barcDomain.NeedToUpdateDBOperationInformation += new Domain.InfoEventHandler(barcDomain_NeedToUpdateDBOperationInformation);

			this.showBarcDomain = this.barcDomain.IShowDomain;

			// One splash instance is shared by the load thread and the save thread.
			splash = new Splash(this);
		}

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

		#endregion
        
		/// <summary>
		/// Initialization UI-subsystem.
		/// </summary>
		private void InitializeComponent()
		{
			this.infoGroupBox = new System.Windows.Forms.GroupBox();
			this.prefixLenNumericUpDown = new System.Windows.Forms.NumericUpDown();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.barcMaskTextBox = new System.Windows.Forms.TextBox();
			this.nameLabel = new System.Windows.Forms.Label();
			this.barcNameTextBox = new System.Windows.Forms.TextBox();
			this.actionGroupBox = new System.Windows.Forms.GroupBox();
			this.cancelButton = new System.Windows.Forms.Button();
			this.okButton = new System.Windows.Forms.Button();
			this.infoGroupBox.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.prefixLenNumericUpDown)).BeginInit();
			this.actionGroupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// infoGroupBox
			// 
			this.infoGroupBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.infoGroupBox.Controls.Add(this.prefixLenNumericUpDown);
			this.infoGroupBox.Controls.Add(this.label2);
			this.infoGroupBox.Controls.Add(this.label1);
			this.infoGroupBox.Controls.Add(this.barcMaskTextBox);
			this.infoGroupBox.Controls.Add(this.nameLabel);
			this.infoGroupBox.Controls.Add(this.barcNameTextBox);
			this.infoGroupBox.Location = new System.Drawing.Point(4, 0);
			this.infoGroupBox.Name = "infoGroupBox";
			this.infoGroupBox.Size = new System.Drawing.Size(293, 120);
			this.infoGroupBox.TabIndex = 0;
			this.infoGroupBox.TabStop = false;
			this.infoGroupBox.Text = "Информация";
			// 
			// prefixLenNumericUpDown
			// 
			this.prefixLenNumericUpDown.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.prefixLenNumericUpDown.Location = new System.Drawing.Point(136, 81);
			this.prefixLenNumericUpDown.Name = "prefixLenNumericUpDown";
			this.prefixLenNumericUpDown.Size = new System.Drawing.Size(139, 20);
			this.prefixLenNumericUpDown.TabIndex = 5;
			this.prefixLenNumericUpDown.Value = new decimal(new int[] {
																		  2,
																		  0,
																		  0,
																		  0});
			// 
			// label2
			// 
			this.label2.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.label2.Location = new System.Drawing.Point(9, 81);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(104, 33);
			this.label2.TabIndex = 4;
			this.label2.Text = "Длинна префикса:";
			// 
			// label1
			// 
			this.label1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.label1.Location = new System.Drawing.Point(9, 52);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(81, 17);
			this.label1.TabIndex = 2;
			this.label1.Text = "Структура:";
			// 
			// barcMaskTextBox
			// 
			this.barcMaskTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.barcMaskTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.barcMaskTextBox.Location = new System.Drawing.Point(96, 49);
			this.barcMaskTextBox.MaxLength = 30;
			this.barcMaskTextBox.Name = "barcMaskTextBox";
			this.barcMaskTextBox.Size = new System.Drawing.Size(182, 20);
			this.barcMaskTextBox.TabIndex = 3;
			// 
			// nameLabel
			// 
			this.nameLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.nameLabel.Location = new System.Drawing.Point(8, 21);
			this.nameLabel.Name = "nameLabel";
			this.nameLabel.Size = new System.Drawing.Size(82, 16);
			this.nameLabel.TabIndex = 0;
			this.nameLabel.Text = "Название:";
			// 
			// barcNameTextBox
			// 
			this.barcNameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.barcNameTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.barcNameTextBox.Location = new System.Drawing.Point(96, 17);
			this.barcNameTextBox.MaxLength = 30;
			this.barcNameTextBox.Name = "barcNameTextBox";
			this.barcNameTextBox.Size = new System.Drawing.Size(182, 20);
			this.barcNameTextBox.TabIndex = 1;
			// 
			// actionGroupBox
			// 
			this.actionGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.actionGroupBox.Controls.Add(this.cancelButton);
			this.actionGroupBox.Controls.Add(this.okButton);
			this.actionGroupBox.Location = new System.Drawing.Point(4, 121);
			this.actionGroupBox.Name = "actionGroupBox";
			this.actionGroupBox.Size = new System.Drawing.Size(293, 56);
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
			this.cancelButton.Location = new System.Drawing.Point(194, 20);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(84, 23);
			this.cancelButton.TabIndex = 1;
			this.cancelButton.Text = "Отменить";
			this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
			// 
			// okButton
			// 
			this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.okButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.okButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.okButton.Location = new System.Drawing.Point(113, 20);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(75, 23);
			this.okButton.TabIndex = 0;
			this.okButton.Text = "Принять";
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			// 
			// UpdateBarcForm
			// 
			this.AcceptButton = this.okButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(301, 182);
			this.Controls.Add(this.infoGroupBox);
			this.Controls.Add(this.actionGroupBox);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "UpdateBarcForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Load += new System.EventHandler(this.UpdateBarcForm_Load);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.UpdateBarcForm_Closing);
			this.infoGroupBox.ResumeLayout(false);
			this.infoGroupBox.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.prefixLenNumericUpDown)).EndInit();
			this.actionGroupBox.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#region Business logic

		/// <summary>
		/// Runs on the UI thread through barcDomain_SourceUpdatingWasFinished. PrefixLen must lie
		/// within the NumericUpDown's Minimum and Maximum, which default to 0 and 100, or setting
		/// Value throws.
		/// </summary>
		private void ProcessEndingUpdatingBarcSource()
		{
			Domain.BarcInfo barcInfo = this.showBarcDomain.Source;

			this.barcNameTextBox.Text = barcInfo.BarcName;
			this.barcMaskTextBox.Text = barcInfo.BarcMasc;
			this.prefixLenNumericUpDown.Value = (decimal)barcInfo.PrefixLen;
		}

		private Splash splash;

		private void LoadData()
		{
			// BeginInvoke on the delegate runs _LoadData on a thread-pool thread, so the form
			// stays responsive while the record loads. Exceptions are handled inside _LoadData.
			MethodInvoker method = new MethodInvoker(_LoadData);
			method.BeginInvoke(null, null);
		}	
	
		private void _LoadData()
		{
			try
			{
				splash.Show();

				// Fills the domain's source for the given id. The controls are filled later, when
				// barcDomain raises SourceUpdatingWasFinished.
				this.showBarcDomain.LoadRecordIntoDataSet(this.currentBarcId);
			}
			catch (Exception exc)
			{
				splash.Hide();

				SAMessage.ShowAndLogApplicationError(this, exc);
			}
			finally
			{
				splash.Hide();
			}
		}

		/// <summary>
		/// Starts asynchronous saving.
		/// </summary>
		private void SaveData()
		{
			MethodInvoker method = new MethodInvoker(_SaveData);
			method.BeginInvoke(null, null);
		}	
	
		/// <summary>
		/// Saving data into database.
		/// </summary>
		private void _SaveData()
		{
			try
			{
				splash.Show();
				// These getters marshal to the UI thread because this method runs on a worker
				// thread.
				string barc = GetBarcName();
				string mask = GetBarcMask();
				int prx = GetPrefixLen();

				// Both branches stage the change in its own domain view and then commit it with
				// mainDomain.Save.
				switch(userAction)
				{
					case Domain.UserActionType.Insert:
					{
						Domain.IUpdateBarcFormAddBarcDomain insDomain = this.barcDomain.IAddDomain;
						 insDomain.Add(barc, mask, prx);
						 this.mainDomain.Save();
						break; 
					}
					case Domain.UserActionType.Modify:
					{
						Domain.IUpdateBarcFormModifyBarcDomain modDomain = this.barcDomain.IModifyDomain;
						modDomain.Modify(currentBarcId, barc, mask, prx);
						this.mainDomain.Save();
						break; 
					}
				}

				// Reached only when no exception is thrown. Setting DialogResult on a modal form
				// closes it.
				SetFormOkDialogResult();
			}
			catch (Domain.ServerPolicyException exc)
			{
				splash.Hide();

				SAMessage.ShowAndLogServerPolicyWarning(this, exc);
			}
			catch (Exception exc)
			{
				splash.Hide();

				SAMessage.ShowAndLogApplicationError(this, exc);
			}
			finally
			{
				splash.Hide();
			}

		}

		/// <summary>
		/// Проверка корректности введенных данных.
		/// </summary>
		/// <returns></returns>
		private bool VerificationValuesOfUIElements()
		{
			string mess;

			string name = barcNameTextBox.Text.Trim();
			if (name.Length == 0)
			{
				mess = UIResourceManager.GetString(951);
				SAMessage.ShowInformation(this, mess);
				return false;
			}

			string masc = barcMaskTextBox.Text.Trim();
			if (masc.Length == 0)
			{
				mess = UIResourceManager.GetString(952);
				SAMessage.ShowInformation(this, mess);
				return false;
			}

			// A name already in use by another record is rejected. For example, editing record 7
			// passes if the name is found on record 7 but fails if it is found on record 9. A
			// record with Delflag set is also rejected, with its own message.
			Domain.BarcInfo info = barcDomain.GetBarcInfo(name);
			if(info.RecordWasFound && info.BarcId != currentBarcId)
			{
				if(!info.Delflag)
				{
					mess = UIResourceManager.GetString(953);
					SAMessage.ShowInformation(this, mess);
					return false;
				}

				mess = UIResourceManager.GetString(954);
				SAMessage.ShowInformation(this, mess);
				return false;
			}


			// The mask is checked for duplicates with the same rules as the name.
			Domain.BarcInfo prInfo = barcDomain.GetBarcMaskInfo(masc);
			if(prInfo.RecordWasFound && prInfo.BarcId != currentBarcId)
			{
				if(!prInfo.Delflag)
				{
					mess = UIResourceManager.GetString(957);
					SAMessage.ShowInformation(this, mess);
					return false;
				}

				mess = UIResourceManager.GetString(958);
				SAMessage.ShowInformation(this, mess);
				return false;
			}

			return true;
		}

		#endregion

		#region Get UI-elements values

		private string GetBarcName()
		{
			// InvokeRequired is true when this is called from the save worker thread.
			if (this.InvokeRequired)
			{
				UpdateBarcForm.StringDelegate method = new UpdateBarcForm.StringDelegate(_GetBarcName);
				return Convert.ToString(this.Invoke(method));
			}
			else
			{
				return _GetBarcName();
			}
		}

		private string _GetBarcName()
		{
			return this.barcNameTextBox.Text;
		}

		private string GetBarcMask()
		{
			if (this.InvokeRequired)
			{
				UpdateBarcForm.StringDelegate method = new UpdateBarcForm.StringDelegate(_GetBarcMask);
				return Convert.ToString(this.Invoke(method));
			}
			else
			{
				return _GetBarcMask();
			}
		}

		private string _GetBarcMask()
		{
			return this.barcMaskTextBox.Text;
		}

		private int GetPrefixLen()
		{
			if (this.InvokeRequired)
			{
				UpdateBarcForm.Int32Delegate method = new UpdateBarcForm.Int32Delegate(_GetPrefixLen);
				// Invoke returns object, so the int is unboxed here.
				return (int)this.Invoke(method);
			}
			else
			{
				return _GetPrefixLen();
			}
		}

		private int _GetPrefixLen()
		{
			// The value is whole because DecimalPlaces keeps its default of 0.
			return Convert.ToInt32(this.prefixLenNumericUpDown.Value);
		}


		/// <summary>
		/// Sets the OK dialog result.
		/// </summary>
		private void SetFormOkDialogResult()
		{
			if (this.InvokeRequired)
			{
				MethodInvoker method = new MethodInvoker(_SetFormOkDialogResult);
				this.Invoke(method);
			}
			else
			{
				_SetFormOkDialogResult();
			}
		}

		private void _SetFormOkDialogResult()
		{
			this.DialogResult = DialogResult.OK;
		}

		#endregion

		#region Events handling

		/// <summary>
		/// Validation runs synchronously before the save starts. The dialog closes only when
		/// _SaveData sets DialogResult.OK.
		/// </summary>
		private void okButton_Click(object sender, EventArgs e)
		{
			//Verification of correct entered values.
			if (!VerificationValuesOfUIElements())
			{
				return;
			}
			
			this.SaveData();
		}

		private void cancelButton_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
		}

		/// <summary>
		/// Passes progress text from the domain to the splash.
		/// </summary>
		private void mainDomain_NeedToUpdateDBOperationInformation(object sender, Domain.InfoEventArgs info)
		{

			splash.SetText(info.message);
		}

		private void UpdateBarcForm_Load(object sender, EventArgs e)
		{
			// Insert mode starts with empty text boxes and the designer's prefix length of 2.
			if(this.userAction == Domain.UserActionType.Modify)
			{
				LoadData();
			}
		}

		/// <summary>
		/// Runs for both OK and Cancel. Removing a newly built delegate works because delegate
		/// equality compares target and method.
		/// </summary>
		private void UpdateBarcForm_Closing(object sender, CancelEventArgs e)
		{
			this.mainDomain.NeedToUpdateDBOperationInformation -= new QuaneRen.MP2003.SAManager.Domain.InfoEventHandler(mainDomain_NeedToUpdateDBOperationInformation);

			this.barcDomain.SourceUpdatingWasFinished -= new MethodInvoker(this.barcDomain_SourceUpdatingWasFinished);
			this.barcDomain.NeedToUpdateDBOperationInformation -= new Domain.InfoEventHandler(barcDomain_NeedToUpdateDBOperationInformation);

			mainDomain.Clear();
		}
	

		private void barcDomain_SourceUpdatingWasFinished()
		{
			// The event can arrive on the loading worker thread, so Invoke moves the control
			// updates to the UI thread and waits for them to finish.
			MethodInvoker method = new MethodInvoker(this.ProcessEndingUpdatingBarcSource);
			this.Invoke(method);
		}

		private void barcDomain_NeedToUpdateDBOperationInformation(object sender, Domain.InfoEventArgs info)
		{
			splash.SetText(info.message);
		}
	    

		#endregion
	}
}
