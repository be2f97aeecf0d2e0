/*
 * Base window for document editing that adds barcode scanning and a collapsible header panel.
 * EditDocument decides whether the document opens editable or read-only, tries to block it for
 * editing, then calls Init. While the form is loaded it subscribes to the device manager's article
 * event. Each scan is moved onto the UI thread, looked up as packs, and handed to the virtual
 * hooks GetDefaultPrice, AddDocumentItems, SelectPackQuantity and OnScanFinished for subclasses to
 * override.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using QuaneRen.Globals.Forms;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.DocManager.Enviroment;
using QuaneRen.MP2003.DocManager.Wrappers;
using QuaneRen.MP2003.Documents.Domain;
using QuaneRen.MP2003.Globals;
using QuaneRen.Globals;

namespace QuaneRen.MP2003.DocManager.Forms
{
	internal class GoodDocumentBaseForm : DocumentBaseForm
	{
		private delegate void ArticleMessageEventHandler(InputDeviceManagerEventArgs args);
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Expanded height of panelTop, 165 from the designer. btnPanelLayout_Click compares
		/// against it to tell collapsed from expanded.
		/// </summary>
		private int topPannelMaxHeight;
		protected System.Windows.Forms.Panel panelTop;
		private System.Windows.Forms.Panel panelCmd;
		private System.Windows.Forms.Button btnPanelLayout;
		protected System.Windows.Forms.Panel panelHeader;

		#region Конструкторы

		public GoodDocumentBaseForm()
		{
			InitializeComponent();

			DialogResult = DialogResult.Cancel;

			this.MinimumSize = DefaultSettings.ChildFormMinSize;
			this.Size = this.MinimumSize;

            // Must run after InitializeComponent, because panelTop is created there.
            InitBackPannelSize();
		}
		#endregion

		#region Редактирование документа
		/// <summary>
		/// Редактирование документа
		/// </summary>
		/// <param name="document">документ для редактирования</param>
		public override void EditDocument(Document document)
		{
			if (document == null)
				throw new ArgumentNullException("document-parameter is null");

			CheckDocumentType(document);

			// Every state flag is reset on each call, so values from an earlier call do not carry
			// over.
			this.DialogResult = DialogResult.Cancel;
			this.document = document;
			this.extCaption = CultureStrings.CaptionDocEditing;
			this.documentCreated = false;

			blockedByMe = false;
			isReadonly = false;
			isNewDocument = false;

			bool hasOpenedTask = false;
			// Only documents that provide tasks are checked for an opened task.
			if (document is ITaskProvider)
				hasOpenedTask = DocumentHelper.HasOpenedTask((ITaskProvider) document);

			if (document.IsReadonly || hasOpenedTask)
			{
				this.extCaption = CultureStrings.CaptionDocBrowsing;
				this.isReadonly = true;

				// The message appears only when the open task alone caused read-only mode, not the
				// document's own flag.
				if (!document.IsReadonly)
				{
					if (hasOpenedTask)
						MPMessage.ShowInfo(CultureStrings.DocumentHasOpenedTask);
				}
			}
			else
			{
				// If the block cannot be taken, the document opens for browsing and the user is
				// told it is blocked.
				this.blockedByMe = document.TryBlock();
				if (!this.blockedByMe)
				{
					this.extCaption = CultureStrings.CaptionDocBrowsing;
					this.isReadonly = true;
					MPMessage.ShowInfo(CultureStrings.DocWasBlocked);
				}
			}

			Init();

			// Logged on every call, whether the document ended up editable or read-only.
			LogActionHelper.LogDocumentOpenedForView(this.Document.DocID, this.Document.SArea.SAreaID);
		}
		#endregion

		#region Работа с генератором штрих-кодов

		protected void InitBackPannelSize()
		{
			topPannelMaxHeight = panelTop.Height;
		}

		/// <summary>
		/// Synchronized locks on the form instance, so two scans never run this body at the same
		/// time.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		protected virtual void ProcessArticleMessage(InputDeviceManagerEventArgs args)
		{
			try
			{
				// Unsubscribing stops new scans from queuing while dialogs are open. The finally
				// block always re-subscribes, even after the early returns below.
				UnRegisterDeviceEvents();

				// Scans are ignored when the document is read-only or this form is not the active
				// MDI child of the main form.
				if (isReadonly || ActiveForm != (object)FormManager.GetUniqueInstance().GetMainForm() || FormManager.GetUniqueInstance().GetMainForm().Form.ActiveMdiChild != this)
					return;

				KeyValuePair<Pack, Quantity>[] packQuantities = Pack.FindQuantityByBarcode(args.Message, Program.UserSession);
				
				if (packQuantities.Length == 0)
					MPMessage.ShowInfo(string.Format(CultureStrings.BarcodeNotFound, args.Message));
				else
				{	
					// Always a single item, whether the barcode matched one pack or several.
					PackWrapper[] packQuantityWrappers = new PackWrapper[1];
					if (packQuantities.Length > 1)
					{
						PackForm packForm = new PackForm();
						Pack[] packs = new Pack[packQuantities.Length];
						for(int i = 0; i < packQuantities.Length; i++)
							packs[i] = packQuantities[i].Key;

						// With several packs the user picks one. Cancelling returns without adding
						// anything.
						if (packForm.Execute(args.Message, packs) == DialogResult.OK)
						{
							foreach(KeyValuePair<Pack, Quantity> packQuantity in packQuantities)
								if (packForm.Pack.Key == packQuantity.Key)
								{
									packQuantityWrappers[0] = new PackWrapper(packQuantity.Key);
									packQuantityWrappers[0].PackQuantity = packQuantity.Value;
									packQuantityWrappers[0].Price = GetDefaultPrice(packQuantity.Key);
									packQuantityWrappers[0].PriceType = PriceType.PriceVAT;
									break;
								}
						}
						else
							return;
					}
					else
					{
						// A single match is used directly: its default price from GetDefaultPrice,
						// price type PriceVAT.
						packQuantityWrappers[0] = new PackWrapper(packQuantities[0].Key);
						packQuantityWrappers[0].PackQuantity = packQuantities[0].Value;
						packQuantityWrappers[0].Price = GetDefaultPrice(packQuantities[0].Key);
						packQuantityWrappers[0].PriceType = PriceType.PriceVAT;
					}

					AddDocumentItems(packQuantityWrappers);
					SelectPackQuantity(packQuantityWrappers[0].Pack.PackID);
				}
			}
			catch(DocumentException de)
			{
				Log.Write(de, this);
				MPMessage.ShowWarning(de.Message);
			}
			catch(Exception ex)
			{				
				Log.Write(ex, this);
				MPMessage.ShowErrorEx(CultureStrings.UnknownError, ex);
			}
			finally
			{
				RegisterDeviceEvents();
				OnScanFinished();
			}
		}

		/// <summary>
		/// Subclasses override this; the base price is zero.
		/// </summary>
		protected virtual Money GetDefaultPrice(Pack pack)
		{
			return new Money(0);
		}

		protected virtual void SelectPackQuantity(int packID)
		{}

		protected virtual void AddDocumentItems(PackWrapper[] items)
		{}

		protected virtual void OnScanFinished()
		{}
		#endregion

		/// <summary>
		/// Collapsing shrinks panelTop to panelCmd's height, 20, so only the button bar stays
		/// visible. Expanding restores topPannelMaxHeight and re-enables the header.
		/// </summary>
		private void btnPanelLayout_Click(object sender, EventArgs e)
		{
			if (panelTop.Height < topPannelMaxHeight)
			{
				btnPanelLayout.Image = ImageResources.ArrowUp;
				panelTop.Height = topPannelMaxHeight;
				panelHeader.Visible = true;
				panelHeader.Enabled = true;
			}
			else
			{
				btnPanelLayout.Image = ImageResources.ArrowDown;
				panelTop.Height = panelCmd.Height;
				panelHeader.Visible = false;
				panelHeader.Enabled = false;
			}

			// Moves focus to the command panel, since the header may have just been hidden and
			// disabled.
			panelCmd.Focus();
		}

		#region События ввода документов

		private void DocumentBaseForm_Load(object sender, EventArgs e)
		{
			RegisterDeviceEvents();
		}

		private void DocumentBaseForm_FormClosed(object sender, FormClosedEventArgs e)
		{
			UnRegisterDeviceEvents();
		}

		private void OnArticleMessage(object sender, InputDeviceManagerEventArgs args)
		{
			// BeginInvoke queues processing on the form's UI thread without blocking the device
			// manager's caller.
			this.BeginInvoke(new ArticleMessageEventHandler(ProcessArticleMessage), new object[] {args});
		}

		private void RegisterDeviceEvents()
		{
			EnviromentFactory.GetDeviceManager().ArticleMessage += new InputDeviceManagerBase.DeviceManagerEventHandler(OnArticleMessage);
		}

		private void UnRegisterDeviceEvents()
		{
			// Removing a freshly created delegate works because delegates compare equal by target
			// and method.
			EnviromentFactory.GetDeviceManager().ArticleMessage -= new InputDeviceManagerBase.DeviceManagerEventHandler(OnArticleMessage);
		}
		#endregion

		#region Dispose
		protected override void Dispose( bool disposing )
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose( disposing );
		}			
		#endregion

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.panelTop = new System.Windows.Forms.Panel();
            this.panelHeader = new System.Windows.Forms.Panel();
            this.panelCmd = new System.Windows.Forms.Panel();
            this.btnPanelLayout = new System.Windows.Forms.Button();
            this.panelTop.SuspendLayout();
            this.panelCmd.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelTop
            // 
            this.panelTop.BackColor = System.Drawing.SystemColors.Control;
            this.panelTop.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelTop.Controls.Add(this.panelHeader);
            this.panelTop.Controls.Add(this.panelCmd);
            this.panelTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelTop.Location = new System.Drawing.Point(0, 0);
            this.panelTop.Name = "panelTop";
            this.panelTop.Size = new System.Drawing.Size(742, 165);
            this.panelTop.TabIndex = 1;
            // 
            // panelHeader
            // 
            this.panelHeader.BackColor = System.Drawing.Color.Gainsboro;
            this.panelHeader.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelHeader.Location = new System.Drawing.Point(0, 0);
            this.panelHeader.Name = "panelHeader";
            this.panelHeader.Size = new System.Drawing.Size(740, 143);
            this.panelHeader.TabIndex = 1;
            // 
            // panelCmd
            // 
            this.panelCmd.Controls.Add(this.btnPanelLayout);
            this.panelCmd.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelCmd.Location = new System.Drawing.Point(0, 143);
            this.panelCmd.Name = "panelCmd";
            this.panelCmd.Size = new System.Drawing.Size(740, 20);
            this.panelCmd.TabIndex = 0;
            // 
            // btnPanelLayout
            // 
            this.btnPanelLayout.BackColor = System.Drawing.Color.Silver;
            this.btnPanelLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnPanelLayout.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnPanelLayout.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.btnPanelLayout.Image = global::QuaneRen.MP2003.DocManager.ImageResources.ArrowUp;
            this.btnPanelLayout.Location = new System.Drawing.Point(0, 0);
            this.btnPanelLayout.Name = "btnPanelLayout";
            this.btnPanelLayout.Size = new System.Drawing.Size(740, 20);
            this.btnPanelLayout.TabIndex = 48;
            this.btnPanelLayout.UseVisualStyleBackColor = false;
            this.btnPanelLayout.Click += new System.EventHandler(this.btnPanelLayout_Click);
            // 
            // GoodDocumentBaseForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(742, 423);
            this.Controls.Add(this.panelTop);
            this.MinimumSize = new System.Drawing.Size(750, 450);
            this.Name = "GoodDocumentBaseForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "GoodDocumentBaseForm";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.DocumentBaseForm_FormClosed);
            this.Load += new System.EventHandler(this.DocumentBaseForm_Load);
            this.panelTop.ResumeLayout(false);
            this.panelCmd.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion
	}
}
