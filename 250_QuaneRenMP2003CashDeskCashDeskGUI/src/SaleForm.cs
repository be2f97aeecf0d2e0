/*
 * Runs the cashier's sale window: one input box and the function keys drive login, adding
 * articles, payments and cancelling. ProcessCmdKey, and OnKeyDown while a terminal operation is
 * running, pass keys to ExecuteKey, which reads and clears the input box and runs the matching
 * command. Each command works through the shared domain service and the Receipt object and then
 * redraws everything in RefreshState. The form also acts as the domain's user interface: it shows
 * the domain's messages in MessageForm and redraws when the domain reports receipt changes.
 * Between keystrokes it keeps the receipt, the pending quantity and any pending certificate or
 * gift card sum.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.CashDesk.CashDeskSys;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.CashDesk.Globals;
using QuaneRen.MP2003.CashDesk.Globals.Exceptions;
using QuaneRen.MP2003.CashDesk.Globals.Forms;
using QuaneRen.MP2003.CashDesk.Globals.UserInterface;
using QuaneRen.MP2003.Globals.CashDesk;
using DataHolder = QuaneRen.MP2003.CashDesk.CashDeskSys.DataBaseGateway.DataHolder;

namespace QuaneRen.MP2003.CashDesk.CashDeskGUI
{
	/// <summary>
	/// Окно продажи: вход кассира по паролю, товар по коду и количество, строки и сумма чека,
	/// оплата наличными со сдачей, закрытие чека. Команды - на клавишах (ExecuteKey).
	/// Домен кассы работает в нём (IDomainCommon): его сообщения показывает MessageForm.
	/// </summary>
	public partial class SaleForm : LocalizableForm, IDomainCommon
	{
		private Label headerLabel;
		private ListView itemsList;
		private Panel bottomPanel;
		private Label promptLabel;
		private TextBox inputBox;
		private Label totalLabel;
		private Label changeLabel;
		private Label keysLabel;
		private Label statusLabel;

		private readonly DataHolder dataHolder;
		private Receipt receipt;
		/// <summary>
		/// Quantity for the next article only; AddArticle and Escape set it back to 1.
		/// </summary>
		private decimal quantity = 1;
		/// <summary>
		/// When set, the next Enter is read as a certificate or gift card number and paid through
		/// PayByCode for this sum, with cardType telling which of the two it is.
		/// </summary>
		private Money? cardSum;
		private CashDeskPaymentType cardType;
		/// <summary>
		/// Halves of the status line, kept apart so that a sync update and an SKNO update don't
		/// overwrite each other.
		/// </summary>
		private string syncText = "";
		private string sknoText = "";

		/// <summary>Кассир вызвал настройки (F9).</summary>
		public event EventHandler SettingsRequested;

		public SaleForm(DataHolder dataHolder)
		{
			this.dataHolder = dataHolder;
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			headerLabel = new Label();
			itemsList = new ListView();
			bottomPanel = new Panel();
			promptLabel = new Label();
			inputBox = new TextBox();
			totalLabel = new Label();
			changeLabel = new Label();
			keysLabel = new Label();
			statusLabel = new Label();
			bottomPanel.SuspendLayout();
			SuspendLayout();

			headerLabel.Dock = DockStyle.Top;
			headerLabel.Height = 34;
			headerLabel.BackColor = Color.DodgerBlue;
			headerLabel.ForeColor = Color.White;
			headerLabel.Font = new Font(Font.FontFamily, 12f, FontStyle.Bold);
			headerLabel.TextAlign = ContentAlignment.MiddleLeft;

			itemsList.Dock = DockStyle.Fill;
			itemsList.View = View.Details;
			itemsList.FullRowSelect = true;
			itemsList.HideSelection = false;
			itemsList.TabStop = false;
			itemsList.Font = new Font(Font.FontFamily, 11f);
			itemsList.Columns.Add("№", 40, HorizontalAlignment.Right);
			itemsList.Columns.Add("Товар", 320);
			itemsList.Columns.Add("Кол-во", 80, HorizontalAlignment.Right);
			itemsList.Columns.Add("Цена", 100, HorizontalAlignment.Right);
			itemsList.Columns.Add("Скидка", 90, HorizontalAlignment.Right);
			itemsList.Columns.Add("Сумма", 110, HorizontalAlignment.Right);

			bottomPanel.Dock = DockStyle.Bottom;
			bottomPanel.Height = 128;

			// сообщение терминала (029: «Отсканируйте QR-код...», код подтверждения) переносится на строки ниже
			promptLabel.Location = new Point(8, 14);
			promptLabel.Size = new Size(250, 64);
			promptLabel.Font = new Font(Font.FontFamily, 11f);
			promptLabel.TextAlign = ContentAlignment.TopRight;

			inputBox.Location = new Point(264, 8);
			inputBox.Size = new Size(240, 30);
			inputBox.Font = new Font(Font.FontFamily, 14f);

			totalLabel.Location = new Point(530, 4);
			totalLabel.Size = new Size(262, 34);
			totalLabel.Font = new Font(Font.FontFamily, 16f, FontStyle.Bold);
			totalLabel.TextAlign = ContentAlignment.MiddleRight;

			changeLabel.Location = new Point(530, 40);
			changeLabel.Size = new Size(262, 30);
			changeLabel.Font = new Font(Font.FontFamily, 14f, FontStyle.Bold);
			changeLabel.TextAlign = ContentAlignment.MiddleRight;

			keysLabel.Location = new Point(8, 80);
			keysLabel.Size = new Size(784, 44);
			keysLabel.Text = "Enter - ввод   F2 - дисконтная карта   F3 (*) - количество   F4 - карта   Shift+F4 - бонусная/подарочная карта   Ctrl+F4 - сертификат   F5 - наличные   F6 - второй экран   F7 - отчеты   F8 - терминал   F9 - настройки   F10 - выход   F11 - отмена оплаты   F12 - отмена чека   Esc - очистить";

			bottomPanel.Controls.Add(promptLabel);
			bottomPanel.Controls.Add(inputBox);
			bottomPanel.Controls.Add(totalLabel);
			bottomPanel.Controls.Add(changeLabel);
			bottomPanel.Controls.Add(keysLabel);

			statusLabel.Dock = DockStyle.Bottom;
			statusLabel.Height = 22;
			statusLabel.BorderStyle = BorderStyle.Fixed3D;
			statusLabel.TextAlign = ContentAlignment.MiddleLeft;

			ClientSize = new Size(800, 600);
			Controls.Add(itemsList);
			Controls.Add(bottomPanel);
			Controls.Add(statusLabel);
			Controls.Add(headerLabel);
			KeyPreview = true;
			StartPosition = FormStartPosition.CenterScreen;
			Text = CashDeskStings.GetString(CashDeskStings.CashDesk);
			bottomPanel.ResumeLayout(false);
			ResumeLayout(false);
		}

		/// <summary>
		/// Looked up on every access, so all members use the same shared domain instance.
		/// </summary>
		private static CashDeskDomainService Domain
		{
			get { return CashDeskDomainService.GetUniqueInstance(); }
		}

		/// <summary>Начало работы: вход кассира.</summary>
		public void Start()
		{
			// Must be called after construction. InitMessages runs before the first RefreshState,
			// and with no cashier logged in that refresh shows the password prompt.
			Text = CurrentCashProfile.CashDeskName;
			InitMessages();
			RefreshState();
			ActiveControl = inputBox;
			// второй монитор - экран покупателя (001)
			if (Screen.AllScreens.Length > 1)
			{
				ShowAdditionalScreen();
			}
		}

		#region Команды

		/// <summary>Текст поля ввода.</summary>
		public string InputText
		{
			get { return inputBox.Text; }
			set { inputBox.Text = value; }
		}

		/// <summary>Чек на экране: открытый или последний закрытый (null - нет).</summary>
		public Receipt Receipt
		{
			get { return receipt; }
		}

		/// <summary>Подсказка поля ввода (пароль, код товара, номер карты, сообщение терминала).</summary>
		public string PromptText
		{
			get { return promptLabel.Text; }
		}

		/// <summary>Строка сдачи (или остатка к оплате).</summary>
		public string ChangeText
		{
			get { return changeLabel.Text; }
		}

		/// <summary>Строка состояния: синхронизация и СКНО.</summary>
		public string StatusText
		{
			get { return statusLabel.Text; }
		}

		/// <summary>
		/// Sends keys to ExecuteKey before the focused control sees them, so Enter and the function
		/// keys run commands instead of reaching the text box.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			if (ExecuteKey(keyData))
			{
				return true;
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}

		/// <summary>
		/// Клавиши идущей операции терминала: её ожидание (RunTerminal) крутит Application.DoEvents внутри F4, а Mono
		/// в DoEvents не вызывает ProcessCmdKey - Enter и Esc доходят только до KeyDown (KeyPreview).
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			// Only while a terminal operation is running, so keys are not handled twice in the
			// normal case.
			if (receipt != null && receipt.IsTerminalRunning && ExecuteKey(e.KeyData))
			{
				e.Handled = true;
				e.SuppressKeyPress = true;
			}
			base.OnKeyDown(e);
		}

		/// <summary>
		/// Команда клавиши над текстом поля ввода; false - клавиша не команда.
		/// </summary>
		public bool ExecuteKey(Keys key)
		{
			// While the terminal waits, Enter passes the typed text to it and Escape stops it.
			// Function keys and Multiply are swallowed by returning true, so no other command
			// starts during the operation. Any other key returns false and still reaches the text
			// box.
			if (receipt != null && receipt.IsTerminalRunning)
			{
				// терминал ждёт (029: QR покупателя, его подтверждение): Enter - ввод терминалу, Esc - его остановка;
				// команды - после операции
				if (key == Keys.Enter)
				{
					receipt.TerminalInput(inputBox.Text.Trim());
					inputBox.Clear();
					return true;
				}
				if (key == Keys.Escape)
				{
					receipt.StopTerminal();
					return true;
				}
				// Modifiers are masked off here, so Shift+F4 and Ctrl+F4 are swallowed as well.
				Keys code = key & Keys.KeyCode;
				return (code >= Keys.F1 && code <= Keys.F24) || code == Keys.Multiply;
			}
			switch (key)
			{
				case Keys.Enter:
					// Enter's meaning follows a fixed priority: password with no cashier logged
					// in, then a pending card sum, then a pending online parameter, then an
					// article code. Empty input only clears the box.
					string input = inputBox.Text.Trim();
					inputBox.Clear();
					if (Domain.CurrentCashier == null)
					{
						Login(input);
					}
					else if (cardSum != null)
					{
						PayByCode(input);
					}
					else if (onlineCode != null)
					{
						AddOnlineArticle(input);
					}
					else if (input.Length > 0)
					{
						AddArticle(input);
					}
					break;
				case Keys.F3:
				case Keys.Multiply:
					SetQuantity(inputBox.Text.Trim());
					inputBox.Clear();
					break;
				case Keys.F5:
					PayCash(inputBox.Text.Trim());
					inputBox.Clear();
					break;
				case Keys.F2:
					LoadDiscountCard(inputBox.Text.Trim());
					inputBox.Clear();
					break;
				case Keys.F4:
					PayByCard(inputBox.Text.Trim(), CashDeskPaymentType.Card);
					inputBox.Clear();
					break;
				// Key data is compared whole, so only these exact combinations match; for example
				// Ctrl+Shift+F4 falls to default and returns false.
				case Keys.F4 | Keys.Shift:
					PayByCard(inputBox.Text.Trim(), CashDeskPaymentType.BONUSCARD);
					inputBox.Clear();
					break;
				case Keys.F4 | Keys.Control:
					PayByCard(inputBox.Text.Trim(), CashDeskPaymentType.Certificate);
					inputBox.Clear();
					break;
				case Keys.F11:
					if (receipt != null && receipt.IsOpen)
					{
						receipt.CancelLastPayment();
					}
					RefreshState();
					break;
				case Keys.F12:
					CancelReceipt();
					break;
				case Keys.F6:
					ShowAdditionalScreen();
					break;
				case Keys.F7:
					OpenPrinterReports();
					break;
				case Keys.F8:
					OpenBankTerminalForm();
					break;
				case Keys.F9:
					EventHandler handler = SettingsRequested;
					if (handler != null)
					{
						handler(this, EventArgs.Empty);
					}
					break;
				case Keys.F10:
					Close();
					break;
				// Drops the pending quantity, card sum and online parameter and shows the plain
				// article prompt again.
				case Keys.Escape:
					inputBox.Clear();
					quantity = 1;
					cardSum = null;
					onlineCode = null;
					RefreshState();
					break;
				default:
					return false;
			}
			return true;
		}

		/// <summary>
		/// A domain refusal, such as a wrong password, is shown to the cashier and leaves the form
		/// without a cashier, so the next Enter is read as a password again.
		/// </summary>
		private bool Login(string password)
		{
			try
			{
				Domain.Login(password, null);
			}
			catch (MPDomainException ex)
			{
				ShowDomainMessage(MessageType.Error, ex.Message);
				return false;
			}
			RefreshState();
			return true;
		}

		/// <summary>
		/// Accepts a comma or a point as the decimal separator: "2,5" gives 2.5. Zero, negative or
		/// unreadable input is refused and the current quantity is kept.
		/// </summary>
		private bool SetQuantity(string text)
		{
			decimal value;
			if (!TryParse(text, out value) || value <= 0)
			{
				ShowDomainMessage(MessageType.Error, "Неверное количество: " + text);
				return false;
			}
			quantity = value;
			RefreshState();
			return true;
		}

		/// <summary>
		/// Opens a new sale receipt when there is none or the last one is no longer open. The
		/// quantity goes back to 1 whether or not the article was added.
		/// </summary>
		private bool AddArticle(string code)
		{
			if (!CheckPermission(CashierPermissions.Sale))
			{
				ShowDomainMessage(MessageType.Error, "Кассиру " + CurrentCashierName + " продажа запрещена.");
				return false;
			}
			if (receipt == null || !receipt.IsOpen)
			{
				receipt = new Receipt(this, Receipt.ReceiptType.Sale, 0);
			}
			// строка сразу с введённым количеством (его видят клиенты событий)
			bool added = receipt.AddReceiptItem(code, null, ArticleInputType.Keyboard, false, true, quantity);
			AskOnlineParameter(code);
			quantity = 1;
			RefreshState();
			return added;
		}

		/// <summary>
		/// Оплата наличными: введённая сумма, пусто - остаток чека. Чек, оплаченный полностью, закрывается.
		/// </summary>
		private bool PayCash(string text)
		{
			if (receipt == null || !receipt.IsOpen)
			{
				ShowDomainMessage(MessageType.Error, CashDeskStings.GetString(CashDeskStings.ReceiptIsEmpty));
				return false;
			}
			Money sum;
			decimal value;
			if (text.Length == 0)
			{
				sum = receipt.RestSum;
			}
			else if (TryParse(text, out value) && value > 0)
			{
				sum = new Money(value * 100m);
			}
			else
			{
				ShowDomainMessage(MessageType.Error, "Неверная сумма: " + text);
				return false;
			}
			// The payment type is set on the receipt before Payment is called; Payment itself is
			// given no type.
			receipt.CurrentPaymentType = CashDeskPaymentType.Cash;
			bool paid = receipt.Payment(sum, null, null, null);
			RefreshState();
			return paid;
		}

		/// <summary>Дисконтная карта по введённому коду: клиента находит модуль скидок профиля.</summary>
		private bool LoadDiscountCard(string code)
		{
			if (receipt == null || !receipt.IsOpen)
			{
				ShowDomainMessage(MessageType.Error, CashDeskStings.GetString(CashDeskStings.ReceiptIsEmpty));
				return false;
			}
			if (code.Length == 0)
			{
				ShowDomainMessage(MessageType.Error, "Введите номер дисконтной карты.");
				return false;
			}
			bool loaded;
			try
			{
				loaded = receipt.LoadDiscountCard(code, null, true);
			}
			catch (MPDomainException ex)
			{
				// модуль скидок отказал карте (например, FenneLin: срок действия истёк)
				ShowDomainMessage(MessageType.Error, ex.Message);
				loaded = false;
			}
			RefreshState();
			return loaded;
		}

		/// <summary>Оплата картой (банковской, бонусной/подарочной, сертификатом) через терминал профиля: введённая сумма, пусто - остаток чека.</summary>
		private bool PayByCard(string text, CashDeskPaymentType type)
		{
			if (receipt == null || !receipt.IsOpen)
			{
				ShowDomainMessage(MessageType.Error, CashDeskStings.GetString(CashDeskStings.ReceiptIsEmpty));
				return false;
			}
			Money sum;
			decimal value;
			if (text.Length == 0)
			{
				sum = receipt.RestSum;
			}
			else if (TryParse(text, out value) && value > 0)
			{
				sum = new Money(value * 100m);
			}
			else
			{
				ShowDomainMessage(MessageType.Error, "Неверная сумма: " + text);
				return false;
			}
			// A certificate always needs a number, and so does a bonus card when the receipt has
			// no client card code. In those cases the sum is only stored, and the next Enter goes
			// to PayByCode.
			if (type == CashDeskPaymentType.Certificate || (type == CashDeskPaymentType.BONUSCARD
				&& (receipt.ReceiptDiscount == null || receipt.ReceiptDiscount.Client == null || string.IsNullOrEmpty(receipt.ReceiptDiscount.Client.CardCode))))
			{
				// сумма запомнена: следующий ввод - номер сертификата (подарочной карты, если у чека нет карты клиента)
				cardSum = sum;
				cardType = type;
				RefreshState();
				return true;
			}
			// банковская карта - терминал подсистемы Pinpad, бонусы карты клиента чека - терминал устройства 3
			WatchTerminal();
			bool paid = type == CashDeskPaymentType.BONUSCARD ? receipt.BonusCardPayment(sum, null) : receipt.BankCardPayment(sum);
			RefreshState();
			return paid;
		}

		/// <summary>Оплата сертификатом или подарочной картой с введённым (отсканированным) номером на сумму, заданную Ctrl+F4 (Shift+F4).</summary>
		private bool PayByCode(string code)
		{
			// The pending sum is cleared before paying, so after a failure the cashier must press
			// Ctrl+F4 or Shift+F4 again. An empty code, or a receipt that is no longer open, pays
			// nothing and returns false.
			Money sum = cardSum.Value;
			cardSum = null;
			WatchTerminal();
			bool paid = code.Length > 0 && receipt != null && receipt.IsOpen
				&& (cardType == CashDeskPaymentType.Certificate ? receipt.CertificatePayment(sum, code) : receipt.BonusCardPayment(sum, code));
			RefreshState();
			return paid;
		}

		/// <summary>Сообщения терминала, пока он работает, - в подсказке поля ввода.</summary>
		private void WatchTerminal()
		{
			if (receipt != null)
			{
				// Removing the handler before adding it keeps the subscription single, however
				// many card payments are made on the same receipt.
				receipt.TerminalMessageChanged -= TerminalMessageChanged;
				receipt.TerminalMessageChanged += TerminalMessageChanged;
			}
		}

		private void TerminalMessageChanged(object sender, EventArgs e)
		{
			RefreshState();
		}

		/// <summary>Отмена чека: сначала его оплат (картой - на терминале), затем самого чека.</summary>
		private bool CancelReceipt()
		{
			if (receipt == null || !receipt.IsOpen)
			{
				return false;
			}
			// Payments are cancelled from the last one backwards. The first one that cannot be
			// cancelled stops everything and leaves the receipt open with its remaining payments.
			while (receipt.Payments.Length > 0)
			{
				if (!receipt.CancelLastPayment())
				{
					RefreshState();
					return false;
				}
			}
			bool cancelled = receipt.CancelReceipt();
			// The form lets go of the receipt whatever CancelReceipt returned, so the next article
			// opens a new receipt.
			receipt = null;
			quantity = 1;
			RefreshState();
			return cancelled;
		}

		private static bool TryParse(string text, out decimal value)
		{
			// Commas become points before parsing with the invariant culture, so "1,5" and "1.5"
			// both give 1.5 whatever the system locale is.
			return decimal.TryParse(text.Replace(',', '.'), NumberStyles.Number, CultureInfo.InvariantCulture, out value);
		}

		#endregion

		#region Экран

		/// <summary>
		/// Queues itself onto the UI thread when called from elsewhere, for example from terminal
		/// events. The prompt is chosen in this order: cashier password (masked), terminal message,
		/// pending card number, article code with the pending quantity.
		/// </summary>
		private void RefreshState()
		{
			if (InvokeRequired)
			{
				BeginInvoke(new MethodInvoker(RefreshState));
				return;
			}
			Cashier cashier = Domain.CurrentCashier;
			headerLabel.Text = CurrentCashProfile.CashDeskName + (cashier != null ? "   Кассир: " + cashier.CashierName : "");
			if (cashier == null)
			{
				promptLabel.Text = "Пароль кассира:";
				inputBox.PasswordChar = '*';
			}
			else if (receipt != null && receipt.TerminalMessage != null)
			{
				// сообщение терминала: код подтверждения для покупателя, просьба отсканировать QR (Enter - терминалу)
				promptLabel.Text = receipt.TerminalMessage;
				inputBox.PasswordChar = '\0';
			}
			else if (cardSum != null)
			{
				promptLabel.Text = (cardType == CashDeskPaymentType.Certificate ? "Сертификат на " : "Подарочная карта на ") + cardSum.Value + ":";
				inputBox.PasswordChar = '\0';
			}
			else
			{
				// For example, a quantity of 2.5 gives "Количество 2.5, код товара:".
				promptLabel.Text = quantity != 1 ? "Количество " + quantity.ToString(CultureInfo.InvariantCulture) + ", код товара:" : "Код товара:";
				inputBox.PasswordChar = '\0';
			}
			ShowOnlineParameter();

			// The list is rebuilt from scratch on every refresh, with cancelled items skipped and
			// numbering starting at 1; BeginUpdate and EndUpdate keep it from redrawing for each
			// row.
			itemsList.BeginUpdate();
			itemsList.Items.Clear();
			if (receipt != null)
			{
				int n = 1;
				foreach (Receipt.ReceiptItem item in receipt.ReceiptItemsWithoutCancel)
				{
					ListViewItem row = itemsList.Items.Add(n.ToString());
					row.SubItems.Add(item.ArticleName);
					row.SubItems.Add(item.Count.ToString());
					row.SubItems.Add(item.Price.ToString());
					row.SubItems.Add(item.TotalDiscountSum.ToString());
					row.SubItems.Add(item.TotalCost.ToString());
					n++;
				}
			}
			itemsList.EndUpdate();
			ShowReceiptOnAdditionalScreen();
			// The payment window text is removed once the receipt leaves payment mode or is gone,
			// so only the bottom line text stays on screen.
			if (receipt == null || !receipt.IsPaymentMode)
			{
				ClearPaymentWindowMessage();
			}

			if (receipt == null)
			{
				totalLabel.Text = "";
				changeLabel.Text = "";
			}
			else
			{
				totalLabel.Text = "Итого: " + receipt.ReceiptSum.ToString();
				// On a closed receipt the remaining sum is shown as change. On an open receipt
				// with some payment it is shown as the amount still to pay.
				if (receipt.IsClosed)
				{
					changeLabel.Text = "Сдача: " + receipt.RestSum.ToString();
				}
				else if (receipt.PaymentSum > new Money(0))
				{
					changeLabel.Text = "К оплате: " + receipt.RestSum.ToString();
				}
				else
				{
					changeLabel.Text = "";
				}
			}
		}

		/// <summary>Состояние синхронизации данных в строке состояния.</summary>
		public void SetDataSyncInfo(DataSyncInfo info)
		{
			// Can be called from any thread, because ShowStatus moves the update to the UI thread.
			// DateTime.MinValue means no exchange has succeeded yet, and then no time is shown.
			string text = "Синхронизация: ";
			if (!info.IsRunning)
			{
				text += "остановлена";
			}
			else
			{
				text += info.IsOnline ? "на связи" : "нет связи";
				if (info.InTransaction)
				{
					text += ", обмен";
				}
				else if (info.IsWaiting)
				{
					text += ", ожидание";
				}
				if (info.LastTransFailed)
				{
					text += ", ошибка: " + info.LastTransInfo;
				}
				if (info.LastSucceededTransTime != DateTime.MinValue)
				{
					text += ", последний обмен " + info.LastSucceededTransTime.ToString("dd.MM.yyyy HH:mm:ss");
				}
			}
			syncText = text;
			ShowStatus();
		}

		/// <summary>Связь принтера с сервером СКНО в строке состояния.</summary>
		public void SetSknoSyncInfo(bool isConnected)
		{
			sknoText = "СКНО: " + (isConnected ? "на связи" : "нет связи");
			ShowStatus();
		}

		private void ShowStatus()
		{
			if (InvokeRequired)
			{
				if (IsHandleCreated && !IsDisposed)
				{
					BeginInvoke(new MethodInvoker(ShowStatus));
				}
				return;
			}
			// The separator appears only when both halves have text.
			statusLabel.Text = syncText + (syncText.Length > 0 && sknoText.Length > 0 ? "   |   " : "") + sknoText;
		}

		#endregion

		#region IDomainCommon

		public int CurrentCashierId
		{
			// Gives 0 and an empty name when no cashier is logged in.
			get { return Domain.CurrentCashier != null ? Domain.CurrentCashier.CashierId : 0; }
		}

		public string CurrentCashierName
		{
			get { return Domain.CurrentCashier != null ? Domain.CurrentCashier.CashierName : ""; }
		}

		public bool CheckPermission(CashierPermissions pvg)
		{
			return Domain.CheckPermission(pvg);
		}

		public bool CheckPermissionNotRisePermissions(CashierPermissions pvg)
		{
			return Domain.CheckPermission(pvg);
		}

		/// <summary>
		/// Сообщение в MessageForm; вопрос - ответ пользователя.
		/// </summary>
		public bool ShowDomainMessage(MessageType msgType, string message)
		{
			// Invoke waits for the UI thread, so a caller on another thread still gets the
			// cashier's answer. If the window has no handle yet, the message is shown on the
			// calling thread. Question types return the answer; info and error messages always
			// return true.
			if (InvokeRequired && IsHandleCreated)
			{
				return (bool)Invoke(new Func<MessageType, string, bool>(ShowDomainMessage), msgType, message);
			}
			MessageForm msgForm = new MessageForm();
			try
			{
				switch (msgType)
				{
					case MessageType.Question:
					case MessageType.WarningQuestion:
					case MessageType.ErrorQuestion:
						return msgForm.ShowErrorConfirm(message);
					case MessageType.Info:
						msgForm.ShowInfo(message);
						return true;
					default:
						msgForm.ShowError(message);
						return true;
				}
			}
			finally
			{
				// Afterwards the keyboard goes to a visible child form if one is open, otherwise
				// to the input box, so the next keys reach the right place.
				msgForm.Close();
				// фокус - открытой дочерней форме (её клавиши), иначе полю ввода; без оконного менеджера (Mono) клавиатуру
				// переводит только Focus()
				if (openChild != null && !openChild.IsDisposed && openChild.Visible)
				{
					openChild.Activate();
					openChild.Focus();
				}
				else if (IsHandleCreated)
				{
					ActiveControl = inputBox;
					inputBox.Focus();
				}
			}
		}

		public bool ShowDomainMessage(MessageType msgType, bool useStackMsg, string message)
		{
			return ShowDomainMessage(msgType, message);
		}

		public void CloseAllMessageForm()
		{
		}

		public void RunDomainAction(DomainActions action)
		{
			RunDomainAction(action, null);
		}

		/// <summary>
		/// Only receipt changes and the second screen taking focus are handled; other actions are
		/// ignored, and the method always returns null.
		/// </summary>
		public object[] RunDomainAction(DomainActions action, object extData)
		{
			switch (action)
			{
				case DomainActions.RefreshReceipt:
				case DomainActions.ReceiptClosed:
				case DomainActions.ReceiptCanceled:
					RefreshState();
					break;
				case DomainActions.FocusAddScreen:
					// второй экран взял фокус: клавиатура - снова окну продажи (Mono: только Focus())
					Activate();
					Focus();
					break;
			}
			return null;
		}

		public void ShowWait(string message)
		{
			// Works only on the UI thread; calls from other threads change nothing. Refresh
			// repaints the header at once, because the UI thread stays busy until HideWait.
			if (!InvokeRequired)
			{
				Cursor = Cursors.WaitCursor;
				headerLabel.Text = message;
				headerLabel.Refresh();
			}
		}

		public void HideWait()
		{
			if (!InvokeRequired)
			{
				// RefreshState puts the normal header text back in place of the wait message.
				Cursor = Cursors.Default;
				RefreshState();
			}
		}

		public SessionInfo SessionInfo
		{
			get { return Domain.SessionInfo; }
		}

		public IDiscount DiscountLib
		{
			get { return Domain.DiscountLib; }
		}

		public DataHolder DataHolder
		{
			get { return dataHolder; }
		}

		public DeviceManager DeviceManager
		{
			get { return DeviceManager.GetUniqueInstance(); }
		}

		public CashProfile CurrentCashProfile
		{
			get { return Domain.CurrentCashProfile; }
		}

		#endregion
	}
}
