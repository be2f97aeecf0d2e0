/*
 * Combines a check box and a text label into one bordered control and raises ChekedChanged, with
 * this control as sender, whenever the box's checked state changes. Checked and LabelText read and
 * write straight through to the inner check box and label. The overridden color and font
 * properties pass their values on to the children. The label's tooltip mirrors the label text
 * while ShowTooltip is true.
 */
namespace QuaneRen.BELVEFEN.Globals.Forms
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class CheckedLabel : UserControl
    {
        /// <summary>
        /// Backing delegate for ChekedChanged; null while nobody is subscribed.
        /// </summary>
        private EventHandler mEvCheckedChanged;
        private bool clearOnUnChecked = true;
        private bool showTooltip = true;
        private IContainer components;
        private CheckBox ctlCheckBox;
        private Label lblText;
        private ToolTip toolTip;

        public CheckedLabel()
        {
            this.InitializeComponent();
        }

        #region Overridden Properties

        [Description("The background color of the control")]
        public override Color BackColor
        {
            get
            {
                return base.BackColor;
            }

            set
            {
                base.BackColor = value;

                // Both children take the same color so the control paints as one surface.
                this.ctlCheckBox.BackColor = value;
                this.lblText.BackColor = value;
            }
        }

        [Description("The font of the label text.")]
        public override Font Font
        {
            get
            {
                return base.Font;
            }

            set
            {
                // Only the label gets the font; the check box keeps its own.
                base.Font = value;
                this.lblText.Font = value;
            }
        }

        [Description("The foreground color of the label text.")]
        public override Color ForeColor
        {
            get
            {
                return base.ForeColor;
            }

            set
            {
                base.ForeColor = value;
                this.lblText.ForeColor = value;
            }
        }

        #endregion

        #region The new members

        /// <summary> Occurs whenever the Checked  property is changed  </summary>
        [Description("Occurs whenever the Checked property is changed")]
        public event EventHandler ChekedChanged
        {
            add
            {
                // Reads the current delegate, builds the combined one and swaps it in only if the
                // field still holds what was read. If another thread changed it in between, the
                // loop retries with the newer value, so no subscription is lost.
                EventHandler preValue;
                EventHandler eventHandler = this.mEvCheckedChanged;
                do
                {
                    preValue = eventHandler;
                    EventHandler combined = (EventHandler)EventHandler.Combine(preValue, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.mEvCheckedChanged, combined, preValue);
                }
                while (eventHandler != preValue);
            }

            remove
            {
                // Same compare-and-swap loop as add. Removing a handler that was never added
                // leaves the list unchanged, so the exchange succeeds on the first pass.
                EventHandler preValue;
                EventHandler eventHandler = this.mEvCheckedChanged;
                do
                {
                    preValue = eventHandler;
                    EventHandler subabstracted = (EventHandler)EventHandler.Remove(preValue, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.mEvCheckedChanged, subabstracted, preValue);
                }
                while (eventHandler != preValue);
            }
        }

        /// <summary> Specify whenever to clear the text of the component when the checkbox is getting unchecked </summary>
        [Category("Behavior"), Description("Specify whenever to clear the text of the component when the checkbox is getting unchecked")]
        public bool ClearOnUnChecked
        {
            get
            {
                return this.clearOnUnChecked;
            }

            set
            {
                this.clearOnUnChecked = value;
            }
        }

        /// <summary> Indicates whenever the component is in the check state </summary>
        [Category( "Appearance" ), Description("Indicates whenever the component is in the check state")]
        public bool Checked
        {
            get
            {
                return this.ctlCheckBox.Checked;
            }

            set
            {
                // The inner box raises its own CheckedChanged only when the value really changes,
                // so setting Checked from code fires ChekedChanged too, while assigning the
                // current value raises nothing.
                this.ctlCheckBox.Checked = value;
            }
        }

        /// <summary> The text assosiated with the label. </summary>
        [Description("The text assosiated with the label.")]
        [Category("Appearance")]
        public string LabelText
        {
            get
            {
                return this.lblText.Text;
            }

            set
            {
                this.lblText.Text = value;

                // With tooltips off, the text is stored but the tip is left alone. ShowTooltip
                // re-applies the current text when switched on, so the two properties can be set
                // in either order.
                if ( this.showTooltip == true )
                {
                    this.toolTip.SetToolTip(this.lblText, this.lblText.Text);
                }
            }
        }

        [Category( "Appearance" )]
        public bool ShowTooltip
        {
            get
            {
                return this.showTooltip;
            }

            set
            {
                this.showTooltip = value;

                if ( this.showTooltip == true )
                {
                    this.toolTip.SetToolTip(this.lblText, this.lblText.Text);
                }
                else
                {
                    this.toolTip.SetToolTip(this.lblText, "");
                }
            }
        }
        #endregion

        private void ctlCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Forwards with this control as sender rather than the inner check box.
            this.OnCheckedChanged(this, e);
        }

        private void OnCheckedChanged(object sender, EventArgs e)
        {
            if ( this.mEvCheckedChanged != null )
            {
                this.mEvCheckedChanged(sender, e);
            }
        }

        #region Component Designer generated code
        
        protected override void Dispose(bool disposing)
        {
            if ( disposing && (this.components != null) )
            {
                // The container owns the tooltip created with it in InitializeComponent, so this
                // disposes the tooltip too.
                this.components.Dispose();
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// The children are created before the BackColor assignment because the overridden setter
        /// writes to both of them. The label is anchored on all sides so it stretches with the
        /// control.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.ctlCheckBox = new System.Windows.Forms.CheckBox();
            this.lblText = new System.Windows.Forms.Label();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // ctlCheckBox
            this.ctlCheckBox.AutoSize = true;
            this.ctlCheckBox.Location = new System.Drawing.Point(4, 3);
            this.ctlCheckBox.Name = "ctlCheckBox";
            this.ctlCheckBox.Size = new System.Drawing.Size(15, 14);
            this.ctlCheckBox.TabIndex = 0;
            this.ctlCheckBox.UseVisualStyleBackColor = true;
            this.ctlCheckBox.CheckedChanged += new System.EventHandler(this.ctlCheckBox_CheckedChanged);
            // lblText
            this.lblText.Anchor = ( (AnchorStyles)( ( ( AnchorStyles.Top | AnchorStyles.Bottom ) | AnchorStyles.Left ) | AnchorStyles.Right ) );
            this.lblText.AutoEllipsis = true;
            this.lblText.Location = new System.Drawing.Point(22, 2);
            this.lblText.Name = "lblText";
            this.lblText.Size = new System.Drawing.Size(109, 15);
            this.lblText.TabIndex = 1;
            this.lblText.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // CheckedLabel
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.lblText);
            this.Controls.Add(this.ctlCheckBox);
            this.Name = "CheckedLabel";
            this.Size = new System.Drawing.Size(130, 20);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
