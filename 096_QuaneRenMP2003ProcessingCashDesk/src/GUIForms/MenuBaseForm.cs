/*
 * Child form with a menu layout: a back button on the left, an empty right margin panel and a
 * MenuPanel in the middle filled from the controller's MenuControllers. Going back, by button or
 * by the MoveTopDocument fast key, asks the controller to hide. Every other fast key is passed on
 * to the menu panel. InitView builds on the base caption setup before binding the menu and keys.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using QuaneRen.MP2003.CommonUnits.ImplementationManagment;
using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.GUIControlls;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.GUIForms
{
    /// <summary>
    /// Базовый класс дочерней формы, отображающей заголовок и меню с контроллерами,
    /// содержащие минимум одну кнопку.
    /// </summary>
    public class MenuBaseForm<TController, TPresenter> : ChildBaseForm<TController, TPresenter>
        where TController : MenuController<TPresenter>
        where TPresenter : IGuiPresenter
    {
        #region Private_Fields

        /// <summary>
        /// Bound to the MoveTopDocument fast key in InitView.
        /// </summary>
        private FlatButton btnBack;
        /// <summary>
        /// Left column holding the back button.
        /// </summary>
        private Panel panel1;
        /// <summary>
        /// Empty right column that keeps the menu centred.
        /// </summary>
        private Panel panel2;
        private MenuPanel pnlMenu;

        #endregion

        #region Public_&_Protected_Ctors

        /// <summary>
        /// Базовый конструктор.
        /// </summary>
        public MenuBaseForm()
        {
            InitializeComponent();

            // Set after InitializeComponent, which creates the button.
            btnBack.Image = PictureResources.BackButtonImage;
        }
        #endregion

        #region Private_Methods

        private void Back()
        {
            // Hiding goes through the controller rather than the form itself.
            Controller.Hide();
        }

        #endregion

        #region Protected_Methods

        protected override void InitView()
        {
            // Base setup first fills the caption and icon from the controller.
            base.InitView();

            // The menu panel builds its entries from the controller's list.
            pnlMenu.MenuControllers = Controller.MenuControllers;

            InitFastButton(btnBack, FastKeys.MoveTopDocument, false, false, true, false);
            // Enables this form's fast keys once the back button has been bound.
            RegisterFastKeys();
        }

        #endregion

        #region Event_Handlers

        private void btnBack_Click(object sender, EventArgs e)
        {
            Back();
        }

        private void MenuBaseForm_FastKeyPressed(object sender, FastKeyPressedEventArgs e)
        {
            // The back key is handled here and marked committed; any other key is left to the menu
            // panel.
            if (e.Key == Profile.FastKeys[FastKeys.MoveTopDocument].Key)
            {
                Back();
                e.IsCommit = true;
            }
            else
            {
                pnlMenu.OnFastKeyPressed(e);
            }
        }

        #endregion

        #region Windows_form_designer
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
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
            this.btnBack = new QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.GUIControlls.FlatButton();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.pnlMenu = new QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.GUIControlls.MenuPanel();
            ((System.ComponentModel.ISupportInitialize)(this.formIcon)).BeginInit();
            this.captionPanel.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // bottomPanel
            // 
            this.bottomPanel.Location = new System.Drawing.Point(0, 599);
            this.bottomPanel.Visible = false;
            // 
            // infoPanel
            // 
            this.infoPanel.Location = new System.Drawing.Point(0, 600);
            this.infoPanel.Size = new System.Drawing.Size(800, 0);
            this.infoPanel.Visible = false;
            // 
            // btnBack
            // 
            this.btnBack.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnBack.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.btnBack.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnBack.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.btnBack.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnBack.Location = new System.Drawing.Point(0, 484);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new System.Drawing.Size(200, 81);
            this.btnBack.TabIndex = 10;
            this.btnBack.TabStop = false;
            this.btnBack.Text = "Назад";
            this.btnBack.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.btnBack.UseVisualStyleBackColor = true;
            this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnBack);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel1.Location = new System.Drawing.Point(0, 34);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(200, 565);
            this.panel1.TabIndex = 11;
            // 
            // panel2
            // 
            this.panel2.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel2.Location = new System.Drawing.Point(600, 34);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(200, 565);
            this.panel2.TabIndex = 12;
            // 
            // pnlMenu
            // 
            this.pnlMenu.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlMenu.Location = new System.Drawing.Point(200, 34);
            this.pnlMenu.MenuControllers = null;
            this.pnlMenu.Name = "pnlMenu";
            this.pnlMenu.Size = new System.Drawing.Size(400, 565);
            this.pnlMenu.TabIndex = 13;
            // 
            // MenuBaseForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 600);
            this.Controls.Add(this.pnlMenu);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Name = "MenuBaseForm";
            this.Text = "MenuBaseForm";
            this.FastKeyPressed += new System.EventHandler<QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.GUIForms.FastKeyPressedEventArgs>(this.MenuBaseForm_FastKeyPressed);
            this.Controls.SetChildIndex(this.infoPanel, 0);
            this.Controls.SetChildIndex(this.bottomPanel, 0);
            this.Controls.SetChildIndex(this.captionPanel, 0);
            this.Controls.SetChildIndex(this.topPanel, 0);
            this.Controls.SetChildIndex(this.panel1, 0);
            this.Controls.SetChildIndex(this.panel2, 0);
            this.Controls.SetChildIndex(this.pnlMenu, 0);
            ((System.ComponentModel.ISupportInitialize)(this.formIcon)).EndInit();
            this.captionPanel.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
        #endregion
    }
}
