/*
 * Child form that opens stacked over an owner form, taking its size, position, owner and nesting
 * level from an MPFormInfo. ChildShow applies that info, links the form into the owner's ChildForm
 * slot, raises ChildShowed and then fits the button panel. ChildHide runs the other way: it hides
 * any nested child first, gives focus back to the owner, raises ChildHided, unlinks and closes. A
 * profile flag decides whether the caption strip counts in the area reported through ChildLocation
 * and ChildSize, and whether the level marker grows with depth.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.GUIControlls;

namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.GUIForms
{
    /// <summary>
    /// Базовая класс дочерней формы.
    /// </summary>
    public class ChildBaseForm<TController, TPresenter> : PCashDeskBaseForm<TController, TPresenter>
        where TController : GuiController<TPresenter>
        where TPresenter : IGuiPresenter
    {
        #region Public_fields

        #region Cash Desk
        /// <summary>
        /// Событие вызывается при скрытии формы.
        /// </summary>
        [Description("Событие вызывается при скрытии формы.")]
        [Category("CashDesk")]
        public event EventHandler<EventArgs> ChildHided;

        /// <summary>
        /// Событие вызывается при показе формы.
        /// </summary>
        [Description("Событие вызывается при показе формы.")]
        [Category("CashDesk")]
        public event EventHandler<EventArgs> ChildShowed;

        #endregion

        #endregion

        #region Protected_Fields

        /// <summary>
        /// Shows the controller's name, set in InitView.
        /// </summary>
        protected Label captionLabel;
        /// <summary>
        /// Shows the controller's small picture, set in InitView.
        /// </summary>
        protected PictureBox formIcon;
        /// <summary>
        /// Level marker whose width is set per nesting level in InitAfterChildShow.
        /// </summary>
        protected Label levelIcon;

        #endregion        

        #region Public_&_Protected_Ctors

        /// <summary>
        /// Базовый конструктор.
        /// </summary>
        public ChildBaseForm()
        {
            // Must run before the image assignment below, because it is what creates levelIcon.
            InitializeComponent();

            levelIcon.Image = PictureResources.LevelImage;
        }

        #endregion

        #region Public_&_Protected_Methods

        protected override void InitView()
        {
            // Base setup runs first; the caption then reads Controller.ControllerInfo, so
            // Controller must already be set.
            base.InitView();
            captionLabel.Text = Controller.ControllerInfo.Name;
            formIcon.Image = Controller.ControllerInfo.SmallPicture;
        }

        /// <summary>
        /// Инициализация формы после показа.
        /// </summary>
        protected virtual void InitAfterChildShow(MPFormInfo info)
        {
            Size = info.ChildSize;
            Location = info.ChildLocation;
            Owner = info.Owner;
            // The child sits one level below its owner: an owner at level 1 gives CurrentLevel 2.
            CurrentLevel = info.Level + 1;
            OwnerForm = info.Owner;
            IsTopForm = true;
            if (Profile.Parameters[CashPvg.VerifyKKMToFncInChildForm])
            {
                // With the flag on, the marker stays a square of the current height at every
                // level.
                levelIcon.Size = new Size(levelIcon.Size.Height, levelIcon.Size.Height);
            }
            else 
            {
                // Otherwise the marker is one height-wide step per level: with height 33 and
                // CurrentLevel 2 it becomes 66 by 33.
                levelIcon.Size = new Size(levelIcon.Size.Height * CurrentLevel, levelIcon.Size.Height);
            }
            // Linking into the owner lets the owner's ChildHide reach this form and cascade down
            // to it.
            OwnerForm.ChildForm = this;
            OnChildShowed();
        }

        protected override Point ChildLocation
        {
            get
            {
                // With the flag off, the area starts below the caption strip plus a one-pixel gap:
                // caption height 33 gives Location.Y plus 34.
                return Profile.Parameters[CashPvg.VerifyKKMToFncInChildForm] ? new Point(0, Location.Y) : new Point(0, Location.Y + captionPanel.Height + 1);
            }
        }

        protected override Size ChildSize
        {
            get 
            {
                // Matches ChildLocation: with the flag off and caption height 33, a 600-high form
                // yields height 566.
                return Profile.Parameters[CashPvg.VerifyKKMToFncInChildForm] ? new Size(Width, Height) : new Size(Width, Height - captionPanel.Height - 1); 
            }
        }
        #endregion

        #region IGUIForm_Members

        public override void ChildShow(MPFormInfo info)
        {
            // Size, location and owner are applied before Show so the form appears already placed.
            InitAfterChildShow(info);
            base.Show();
            // Runs after Show because a control's Visible reads false while its parent is hidden;
            // the panel is shrunk to the summed width of the buttons actually shown.
            int width = 0;
            foreach (Control ctrl in topButtonPanel.Controls)
            {
                if (ctrl.Visible)
                {
                    width += ctrl.Width;
                }
            }
            topButtonPanel.Width = width;
        }

        public override void ChildHide()
        {
            // Marks teardown as in progress for the steps below.
            isHiding = true;
            // Releases the AdvPrint fast key for this form.
            OnFastKeyLeave(this, Profile.FastKeys[FastKeys.AdvPrint]);
            // Nested children are hidden first, so hiding any level closes everything stacked
            // above it.
            if (childForm != null)
            {
                childForm.ChildHide();
            }
            IsTopForm = false;
            UnRegisterFastKeys();
            if (OwnerForm != null)
            {
                // Activating the owner before hiding hands focus back to it rather than to another
                // window.
                OwnerForm.Activate();
            }

            this.Hide();
            // Raised after the form is hidden but while it is still linked to its owner.
            OnChildHided();

            // Unlinks both ways, so the owner neither points to nor owns this form any more.
            if (OwnerForm != null)
            {
                OwnerForm.ChildForm = null;
                OwnerForm.RemoveOwnedForm(this);
                OwnerForm = null;
            }


            isHiding = false;
            // isHiding is cleared before Close, so Close runs with the flag off.
            this.Close();
        }

        /// <summary>
        /// Обработчик вызова события события скрытия формы.
        /// </summary>
        protected virtual void OnChildHided()
        {
            // Raised only when at least one handler is attached.
            if (ChildHided != null)
            {
                ChildHided(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Обработчик вызова события показа формы.
        /// </summary>
        protected virtual void OnChildShowed()
        {
            if (ChildShowed != null)
            {
                ChildShowed(this, EventArgs.Empty);
            }
        }
        #endregion

        #region Protected_Methods

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The designer container is disposed only on an explicit dispose, then the base form
            // does its own cleanup.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows_Form_Designer_generated_code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.captionLabel = new System.Windows.Forms.Label();
            this.formIcon = new System.Windows.Forms.PictureBox();
            this.levelIcon = new System.Windows.Forms.Label();
            this.captionPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.formIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // bottomPanel
            // 
            this.bottomPanel.Location = new System.Drawing.Point(0, 559);
            this.bottomPanel.Size = new System.Drawing.Size(800, 1);
            // 
            // infoPanel
            // 
            this.infoPanel.Location = new System.Drawing.Point(0, 560);
            this.infoPanel.Size = new System.Drawing.Size(800, 40);
            // 
            // topPanel
            // 
            this.topPanel.Size = new System.Drawing.Size(800, 1);
            // 
            // captionPanel
            // 
            this.captionPanel.Controls.Add(this.captionLabel);
            this.captionPanel.Controls.Add(this.formIcon);
            this.captionPanel.Controls.Add(this.levelIcon);
            this.captionPanel.Size = new System.Drawing.Size(800, 33);
            this.captionPanel.Controls.SetChildIndex(this.rightIndentPanel, 0);
            this.captionPanel.Controls.SetChildIndex(this.topButtonPanel, 0);
            this.captionPanel.Controls.SetChildIndex(this.levelIcon, 0);
            this.captionPanel.Controls.SetChildIndex(this.formIcon, 0);
            this.captionPanel.Controls.SetChildIndex(this.captionLabel, 0);
            // 
            // topButtonPanel
            // 
            this.topButtonPanel.Location = new System.Drawing.Point(600, 0);
            // 
            // rightIndentPanel
            // 
            this.rightIndentPanel.Location = new System.Drawing.Point(800, 0);
            // 
            // captionLabel
            // 
            this.captionLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.captionLabel.Font = new System.Drawing.Font("Arial", 15F, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic);
            this.captionLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.captionLabel.Location = new System.Drawing.Point(66, 0);
            this.captionLabel.Name = "captionLabel";
            this.captionLabel.Size = new System.Drawing.Size(534, 33);
            this.captionLabel.TabIndex = 8;
            this.captionLabel.Text = "Базовая форма";
            this.captionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // formIcon
            // 
            this.formIcon.Dock = System.Windows.Forms.DockStyle.Left;
            this.formIcon.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.formIcon.Location = new System.Drawing.Point(33, 0);
            this.formIcon.Name = "formIcon";
            this.formIcon.Size = new System.Drawing.Size(33, 33);
            this.formIcon.TabIndex = 6;
            this.formIcon.TabStop = false;
            // 
            // levelIcon
            // 
            this.levelIcon.Dock = System.Windows.Forms.DockStyle.Left;
            this.levelIcon.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.levelIcon.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.levelIcon.Location = new System.Drawing.Point(0, 0);
            this.levelIcon.Name = "levelIcon";
            this.levelIcon.Size = new System.Drawing.Size(33, 33);
            this.levelIcon.TabIndex = 7;
            // 
            // ChildBaseForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(208)))), ((int)(((byte)(208)))), ((int)(((byte)(201)))));
            this.ClientSize = new System.Drawing.Size(800, 600);
            this.ForeColor = System.Drawing.Color.Black;
            this.Name = "ChildBaseForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "";
            this.captionPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.formIcon)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
        #endregion
    }
}
