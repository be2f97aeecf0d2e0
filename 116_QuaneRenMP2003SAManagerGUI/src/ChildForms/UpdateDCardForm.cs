/*
 * Creates, updates or restores DCard records through the domain interfaces given to the
 * constructor, with the UserActionType choosing the mode. On load, a thread-pool call fetches the
 * existing card for UPDATE and RESTORE and marshals the values back to the controls. In CREATE
 * mode the form adds one card, or generates a numbered series from a first code and a quantity.
 * Add, Generate and Accept each record the clicked button and run _SaveData on a worker thread.
 * That worker reads the controls through the *InFormThread helpers, validates (including batched
 * duplicate lookups), calls the matching domain operation and then mainDomain.Save. Domain
 * progress events update the splash, and the Closing handler unhooks them and clears the main
 * domain.
 */
namespace QuaneRen.MP2003.SAManager.GUI.ChildForms
{
	using System;
	using System.IO;
	using System.Drawing;
	using System.Resources;
	using System.Reflection;
	using System.Data;
	using System.Security.Cryptography;
	using System.Windows.Forms;
	using System.Text.RegularExpressions;
	
	using QuaneRen.MP2003.SAManager.Domain;
	using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.Views;
	
	/// <summary>
	/// The mode is fixed at construction by userAction and decides which controls are enabled,
	/// which domain call saves the data and which duplicate checks run.
	/// </summary>
	public class UpdateDCardForm : QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.Views.BaseView
	{
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.GroupBox actionGroupBox;
		private System.Windows.Forms.Button addButton;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.Label clntLabel;
		private System.Windows.Forms.TextBox clntNameTextBox;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox dCardNameTextBox;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.TextBox cardsQuantityTextBox;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox firstCardCodeTextBox;
		private System.Windows.Forms.Label label1;
		/// <summary>
		/// Id of the selected client. -1 means none is chosen, and VerifyValuesOfUIElements rejects
		/// any value of zero or below.
		/// </summary>
		private int currentClntId;
		private IUpdateDCardFormDomain mainDomain;
		private IUpdateDCardFormDCardDomain dCardDomain;
		private IUpdateDCardFormShowDCardDomain showDcardDomain;
		private System.Windows.Forms.Button chooseClientButton;
		/// <summary>
		/// Mode of the dialog. It is read on both the UI thread and the worker threads, and never
		/// changes after construction.
		/// </summary>
		private UserActionType userAction;
		/// <summary>
		/// Id of the card being updated or restored. Outside CREATE it also excludes that card from
		/// duplicate lookups, so the card does not clash with itself.
		/// </summary>
		private string currentDCardId;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox tbPinCode;
		private System.Windows.Forms.CheckBox cbLocked;
		private System.Windows.Forms.CheckBox cbIsPayment;
    /// <summary>
    /// Shown while loading and saving. Its text is replaced by the domain progress events.
    /// </summary>
    private Splash splash;
    private System.Windows.Forms.Button generateButton;
		/// <summary>
		/// Button that last started a save. Its ButtonTags value chooses between generating and
		/// adding, which checks run and whether the form closes afterwards. It is set on the UI
		/// thread before the worker starts.
		/// </summary>
		private System.Windows.Forms.Button laterPushedButton;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Stored in the buttons' Tag properties so the worker can branch on which button was
		/// clicked.
		/// </summary>
		public enum ButtonTags:byte
		{
			ADD,OK,GENERATE
		}
		/// <summary>
		/// Delegate types for Control.Invoke. StringDelegate wraps the text readers so a worker
		/// thread can get a control's text back from the UI thread.
		/// </summary>
		private delegate int Int32Delegate();
		private delegate string StringDelegate();

