/*
 * Base window that opens a document as new (created or copied), for editing or for viewing, and
 * closes it with an optional save prompt. Each entry method sets the shared fields (caption
 * suffix, read-only, blocked, new, created) before calling Init, and the caption, save and close
 * logic then reads them. Edit mode falls back to read-only browsing when the document is
 * read-only, has an opened task, or cannot be blocked. SetExitEvent and ConfirmClosing decide
 * whether to close, log a cancel or save, and DialogResult reports OK only after a successful
 * save.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using QuaneRen.Globals;
using QuaneRen.Globals.Forms;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Documents;
using QuaneRen.MP2003.Documents.Domain;


namespace QuaneRen.MP2003.DocManager.Forms
{
	internal partial class DocumentBaseForm : Form, IDocumentForm
	{
		/// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

		protected string extCaption = "";
		protected Document document;
		/// <summary>
		/// isReadonly makes CanSave refuse, and blockedByMe holds whether this form got the
		/// document's block: true for new and copied documents, and the TryBlock result when
		/// editing.
		/// </summary>
		protected bool isReadonly, blockedByMe, isNewDocument, documentCreated;

		public DocumentBaseForm()
		{
			InitializeComponent();
		}

		#region IDocumentForm Members

		public virtual bool DocumentCreated
		{
			get
			{
				return documentCreated;
			}
			protected set
			{
				this.documentCreated = value;
			}
		}


		/// <summary>
		/// Returns true when the form was closed and false when the user cancelled or Save failed.
		/// DialogResult is reset to Cancel first, so every close except the one after a successful
		/// save reports Cancel.
		/// </summary>
		public virtual bool SetExitEvent()
		{
			this.DialogResult = DialogResult.Cancel;

			if (!this.NeedFormExitConfirm)
			{
				this.Close();
				return true;
			}

			// Brings the form forward and handles pending window messages before the modal
			// question appears over it.
			this.Activate();
			Application.DoEvents();
			string msg = string.Format(CultureStrings.AskDocSaveChanges, document.DocName, document.DocNumber);
			DialogResult result = MPMessage.YesNoCancelQuestion(msg);

			if (result == DialogResult.Cancel)
				return false;

			if (result == DialogResult.No)
			{
				// Answering No logs "changing canceled" while DocumentCreated is false and
				// "canceled" otherwise, and logs nothing when the document has no SArea.
				if (!DocumentCreated && this.Document.SArea != null)
				{
					LogActionHelper.LogDocumentChangingCanceled(Document.DocID, Document.SArea.SAreaID);
				}
				else if (this.Document.SArea != null)
				{
					LogActionHelper.LogDocumentCanceled(Document.DocID, Document.SArea.SAreaID);
				}
				this.Close();
				return true;
			}

			if (!Save())
			{
				return false;
			}
			
			this.DialogResult = DialogResult.OK;
			this.Close();
			return true;
		}


		public virtual void CreateDocument()
		{
			this.DialogResult = DialogResult.Cancel;

			document = CreateNewDocument();
			extCaption = CultureStrings.CaptionDocCreating;
			documentCreated = false;
			blockedByMe = true;
			isReadonly = false;
			isNewDocument = true;
			Init();
		}


		public virtual void CreateDocumentCopy(ICopyProvider sourceDocument)
		{
            if(sourceDocument == null)
            {
                throw new ArgumentNullException("sourceDocument-parameter is null");
            }

            // The cast means sourceDocument must also be a Document, or an InvalidCastException is
            // thrown before any field changes.
            CheckDocumentTypeForCopy((Document)sourceDocument);

            this.DialogResult = DialogResult.Cancel;

			document = sourceDocument.CopyDocument();
			extCaption = CultureStrings.CaptionDocCreating;
            documentCreated = false;
            blockedByMe = true;
			isReadonly = false;
			isNewDocument = true;
			Init();
		}


		public virtual void EditDocument(Document document)
		{
			if(document == null)
			{
				throw new ArgumentNullException("document-parameter is null");
			}

			this.CheckDocumentType(document);

			this.DialogResult = DialogResult.Cancel;

			this.document = document;
			extCaption = CultureStrings.CaptionDocEditing;
			documentCreated = false;
			blockedByMe = false;
			isReadonly = false;
			isNewDocument = false;

			// В случае, если в документе есть задания, нужно
			// выводить информационное сообщение, а не форсить
			// документ.
            bool hasTask = false;
            // A document with an opened task is shown read-only with a message instead of being
            // blocked for editing.
            ITaskProvider taskProvider = document as ITaskProvider;
            if(taskProvider != null)
            {
                hasTask = DocumentHelper.HasOpenedTask(taskProvider);
            }

			if (document.IsReadonly || hasTask)
			{
				extCaption = CultureStrings.CaptionDocBrowsing;
				isReadonly = true;

				// When the document is read-only itself no message is shown, so the task message
				// appears only for an otherwise editable document.
				if (!document.IsReadonly)
				{
					if (hasTask) 
					{
						MPMessage.ShowInfo (CultureStrings.DocumentHasOpenedTask); 
					}
				}
			}
			else
			{
				// If the block is not obtained, the form drops to browsing mode and tells the
				// user.
				this.blockedByMe = document.TryBlock();

				if (!this.blockedByMe)
				{
					extCaption = CultureStrings.CaptionDocBrowsing;
					isReadonly = true;
					MPMessage.ShowInfo(CultureStrings.DocWasBlocked); 
				}
			}
			Init();
			LogActionHelper.LogDocumentOpenedForView(this.Document.DocID, this.Document.SArea.SAreaID);
		}


		public virtual void ViewDocument(Document document)
		{
			if(document == null)
			{
				throw new ArgumentNullException("document-parameter is null");
			}

			CheckDocumentType(document);

			this.DialogResult = DialogResult.Cancel;

			this.document = document;
			extCaption = CultureStrings.CaptionDocBrowsing;
			documentCreated = false;
			blockedByMe = false;
			isReadonly = true;
			isNewDocument = false;
			Init();
			LogActionHelper.LogDocumentOpenedForView(this.Document.DocID, this.Document.SArea.SAreaID);
		}


		public virtual Document Document
		{
			get
			{
				return document;
			}
		}
		#endregion


		/// <summary>
		/// Returns false only when the user answers No. Yes logs the cancel and closes the form,
		/// and a document without changes returns true without a question or a close.
		/// </summary>
		protected virtual bool ConfirmClosing()
		{
            if (!this.Document.HasChanges)
            {
                return true;
            }

			string msg = string.Format(CultureStrings.ConfirmDocCancel, 
										document.DocName, document.DocNumber);
			DialogResult dr = MPMessage.YesNoQuestion(msg);

			if (dr == DialogResult.No)
				return false;

			if (dr == DialogResult.Yes)
			{
				if (!DocumentCreated)
				{
					if (this.Document.SArea != null)
					{
						LogActionHelper.LogDocumentChangingCanceled(this.Document.DocID, this.Document.SArea.SAreaID);
					}
				}
				else if (this.Document.SArea != null)
				{
					LogActionHelper.LogDocumentCanceled(this.Document.DocID, this.Document.SArea.SAreaID);
				}
				this.Close();
				return true;
			}

			return true;
		}


		/// <summary>
		/// Same required-field check as CanSave, but without the read-only check, so a browsed
		/// document can still be printed.
		/// </summary>
		protected virtual bool CanPrint(bool showMessage)
		{
			try
			{
				document.CheckRequiredFieldsValue();
				return true;
			}
			catch (DocumentException ex)
			{
				if (showMessage)
					MPMessage.ShowWarning(ex.Message);
				return false;
			}
		}


		protected virtual void SetHeaderData()
		{
			UpdateCaption();
		}


		protected virtual void UpdateCaption()
		{
			// For example, DocName "Order", DocNumber "7" and suffix "editing" give "Order 7:
			// editing". An empty suffix leaves "Order 7".
			Text = string.Format("{0} {1}", document.DocName, 
									document.DocNumber);
			if (extCaption.Length > 0)
				Text += ": " + extCaption;
		}


		protected virtual void CheckDocumentTypeForCopy(Document document)
        {
            this.CheckDocumentType(document);
        }


		protected virtual bool NeedFormExitConfirm
		{
			get 
			{
				// Unsaved changes or a deletion mark each need a decision from the user before the
				// form closes.
				if (document.HasChanges || document.MarkedDeleted)
                {
					return true;
                }
				return false;
			}
		}


		/// <summary>
		/// Read-only is checked before the fields, so a read-only document shows only the read-only
		/// warning. Otherwise a failed field check shows its exception message when showMessage is
		/// true.
		/// </summary>
		protected virtual bool CanSave(bool showMessage)
		{
			if (isReadonly)
			{
				if (showMessage)
					MPMessage.ShowWarning(CultureStrings.DocumentIsReadonly);
				return false;
			}

			try
			{
				document.CheckRequiredFieldsValue();
				return true;
			}
			catch (DocumentException ex)
			{
				if (showMessage)
					MPMessage.ShowWarning(ex.Message);
				return false;
			}
		}


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
			this.SuspendLayout();
			// 
			// DocumentBaseForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(742, 423);
			this.MinimumSize = new System.Drawing.Size(750, 450);
			this.Name = "DocumentBaseForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "DocumentBaseForm";
			this.ResumeLayout(false);

        }
		#endregion
	}
}
