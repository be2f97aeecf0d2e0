/*
 * A selectable row for one nominal value (BondValue). The user enters a count of at most three
 * digits, and the row shows count × nominal × MultiplicationFactor as money. Input arrives through
 * AddString, which updates the count label, recalculates the sum and then raises
 * ChangeQuantityValue. Clicks and double clicks on any inner label are forwarded as the panel's
 * own mouse-down and double-click notifications. The selection state is kept in the inner
 * selectingPanel.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using QuaneRen.Globals.Units;

using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.GUIForms;

namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.GUIControlls
{
    public class MoneyCounterPanel : SelectingPanel
    {
        private uint bondValue;
        /// <summary>
        /// Backing delegate for ChangeQuantityValue. Handlers are added and removed only through
        /// the locked accessors.
        /// </summary>
        private EventHandler<EventArgs> changeQuantityValue;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label labelEqual;
        private System.Windows.Forms.Label labelCaption;
        private QuantityLabel quantityLabel;
        private FlatButton flatButtonKeyboard;
        private MoneyLabel moneyLabel;
        public SelectingPanel selectingPanel;
        //Множитель. Умножается на bond.
        private int multiplicationFactor = 1;
        //Объект для синхронизации
        private Object lockedObject = new Object();

        /// <summary>
        /// Инициализация класса MoneyCounterControl
        /// </summary>
        public MoneyCounterPanel()
        {
            InitializeComponent();
            // This runs after InitializeComponent, so the limit of 3 overrides the designer's 100.
            // The same limit is also passed to the number keyboard.
            quantityLabel.MaxLength = 3;
            // Set through the property so the caption shows 0 instead of the designer text.
            BondValue = 0;
        }

        #region События

        public event EventHandler<EventArgs> ChangeQuantityValue
        {
            add
            {
                // Adding and removing handlers is serialized on lockedObject.
                lock (lockedObject)
                {
                    changeQuantityValue += value;
                }
            }

            remove
            {
                lock (lockedObject)
                {
                    changeQuantityValue -= value;
                }
            }

        }

        #endregion

        #region Явно описанные методы и свойства

        /// <summary>
        /// Множитель
        /// </summary>
        public int MultiplicationFactor
        {
            get { return multiplicationFactor; }
            set { multiplicationFactor = value; }
        }
        #endregion

        #region Методы и свойства

        /// <summary>
        /// Выбран ли элемент пользователем
        /// </summary>
        public bool IsSelected
        {
            // Reads and writes the inner selectingPanel, not the base panel's own IsSelect. The
            // setter also rebuilds the caption, equals-sign and money fonts as Bold or Regular,
            // keeping each font's family and size.
            get { return selectingPanel.IsSelect; }
            set
            {
                selectingPanel.IsSelect = value;
                labelCaption.Font = new System.Drawing.Font(labelCaption.Font,
                    value ? System.Drawing.FontStyle.Bold : System.Drawing.FontStyle.Regular);
                labelEqual.Font = new System.Drawing.Font(labelEqual.Font,
                   value ? System.Drawing.FontStyle.Bold : System.Drawing.FontStyle.Regular);
                moneyLabel.Font = new System.Drawing.Font(moneyLabel.Font,
                   value ? System.Drawing.FontStyle.Bold : System.Drawing.FontStyle.Regular);
            }
        }

        /// <summary>
        /// Денежная сумма
        /// </summary>
        public Money MoneyValue
        {
            get { return moneyLabel.MoneyValue; }
        }

        /// <summary>
        /// Номинал
        /// </summary>
        public uint BondValue
        {
            set {
                bondValue = value;
                labelCaption.Text = bondValue.ToString();
            }
            get { return bondValue; }
        }

        /// <summary>
        /// Добавить символ
        /// </summary>
        public void AddString(string message, bool clearText)
        {
            quantityLabel.AddString(message, clearText);
            // The sum is recalculated after the count label has taken the input. For example, a
            // count of 5 with nominal 100 and a factor of 2 shows 1000.
            this.moneyLabel.MoneyValue = new Money(
                Convert.ToDecimal(quantityLabel.QuantityValue.Amount * this.BondValue * this.MultiplicationFactor));
            // Raised after the money label is updated, so handlers already see the new MoneyValue.
            OnChangeQuantityValue(EventArgs.Empty);
        }

        #endregion

        #region Обработчики событий

        protected virtual void OnChangeQuantityValue(EventArgs args)
        {
            if (changeQuantityValue != null)
                changeQuantityValue(this, args);
        }

        #endregion

        #region Обработчики событий

        private void ShowVirtualKeyboard()
        {
            // A row that is not selected ignores requests to show the keyboard.
            if (!IsSelected)
                return;

            var view = TopLevelControl as BaseView;

            // This only opens the number keyboard with the current count and the length limit. No
            // result is read back here.
            if (view != null && view.KeyboardService != null)
                view.KeyboardService.ShowNumberKeyboard(quantityLabel.QuantityValue.Amount, (int)(quantityLabel.MaxLength));
        }

        private void flatButtonKeyboard_Click(object sender, EventArgs e)
        {
            // Raises the base panel's mouse-down notification before opening the keyboard, just as
            // a single click on any label does.
            OnSelectPanelMouseDown();
            ShowVirtualKeyboard();
        }

        private void selectingPanel_SelectPanelDoubleClick(object sender, EventArgs e)
        {
            ShowVirtualKeyboard();
        }

        private void labelCaption_Click(object sender, EventArgs e)
        {
            OnSelectPanelMouseDown();
        }

        private void labelCaption_DoubleClick(object sender, EventArgs e)
        {
            OnSelectPanelDoubleClick();
        }

        private void labelEqual_Click(object sender, EventArgs e)
        {
            OnSelectPanelMouseDown();
        }

        private void labelEqual_DoubleClick(object sender, EventArgs e)
        {
            OnSelectPanelDoubleClick();
        }


        private void quantityLabel_DoubleClick(object sender, EventArgs e)
        {
            OnSelectPanelDoubleClick();
        }

        private void quantityLabel_Click(object sender, EventArgs e)
        {
            OnSelectPanelMouseDown();
        }

        private void moneyLabel_Click(object sender, EventArgs e)
        {
            OnSelectPanelMouseDown();
        }


        private void moneyLabel_DoubleClick(object sender, EventArgs e)
        {
            OnSelectPanelDoubleClick();
        }

        #endregion

        /// <summary>
        /// Освобождение ресурсов
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MoneyCounterPanel));
            this.selectingPanel = new SelectingPanel();
            this.quantityLabel = new QuantityLabel();
            this.moneyLabel = new MoneyLabel();
            this.flatButtonKeyboard = new FlatButton();
            this.labelEqual = new System.Windows.Forms.Label();
            this.labelCaption = new System.Windows.Forms.Label();
            this.pnlPicture.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.selectPicture)).BeginInit();
            this.selectingPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlPicture
            // 
            this.pnlPicture.Size = new System.Drawing.Size(62, 42);
            // 
            // selectPicture
            // 
            this.selectPicture.Size = new System.Drawing.Size(62, 42);
            // 
            // selectingPanel
            // 
            this.selectingPanel.Controls.Add(this.quantityLabel);
            this.selectingPanel.Controls.Add(this.moneyLabel);
            this.selectingPanel.Controls.Add(this.flatButtonKeyboard);
            this.selectingPanel.Controls.Add(this.labelEqual);
            this.selectingPanel.Controls.Add(this.labelCaption);
            this.selectingPanel.DownPanel = null;
            this.selectingPanel.IsSelect = true;
            this.selectingPanel.LeftPanel = null;
            this.selectingPanel.Location = new System.Drawing.Point(0, 0);
            this.selectingPanel.Name = "selectingPanel";
            this.selectingPanel.RightPanel = null;
            this.selectingPanel.Size = new System.Drawing.Size(360, 42);
            this.selectingPanel.TabIndex = 0;
            this.selectingPanel.UpPanel = null;
            this.selectingPanel.SelectPanelDoubleClick += new SelectingPanel.SelectPanelDoubleClickEventHandler(this.selectingPanel_SelectPanelDoubleClick);
            // 
            // quantityLabel
            // 
            this.quantityLabel.BackColor = System.Drawing.Color.White;
            this.quantityLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.quantityLabel.Font = new System.Drawing.Font("Arial", 15.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.quantityLabel.Location = new System.Drawing.Point(112, 6);
            this.quantityLabel.MaxLength = ((uint)(100u));
            this.quantityLabel.MaxQuantity = ((Quantity)(resources.GetObject("quantityLabel.MaxQuantity")));
            this.quantityLabel.Name = "quantityLabel";
            this.quantityLabel.QuantityValue = ((Quantity)(resources.GetObject("quantityLabel.QuantityValue")));
            this.quantityLabel.Size = new System.Drawing.Size(48, 30);
            this.quantityLabel.TabIndex = 21;
            this.quantityLabel.Text = "000";
            this.quantityLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.quantityLabel.DoubleClick += new System.EventHandler(this.quantityLabel_DoubleClick);
            this.quantityLabel.Click += new System.EventHandler(this.quantityLabel_Click);
            // 
            // moneyLabel
            // 
            this.moneyLabel.BackColor = System.Drawing.Color.Transparent;
            this.moneyLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.moneyLabel.Font = new System.Drawing.Font("Arial", 15.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.moneyLabel.Location = new System.Drawing.Point(229, 6);
            this.moneyLabel.MaxMoneyValue = ((Money)(resources.GetObject("moneyLabel.MaxMoneyValue")));
            this.moneyLabel.MoneyValue = ((Money)(resources.GetObject("moneyLabel.MoneyValue")));
            this.moneyLabel.Name = "moneyLabel";
            this.moneyLabel.ShowCurrencyName = false;
            this.moneyLabel.Size = new System.Drawing.Size(120, 30);
            this.moneyLabel.TabIndex = 116;
            this.moneyLabel.Text = "0,00";
            this.moneyLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.moneyLabel.DoubleClick += new System.EventHandler(this.moneyLabel_DoubleClick);
            this.moneyLabel.Click += new System.EventHandler(this.moneyLabel_Click);
            // 
            // flatButtonKeyboard
            // 
            this.flatButtonKeyboard.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.flatButtonKeyboard.Cursor = System.Windows.Forms.Cursors.Hand;
            this.flatButtonKeyboard.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.flatButtonKeyboard.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.flatButtonKeyboard.Image = PictureResources.keybrd;
            this.flatButtonKeyboard.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.flatButtonKeyboard.Location = new System.Drawing.Point(163, 2);
            this.flatButtonKeyboard.Name = "flatButtonKeyboard";
            this.flatButtonKeyboard.Size = new System.Drawing.Size(40, 37);
            this.flatButtonKeyboard.TabIndex = 115;
            this.flatButtonKeyboard.TabStop = false;
            this.flatButtonKeyboard.UseVisualStyleBackColor = false;
            this.flatButtonKeyboard.Click += new System.EventHandler(this.flatButtonKeyboard_Click);
            // 
            // labelEqual
            // 
            this.labelEqual.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Bold);
            this.labelEqual.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelEqual.Location = new System.Drawing.Point(206, 5);
            this.labelEqual.Name = "labelEqual";
            this.labelEqual.Size = new System.Drawing.Size(16, 32);
            this.labelEqual.TabIndex = 20;
            this.labelEqual.Text = "=";
            this.labelEqual.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.labelEqual.DoubleClick += new System.EventHandler(this.labelEqual_DoubleClick);
            this.labelEqual.Click += new System.EventHandler(this.labelEqual_Click);
            // 
            // labelCaption
            // 
            this.labelCaption.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Bold);
            this.labelCaption.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelCaption.Location = new System.Drawing.Point(58, 5);
            this.labelCaption.Name = "labelCaption";
            this.labelCaption.Size = new System.Drawing.Size(54, 32);
            this.labelCaption.TabIndex = 19;
            this.labelCaption.Text = "0000";
            this.labelCaption.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.labelCaption.DoubleClick += new System.EventHandler(this.labelCaption_DoubleClick);
            this.labelCaption.Click += new System.EventHandler(this.labelCaption_Click);
            // 
            // MoneyCounterControl
            // 
            this.Controls.Add(this.selectingPanel);
            this.Name = "MoneyCounterControl";
            this.Size = new System.Drawing.Size(360, 42);
            this.Controls.SetChildIndex(this.pnlPicture, 0);
            this.Controls.SetChildIndex(this.selectingPanel, 0);
            this.pnlPicture.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.selectPicture)).EndInit();
            this.selectingPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
