/*
 * A selectable row built on SelectingPanel that shows a caption, a date and a keyboard button. The
 * date is held by the DateLabel, and every date member passes straight through to it. A click on
 * the keyboard button and a double click on the panel both ask the top-level BaseView's keyboard
 * service for text. That text replaces the date only if it parses as dd.MM.yyyy.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Globalization;

using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.GUIForms;

namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.GUIControlls
{
    /// <summary>
    /// Параметр с типом Дата
    /// </summary>
    public class DateParamPanel : SelectingPanel
    {
        //---------------------------------------------------------
        private System.Windows.Forms.Panel panel1;
        protected DateLabel lblValue;
        protected System.Windows.Forms.Label lblDescription;
        protected FlatButton virtualKeyboard;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Panel panel2;
        //---------------------------------------------------------

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DateParamPanel));
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.lblValue = new DateLabel();
            this.lblDescription = new System.Windows.Forms.Label();
            this.virtualKeyboard = new FlatButton();
            this.panel3 = new System.Windows.Forms.Panel();
            this.pnlPicture.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.selectPicture)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlPicture
            // 
            this.pnlPicture.Location = new System.Drawing.Point(0, 5);
            this.pnlPicture.Size = new System.Drawing.Size(62, 30);
            // 
            // selectPicture
            // 
            this.selectPicture.Size = new System.Drawing.Size(62, 30);
            // 
            // panel1
            // 
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(484, 5);
            this.panel1.TabIndex = 16;
            // 
            // panel2
            // 
            this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel2.Location = new System.Drawing.Point(0, 35);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(484, 5);
            this.panel2.TabIndex = 17;
            // 
            // lblValue
            // 
            this.lblValue.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblValue.BackColor = System.Drawing.Color.White;
            this.lblValue.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblValue.DateValue = new System.DateTime(2010, 3, 26, 13, 9, 46, 170);
            this.lblValue.Font = new System.Drawing.Font("Arial", 15.75F);
            this.lblValue.Location = new System.Drawing.Point(262, 5);
            this.lblValue.Name = "lblValue";
            this.lblValue.Size = new System.Drawing.Size(222, 30);
            this.lblValue.TabIndex = 18;
            this.lblValue.Text = "26.03.2010";
            this.lblValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblDescription
            // 
            this.lblDescription.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblDescription.Font = new System.Drawing.Font("Arial", 14.25F);
            this.lblDescription.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblDescription.Location = new System.Drawing.Point(62, 5);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new System.Drawing.Size(200, 30);
            this.lblDescription.TabIndex = 19;
            this.lblDescription.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // virtualKeyboard
            // 
            this.virtualKeyboard.Cursor = System.Windows.Forms.Cursors.Hand;
            this.virtualKeyboard.Dock = System.Windows.Forms.DockStyle.Right;
            this.virtualKeyboard.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.virtualKeyboard.Image = ((System.Drawing.Image)(resources.GetObject("virtualKeyboard.Image")));
            this.virtualKeyboard.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.virtualKeyboard.Location = new System.Drawing.Point(489, 0);
            this.virtualKeyboard.Name = "virtualKeyboard";
            this.virtualKeyboard.Size = new System.Drawing.Size(38, 40);
            this.virtualKeyboard.TabIndex = 24;
            this.virtualKeyboard.TabStop = false;
            this.virtualKeyboard.UseVisualStyleBackColor = true;
            // 
            // panel3
            // 
            this.panel3.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel3.Location = new System.Drawing.Point(484, 0);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(5, 40);
            this.panel3.TabIndex = 25;
            // 
            // DateParamPanel
            // 
            this.Controls.Add(this.lblValue);
            this.Controls.Add(this.lblDescription);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.virtualKeyboard);
            this.Name = "DateParamPanel";
            this.Size = new System.Drawing.Size(527, 40);
            this.SelectPanelDoubleClick += new QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.GUIControlls.SelectingPanel.SelectPanelDoubleClickEventHandler(this.StringParamPanel_SelectPanelDoubleClick);
            this.Controls.SetChildIndex(this.virtualKeyboard, 0);
            this.Controls.SetChildIndex(this.panel3, 0);
            this.Controls.SetChildIndex(this.panel1, 0);
            this.Controls.SetChildIndex(this.panel2, 0);
            this.Controls.SetChildIndex(this.pnlPicture, 0);
            this.Controls.SetChildIndex(this.lblDescription, 0);
            this.Controls.SetChildIndex(this.lblValue, 0);
            this.pnlPicture.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.selectPicture)).EndInit();
            this.ResumeLayout(false);
        }


        /// <summary>
        /// Создает объект класса DateParamPanel
        /// </summary>
        public DateParamPanel()
        {
            InitializeComponent();
            virtualKeyboard.MouseClick += new System.Windows.Forms.MouseEventHandler(virtualKeyboard_MouseClick);
        }

        /// <summary>
        /// Ширина заголовка
        /// </summary>
        public int DescriptionWidth
        {
            get { return lblDescription.Width; }
            set
            {
                int prevWidth = lblDescription.Width;
                lblDescription.Width = value;
                
                // The value label loses exactly the width the caption gains and moves right by the
                // same amount, so its right edge stays where it was. For example, widening the
                // caption from 200 to 250 turns a value label 222 wide at 262 into one 172 wide at
                // 312.
                lblValue.Width = lblValue.Width - (lblDescription.Width - prevWidth);
                lblValue.Left = lblValue.Left + (lblDescription.Width - prevWidth);
            }
        }


        /// <summary>
        /// Заголовок
        /// </summary>
        [Localizable(true)]
        public string Description
        {
            get { return lblDescription.Text; }
            set { lblDescription.Text = value; }
        }

        /// <summary>
        /// Дата
        /// </summary>
        public DateTime DateValue
        {
            get { return lblValue.DateValue; }
            set { lblValue.DateValue = value; }
        }

        /// <summary>
        /// Получить информацию об окончании набора даты
        /// </summary>
        public bool IsCommitDate
        {
            get { return lblValue.IsCommitDate; }
        }

        /// <summary>
        /// Добавить символ
        /// </summary>
        public void AddString(string data)
        {
            lblValue.AddString(data);
        }

        /// <summary>
        /// Установить дату
        /// </summary>
        public void SetDate(string data)
        {
            lblValue.SetDate(data);
        }

        #region Обработчики событий

        /// <summary>
        /// Событие - Вызов виртуальной клавиатуры
        /// </summary>
        public event EventHandler VirtualKeyboardClick;

        /// <summary>
        /// The keyboard is opened first, so subscribers to VirtualKeyboardClick are called only
        /// after ShowVirtualKeyboard returns, whether or not a date was accepted.
        /// </summary>
        protected virtual void OnVirtualKeyboardClick()
        {
            ShowVirtualKeyboard();

            if (VirtualKeyboardClick != null)
                VirtualKeyboardClick(this, EventArgs.Empty);
        }

        private void virtualKeyboard_MouseClick(object sender, MouseEventArgs e)
        {
            OnVirtualKeyboardClick();
        }

        private void StringParamPanel_SelectPanelDoubleClick(object sender, EventArgs e)
        {
            ShowVirtualKeyboard();
        }

        private void ShowVirtualKeyboard()
        {
            // A panel that is not selected ignores both the button click and the double click.
            if (!IsSelect)
                return;

            string date;
            var view = TopLevelControl as BaseView;

            // The keyboard starts with the label's current text. The date stays unchanged if the
            // top-level control is not a BaseView, if it has no keyboard service, or if GetString
            // returns false.
            if (view != null && view.KeyboardService != null &&
                view.KeyboardService.GetString(out date, lblValue.Text))
            {
                DateTime outDate;

                // Text in any other format, or a date that cannot exist such as 31.02.2010, is
                // dropped without notice and the previous date remains.
                if (DateTime.TryParseExact(date, "dd.MM.yyyy", null, DateTimeStyles.None, out outDate))
                    DateValue = outDate;

            }
        }

        #endregion
    }
}