    /// <summary>
    /// The owner must be non-null, because the form centres itself on the owner's client area. For
    /// example, an owner client area 800 wide and a form 430 wide give x = 400 - 215 = 185, which
    /// PointToScreen then maps to screen coordinates.
    /// </summary>
    public UpdateDCardForm(Form owner,UserActionType userAction,
      IUpdateDCardFormDomain mainDomain,string dCardId)
    {
      InitializeComponent();

      #region Layout settings
			this.Owner = owner;
			int ofsX = this.Owner.ClientRectangle.Width/2;
			int ofsY = this.Owner.ClientRectangle.Height/2;
			int x = ofsX - this.Width/2;
			int y = ofsY - this.Height/2;
			this.Location = this.Owner.PointToScreen(new Point(x,y));
			// UPDATE and RESTORE handle one existing card, so the quantity box and the Add and
			// Generate buttons are disabled and only Accept can start a save.
			switch(userAction)
      {
      case UserActionType.CREATE:
        this.Text = UIResourceManager.GetString(650);
        break;
      case UserActionType.UPDATE:
        this.Text = UIResourceManager.GetString(651);
        cardsQuantityTextBox.Enabled = false;
        addButton.Enabled = false;
        generateButton.Enabled = false;
        break;
			case UserActionType.RESTORE:
        this.Text = UIResourceManager.GetString(670);
				cardsQuantityTextBox.Enabled = false;
				addButton.Enabled = false;
				generateButton.Enabled = false;
				break;
			}
			#endregion Layout settings

      // The splash is created before the domain events are hooked, because every handler writes to
      // it.
      splash = new Splash(this);
      
			this.userAction = userAction;
			this.currentDCardId = dCardId;

			this.mainDomain = mainDomain;
			// Removed again in UpdateDCardForm_Closing. The progress text these events carry goes
			// to the splash.
			this.mainDomain.NeedToUpdateDBOperationInformation += 
				new InfoEventHandler(mainDomain_NeedToUpdateDBOperationInformation);

			// The card domain and its show domain come from mainDomain. All lookups and all add,
			// modify and restore calls go through them.
			this.dCardDomain = this.mainDomain.IDCardDomain;
			this.dCardDomain.NeedToUpdateDBOperationInformation += 
				new InfoEventHandler(dCardDomain_NeedToUpdateDBOperationInformation);

			this.showDcardDomain = this.dCardDomain.IShowDomain;

			// Card codes that arrive from the card-number input subsystem replace the first card
			// code text.
			this.InputCardNumberSubsystemMessageReceived += 
				new InputCardNumberSubsystemMessageWasReceivedEventHandler(UpdateDCardForm_InputCardNumberSubsystemMessageReceived);

			#region Tags of buttons
			// The Tag values are read back in _SaveData and VerifyValuesOfUIElements through
			// laterPushedButton.
			this.addButton.Tag = ButtonTags.ADD;
			this.okButton.Tag = ButtonTags.OK;
			this.generateButton.Tag = ButtonTags.GENERATE;
			#endregion Tags of buttons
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
      this.groupBox1 = new System.Windows.Forms.GroupBox();
      this.label4 = new System.Windows.Forms.Label();
      this.tbPinCode = new System.Windows.Forms.TextBox();
      this.cbLocked = new System.Windows.Forms.CheckBox();
      this.cbIsPayment = new System.Windows.Forms.CheckBox();
      this.clntLabel = new System.Windows.Forms.Label();
      this.clntNameTextBox = new System.Windows.Forms.TextBox();
      this.chooseClientButton = new System.Windows.Forms.Button();
      this.label3 = new System.Windows.Forms.Label();
      this.dCardNameTextBox = new System.Windows.Forms.TextBox();
      this.groupBox2 = new System.Windows.Forms.GroupBox();
      this.cardsQuantityTextBox = new System.Windows.Forms.TextBox();
      this.label2 = new System.Windows.Forms.Label();
      this.firstCardCodeTextBox = new System.Windows.Forms.TextBox();
      this.label1 = new System.Windows.Forms.Label();
      this.actionGroupBox = new System.Windows.Forms.GroupBox();
      this.generateButton = new System.Windows.Forms.Button();
      this.addButton = new System.Windows.Forms.Button();
      this.okButton = new System.Windows.Forms.Button();
      this.cancelButton = new System.Windows.Forms.Button();
      this.groupBox1.SuspendLayout();
      this.groupBox2.SuspendLayout();
      this.actionGroupBox.SuspendLayout();
      this.SuspendLayout();
      // 
      // groupBox1
      // 
      this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
        | System.Windows.Forms.AnchorStyles.Left)
        | System.Windows.Forms.AnchorStyles.Right)));
      this.groupBox1.Controls.Add(this.label4);
      this.groupBox1.Controls.Add(this.tbPinCode);
      this.groupBox1.Controls.Add(this.cbLocked);
      this.groupBox1.Controls.Add(this.cbIsPayment);
      this.groupBox1.Controls.Add(this.clntLabel);
      this.groupBox1.Controls.Add(this.clntNameTextBox);
      this.groupBox1.Controls.Add(this.chooseClientButton);
      this.groupBox1.Controls.Add(this.label3);
      this.groupBox1.Controls.Add(this.dCardNameTextBox);
      this.groupBox1.Controls.Add(this.groupBox2);
      this.groupBox1.Location = new System.Drawing.Point(4, 0);
      this.groupBox1.Name = "groupBox1";
      this.groupBox1.Size = new System.Drawing.Size(410, 271);
      this.groupBox1.TabIndex = 0;
      this.groupBox1.TabStop = false;
      this.groupBox1.Text = "Информация";
      // 
      // label4
      // 
      this.label4.Location = new System.Drawing.Point(16, 184);
      this.label4.Name = "label4";
      this.label4.Size = new System.Drawing.Size(88, 16);
      this.label4.TabIndex = 6;
      this.label4.Text = "ПИН код:";
      // 
      // tbPinCode
      // 
      this.tbPinCode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
        | System.Windows.Forms.AnchorStyles.Right)));
      this.tbPinCode.Enabled = false;
      this.tbPinCode.Location = new System.Drawing.Point(152, 181);
      this.tbPinCode.MaxLength = 30;
      this.tbPinCode.Name = "tbPinCode";
      this.tbPinCode.Size = new System.Drawing.Size(224, 20);
      this.tbPinCode.TabIndex = 7;
      // 
      // cbLocked
      // 
      this.cbLocked.AutoSize = true;
      this.cbLocked.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.cbLocked.Location = new System.Drawing.Point(19, 244);
      this.cbLocked.Name = "cbLocked";
      this.cbLocked.Size = new System.Drawing.Size(114, 19);
      this.cbLocked.TabIndex = 9;
      this.cbLocked.Text = "Заблокирована";
      this.cbLocked.UseVisualStyleBackColor = true;
      // 
      // cbIsPayment
      // 
      this.cbIsPayment.AutoSize = true;
      this.cbIsPayment.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.cbIsPayment.Location = new System.Drawing.Point(19, 214);
      this.cbIsPayment.Name = "cbIsPayment";
      this.cbIsPayment.Size = new System.Drawing.Size(146, 19);
      this.cbIsPayment.TabIndex = 8;
      this.cbIsPayment.Text = "Платежная карточка";
      this.cbIsPayment.UseVisualStyleBackColor = true;
      this.cbIsPayment.CheckedChanged += new System.EventHandler(this.cbIsPayment_CheckedChanged);
      // 
      // clntLabel
      // 
      this.clntLabel.Location = new System.Drawing.Point(16, 150);
      this.clntLabel.Name = "clntLabel";
      this.clntLabel.Size = new System.Drawing.Size(56, 16);
      this.clntLabel.TabIndex = 3;
      this.clntLabel.Text = "Клиент:";
      // 
      // clntNameTextBox
      // 
      this.clntNameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
        | System.Windows.Forms.AnchorStyles.Right)));
      this.clntNameTextBox.Location = new System.Drawing.Point(152, 148);
      this.clntNameTextBox.Name = "clntNameTextBox";
      this.clntNameTextBox.ReadOnly = true;
      this.clntNameTextBox.Size = new System.Drawing.Size(198, 20);
      this.clntNameTextBox.TabIndex = 4;
      // 
      // chooseClientButton
      // 
      this.chooseClientButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.chooseClientButton.Location = new System.Drawing.Point(352, 146);
      this.chooseClientButton.Name = "chooseClientButton";
      this.chooseClientButton.Size = new System.Drawing.Size(24, 23);
      this.chooseClientButton.TabIndex = 5;
      this.chooseClientButton.Text = "...";
      this.chooseClientButton.Click += new System.EventHandler(this.chooseClientButton_Click);
      // 
      // label3
      // 
      this.label3.Location = new System.Drawing.Point(16, 118);
      this.label3.Name = "label3";
      this.label3.Size = new System.Drawing.Size(101, 18);
      this.label3.TabIndex = 1;
      this.label3.Text = "Наименование:";
      // 
      // dCardNameTextBox
      // 
      this.dCardNameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
        | System.Windows.Forms.AnchorStyles.Right)));
      this.dCardNameTextBox.Location = new System.Drawing.Point(152, 116);
      this.dCardNameTextBox.MaxLength = 50;
      this.dCardNameTextBox.Name = "dCardNameTextBox";
      this.dCardNameTextBox.Size = new System.Drawing.Size(224, 20);
      this.dCardNameTextBox.TabIndex = 2;
      // 
      // groupBox2
      // 
      this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
        | System.Windows.Forms.AnchorStyles.Right)));
      this.groupBox2.Controls.Add(this.cardsQuantityTextBox);
      this.groupBox2.Controls.Add(this.label2);
      this.groupBox2.Controls.Add(this.firstCardCodeTextBox);
      this.groupBox2.Controls.Add(this.label1);
      this.groupBox2.Location = new System.Drawing.Point(13, 16);
      this.groupBox2.Name = "groupBox2";
      this.groupBox2.Size = new System.Drawing.Size(384, 88);
      this.groupBox2.TabIndex = 0;
      this.groupBox2.TabStop = false;
      this.groupBox2.Text = "Генератор карточек";
      // 
      // cardsQuantityTextBox
      // 
      this.cardsQuantityTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
        | System.Windows.Forms.AnchorStyles.Right)));
      this.cardsQuantityTextBox.Location = new System.Drawing.Point(136, 53);
      this.cardsQuantityTextBox.MaxLength = 20;
      this.cardsQuantityTextBox.Name = "cardsQuantityTextBox";
      this.cardsQuantityTextBox.Size = new System.Drawing.Size(232, 20);
      this.cardsQuantityTextBox.TabIndex = 3;
      // 
      // label2
      // 
      this.label2.Location = new System.Drawing.Point(16, 55);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(120, 16);
      this.label2.TabIndex = 2;
      this.label2.Text = "Количество карточек:";
      // 
      // firstCardCodeTextBox
      // 
      this.firstCardCodeTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
        | System.Windows.Forms.AnchorStyles.Right)));
      this.firstCardCodeTextBox.Location = new System.Drawing.Point(136, 21);
      this.firstCardCodeTextBox.MaxLength = 28;
      this.firstCardCodeTextBox.Name = "firstCardCodeTextBox";
      this.firstCardCodeTextBox.Size = new System.Drawing.Size(232, 20);
      this.firstCardCodeTextBox.TabIndex = 1;
      // 
      // label1
      // 
      this.label1.Location = new System.Drawing.Point(16, 23);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(120, 16);
      this.label1.TabIndex = 0;
      this.label1.Text = "Код первой карточки:";
      // 
      // actionGroupBox
      // 
      this.actionGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
        | System.Windows.Forms.AnchorStyles.Right)));
      this.actionGroupBox.Controls.Add(this.generateButton);
      this.actionGroupBox.Controls.Add(this.addButton);
      this.actionGroupBox.Controls.Add(this.okButton);
      this.actionGroupBox.Controls.Add(this.cancelButton);
      this.actionGroupBox.Location = new System.Drawing.Point(4, 272);
      this.actionGroupBox.Name = "actionGroupBox";
      this.actionGroupBox.Size = new System.Drawing.Size(410, 56);
      this.actionGroupBox.TabIndex = 1;
      this.actionGroupBox.TabStop = false;
      this.actionGroupBox.Text = "Действия";
      // 
      // generateButton
      // 
      this.generateButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.generateButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.generateButton.Location = new System.Drawing.Point(109, 19);
      this.generateButton.Name = "generateButton";
      this.generateButton.Size = new System.Drawing.Size(108, 23);
      this.generateButton.TabIndex = 1;
      this.generateButton.Text = "Сгенерировать";
      this.generateButton.Click += new System.EventHandler(this.generateButton_Click);
      // 
      // addButton
      // 
      this.addButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.addButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.addButton.Location = new System.Drawing.Point(19, 19);
      this.addButton.Name = "addButton";
      this.addButton.Size = new System.Drawing.Size(75, 23);
      this.addButton.TabIndex = 0;
      this.addButton.Text = "Добавить";
      this.addButton.Click += new System.EventHandler(this.addButton_Click);
      // 
      // okButton
      // 
      this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.okButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.okButton.Location = new System.Drawing.Point(223, 19);
      this.okButton.Name = "okButton";
      this.okButton.Size = new System.Drawing.Size(82, 23);
      this.okButton.TabIndex = 2;
      this.okButton.Text = "Принять";
      this.okButton.Click += new System.EventHandler(this.okButton_Click);
      // 
      // cancelButton
      // 
      this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.cancelButton.Location = new System.Drawing.Point(311, 19);
      this.cancelButton.Name = "cancelButton";
      this.cancelButton.Size = new System.Drawing.Size(86, 23);
      this.cancelButton.TabIndex = 3;
      this.cancelButton.Text = "Отменить";
      this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
      // 
      // UpdateDCardForm
      // 
      this.AcceptButton = this.okButton;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.CancelButton = this.cancelButton;
      this.ClientSize = new System.Drawing.Size(418, 332);
      this.Controls.Add(this.actionGroupBox);
      this.Controls.Add(this.groupBox1);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "UpdateDCardForm";
      this.Load += new System.EventHandler(this.UpdateDCardForm_Load);
      this.Closing += new System.ComponentModel.CancelEventHandler(this.UpdateDCardForm_Closing);
      this.groupBox1.ResumeLayout(false);
      this.groupBox1.PerformLayout();
      this.groupBox2.ResumeLayout(false);
      this.groupBox2.PerformLayout();
      this.actionGroupBox.ResumeLayout(false);
      this.ResumeLayout(false);

    }
    #endregion

    /// <summary>
    /// Runs on the UI thread through Invoke from LoadData, after the show domain has loaded the
    /// card. Setting cbIsPayment.Checked fires cbIsPayment_CheckedChanged, so the PIN box becomes
    /// editable for payment cards. In CREATE mode only the client id is reset.
    /// </summary>
    private void InitUIElements()
    {
      this.currentClntId = -1;
      if((this.userAction == UserActionType.UPDATE) || (this.userAction == UserActionType.RESTORE))
      {
        DCardInfo dCardInfo = this.showDcardDomain.Source;
        firstCardCodeTextBox.Text = dCardInfo.DCradCode;
        // Only one card is edited in these modes; the quantity box is disabled by the constructor.
        cardsQuantityTextBox.Text = "1";
        dCardNameTextBox.Text = dCardInfo.DCradName;
        // Convert.ToInt32 throws on a value it cannot convert. LoadData's catch then reports the
        // error.
        currentClntId = System.Convert.ToInt32(dCardInfo.ClntId);
        clntNameTextBox.Text = dCardDomain.GetClntName(currentClntId);
        cbLocked.Checked = dCardInfo.Locked;
        cbIsPayment.Checked = dCardInfo.IsPayment;
        tbPinCode.Text = dCardInfo.PinCode;
      }
    }

    /// <summary>
    /// Calls ClearUIElements directly on the UI thread, or through a blocking Invoke when called
    /// from the save worker.
    /// </summary>
    private void ClearUIElementsInFormThread()
    {
      if(this.InvokeRequired)
      {
        MethodInvoker method = 
          new MethodInvoker(this.ClearUIElements);
        this.Invoke(method);
      }
      else
      {
        this.ClearUIElements();
      }
    }

    /// <summary>
    /// Resets the code, quantity, name and client after an Add or Generate. The PIN text and both
    /// check boxes keep their values. Because currentClntId returns to -1, a client must be chosen
    /// again before the next save passes validation.
    /// </summary>
    private void ClearUIElements()
    {
      this.firstCardCodeTextBox.Text = "";
      this.cardsQuantityTextBox.Text = "";
      this.dCardNameTextBox.Text = "";
      this.clntNameTextBox.Text = "";
      this.currentClntId = -1;
    }

    /// <summary>
    /// Starts LoadData on a thread-pool thread through the delegate's BeginInvoke, so Form.Load
    /// returns at once.
    /// </summary>
    private void LoadDataAsync()
    {
      MethodInvoker method = new MethodInvoker(this.LoadData);
      method.BeginInvoke(null,null); 
    }

    /// <summary>
    /// Worker body. It shows the splash, loads the card for UPDATE and RESTORE, then marshals
    /// InitUIElements onto the UI thread. Errors are shown and logged through SAMessage. The splash
    /// is hidden on every path, and twice on failure.
    /// </summary>
    private void LoadData()
    {
      try
      {
        splash.Show();
        switch(userAction)
        {
          case UserActionType.UPDATE:
          case UserActionType.RESTORE:
            this.showDcardDomain.LoadDataIntoDataSet(this.currentDCardId);
            break;
        }
        MethodInvoker method = 
          new MethodInvoker(this.InitUIElements);
        this.Invoke(method);
      }
      catch(Exception exc1)
      {
        splash.Hide();
        SAMessage.ShowAndLogApplicationError(
          this,exc1);
      }
      finally
      {
        splash.Hide();
      }
    }

    /// <summary>
    /// Each *InFormThread reader uses Invoke when called off the UI thread and converts the boxed
    /// result back to a string; on the UI thread it reads directly. Every reader returns trimmed
    /// text.
    /// </summary>
    private string GetFirstCardCodeInFormThread()
    {
      if(this.InvokeRequired)
      {
        StringDelegate method = 
          new StringDelegate(this.GetFirstCardCode);
        return Convert.ToString(this.Invoke(method));
      }
      return this.GetFirstCardCode();
    }

    private string GetFirstCardCode()
    {
      return this.firstCardCodeTextBox.Text.Trim();
    }

    /// <summary>
    /// Callers validate this text before any Convert.ToDecimal call.
    /// </summary>
    private string GetCardsQuantityInFormThread()
    {
      if(this.InvokeRequired)
      {
        StringDelegate method = 
          new StringDelegate(this.GetCardsQuantity);
        return Convert.ToString(this.Invoke(method));
      }
      return this.GetCardsQuantity();
    }

    private string GetCardsQuantity()
    {
      return this.cardsQuantityTextBox.Text.Trim();
    }

    private string GetCardNameInFormThread()
    {
      if(this.InvokeRequired)
      {
        StringDelegate method = 
          new StringDelegate(this.GetCardName);
        return Convert.ToString(this.Invoke(method));
      }
      return this.GetCardName();
    }

    private string GetCardName()
    {
      return this.dCardNameTextBox.Text.Trim();
    }

    /// <summary>
    /// Enable and Disable bracket each save. The group is disabled before validation and re-enabled
    /// in _SaveData's finally block, so the action buttons stay inactive while a save is running.
    /// </summary>
    private void EnableActionGroupBoxInFormThread()
    {
      if(this.InvokeRequired)
      {
        MethodInvoker method = 
          new MethodInvoker(this.EnableActionGroupBox);
        this.Invoke(method);
      }
      else
      {
        this.EnableActionGroupBox();
      }
    }

    private void EnableActionGroupBox()
    {
      this.actionGroupBox.Enabled = true;
    }

    private void DisableActionGroupBoxInFormThread()
    {
      if(this.InvokeRequired)
      {
        MethodInvoker method = 
          new MethodInvoker(this.DisableActionGroupBox);
        this.Invoke(method);
      }
      else
      {
        this.DisableActionGroupBox();
      }
    }

    private void DisableActionGroupBox()
    {
      this.actionGroupBox.Enabled = false;
    }

    /// <summary>
    /// Setting DialogResult closes a form that is shown as a dialog. This is the step that ends the
    /// dialog after a successful Accept.
    /// </summary>
    private void SetFormOkDialogResultInFormThreead()
    {
      if(this.InvokeRequired)
      {
        MethodInvoker method = 
          new MethodInvoker(this.SetFormOkDialogResult);
        this.Invoke(method);
      }
      else
      {
        this.SetFormOkDialogResult();
      }
    }

    private void SetFormOkDialogResult()
    {
      this.DialogResult = DialogResult.OK;
    }

    /// <summary>
    /// Runs _SaveData on a thread-pool thread so the splash can update while the domain works.
    /// laterPushedButton must already be set when this is called.
    /// </summary>
    private void SaveData()
    {
      MethodInvoker method = new MethodInvoker(this._SaveData);
      method.BeginInvoke(null,null); 
    }

    /// <summary>
    /// Worker body for every save. It disables the buttons, shows the splash, validates, runs the
    /// mode's domain operation, calls mainDomain.Save and then either clears the fields or marks
    /// the form to close.
    /// </summary>
    private void _SaveData()
    {
      bool closeForm = false;
      try
      {
        this.DisableActionGroupBoxInFormThread();
        splash.Show();
        string msg = UIResourceManager.GetString(669);
        splash.SetText(msg);
        // A failed check returns early. The finally block still hides the splash and re-enables
        // the buttons, and closeForm stays false, so the form stays open.
        if(!VerifyValuesOfUIElements())
        {
          return;
        }
        switch(userAction)
        {
        case UserActionType.CREATE:
					// In CREATE mode the else branch serves both Add and Accept, and each of them
					// creates a single card from the first code.
					if((ButtonTags)laterPushedButton.Tag == ButtonTags.GENERATE)
					{
						GenerateDCards();
					}
					else
					{
						AddDCards();
					}
          break;
        case UserActionType.UPDATE:
          ModifyDCard();
          break;
				case UserActionType.RESTORE:
					RestoreDCard();
					break;
        }
        // Reached only when validation passed and the domain call above returned without throwing.
        mainDomain.Save();
        // Add and Generate keep the dialog open with cleared fields for the next entry. Accept
        // marks the form to close once the finally block has re-enabled the buttons.
        switch((ButtonTags)laterPushedButton.Tag)
        {
        case ButtonTags.ADD:
				case ButtonTags.GENERATE:
          ClearUIElementsInFormThread();
          break;
        case ButtonTags.OK:
          closeForm = true;
          break;
        }
      }
      catch(ServerPolicyException serverExc)
      {
        splash.Hide();
        SAMessage.ShowAndLogServerPolicyWarning(this,serverExc);
      }
      catch(Exception exc1)
      {
        splash.Hide();
        SAMessage.ShowAndLogApplicationError(
          this,exc1);
      }
      finally
      {
        splash.Hide();  
        this.EnableActionGroupBoxInFormThread();
        if(closeForm)
        {
          this.SetFormOkDialogResultInFormThreead();
        }
      }
    }

    /// <summary>
    /// Creates one card. The trimmed first code is passed as both of the first two arguments to
    /// Add, together with the name, client, flags and PIN text.
    /// </summary>
    private void AddDCards()
    {
			string cardCode = GetFirstCardCodeInFormThread();
			bool isPayment = ControlHelper.GetPropertyValue<bool,CheckBox>(cbIsPayment,"Checked");
			bool locked = ControlHelper.GetPropertyValue<bool,CheckBox>(cbLocked,"Checked");
			string pinCode = ControlHelper.GetPropertyValue<string,TextBox>(this.tbPinCode,"Text");
			this.dCardDomain.IAddDomain.Add(
				cardCode,cardCode,GetCardNameInFormThread(),
				currentClntId,isPayment,locked,pinCode);
    }

    /// <summary>
    /// Splits the first code into a prefix and a numeric suffix, then adds one card per number from
    /// the suffix upward, padding each number with zeros to the suffix width.
    /// </summary>
    private void GenerateDCards()
    {
      string cardCode = GetFirstCardCodeInFormThread();
      string cardsQuantity = this.GetCardsQuantityInFormThread();
      
			string cardCodePrefix = GetCardCodePrefix(cardCode);
      string cardCodeNumericalSuffix = GetCardCodeNumericalSuffix(cardCode);

      // The quantity and the suffix are held as decimal, so digit runs longer than Int64 still
      // count. An empty suffix starts at zero: code "ABC" with quantity 3 yields ABC0, ABC1 and
      // ABC2.
      decimal intCardsQuantity = Convert.ToDecimal(cardsQuantity);
      decimal intCardCodeNumericalSuffix = 
        cardCodeNumericalSuffix.Length == 0 ?
          decimal.Zero :
          Convert.ToDecimal(cardCodeNumericalSuffix);

      decimal intCardCodeNumericalSuffixPlusQuantity = 
        intCardCodeNumericalSuffix + intCardsQuantity;
			
			bool isPayment = ControlHelper.GetPropertyValue<bool,CheckBox>(cbIsPayment,"Checked");
			bool locked = ControlHelper.GetPropertyValue<bool,CheckBox>(cbLocked,"Checked");
			string pinCode = null;
			// The typed PIN is used only when exactly one card is made. In a series, each card
			// gets its own random four-digit PIN.
			if(intCardsQuantity == decimal.One)
			{
				pinCode = ControlHelper.GetPropertyValue<string,TextBox>(this.tbPinCode,"Text");
			}

      RandomNumberGenerator rand = RandomNumberGenerator.Create();
      // Example: "CARD0098" with quantity 3 gives 98, 99 and 100, written as CARD0098, CARD0099
      // and CARD0100. Padding stops at the suffix width, so a longer number is written in full.
      for(decimal numer = intCardCodeNumericalSuffix; 
        numer < intCardCodeNumericalSuffixPlusQuantity; 
        numer++)
      {
        string numerString = numer.ToString();
        while(numerString.Length < cardCodeNumericalSuffix.Length)
        {
          numerString = numerString.Insert(0,"0");
        }
        string newCardCode = 
          string.Format("{0}{1}",cardCodePrefix,numerString);
				
        // The name is read again on each pass, so every generated card gets the same name.
        string newDCardName = GetCardNameInFormThread();
				string generatedPinCode;
				if(pinCode != null)
				{
					generatedPinCode = pinCode;
				}
				else
				{
					generatedPinCode = GeneratePinCode(rand);
				}
        this.dCardDomain.IAddDomain.
          Add(newCardCode,newCardCode,
          newDCardName,this.currentClntId,isPayment,locked,generatedPinCode);
      }
    }

    /// <summary>
    /// Reads four random bytes as an unsigned 32-bit number and keeps the remainder of division by
    /// 10000. The "0000" format pads to four digits, so 42 becomes "0042".
    /// </summary>
    private static string GeneratePinCode(RandomNumberGenerator rand)
    {
      byte[] buffer = new byte[4];
      rand.GetBytes(buffer);
      int value = (int)(BitConverter.ToUInt32(buffer,0) % 10000);
      return value.ToString("0000");
    }

    /// <summary>
    /// Sends the edited values for the card identified by currentDCardId. A changed code in the
    /// code box has already been checked against other cards' codes by VerifyValuesOfUIElements.
    /// </summary>
    private void ModifyDCard()
    {
      string newDCardCode = GetFirstCardCodeInFormThread();
      string newDCardName = GetCardNameInFormThread();
			bool isPayment = ControlHelper.GetPropertyValue<bool,CheckBox>(cbIsPayment,"Checked");
			bool locked = ControlHelper.GetPropertyValue<bool,CheckBox>(cbLocked,"Checked");
			string pinCode = ControlHelper.GetPropertyValue<string,TextBox>(this.tbPinCode,"Text");
			
			this.dCardDomain.IModifyDomain.Modify(
        this.currentDCardId,newDCardCode,newDCardName,
        this.currentClntId,isPayment,locked,pinCode);
		}

		/// <summary>
		/// Takes the same values as ModifyDCard but goes through the restore domain. In RESTORE
		/// mode validation runs no duplicate lookup.
		/// </summary>
		private void RestoreDCard()
		{
			string newDCardCode = GetFirstCardCodeInFormThread();
			string newDCardName = GetCardNameInFormThread();
			bool isPayment = ControlHelper.GetPropertyValue<bool,CheckBox>(cbIsPayment,"Checked");
			bool locked = ControlHelper.GetPropertyValue<bool,CheckBox>(cbLocked,"Checked");
			string pinCode = ControlHelper.GetPropertyValue<string,TextBox>(this.tbPinCode,"Text");

			this.dCardDomain.IRestoreDomain.Restore(
				this.currentDCardId,newDCardCode,newDCardName,
				this.currentClntId,isPayment,locked,pinCode);
		}

    /// <summary>
    /// Collects the trailing run of digits by scanning backward to the first non-digit. "AB12CD34"
    /// gives "34", "ABC" gives "" and "1234" gives "1234".
    /// </summary>
    private string GetCardCodeNumericalSuffix(string cardCode)
    {
      string cardCodeNumericalSuffix = "";
      for(int i=cardCode.Length-1; i>=0; i--)
      {
        char c = cardCode[i];
        if(!Char.IsDigit(c))
        {
          break;
        }
        cardCodeNumericalSuffix = cardCodeNumericalSuffix.Insert(0,c.ToString());
      }
      return cardCodeNumericalSuffix;
    }

    /// <summary>
    /// Once the backward scan meets a non-digit, that character and everything before it form the
    /// prefix. So "AB12CD34" gives "AB12CD", an all-digit code gives "", and prefix plus suffix
    /// rebuilds the code.
    /// </summary>
    private string GetCardCodePrefix(string cardCode)
    {
      string cardCodePrefix = "";
      bool isPrefix = false;
      for(int i=cardCode.Length-1; i>=0; i--)
      {
        char c = cardCode[i];
        if(!Char.IsDigit(c))
        {
          isPrefix = true;
        }
        if(isPrefix)
        {
          cardCodePrefix = cardCodePrefix.Insert(0,c.ToString());
        }
      }
      return cardCodePrefix;
    }

    /// <summary>
    /// Doubles single quotes so a value can sit inside a quoted literal of a filter expression.
    /// "O'Neil" becomes "O''Neil", and null stays null.
    /// </summary>
    private static string EscapeLiteral(string value)
    {
      return value == null ? null : value.Replace("'","''");
    }

    /// <summary>
    /// Checks run in order and stop at the first failure, each failure showing an informational
    /// message. The order is: code present; for Generate, a digits-only, non-zero quantity that
    /// fits the suffix width; a name; a client; then the duplicate lookups chosen by button and
    /// mode.
    /// </summary>
    private bool VerifyValuesOfUIElements()
    {
      string msg;
      string newDCardCode = GetFirstCardCodeInFormThread();
      string newDCardsQuantity = GetCardsQuantityInFormThread();
      string cardCodeNumericalSuffix = GetCardCodeNumericalSuffix(newDCardCode);

      if(newDCardCode.Length == 0)
      {
        msg = UIResourceManager.GetString(655);
        SAMessage.ShowInformation(this,msg);
        return false;
      }

      if((ButtonTags)this.laterPushedButton.Tag == ButtonTags.GENERATE)
      {
        if(newDCardsQuantity.Length == 0)
        {
          msg = UIResourceManager.GetString(656);
          SAMessage.ShowInformation(this,msg);
          return false;
        }
        // Only ASCII digits match, so signs, spaces and decimal points are rejected before
        // Convert.ToDecimal. A digit string too long for decimal raises the OverflowException
        // handled below.
        Regex re = new Regex(@"^[0-9]+$");
        if(!re.IsMatch(newDCardsQuantity))
        {
          msg = UIResourceManager.GetString(657);
          SAMessage.ShowInformation(this,msg);
          return false;
        }
        try
        {
          decimal intCardsQuantity = 
            Convert.ToDecimal(newDCardsQuantity);
          if(intCardsQuantity == decimal.Zero)
          {
            msg = UIResourceManager.GetString(658);
            msg = string.Format(msg,"1",UInt32.MaxValue);
            SAMessage.ShowInformation(this,msg);
            return false;
          }
        }
        catch(OverflowException)
        {
          msg = UIResourceManager.GetString(658);
          msg = string.Format(msg,"1",decimal.MaxValue);
          SAMessage.ShowInformation(this,msg);
          return false;
        }
      }

      if((ButtonTags)this.laterPushedButton.Tag == ButtonTags.GENERATE)
      {
        // With no suffix, numbering starts at 0 unpadded, so the length of the largest number,
        // quantity minus one, is compared with 30. For quantity 1 the value stays 1, which is as
        // long as 0.
        if(cardCodeNumericalSuffix.Length == 0)
        {
          decimal intCardsQuantity = 
            Convert.ToDecimal(newDCardsQuantity);
          decimal decreasedIntCardsQuantity;
          if(intCardsQuantity != decimal.One)
          {
            decreasedIntCardsQuantity = 
              intCardsQuantity - decimal.One;
          }
          else
          {
            decreasedIntCardsQuantity = intCardsQuantity;
          }
          if((cardCodeNumericalSuffix.Length + 
            decreasedIntCardsQuantity.ToString().Length) 
            > 
            30)
          {
            msg = UIResourceManager.GetString(659);
            SAMessage.ShowInformation(this,msg);
            return false;
          }
        }
        else
        {
          // With a suffix, the largest number of the same width is all nines. For example, "0098"
          // gives 9999, so at most 9999 - 98 + 1 = 9902 cards fit, and a larger quantity is
          // refused with that limit in the message.
          decimal maxCardCodeSuffix = decimal.Zero;
          try
          {
            string stringMaxCardCodeSuffix = "";
            for(int i=0; i<cardCodeNumericalSuffix.Length; i++)
            {
              stringMaxCardCodeSuffix += "9";
            }
            maxCardCodeSuffix = Convert.ToDecimal(stringMaxCardCodeSuffix);
          }
          catch(OverflowException)
          {
            maxCardCodeSuffix = decimal.MaxValue;
          }
          // When the nines overflowed to decimal.MaxValue, one is subtracted so the capacity sum
          // below stays within decimal when the suffix is zero.
          if(decimal.MaxValue == maxCardCodeSuffix)
          {
            maxCardCodeSuffix -= decimal.One;
          }

          decimal cardCodeNumericalSuffixDec =
            Convert.ToDecimal(cardCodeNumericalSuffix);
          decimal newDCardsQuantityDec =
            Convert.ToDecimal(newDCardsQuantity);
          if((maxCardCodeSuffix - cardCodeNumericalSuffixDec + decimal.One) < newDCardsQuantityDec)
          {
            msg = UIResourceManager.GetString(660);
            msg = string.Format(msg,"1",Convert.ToString(maxCardCodeSuffix - cardCodeNumericalSuffixDec + decimal.One));
            SAMessage.ShowInformation(this,msg);
            return false;
          }
        }
      }

      string cardName = GetCardNameInFormThread();
      if(cardName.Length == 0)
      {
        msg = UIResourceManager.GetString(662);
        SAMessage.ShowInformation(this,msg);
        return false;
      }

      if(this.currentClntId <= 0)
      {
        msg = UIResourceManager.GetString(663);
        SAMessage.ShowInformation(this,msg);
        return false;
      }

      // A generated series is checked against both the code column and the id column before
      // anything is added.
      if((ButtonTags)this.laterPushedButton.Tag == ButtonTags.GENERATE)
      {
        if(!LookForDCardByCardCode())
        {
          return false;
        }

        if(!LookForDCardByCardId())
        {
          return false;
        }
      }

      // A single added card is checked when creating. An updated card's code is checked against
      // the other cards' codes, and restore skips this check.
      if((ButtonTags)this.laterPushedButton.Tag == ButtonTags.ADD ||
        (ButtonTags)this.laterPushedButton.Tag == ButtonTags.OK)
      {
        if(userAction == UserActionType.CREATE)
        {
          if(!LookForDCardByCardCodeForAdd())
          {
            return false;
          }

          if(!LookForDCardByCardIdForAdd())
          {
            return false;
          }
        }
        else if(userAction == UserActionType.UPDATE)
        {
          if(!LookForDCardByCardCodeForAdd())
          {
            return false;
          }
        }
      }
      return true;
    }

    /// <summary>
    /// Rebuilds every code that GenerateDCards would produce and asks the card domain for existing,
    /// non-deleted cards with those codes. It returns false after listing them, and true when none
    /// exist.
    /// </summary>
    private bool LookForDCardByCardCode()
    {
      string msg;

      string newDCardCode = GetFirstCardCodeInFormThread();
      string newDCardsQuantity = GetCardsQuantityInFormThread();
      
      string cardCodePrefix = GetCardCodePrefix(newDCardCode);
      string cardCodeNumericalSuffix = GetCardCodeNumericalSuffix(newDCardCode);

      decimal intCardsQuantity = Convert.ToDecimal(newDCardsQuantity);
      decimal intCardCodeNumericalSuffix = 
        cardCodeNumericalSuffix.Length == 0 ?
        decimal.Zero :
        Convert.ToDecimal(cardCodeNumericalSuffix);

      decimal intCardCodeNumericalSuffixPlusQuantity = 
        intCardCodeNumericalSuffix + intCardsQuantity;

      int inQueryCount = 0;
      string generatedCardCodes = "";
      DataTable tmp = null;
      try
      {
        for(decimal numer = intCardCodeNumericalSuffix; 
          numer < intCardCodeNumericalSuffixPlusQuantity; 
          numer++)
        {
          inQueryCount++;
          string numerString = numer.ToString();
          while(numerString.Length < cardCodeNumericalSuffix.Length)
          {
            numerString = numerString.Insert(0,"0");
          }
          generatedCardCodes += 
            string.Format("'{0}{1}',",EscapeLiteral(cardCodePrefix),numerString);
          // A batch is sent every 30 codes and once more on the last number, so 65 codes give
          // queries of 30, 30 and 5. The trailing comma is removed before the list goes into the
          // IN clause.
          if(inQueryCount == 30 || numer == (intCardCodeNumericalSuffixPlusQuantity - decimal.One))
          {
            generatedCardCodes = generatedCardCodes.Remove(generatedCardCodes.LastIndexOf(","),1);
            // Outside CREATE the card being edited is excluded, so its own code is not reported.
            if(this.userAction == UserActionType.CREATE)
            {
              generatedCardCodes = 
                string.Format
                ("{0} IN ({1}) AND {2} = 0",this.showDcardDomain.DCardCodeColumnName,
                generatedCardCodes,this.showDcardDomain.DelflagColumnName);
            }
            else
            {
              generatedCardCodes = 
                string.Format
                ("{0} IN ({1}) AND {2} = 0 AND {3} <> '{4}'",this.showDcardDomain.DCardCodeColumnName,
                generatedCardCodes,this.showDcardDomain.DelflagColumnName,
                this.showDcardDomain.DCardIdColumnName,EscapeLiteral(this.currentDCardId));
            }
            // Matches from all batches are gathered into tmp. The first non-empty result is
            // copied, later ones are imported row by row, and each batch table is cleared after
            // use.
            DataTable tmp1 = this.dCardDomain.GetData(generatedCardCodes);
            if(tmp1.Rows.Count != 0)
            {
              try
              {
                if(null == tmp)
                {
                  tmp = tmp1.Copy();
                }
                else
                {
                  foreach(DataRow row in tmp1.Rows)
                  {
                    tmp.ImportRow(row);
                  }
                }
              }
              finally
              {
                tmp1.Clear();
              }
            }
            generatedCardCodes = "";
            inQueryCount = 0;
          }
        }
        if((null != tmp) && (tmp.Rows.Count != 0))
        {
          string dCardCodesList = "";
          int rows = 0;
          for(; rows < tmp.Rows.Count; rows++)
          {
            DataRow row = tmp.Rows[rows];
            dCardCodesList += 
              string.Format("{0},",row[this.showDcardDomain.DCardCodeColumnName].ToString());
          }
          dCardCodesList = dCardCodesList.Remove(dCardCodesList.LastIndexOf(","),1);
          // A plural or singular message is chosen by the number of matches. The list holds their
          // codes, separated by commas.
          if(rows != 1)
          {
            msg = UIResourceManager.GetString(666);
            msg = string.Format(msg,dCardCodesList);
          }
          else
          {
            msg = UIResourceManager.GetString(665);
            msg = string.Format(msg,dCardCodesList);
          }
          SAMessage.ShowInformation(this,msg);
          return false;
        }
        return true;
      }
      finally
      {
        // The gathered table is cleared on every exit, including the early false return.
        if(null != tmp)
        {
          tmp.Clear();
        }
      }
    }

    /// <summary>
    /// Uses the same batching and rules as LookForDCardByCardCode, but matches the generated codes
    /// against the id column and lists the matching ids. The same code is passed to Add as both of
    /// its first two arguments.
    /// </summary>
    private bool LookForDCardByCardId()
    {
      string msg;

      string newDCardCode = GetFirstCardCodeInFormThread();
      string newDCardsQuantity = GetCardsQuantityInFormThread();
      
      string cardCodePrefix = GetCardCodePrefix(newDCardCode);
      string cardCodeNumericalSuffix = GetCardCodeNumericalSuffix(newDCardCode);

      decimal intCardsQuantity = Convert.ToDecimal(newDCardsQuantity);
      decimal intCardCodeNumericalSuffix = 
        cardCodeNumericalSuffix.Length == 0 ?
        decimal.Zero :
        Convert.ToDecimal(cardCodeNumericalSuffix);

      decimal intCardCodeNumericalSuffixPlusQuantity = 
        intCardCodeNumericalSuffix + intCardsQuantity;

      int inQueryCount = 0;
      string generatedCardCodes = "";
      DataTable tmp = null;
      try
      {
        for(decimal numer = intCardCodeNumericalSuffix; 
          numer < intCardCodeNumericalSuffixPlusQuantity; 
          numer++)
        {
          inQueryCount++;
          string numerString = numer.ToString();
          while(numerString.Length < cardCodeNumericalSuffix.Length)
          {
            numerString = numerString.Insert(0,"0");
          }
          generatedCardCodes += 
            string.Format("'{0}{1}',",EscapeLiteral(cardCodePrefix),numerString);
          if(inQueryCount == 30 || numer == (intCardCodeNumericalSuffixPlusQuantity - decimal.One))
          {
            generatedCardCodes = generatedCardCodes.Remove(generatedCardCodes.LastIndexOf(","),1);
            if(this.userAction == UserActionType.CREATE)
            {
              generatedCardCodes = 
                string.Format
                ("{0} IN ({1}) AND {2} = 0",this.showDcardDomain.DCardIdColumnName,
                generatedCardCodes,this.showDcardDomain.DelflagColumnName);
            }
            else
            {
              generatedCardCodes = 
                string.Format
                ("{0} IN ({1}) AND {2} = 0 AND {3} <> '{4}'",this.showDcardDomain.DCardIdColumnName,
                generatedCardCodes,this.showDcardDomain.DelflagColumnName,
                this.showDcardDomain.DCardIdColumnName,EscapeLiteral(this.currentDCardId));
            }
            DataTable tmp1 = this.dCardDomain.GetData(generatedCardCodes);
            if(tmp1.Rows.Count != 0)
            {
              try
              {
                if(null == tmp)
                {
                  tmp = tmp1.Copy();
                }
                else
                {
                  foreach(DataRow row in tmp1.Rows)
                  {
                    tmp.ImportRow(row);
                  }
                }
              }
              finally
              {
                tmp1.Clear();
              }
            }
            generatedCardCodes = "";
            inQueryCount = 0;
          }
        }
        if((null != tmp) && (tmp.Rows.Count != 0))
        {
          string dCardCodesList = "";
          int rows = 0;
          for(; rows < tmp.Rows.Count; rows++)
          {
            DataRow row = tmp.Rows[rows];
            dCardCodesList += 
              string.Format("{0},",row[this.showDcardDomain.DCardIdColumnName].ToString());
          }
          dCardCodesList = dCardCodesList.Remove(dCardCodesList.LastIndexOf(","),1);
          if(rows != 1)
          {
            msg = UIResourceManager.GetString(668);
            msg = string.Format(msg,dCardCodesList);
          }
          else
          {
            msg = UIResourceManager.GetString(667);
            msg = string.Format(msg,dCardCodesList);
          }
          SAMessage.ShowInformation(this,msg);
          return false;
        }
        return true;
      }
      finally
      {
        if(null != tmp)
        {
          tmp.Clear();
        }
      }
    }

    /// <summary>
    /// Single-code check for Add and Accept. It looks for a non-deleted card with this code and,
    /// outside CREATE, for one other than the card being edited.
    /// </summary>
    private bool LookForDCardByCardCodeForAdd()
    {
      string msg;

      string newDCardCode = GetFirstCardCodeInFormThread();
      
      string cardCodePredicate = 
        string.Format
        ("{0} = '{1}' AND {2} = 0",this.showDcardDomain.DCardCodeColumnName,
        EscapeLiteral(newDCardCode),this.showDcardDomain.DelflagColumnName);
        
      if(this.userAction != UserActionType.CREATE)
      {
        cardCodePredicate += string.Format(" AND {0} <> '{1}'",
          this.showDcardDomain.DCardIdColumnName,EscapeLiteral(this.currentDCardId));
      }
      DataTable tmp = this.dCardDomain.GetData(cardCodePredicate);
      if(tmp.Rows.Count != 0)
      {
        msg = UIResourceManager.GetString(665);
        SAMessage.ShowInformation(this,string.Format(msg,newDCardCode));
        return false;
      }
      return true;
    }

    /// <summary>
    /// Checks the trimmed code against the id column among non-deleted cards.
    /// VerifyValuesOfUIElements calls it only in CREATE mode.
    /// </summary>
    private bool LookForDCardByCardIdForAdd()
    {
      string msg;

      string newDCardCode = GetFirstCardCodeInFormThread();
      
      string dCardIdPredicate =
        string.Format
        ("{0} = '{1}' AND {2} = 0",this.showDcardDomain.DCardIdColumnName,
        EscapeLiteral(newDCardCode),this.showDcardDomain.DelflagColumnName);
        
      DataTable tmp = this.dCardDomain.GetData(dCardIdPredicate);
      if(tmp.Rows.Count != 0)
      {
        msg = UIResourceManager.GetString(667);
        SAMessage.ShowInformation(this,string.Format(msg,newDCardCode));
        return false;
      }
      return true;
    }

    /// <summary>
    /// New delegate instances remove the earlier subscriptions because delegates compare equal by
    /// target and method. mainDomain.Clear then runs whether the dialog saved or was cancelled.
    /// </summary>
    private void UpdateDCardForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
    {
      this.mainDomain.NeedToUpdateDBOperationInformation -= 
        new InfoEventHandler(mainDomain_NeedToUpdateDBOperationInformation);

      this.dCardDomain.NeedToUpdateDBOperationInformation -= 
        new InfoEventHandler(dCardDomain_NeedToUpdateDBOperationInformation);

      this.InputCardNumberSubsystemMessageReceived -= 
        new InputCardNumberSubsystemMessageWasReceivedEventHandler(UpdateDCardForm_InputCardNumberSubsystemMessageReceived);

      this.mainDomain.Clear();
    }

    /// <summary>
    /// The window handle exists by the time Load runs, so the background load can Invoke back into
    /// the form.
    /// </summary>
    private void UpdateDCardForm_Load(object sender, System.EventArgs e)
    {
      this.LoadDataAsync();
    }
    #region Domain class event handlers
    /// <summary>
    /// These may be raised from the save worker thread; each handler passes the message straight to
    /// the splash.
    /// </summary>
    private void mainDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info)
    {
      splash.SetText(info.message);
    }

    private void discDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info)
    {
      splash.SetText(info.message);
    }

    private void dCardDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info)
    {
      splash.SetText(info.message);
    }

    private void sareaDCardDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info)
    {
      splash.SetText(info.message);
    }

    private void sareaDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info)
    {
      splash.SetText(info.message);
    }
    #endregion Domain class event handlers

    /// <summary>
    /// Always marshals to the UI thread with a blocking Invoke before writing the received message
    /// into the first card code box.
    /// </summary>
    private void UpdateDCardForm_InputCardNumberSubsystemMessageReceived(
      object sender, InputCardNumberSubsystemMessageEventArgs e)
    {
      InputCardNumberSubsystemMessageWasReceivedEventHandler method = 
        new InputCardNumberSubsystemMessageWasReceivedEventHandler(this._UpdateDCardForm_InputCardNumberSubsystemMessageReceived);
      this.Invoke(method,new object[] {sender,e});
    }

    private void _UpdateDCardForm_InputCardNumberSubsystemMessageReceived(
      object sender, InputCardNumberSubsystemMessageEventArgs e)
    {
      this.firstCardCodeTextBox.Text = e.Message;
    }

		/// <summary>
		/// currentClntId is passed by reference, so the chooser can write the selected id into it.
		/// The client name is looked up only when the chooser returns OK, and any failure is shown
		/// and logged with its exception.
		/// </summary>
		private void chooseClientButton_Click(object sender, System.EventArgs e)
		{
			try
			{
				ChooseClntForm chooseClntForm = new ChooseClntForm(this,mainDomain.IChooseClntFormDomain);
				if(chooseClntForm.GetClntId(ref currentClntId) == DialogResult.OK)
				{
					string clntName = dCardDomain.GetClntName(this.currentClntId);
					this.clntNameTextBox.Text = clntName;
				}
			}
			catch(Exception exc1)
			{
				string msg = UIResourceManager.GetString(653);
				SAMessage.ShowAndLogApplicationErrorEx(this,msg,exc1);
			}
		}

		/// <summary>
		/// Each save button stores itself as laterPushedButton before the worker starts, and its
		/// Tag then drives _SaveData.
		/// </summary>
		private void addButton_Click(object sender, System.EventArgs e)
		{
			this.laterPushedButton = (Button)sender;
			this.SaveData();
		}

		private void okButton_Click(object sender, System.EventArgs e)
		{
			this.laterPushedButton = (Button)sender;
			this.SaveData();
		}

		/// <summary>
		/// The designer also gives cancelButton a Cancel DialogResult. Either way the dialog closes
		/// with a Cancel result.
		/// </summary>
		private void cancelButton_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
		}

		/// <summary>
		/// The PIN box is editable only for payment cards; it starts disabled in the designer.
		/// </summary>
		private void cbIsPayment_CheckedChanged(object sender, System.EventArgs e)
		{
			this.tbPinCode.Enabled = this.cbIsPayment.Checked;
		}

		private void generateButton_Click(object sender, System.EventArgs e)
		{
			this.laterPushedButton = (Button)sender;
			this.SaveData();
		}
	}
}
