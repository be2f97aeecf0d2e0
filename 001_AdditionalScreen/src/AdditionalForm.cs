/*
 * Drives a borderless, maximized customer-facing window split into a marketing area (a web browser
 * or a picture) and a right-hand receipt panel holding a logo, an item list, a client-info block
 * and a totals block. Callers on any thread set Receipt, WebUri, MediaImage or Logo, and each
 * setter re-posts itself to the UI thread with BeginInvoke before touching controls. SetSize, run
 * by Init and on every form resize, turns the percent and zoom properties into panel sizes and
 * into cached per-box line widths in characters and line heights in pixels. The receipt setter
 * uses those cached values to pad, align and size every text line. ShowMessage and CloseMessage
 * manage an overlay MessageForm.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using QuaneRen.Devices.OutputDevices;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.Devices.Printers;

namespace AdditionalScreen
{
    public partial class AdditionalForm : Form
    {
        /// <summary>
        /// Cached layout metrics: line lengths are how many characters fit across each box at its
        /// configured zoom, and line heights are the pixel height of one line at that zoom. The
        /// receipt setter pads text and sizes the bottom boxes from them.
        /// </summary>
        private int _textRecieptClntLineLenght;
        private int _textRecieptTotalsLineLenght;
        private int _textRecieptInfoLineLenght;
        private int _textRecieptClntLineHeight;
        private int _textRecieptTotalsLineHeight;
        /// <summary>
        /// Background of the receipt boxes as designed, kept so a sale receipt can restore it after
        /// a non-sale receipt painted them red.
        /// </summary>
        private Color _defaultColor;
        /// <summary>
        /// The most recently created overlay; ShowMessage replaces it and CloseMessage closes it.
        /// </summary>
        private MessageForm _messageForm;

        /// <summary>
        /// Builds the designer layout, then adds the web browser in code to the marketing panel
        /// next to pbMedia, so WebUri and MediaImage can switch between the two by visibility.
        /// </summary>
        public AdditionalForm()
        {
            InitializeComponent();

            webBrowser = new WebBrowser();
            webBrowser.Dock = DockStyle.Fill;
            webBrowser.Location = new Point(0, 0);
            webBrowser.MinimumSize = new Size(20, 20);
            webBrowser.Name = "webBrowser";
            webBrowser.ScriptErrorsSuppressed = true;
            webBrowser.ScrollBarsEnabled = false;
            webBrowser.Size = new Size(440, 480);
            webBrowser.TabIndex = 0;
            webBrowser.TabStop = false;
            panelMarketing.Controls.Add(this.webBrowser);

            // Focus on this form and on each message overlay reports the same domain action.
            this.GotFocus   += new EventHandler(Form_GotFocus);
            this.SizeChanged += new EventHandler(AdditionalForm_SizeChanged);

            // Each text box recomputes its own cached metrics when docking resizes it; the item
            // box gets no height metric because it fills whatever space is left.
            tbReceiptInfo.SizeChanged += new EventHandler(TbReceiptInfo_SizeChanged);
            tbReceiptTotals.SizeChanged += new EventHandler(TbReceiptTotals_SizeChanged);
            tbReceiptClntInfo.SizeChanged += new EventHandler(TbReceiptClntInfo_SizeChanged);
            
            _defaultColor = tbReceiptInfo.BackColor;
        }

        /// <summary>
        /// Line length divides the fitting character count by the zoom percent, so 24.5 characters
        /// at zoom 150 gives floor(24.5 / 150 * 100) = 16. Line height scales up instead, so 15 px
        /// at zoom 150 gives ceil(22.5) = 23.
        /// </summary>
        void TbReceiptClntInfo_SizeChanged(object sender, EventArgs e)
        {
            _textRecieptClntLineLenght = (int)Math.Floor(GetCharNumberInRow(tbReceiptClntInfo) / TextRecieptClntZoom * 100f);
            _textRecieptClntLineHeight = (int)Math.Ceiling(GetHeightInRow(tbReceiptClntInfo) * TextRecieptClntZoom / 100f);
        }

        void TbReceiptTotals_SizeChanged(object sender, EventArgs e)
        { 
            _textRecieptTotalsLineLenght = (int)Math.Floor(GetCharNumberInRow(tbReceiptTotals ) / TextRecieptTotalsZoom * 100f);
            _textRecieptTotalsLineHeight = (int)Math.Ceiling(GetHeightInRow(tbReceiptTotals) * TextRecieptTotalsZoom / 100f);
        }
        
        void TbReceiptInfo_SizeChanged(object sender, EventArgs e)
        {
            _textRecieptInfoLineLenght = (int)Math.Floor(GetCharNumberInRow(tbReceiptInfo) / TextRecieptInfoZoom * 100f);
        }

        /// <summary>
        /// SetSize resizes the panels, which can in turn fire the text boxes' SizeChanged handlers.
        /// </summary>
        void AdditionalForm_SizeChanged(object sender, EventArgs e)
        {
            this.SetSize();
        }
        
        /// <summary>
        /// Display labels for the totals block, read directly through the indexer, so it needs an
        /// entry for every payment type that has a positive sum on a shown receipt.
        /// </summary>
        public Dictionary<PaymentType, string> PaymentsTypes { get; set; }
        
        /// <summary>
        /// Applies the percentages to the panels and hides the receipt panel until a receipt
        /// arrives.
        /// </summary>
        public void Init()
        {
            this.SetSize();

            this.panelInteraktiv.Visible = false;
            this.panelReceipt.Visible = false;
        }

        /// <summary>
        /// ExitThread ends the message loop of the calling thread after Close has dismissed the
        /// form.
        /// </summary>
        public void Exit()
        {
            this.Close();
            Application.ExitThread();
        }

        /// <summary>
        /// Guards creating and closing the overlay.
        /// </summary>
        private readonly Object _synqMessage = new Object();

        /// <summary>
        /// Moves itself to the UI thread if needed, then builds a new overlay on each call. An
        /// overlay already shown is not closed here, and only the newest one stays reachable
        /// through _messageForm.
        /// </summary>
        public void ShowMessage(Image image, String message)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new MethodInvoker(() =>
                    {
                        this.ShowMessage(image, message);
                    }));
                return;
            }

            lock (_synqMessage)
            {
                _messageForm = new MessageForm();
                ShowMessageLocal(image, message);
            }
        }

        /// <summary>
        /// Sizes the overlay to 70% of this form and scales its font by the width growth times 0.9.
        /// A 300 px wide overlay on a 1000 px form becomes 700 px, so ZoomFont = 700 / 300 * 0.9 =
        /// 2.1.
        /// </summary>
        private void ShowMessageLocal(Image image, String message)
        {
            if (_messageForm.InvokeRequired)
            {
                _messageForm.BeginInvoke(new MethodInvoker(() =>
                {
                    ShowMessageLocal(image, message);
                }));
                return;
            }

            // The handler is attached to each new overlay as it is built.
            _messageForm.GotFocus += new EventHandler(Form_GotFocus);

            var oldSize = _messageForm.Size;
            _messageForm.Size = new Size((int)(Size.Width * 0.7), (int)(Size.Height * 0.7));
            _messageForm.ZoomFont = (float)_messageForm.Size.Width / oldSize.Width * 0.9f;
            // Centers the overlay on this form's size, then shifts it right by the primary
            // monitor's width, which places it on the display to the right of the primary screen.
            _messageForm.Location = new Point((this.Width - _messageForm.Width) / 2 +
                                              SystemInformation.PrimaryMonitorSize.Width,
                                              (this.Height - _messageForm.Height) / 2);

            _messageForm.SetMessage(image, message);
            _messageForm.Show(this);
        }

        /// <summary>
        /// Does nothing before the first ShowMessage; otherwise it closes the latest overlay on
        /// that overlay's own thread.
        /// </summary>
        public void CloseMessage()
        {
            if (_messageForm != null)
            {
                if (_messageForm.InvokeRequired)
                {
                    _messageForm.BeginInvoke(new MethodInvoker(CloseMessage));
                    return;
                }

                lock (_synqMessage)
                {
                    _messageForm.Close();
                }
            }
        }

        /// <summary>
        /// Write-only. Setting null hides the receipt panel and clears the boxes; every call clears
        /// all three boxes and, when they are shown, refills them from scratch.
        /// </summary>
        public ReceiptInfo Receipt
        {
            set
            {
                if (this.InvokeRequired)
                {
                    this.BeginInvoke(new MethodInvoker(() =>
                        {
                            Receipt = value;
                        }));
                    return;
                }

                // A PercentReceiptWidth of 0 hides the panel entirely, and the client box shows
                // only for discount-card receipts.
                panelReceipt.Visible = (value != null && PercentReceiptWidth != 0);
                tbReceiptClntInfo.Visible = (value != null && PercentReceiptWidth != 0 && value.IsDiscountCard);

                // A logo that takes the full height leaves no room for text, so all three boxes
                // are hidden and the fill below is skipped.
                if (PercentLogoHeight == 100)
                {
                    tbReceiptClntInfo.Visible = false;
                    tbReceiptInfo.Visible = false;
                    tbReceiptTotals.Visible = false;
                }

                tbReceiptClntInfo.Clear();
                tbReceiptInfo.Clear();
                tbReceiptTotals.Clear();

                if (value != null && PercentReceiptWidth != 0 && PercentLogoHeight != 100)
                {
                    // The zoom properties are percentages, so 150 becomes a RichTextBox factor of
                    // 1.5.
                    var textRecieptInfoZoom = TextRecieptInfoZoom / 100f;
                    var textRecieptTotalsZoom = TextRecieptTotalsZoom / 100f;
                    var textRecieptClntZoom = TextRecieptClntZoom / 100f;

                    // Setting a different factor first makes the next assignment a real change
                    // even when the target equals the current factor, so the zoom is applied again
                    // after Clear.
                    tbReceiptInfo.ZoomFactor = 0.1f;
                    tbReceiptTotals.ZoomFactor = 0.1f;
                    tbReceiptClntInfo.ZoomFactor = 0.1f;

                    tbReceiptInfo.ZoomFactor = textRecieptInfoZoom;
                    tbReceiptTotals.ZoomFactor = textRecieptTotalsZoom;
                    tbReceiptClntInfo.ZoomFactor = textRecieptClntZoom;

                    // Any receipt type other than a sale gets red backgrounds. A sale restores the
                    // captured default so an earlier red state doesn't linger.
                    if (value.Type != ReceiptType.Sale)
                    {
                        tbReceiptClntInfo.BackColor = Color.Red;
                        tbReceiptTotals.BackColor = Color.Red;
                        tbReceiptInfo.BackColor = Color.Red;

                    }
                    else
                    {
                        tbReceiptClntInfo.BackColor = _defaultColor;
                        tbReceiptTotals.BackColor = _defaultColor;
                        tbReceiptInfo.BackColor = _defaultColor;
                    }

                    // Client totals appear only for discount-card receipts, and each line also
                    // needs its own flag.
                    if (value.IsDiscountCard)
                    {
                        if (IsShowClntSum)
                        {
                            AppendRecInfoText(tbReceiptClntInfo, FormatText("Накоплений", value.ClientSumma.ToString(), _textRecieptClntLineLenght));
                        }
                        if (IsShowBonusSum)
                        {
                            AppendRecInfoText(tbReceiptClntInfo, FormatText("Бонусов", value.ClientBonusSumma.ToString(), _textRecieptClntLineLenght));
                        }
                    }

                    int maxTotalLineLenght;
                    
                    // For a canceled receipt, CountLines - 1 blank padded lines come first and
                    // then the centered greeting. With CountLines 4 the greeting lands on the
                    // fourth line, which is the bottom of the box once it is sized below.
                    if (value.IsCanceled)
                    {
                        for (int i = 0; i < TextRecieptTotalsCountLines - 1; i++)
                            AppendRecInfoText(tbReceiptTotals, FormatText(" ", " ", _textRecieptTotalsLineLenght));
                        AppendRecInfoText(tbReceiptTotals, FormatTextCenter("Добро пожаловать!", ' ', _textRecieptTotalsLineLenght));
                    }
                    else
                    {
                        // Each item yields a name line, a quantity x price line with the cost
                        // right-aligned, an optional discount line and a dash separator as wide as
                        // the box.
                        foreach (var info in value.ReceiptItems)
                        {
                            // Piece quantities are shown as they are, other types are thousandths
                            // (as 165's Quantity counts them), so a weight Amount of 1500 prints as 1.5.
                            var q = info.Count.Type == Quantity.QuantityTypes.Piece ||
                                    info.Count.Type == Quantity.QuantityTypes.PieceMark
                                        ? info.Count.Amount
                                        : (decimal) info.Count.Amount/1000;

                            string name = info.ArticleNameForView;

                            var color = tbReceiptInfo.ForeColor;

                            // A cancelled item is preceded by a centered star-framed marker and
                            // printed in red, and the current item is blue; all other items use
                            // the box's fore color.
                            if (info.IsCancel)
                            {
                                color = Color.Red;
                                AppendRecInfoText(tbReceiptInfo,
                                                  FormatTextCenter(" ОТМЕНА ", '*', _textRecieptInfoLineLenght),
                                                  color);
                            }
                            else if (info.IsCurrentItem)
                            {
                                color = Color.Blue;
                            }


                            AppendRecInfoText(tbReceiptInfo, FormatText(name, "", _textRecieptInfoLineLenght), color);

                            // The format keeps up to three decimals and drops trailing zeros, so
                            // 1.5 shows as 1.5 and 2 shows as 2.
                            AppendRecInfoText(tbReceiptInfo,
                                              FormatText(string.Format("{0:0.###} x {1}", q, info.Price),
                                                         info.Cost.ToString() ?? "", _textRecieptInfoLineLenght),
                                              color);

                            // A missing or blank offer description falls back to a generic label,
                            // and the amount is shown with a leading minus.
                            if (info.TotalDiscountSum.Amount > 0)
                            {
                                var offerDescription = info.OfferDescription;
                                if (string.IsNullOrWhiteSpace(offerDescription))
                                {
                                    offerDescription = "Скидка";
                                }

                                AppendRecInfoText(tbReceiptInfo, 
                                    FormatText(offerDescription, "-" + info.TotalDiscountSum, _textRecieptInfoLineLenght),
                                    color);
                            }

                            // The separator has no color argument, so it uses the box's fore color
                            // even after a red or blue item.
                            AppendRecInfoText(tbReceiptInfo, new String('-', _textRecieptInfoLineLenght));
                        }

                        // A positive receipt sum fills the totals. A zero or negative sum shows
                        // the same greeting block as a canceled receipt.
                        if (value.ReceiptSum > new Money(0))
                        {
                            AppendRecInfoText(tbReceiptTotals,
                                              FormatText("ИТОГО", value.ReceiptSum.ToString(), _textRecieptTotalsLineLenght));

                            // Payment types are listed in this fixed order, each only when its sum
                            // is positive, and the change line follows them.
                            if (value.Payments.TotalSum > new Money(0))
                            {
                                Money sum;
                                sum = value.Payments.GetSum(PaymentType.Cash);
                                if (sum > new Money(0))
                                {
                                    AppendRecInfoText(tbReceiptTotals,
                                                      FormatText(PaymentsTypes[PaymentType.Cash], sum.ToString(), _textRecieptTotalsLineLenght));
                                }

                                sum = value.Payments.GetSum(PaymentType.Card);
                                if (sum > new Money(0))
                                {
                                    AppendRecInfoText(tbReceiptTotals,
                                                      FormatText(PaymentsTypes[PaymentType.Card], sum.ToString(), _textRecieptTotalsLineLenght));
                                }

                                sum = value.Payments.GetSum(PaymentType.Cheque);
                                if (sum > new Money(0))
                                {
                                    AppendRecInfoText(tbReceiptTotals,
                                                      FormatText(PaymentsTypes[PaymentType.Cheque], sum.ToString(), _textRecieptTotalsLineLenght));
                                }

                                sum = value.Payments.GetSum(PaymentType.Bonus);
                                if (sum > new Money(0))
                                {
                                    AppendRecInfoText(tbReceiptTotals,
                                                      FormatText(PaymentsTypes[PaymentType.Bonus], sum.ToString(), _textRecieptTotalsLineLenght));
                                }

                                sum = value.Payments.GetSum(PaymentType.Certificate);
                                if (sum > new Money(0))
                                {
                                    AppendRecInfoText(tbReceiptTotals,
                                                      FormatText(PaymentsTypes[PaymentType.Certificate], sum.ToString(), _textRecieptTotalsLineLenght));
                                }

                                sum = value.Payments.GetSum(PaymentType.ExtCard);
                                if (sum > new Money(0))
                                {
                                    AppendRecInfoText(tbReceiptTotals,
                                                      FormatText(PaymentsTypes[PaymentType.ExtCard], sum.ToString(), _textRecieptTotalsLineLenght));
                                }

                                if (value.ChangeSum > new Money(0))
                                {
                                    AppendRecInfoText(tbReceiptTotals,
                                                      FormatText("Сдача", value.ChangeSum.ToString(),
                                                                 _textRecieptTotalsLineLenght));
                                }
                            }

                            // The closing thanks line appears only once the receipt is printed.
                            if (value.IsPrinted)
                            {
                                AppendRecInfoText(tbReceiptTotals,
                                                  FormatTextCenter("Спасибо за покупку!", ' ', _textRecieptTotalsLineLenght));
                            }
                        }
                        else
                        {
                            for (int i = 0; i < TextRecieptTotalsCountLines - 1; i++)
                                AppendRecInfoText(tbReceiptTotals, FormatText(" ", " ", _textRecieptTotalsLineLenght));
                            AppendRecInfoText(tbReceiptTotals, FormatTextCenter("Добро пожаловать!", ' ', _textRecieptTotalsLineLenght));
                        }
                    }

                    // Every append ends in a newline, so Lines has one trailing empty entry. Three
                    // appended lines give Lines.Length 4 and a count of 3, which is then raised to
                    // at least TextRecieptTotalsCountLines.
                    maxTotalLineLenght = tbReceiptTotals.Lines.Length - 1;
                    maxTotalLineLenght = maxTotalLineLenght < TextRecieptTotalsCountLines
                                             ? TextRecieptTotalsCountLines 
                                             : maxTotalLineLenght;

                    // The height becomes line height times line count, for example 23 px times 4
                    // lines = 92 px.
                    if (tbReceiptTotals.Height != _textRecieptTotalsLineHeight * maxTotalLineLenght)
                    {
                        tbReceiptTotals.Height = _textRecieptTotalsLineHeight * maxTotalLineLenght;
                    }

                    // The client box is sized the same way from its own line count, but without
                    // the minimum that the totals box gets.
                    if (tbReceiptClntInfo.Height != _textRecieptClntLineHeight * (tbReceiptClntInfo.Lines.Length - 1))
                    {
                        tbReceiptClntInfo.Height = _textRecieptClntLineHeight * (tbReceiptClntInfo.Lines.Length - 1);
                    }

                    // If the two bottom boxes together would take all the height under the logo,
                    // both collapse to zero so the item list keeps the space.
                    if (panelReceipt.Height - panelLogo.Height <= tbReceiptClntInfo.Height + tbReceiptTotals.Height)
                    {
                        tbReceiptClntInfo.Height = 0;
                        tbReceiptTotals.Height = 0;
                    }

                    // The caret sits at the end after the appends, so this scrolls the item list
                    // to its last line.
                    tbReceiptInfo.ScrollToCaret();
                }
            }
        }

        /// <summary>
        /// Returns null only when no browser exists. Setting it shows the browser in place of the
        /// picture and navigates, and any exception from the switch or the navigation is swallowed.
        /// </summary>
        public Uri WebUri
        {
            get { return webBrowser == null ? null : webBrowser.Url; }
            
            set
            {
                if (webBrowser != null)
                {
                    if (webBrowser.InvokeRequired)
                    {
                        webBrowser.BeginInvoke(new MethodInvoker(() =>
                            {
                                WebUri = value;
                            }));
                        return;
                    }

                    try
                    {
                        pbMedia.Visible = false;
                        webBrowser.Visible = true;
                        // Does a full refresh before the new Url is assigned.
                        webBrowser.Refresh(WebBrowserRefreshOption.Completely);
                        webBrowser.Url = value;
                    }
                    catch (Exception) { }
                }

            }
        }

        /// <summary>
        /// Setting an image, including null, shows pbMedia and hides the browser; exceptions are
        /// swallowed as in WebUri.
        /// </summary>
        public Image MediaImage
        {
            get { return pbMedia.Image; }
            
            set
            {
                if (pbMedia.InvokeRequired)
                {
                    pbMedia.BeginInvoke(new MethodInvoker(() =>
                        {
                            MediaImage = value;
                        }));
                    return;
                }

                try
                {
                    pbMedia.Visible = true;
                    if (webBrowser != null)
                    {
                        webBrowser.Visible = false;
                    }

                    pbMedia.Image = value;
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Only replaces the picture; the logo's height comes from PercentLogoHeight in SetSize.
        /// </summary>
        public Image Logo
        {
            get { return pbLogo.Image; }

            set
            {
                if (pbLogo.InvokeRequired)
                {
                    pbLogo.BeginInvoke(new MethodInvoker(() =>
                        {
                            Logo = value;
                        }));
                    return;
                }

                try
                {
                    pbLogo.Image = value;
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Percentage of the root panel's height given to the logo; a value of 100 suppresses all
        /// receipt text.
        /// </summary>
        public int PercentLogoHeight { get; set; }

        /// <summary>
        /// Zoom of each text box as a percentage; SetSize and the SizeChanged handlers divide by
        /// it.
        /// </summary>
        public int TextRecieptClntZoom { get; set; }

        public int TextRecieptTotalsZoom { get; set; }

        public int TextRecieptInfoZoom { get; set; }

        /// <summary>
        /// Percentage of the root panel's width given to the receipt panel; a value of 0 hides the
        /// panel.
        /// </summary>
        public int PercentReceiptWidth { get; set; }

        public bool IsShowBonusSum { get; set; }

        public bool IsShowClntSum { get; set; }
        
        /// <summary>
        /// Minimum number of lines the totals box is sized for, and also the line on which the
        /// greeting is placed.
        /// </summary>
        public int TextRecieptTotalsCountLines { get; set; }

        /// <summary>
        /// A 1000 x 800 root with 30% width and 10% logo height gives a 300 px receipt panel and an
        /// 80 px logo. The metric lines repeat the SizeChanged formulas for all boxes at once.
        /// </summary>
        private void SetSize()
        {
            panelReceipt.Width = (int)Math.Floor(panelRoot.Width * PercentReceiptWidth / 100f);

            panelLogo.Height = (int)Math.Floor(panelRoot.Height * PercentLogoHeight / 100f);

            _textRecieptTotalsLineLenght = (int)Math.Floor(GetCharNumberInRow(tbReceiptTotals) / TextRecieptTotalsZoom * 100f);
            _textRecieptInfoLineLenght = (int)Math.Floor(GetCharNumberInRow(tbReceiptInfo) / TextRecieptInfoZoom * 100f);
            _textRecieptClntLineLenght = (int)Math.Floor(GetCharNumberInRow(tbReceiptClntInfo) / TextRecieptClntZoom * 100f);

            _textRecieptClntLineHeight = (int)Math.Ceiling(GetHeightInRow(tbReceiptClntInfo) * TextRecieptClntZoom / 100f);
            _textRecieptTotalsLineHeight = (int)Math.Ceiling(GetHeightInRow(tbReceiptTotals) * TextRecieptTotalsZoom / 100f);
        }

        /// <summary>
        /// Reports focus on this form or on an overlay to the cash-desk domain service's singleton.
        /// </summary>
        private void Form_GotFocus(object sender, EventArgs e)
        {
            CashDeskDomainService.GetUniqueInstance().RunDomainAction(DomainActions.FocusAddScreen);
        }

        /// <summary>
        /// MeasureString adds the same padding to any string, so measuring one and two characters
        /// isolates it. Widths 12 and 20 give padding 2*12-20 = 4 and a per-character advance of
        /// 12-4 = 8, so a 200 px box fits (200-4)/8 = 24.5 characters. The optional width replaces
        /// the box's own width, and negative results clamp to 0.
        /// </summary>
        private float GetCharNumberInRow(Control textBox, int? width = null)
        {
            var gp = textBox.CreateGraphics();
            var sw1 = gp.MeasureString("А", textBox.Font).Width;
            var sw2 = gp.MeasureString("АА", textBox.Font).Width;
            var setka = 2f * sw1 - sw2;
            var rectangle_width = sw1 - 2f * setka + setka;

            var number = (float)((width ?? textBox.Width) - setka) / rectangle_width;

            return number > 0 ? number : 0;
        }

        /// <summary>
        /// Height of one line at zoom 1, measured with the box's font; callers scale it by the zoom
        /// percent.
        /// </summary>
        private float GetHeightInRow(Control textBox)
        {
            return textBox.CreateGraphics().MeasureString("А", textBox.Font).Height;
        }

        /// <summary>
        /// A length of zero gives an empty string.
        /// </summary>
        private String FormatText(Char c, int lenght)
        {
            if (lenght == 0)
            {
                return String.Empty;
            }

            return new String(c, lenght);
        }

        /// <summary>
        /// Appends the text in the box's fore color.
        /// </summary>
        private void AppendRecInfoText(RichTextBox tb, String text)
        {
            AppendRecInfoText(tb, text, tb.ForeColor);
        }

        /// <summary>
        /// Moving an empty selection to the end makes SelectionColor apply only to the appended
        /// text. Resetting it afterwards returns the insertion color to the fore color.
        /// </summary>
        private void AppendRecInfoText(RichTextBox tb, String text, Color color)
        {
            text = text + Environment.NewLine;
            tb.SelectionStart = tb.TextLength;
            tb.SelectionLength = 0;

            tb.SelectionColor = color;
            tb.AppendText(text);
            tb.SelectionColor = tb.ForeColor;
        }

        /// <summary>
        /// Left-aligns str1 and right-aligns str2 in lenght columns with at least one space between
        /// them, truncating str2 to lenght-1 first and then str1. With 10 columns, the strings
        /// Discount and -5.00 become Disc, one space, and -5.00. When nothing fits, as with lenght
        /// 0, the result is str1, a space and str2 untruncated.
        /// </summary>
        private String FormatText(String str1, String str2, int lenght)
        {
            if (str2.Length >= lenght && lenght > 1)
            {
                str2 = str2.Substring(0, lenght - 1);
            }
            if (str1.Length + str2.Length >= lenght && lenght - str2.Length > 1)
            {
                str1 = str1.Substring(0, lenght - str2.Length - 1);
            }

            if (lenght - str1.Length - str2.Length > 0)
            {
                return str1 +
                        new String(' ', lenght - str1.Length - str2.Length) +
                        str2;
            }
            else
            {
                return str1 + " " + str2;
            }
        }
        
        /// <summary>
        /// Pads both sides with symbolLine, and the odd column goes to the right: a 5-character
        /// string in 10 columns gets 2 symbols before it and 3 after. Longer strings are cut to
        /// lenght, and a lenght of 0 returns the string unchanged.
        /// </summary>
        private String FormatTextCenter(String str, Char symbolLine, int lenght)
        {
            if (str.Length > lenght && lenght != 0)
            {
                str = str.Substring(0, lenght);
            }

            if (lenght - str.Length > 0)
            {
                return new String(symbolLine, (lenght - str.Length) / 2) +
                        str +
                        new String(symbolLine, lenght - str.Length - (lenght - str.Length) / 2);
            }
            return str;
        }
    }
}
