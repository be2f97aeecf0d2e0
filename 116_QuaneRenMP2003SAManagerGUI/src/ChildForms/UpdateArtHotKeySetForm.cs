/*
 * A modal dialog for entering one name, up to 30 characters, either to create a new hot-key set
 * record or to rename an existing one. The constructor stores the mode and the record id and
 * subscribes to domain events. In Modify mode, Load starts a background load, and the domain's
 * "source updated" event marshals back to the UI thread to fill the text box. Accept validates on
 * the UI thread, then saves on a background delegate while the splash shows progress messages from
 * the domains. Closing detaches every handler and clears the main domain.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using QuaneRen.MP2003.SAManager.Domain;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms
{
	/// <summary>
	///  ласс "‘орма добавлени€ или редактировани€ товарной кнопки".
	/// </summary>
	public class UpdateArtHotKeySetForm: System.Windows.Forms.Form
	{
		#region - ќбъ€влени€ переменных -

		private System.Windows.Forms.GroupBox infoGroupBox;
		private System.Windows.Forms.Label nameLabel;
		private System.Windows.Forms.TextBox artHotKeySetNameTextBox;
		private System.Windows.Forms.GroupBox actionGroupBox;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.Button acceptButton;
		
		private System.ComponentModel.Container components=null;

        private IUpdateArtHotKeySetFormDomain mainDomain=null;
        private IUpdateArtHotKeySetFormArtHotKeySetDomain artHotKeySetDomain=null;
        private IUpdateArtHotKeySetFormShowArtHotKeySetDomain showArtHotKeySetDomain=null;

        private UserActionType userAction;
        /// <summary>
        /// Stays -1 in Add mode, so any record found with the entered name has a different id and
        /// blocks the name during validation.
        /// </summary>
        private int currentArtHotKeySetId=-1;
        private Splash splash=null;

		#endregion    

		#region - ¬нутренние типы -
		/// <summary>
		/// Lets the background save read the text box through Control.Invoke on the UI thread.
		/// </summary>
		private delegate string StringDelegate();
		private delegate int Int32Delegate();
		#endregion

		#region - ‘ункции -
		/// <summary>
		/// ѕриминает ссылку на главный домен приложени€,
		/// тип действи€ (добавление или редактирование),
		/// идентификатор товарной кнопки, если совершаетс€ редактирование.
		/// ”станавливает владельца формы будет "owner"
		/// </summary>
		public UpdateArtHotKeySetForm(System.Windows.Forms.Form owner,
            IUpdateArtHotKeySetFormDomain mainDomain,
            UserActionType userAction,
            int artHotKeySetId)
		{
			InitializeComponent();
			this.Owner=owner;

			// Centres the dialog over the owner's client area. For example, an 800x600 client area
			// and a 310x160 form give the client point (245, 220), which is then converted to
			// screen coordinates.
			int center_x=((this.Owner.ClientRectangle.Width/2));
			int center_y=((this.Owner.ClientRectangle.Height/2));

			int x=center_x - (this.Width/2);
			int y=center_y - (this.Height/2);

			Point pt=new Point(x,y);
			pt=this.Owner.PointToScreen(pt);
			this.Location=pt;
            
			this.userAction=userAction;
			this.splash=new Splash(this);

            // In Add mode the artHotKeySetId argument is ignored; only Modify keeps it for loading
            // and renaming.
            switch(userAction)
            {
                case UserActionType.Add:
                {
                    this.currentArtHotKeySetId=-1;
                    this.Text=UIResourceManager.GetString("AddingArtHotKeySetFormCaption");
                    break;
                }
                case UserActionType.Modify:
                {
                    this.currentArtHotKeySetId=artHotKeySetId;
                    this.Text=UIResourceManager.GetString("ModificationArtHotKeySetFormCaption");
                    break;
                }
            }

			this.mainDomain=mainDomain;
			// Each subscription made here is removed in UpdateArtHotKeySetForm_Closing. Removal
			// with a new delegate works because delegates with the same target and method compare
			// equal.
			this.mainDomain.NeedToUpdateDBOperationInformation+=new InfoEventHandler(mainDomain_NeedToUpdateDBOperationInformation);

            this.artHotKeySetDomain=mainDomain.IArtHotKeySetDomain;
            this.artHotKeySetDomain.SourceUpdatingWasFinished+=new System.Windows.Forms.MethodInvoker(artHotKeySetDomain_SourceUpdatingWasFinished);
			this.artHotKeySetDomain.NeedToUpdateDBOperationInformation+=new InfoEventHandler(artHotKeySetDomain_NeedToUpdateDBOperationInformation);

            this.showArtHotKeySetDomain=artHotKeySetDomain.IShow;
		}

		/// <summary>
		/// ќсвобождает ресурсы, занимаемые дочерним элементом управлени€.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if(components!=null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region - ћетоды Windows Forms -
		
		/// <summary>
		/// Designer layout. Enter triggers acceptButton and Esc triggers cancelButton through
		/// AcceptButton/CancelButton, and the name field accepts at most 30 characters.
		/// </summary>
		private void InitializeComponent()
		{
            this.infoGroupBox = new System.Windows.Forms.GroupBox();
            this.nameLabel = new System.Windows.Forms.Label();
            this.artHotKeySetNameTextBox = new System.Windows.Forms.TextBox();
            this.actionGroupBox = new System.Windows.Forms.GroupBox();
            this.cancelButton = new System.Windows.Forms.Button();
            this.acceptButton = new System.Windows.Forms.Button();
            this.infoGroupBox.SuspendLayout();
            this.actionGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // infoGroupBox
            // 
            this.infoGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.infoGroupBox.Controls.Add(this.nameLabel);
            this.infoGroupBox.Controls.Add(this.artHotKeySetNameTextBox);
            this.infoGroupBox.Location = new System.Drawing.Point(4, 0);
            this.infoGroupBox.Name = "infoGroupBox";
            this.infoGroupBox.Size = new System.Drawing.Size(296, 64);
            this.infoGroupBox.TabIndex = 0;
            this.infoGroupBox.TabStop = false;
            this.infoGroupBox.Text = "Информация";
            // 
            // nameLabel
            // 
            this.nameLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.nameLabel.Location = new System.Drawing.Point(8, 28);
            this.nameLabel.Name = "nameLabel";
            this.nameLabel.Size = new System.Drawing.Size(104, 18);
            this.nameLabel.TabIndex = 1;
            this.nameLabel.Text = "Наименование:";
            // 
            // artHotKeySetNameTextBox
            // 
            this.artHotKeySetNameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.artHotKeySetNameTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.artHotKeySetNameTextBox.Location = new System.Drawing.Point(115, 26);
            this.artHotKeySetNameTextBox.MaxLength = 30;
            this.artHotKeySetNameTextBox.Name = "artHotKeySetNameTextBox";
            this.artHotKeySetNameTextBox.Size = new System.Drawing.Size(175, 20);
            this.artHotKeySetNameTextBox.TabIndex = 0;
            // 
            // actionGroupBox
            // 
            this.actionGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.actionGroupBox.Controls.Add(this.cancelButton);
            this.actionGroupBox.Controls.Add(this.acceptButton);
            this.actionGroupBox.Location = new System.Drawing.Point(4, 66);
            this.actionGroupBox.Name = "actionGroupBox";
            this.actionGroupBox.Size = new System.Drawing.Size(296, 56);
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
            this.cancelButton.Location = new System.Drawing.Point(196, 19);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(79, 23);
            this.cancelButton.TabIndex = 1;
            this.cancelButton.Text = "Отменить";
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // acceptButton
            // 
            this.acceptButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.acceptButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.acceptButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.acceptButton.Location = new System.Drawing.Point(115, 19);
            this.acceptButton.Name = "acceptButton";
            this.acceptButton.Size = new System.Drawing.Size(75, 23);
            this.acceptButton.TabIndex = 0;
            this.acceptButton.Text = "Принять";
            this.acceptButton.Click += new System.EventHandler(this.acceptButton_Click);
            // 
            // UpdateArtHotKeySetForm
            // 
            this.AcceptButton = this.acceptButton;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(304, 127);
            this.Controls.Add(this.infoGroupBox);
            this.Controls.Add(this.actionGroupBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "UpdateArtHotKeySetForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Load += new System.EventHandler(this.UpdateArtHotKeySetForm_Load);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.UpdateArtHotKeySetForm_Closing);
            this.infoGroupBox.ResumeLayout(false);
            this.infoGroupBox.PerformLayout();
            this.actionGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion
		
		#region - ¬спомогательные функции -
        /// <summary>
        /// Runs on the UI thread via Invoke from artHotKeySetDomain_SourceUpdatingWasFinished,
        /// after LoadRecordIntoDataSet has filled the show domain's Source.
        /// </summary>
        private void ProcessEndingUpdatingArtHotKeySetSource()
        {
            ArtHotKeySetInfo info=showArtHotKeySetDomain.Source;
            this.artHotKeySetNameTextBox.Text=info.ArtHotKeySetName;
        }

		/// <summary>
		///  загружает данные.
		/// </summary>
		private void LoadData()
		{
			if(userAction==UserActionType.Add)
			{
				return;
			}

            // Delegate BeginInvoke runs _LoadData on a thread-pool thread so the dialog stays
            // responsive; the loaded name arrives later through the SourceUpdatingWasFinished
            // event, not through a return value.
            System.Windows.Forms.MethodInvoker method=new System.Windows.Forms.MethodInvoker(_LoadData);
			method.BeginInvoke(null,null);
		}
				
		/// <summary>
		/// Runs off the UI thread. A failed load hides the splash and reports the error with this
		/// form as owner, but leaves the dialog open with an empty name.
		/// </summary>
		private void _LoadData()
		{
			try
			{
				splash.Show();
                this.showArtHotKeySetDomain.LoadRecordIntoDataSet(this.currentArtHotKeySetId);
			}
			catch(System.Exception ex)
			{
				splash.Hide();
				SAMessage.ShowAndLogApplicationError(this,ex);
			}
			finally
			{
				splash.Hide();
			}
		}

		/// <summary>
		/// —охран€ет запись.
		/// </summary>
		private void SaveData()
		{
			// Same background pattern as LoadData: the click handler returns at once and _SaveData
			// decides the dialog result.
			System.Windows.Forms.MethodInvoker method=new System.Windows.Forms.MethodInvoker(_SaveData);

			method.BeginInvoke(null,null);
		}

		/// <summary>
		/// —охран€ет запись.
		/// </summary>
		private void _SaveData()
		{
			string artHotKeySetName;
            
			try
			{
				splash.Show();

				// Executes on the worker thread, so the name is read through GetArtHotKeySetName,
				// which marshals to the UI thread.
				artHotKeySetName=GetArtHotKeySetName();
                UserActionType action=this.userAction;
				switch(action)
				{
					case UserActionType.Add:
					{
                        IUpdateArtHotKeySetFormAddArtHotKeySetDomain addDomain=this.artHotKeySetDomain.IAdd;
                        addDomain.Add(artHotKeySetName);
                        // Save is reached only when Add returned without throwing; an exception
                        // skips it and also skips setting the OK result.
                        this.mainDomain.Save();

						break;
					}
					case UserActionType.Modify:
					{
                        IUpdateArtHotKeySetFormModifyArtHotKeySetDomain modifyDomain=this.artHotKeySetDomain.IModify;
                        modifyDomain.Modify(this.currentArtHotKeySetId,artHotKeySetName);
                        this.mainDomain.Save();
                        
						break;
					}
				}

                // Reached only if every step above succeeded. Setting DialogResult on the modal
                // dialog closes it, while any failure leaves the form open for another attempt.
                this.SetFormOkDialogResult();
			}
			catch(ServerPolicyException ex)
			{
				splash.Hide();
				SAMessage.ShowAndLogServerPolicyWarning(this,ex);
			}
			catch(System.Exception ex)
			{
				splash.Hide();
				SAMessage.ShowAndLogApplicationError(this,ex);
			}
			finally
			{
				splash.Hide();
			}
		}

		/// <summary>
		/// ѕровер€ет значени€ элементов управлени€ перед сохранением.
		/// ¬озвращает "true", если элементы указывают на корректную информацию,
		/// иначе "false".
		/// </summary>
		private bool VerificationValuesOfUIElements()
		{
			// Runs synchronously on the UI thread before any save. The name is trimmed only for
			// checking, so "   " counts as empty.
			string warningMessage;

            // проверка поля "наименование товарной кнопки"
            string artHotKeySetName=GetArtHotKeySetName();
			artHotKeySetName=artHotKeySetName.Trim();
            if(artHotKeySetName.Length==0)
            {
                warningMessage=UIResourceManager.GetString("NeedToEnterRequestParameter");
                SAMessage.ShowInformation(this,warningMessage);
                return false;
            }
            ArtHotKeySetInfo info=this.artHotKeySetDomain.GetArtHotKeySetInfo(artHotKeySetName);
            // A match on the current record itself is allowed. For example, keeping the name of
            // record 5 while editing id 5 passes, but a match on record 7 is rejected with one of
            // two messages chosen by Delflag.
            if(info.RecordWasFound && (info.ArtHotKeySetId!=this.currentArtHotKeySetId))
            {
                if(!info.Delflag)
                {
                    warningMessage=UIResourceManager.GetString("ArtHotKeySetExists");
                    SAMessage.ShowInformation(this,warningMessage);
                    return false;
                }

                warningMessage=UIResourceManager.GetString("ArtHotKeySetNameSpentUser");
                SAMessage.ShowInformation(this,warningMessage);
                return false;
            }

			return true;
		}

		/// <summary>
		///  онвертирует значение текстового пол€ "Ќаименование".
		/// </summary>
        /// <returns>¬озвращает значение наименовани€,
		/// указанного в текстовом поле.
		/// </returns>
		private string GetArtHotKeySetName()
		{
			// True when called from the background save. Invoke blocks the worker until the UI
			// thread has read the text, and the returned object is converted to string.
			if(this.InvokeRequired)
			{
				StringDelegate getArtHotKeySetNameMethod=new StringDelegate(_GetArtHotKeySetName);

				return Convert.ToString(this.Invoke(getArtHotKeySetNameMethod));
			}

			return _GetArtHotKeySetName();
		}
		
		/// <summary>
		///  онвертирует значение текстового пол€ "Ќаименование".
		/// </summary>
		private string _GetArtHotKeySetName()
		{
			return this.artHotKeySetNameTextBox.Text;
		}

		/// <summary>
		/// ”станавливает результат закрыти€ формы в "ќK".
		/// </summary>
		private void SetFormOkDialogResult()
		{
			// Called from the worker thread in _SaveData, so the DialogResult assignment is
			// marshalled to the UI thread that owns the form.
			if(this.InvokeRequired)
			{
                System.Windows.Forms.MethodInvoker method=new System.Windows.Forms.MethodInvoker(_SetFormOkDialogResult);

				this.Invoke(method);
				return;
			}

			_SetFormOkDialogResult();
		}

		private void _SetFormOkDialogResult()
		{
			this.DialogResult=DialogResult.OK;
		}
		#endregion

		#region - ќбработка событий, генерируемых Windows Forms -

        private void acceptButton_Click(object sender, System.EventArgs e)
        {
			// Invalid input has already been reported to the user by the verification method, so
			// the click simply ends without starting a save.
			if(!this.VerificationValuesOfUIElements())
			{
				return;
			}

			this.SaveData();
        }
        
        private void cancelButton_Click(object sender, System.EventArgs e)
        {
            this.DialogResult=DialogResult.Cancel;
        }
     
		/// <summary>
		/// Forwards progress text raised by the main domain during save operations to the splash.
		/// </summary>
		private void mainDomain_NeedToUpdateDBOperationInformation(object sender,InfoEventArgs info)
		{
			this.splash.SetText(info.message);
		}

		private void UpdateArtHotKeySetForm_Load(object sender, System.EventArgs e)
		{
			this.LoadData();
		}

		/// <summary>
		/// Detaches the handlers so the domains passed in by the caller stop calling into this form
		/// once it closes, then clears the main domain's data.
		/// </summary>
		private void UpdateArtHotKeySetForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			this.mainDomain.NeedToUpdateDBOperationInformation-=new InfoEventHandler(this.mainDomain_NeedToUpdateDBOperationInformation);
			this.artHotKeySetDomain.SourceUpdatingWasFinished-=new System.Windows.Forms.MethodInvoker(this.artHotKeySetDomain_SourceUpdatingWasFinished);        
            this.artHotKeySetDomain.NeedToUpdateDBOperationInformation-=new InfoEventHandler(this.artHotKeySetDomain_NeedToUpdateDBOperationInformation);
			this.mainDomain.Clear();
		}
		#endregion

		#region - ќбработка событий доменов -
        /// <summary>
        /// May be raised on the loading thread; Invoke runs the text-box update on the UI thread
        /// and blocks the raiser until it finishes.
        /// </summary>
        private void artHotKeySetDomain_SourceUpdatingWasFinished()
        {
            System.Windows.Forms.MethodInvoker method=new System.Windows.Forms.MethodInvoker(this.ProcessEndingUpdatingArtHotKeySetSource);
            this.Invoke(method);
        }

        /// <summary>
        /// Shows the record domain's progress messages, such as those produced while loading or
        /// saving, in the splash.
        /// </summary>
        private void artHotKeySetDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info)
        {
            this.splash.SetText(info.message);
        }
		#endregion
		#endregion
    }
}
