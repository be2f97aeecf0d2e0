/*
 * Dialog that creates, edits or views one VirtualDevice: its name, pack, payment type, blocking
 * time, active flag and six linked devices (input, action, output, payment, receipt printer,
 * ticket printer). Text fields and the check box are bound through a BindingSource to the nested
 * BindingItem wrapper, which reads and writes the device in place. Each picker button asks the
 * VirtualDeviceEditor for a choice, stores it on the device and binds a fresh BindingItem. Each
 * rebinding raises DataSourceChanged, which reapplies read-only mode and sets a per-field error
 * mark. OK closes with DialogResult.OK only when none of those marks is set and the name is unique
 * among the supplied devices.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.Globals.Forms;
using QuaneRen.MP2003.DeviceSupport.Entities;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase;
using QuaneRen.MP2003.TSServer.DeviceSupport;

namespace QuaneRen.MP2003.TSServer.TSServerPlugin.VirtualDevicesDivisionUnits
{
    /// <summary>
    /// Окно создания и изменения виртуального устройства 
    /// </summary>
    internal class VirtualDeviceEditForm : Form
    {
        #region Добавление виртуального устройства

        /// <summary>
        /// The device being shown. BindingItem and the handlers below write into this same object,
        /// so the caller sees the edits whatever result the dialog ends with.
        /// </summary>
        private VirtualDevice device;
        /// <summary>
        /// Supplies the pack and device pickers and the device info window. The handlers change the
        /// device only when a picker returns true.
        /// </summary>
        private VirtualDeviceEditor editor;
        private IShellInterface shellInterface;
        /// <summary>
        /// Devices the name must not clash with. CheckDeviceName skips any entry whose DbId equals
        /// this device's.
        /// </summary>
        private IEnumerable<VirtualDevice> devices;

        /// <summary>
        /// Конструктор
        /// </summary>
        private VirtualDeviceEditForm()
        {
            // Creates every control and wires the binding events, so the other constructors can
            // use pictureBox and the binding source right after this call.
            InitializeComponent();
        }

        /// <summary>
        /// Конструктор. Режим просмотра устройства
        /// </summary>
        /// <param name="device">Виртуальное устройство</param>
        /// <param name="editor">Реализация методов выбора устройств</param>
        /// <param name="shellInterface">Интерфейс работы пилинга с терминальным сервером</param>
        public VirtualDeviceEditForm(
            VirtualDevice device, 
            VirtualDeviceEditor editor,
            IShellInterface shellInterface)
            :this(VirtualDeviceEditForm.FormState.View, device, editor, shellInterface, new VirtualDevice[] { })
        {
        }

        /// <summary>
        /// Set only in View mode. virtualDeviceBindingSource_DataSourceChanged reads it to lock
        /// fields and hide the picker buttons.
        /// </summary>
        private bool readOnly = false;


        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="state">Режим, для прсмотра/создания/редактирования</param>
        /// <param name="device">Виртуальное устройство</param>
        /// <param name="editor">Реализация методов выбора устройств</param>
        /// <param name="shellInterface">Интерфейс работы пилинга с терминальным сервером</param>
        /// <param name="devices">Перчень всех виртуальных устройств</param>
        public VirtualDeviceEditForm(
            FormState state,
            VirtualDevice device, 
            VirtualDeviceEditor editor,
            IShellInterface shellInterface,
            IEnumerable<VirtualDevice> devices)
            : this()
        {
            // Stored before the binding source gets its data, because DataSourceChanged reads
            // device as soon as the data source is assigned.
            this.device = device;
            this.editor = editor;
            this.shellInterface = shellInterface;
            this.devices = devices;

            //Создание режим
            if (state == VirtualDeviceEditForm.FormState.Creating)
            {
                Text = CultureStrings.VirtualDeviceEditFormCreationModeCaption;
                pictureBox.Image = Images.VirtualDeviceAdd48x48;
            }
            else
                if (state == VirtualDeviceEditForm.FormState.Editing)
                {
                    Text = CultureStrings.VirtualDeviceEditFormEditModeCaption;
                    pictureBox.Image = Images.VirtualDeviceEdit48x48;
                }
                else
                {
                    Text = CultureStrings.VirtualDeviceEditFormViewModeCaption;
                    pictureBox.Image = Images.VirtualDeviceView48x48;
                    // Must be set before the data source below is assigned, because that
                    // assignment raises DataSourceChanged, and that handler is where readOnly
                    // reaches the controls.
                    readOnly = true;
                }

            // Assigning the data source raises DataSourceChanged, which fills in the pack and
            // device error marks. A null device throws here in the BindingItem constructor.
            virtualDeviceBindingSource.DataSource =
                new BindingItem(device);

            // This mapping must mirror paymentTypeComboBox_SelectedIndexChanged: index 0 is Cash,
            // 1 is CreditCard and 2 is StoredValue. Any other type leaves no item selected.
            if (device.PaymentType == CashDeskPaymentType.Cash)
	        {
                paymentTypeComboBox.SelectedIndex = 0;
            }
            else
                if (device.PaymentType == CashDeskPaymentType.CreditCard)
                {
                    paymentTypeComboBox.SelectedIndex = 1;
                }
                else
                    if (device.PaymentType == CashDeskPaymentType.StoredValue)
                    {
                        paymentTypeComboBox.SelectedIndex = 2;
                    }
                    else
                    {
                        // The combo starts with no selection, so setting -1 raises no
                        // SelectedIndexChanged and the device keeps its payment type. The other
                        // indexes do raise it, and the handler writes back the same type.
                        paymentTypeComboBox.SelectedIndex = -1;
                    }
        }

        #region Реализация родительских методов

        /// <summary>
        /// Обработчик нажатия кнопки поиска упаковки
        /// </summary>
        public void ChoosePack(object sender, EventArgs e)
        {
            PackedArticle pa;
            // The current article and pack are passed as the starting choice. On success both are
            // replaced together from the same PackedArticle.
            if (editor.ChoosePack(out pa, new PackedArticle(device.Article, device.Pack)))
            {
                device.Pack = pa.Pack;
                device.Article = pa.Article;
                // BindingItem raises no change notifications, so binding a new one makes the bound
                // boxes re-read the device and reruns the checks in DataSourceChanged.
                virtualDeviceBindingSource.DataSource = new BindingItem(device);
            }
        }

        /// <summary>
        /// Обработчик нажатия кнопки выбора исходного устройства
        /// </summary>
        public void ChooseInputDevice(object sender, EventArgs e)
        {
            Device d;
            // Passes the group to choose from, the current input device as preselection and the
            // edited virtual device as context. The slot is replaced only when the picker returns
            // true.
            if (editor.ChooseDevice(DeviceGroupType.InputDevice, out d, device.InputDevice,device))
            {
                device.InputDevice = d;
                virtualDeviceBindingSource.DataSource = new BindingItem(device);
            }
        }

        /// <summary>
        /// Обработчик нажатия кнопки выбора исполнительного устройства
        /// </summary>
        public void ChooseActionDevice(object sender, EventArgs e)
        {
            Device d;
            // Same pattern as ChooseInputDevice, for the action device group and the ActionDevice
            // slot.
            if (editor.ChooseDevice(DeviceGroupType.ActionDevice, out d, device.ActionDevice,device))
            {
                device.ActionDevice = d;
                virtualDeviceBindingSource.DataSource = new BindingItem(device);
            }
        }

        /// <summary>
        /// Обработчик нажатия кнопки выбора устройства отображения
        /// </summary>
        public void ChooseOutputDevice(object sender, EventArgs e)
        {
            Device d;
            // Same pattern, for the output device group and the OutputDevice slot.
            if (editor.ChooseDevice(DeviceGroupType.OutputDevice, out d, device.OutputDevice,device))
            {
                device.OutputDevice = d;
                virtualDeviceBindingSource.DataSource = new BindingItem(device);
            }
        }

        /// <summary>
        /// Обработчик нажатия кнопки выбора устройства оплаты
        /// </summary>
        public void ChoosePaymentDeviceDevice(object sender, EventArgs e)
        {
            Device d;
            // Same pattern, for the payment device group and the PaymentDevice slot.
            if (editor.ChooseDevice(DeviceGroupType.PaymentDevice, out d, device.PaymentDevice, device))
            {
                device.PaymentDevice = d;
                virtualDeviceBindingSource.DataSource = new BindingItem(device);
            }
        }

        /// <summary>
        /// Обработчик нажатия кнопки выбора устройства печати чеков
        /// </summary>
        public void ChooseReceiptDevice(object sender, EventArgs e)
        {
            Device d;
            // Same pattern, for the ReceiptPrinter group and slot.
            if (editor.ChooseDevice(DeviceGroupType.ReceiptPrinter, out d, device.ReceiptPrinter,device))
            {
                device.ReceiptPrinter = d;
                virtualDeviceBindingSource.DataSource = new BindingItem(device);
            }
        }

        /// <summary>
        /// Обработчик нажатия кнопки выбора устройства печати билетов
        /// </summary>
        public void ChooseTicketDevice(object sender, EventArgs e)
        {
            Device d;
            // The TicketPrinter group fills the TicketDevice slot. Its error mark and icon are
            // ticketDeviceTextBox and ticketPrinterPicturBox.
            if (editor.ChooseDevice(DeviceGroupType.TicketPrinter, out d, device.TicketDevice, device))
            {
                device.TicketDevice = d;
                virtualDeviceBindingSource.DataSource = new BindingItem(device);
            }
        }

        #endregion

        /// <summary>
        /// Writes the combo choice back to the device. It runs both when the user picks an item and
        /// when the constructor sets SelectedIndex to 0, 1 or 2.
        /// </summary>
        private void paymentTypeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The items are «Наличными», «Карточкой» and «Контур» (the processing center's closed
            // loop); the server (148) charges a card as CreditCard and the closed loop as StoredValue.
            if (paymentTypeComboBox.SelectedIndex == 0)
            {
                device.PaymentType = CashDeskPaymentType.Cash;
            }
            else
                if (paymentTypeComboBox.SelectedIndex == 1)
                {
                    device.PaymentType = CashDeskPaymentType.CreditCard;
                }
                else
                    if (paymentTypeComboBox.SelectedIndex == 2)
                    {
                        device.PaymentType = CashDeskPaymentType.StoredValue;
                    }
                    else
                    {
                        // Any index other than 0, 1 or 2, that is -1 for no selection, maps to
                        // PriceTagLabel.
                        device.PaymentType = CashDeskPaymentType.PriceTagLabel;
                    }
        }

        /// <summary>
        /// Handles Escape in the blocking-time box before the form's CancelButton would. Any other
        /// key passes through untouched.
        /// </summary>
        private void blockingTimeTextBox_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (e.KeyCode != Keys.Escape)
                return;
            
            // bindingItemErrorProvider is bound to the binding source. When it shows no error for
            // this box, Escape cancels and closes the dialog as usual.
            if (bindingItemErrorProvider.GetError((Control)sender) == string.Empty)
            {
                DialogResult = DialogResult.Cancel;
                Close();
            }
            else
            {
                // Otherwise the box is reloaded from the device, dropping the pending text. The
                // key is marked as input so that it goes to the text box and does not close the
                // form.
                virtualDeviceBindingSource.ResetBindings(false);
                e.IsInputKey = true;
            }
        }

        /// <summary>
        /// Обработчик измения привязки данных
        /// </summary>
        private void virtualDeviceBindingSource_DataSourceChanged(object sender, EventArgs e)
        {
            //Признаки для текстбоксов
            deviceNameTextBox.ReadOnly = readOnly;
            // Runs on every data-source assignment: once in the constructor and again after each
            // successful pick. In View mode the name, blocking time and check box cannot be
            // changed, the combo is disabled, and the seven picker buttons are hidden.
            paymentTypeComboBox.Enabled = !readOnly;
            blockingTimeTextBox.ReadOnly = readOnly;
            deviceActivityCheckBox.Enabled = !readOnly;

            //Для кнопок
            editPackButton.Visible = !readOnly;
            inputDeviceButton.Visible = !readOnly;
            outputDeviceButton.Visible = !readOnly;
            actionDeviceButton.Visible = !readOnly;
            paymentDeviceButton.Visible = !readOnly;
            receiptDeviceButton.Visible = !readOnly;
            ticketDeviceButton.Visible = !readOnly;

            //Выбор упаковки
            if (device.Pack == null)
            {
                // The pack slot has only the null check. okButton_Click treats any non-empty text
                // on this mark as blocking.
                errorProvider.SetError(packNameTextBox, CultureStrings.BindingErrorPackShouldBeselected);
            }
            else
            {
                errorProvider.SetError(packNameTextBox, string.Empty);
            }

            //Выбор устройства ввода
            if (device.InputDevice == null)
            {
                // Each device slot ends in one of three states: none chosen, chosen but its driver
                // not loaded (one shared message for all slots), or ready with the mark cleared to
                // an empty string.
                errorProvider.SetError(inputDeviceTextBox, CultureStrings.BindingErrorIputDeviceShouldBeSelected);
            }
            else
                if (!device.InputDevice.WasDriverLoaded)
                {
                    errorProvider.SetError(inputDeviceTextBox, CultureStrings.BindingErrorUnableToLoadDriver);
                }
                else
                {
                    errorProvider.SetError(inputDeviceTextBox, string.Empty);
                }

            // The info icon shows only in the ready state, so its Click handler is reached only
            // with a non-null device whose driver loaded.
            inputDevicePicturBox.Visible = 
                device.InputDevice != null && device.InputDevice.WasDriverLoaded;

            //Выбор исполнительного устройства
            if (device.ActionDevice == null)
            {
                // Same three-state check for the action device.
                errorProvider.SetError(actionDeviceTextBox, CultureStrings.BindingErrorActionDeviceShouldBeselected);
            }
            else
                if (!device.ActionDevice.WasDriverLoaded)
                {
                    errorProvider.SetError(actionDeviceTextBox, CultureStrings.BindingErrorUnableToLoadDriver);
                }
                else
                {
                    errorProvider.SetError(actionDeviceTextBox, string.Empty);
                }

            actionDevicePicturBox.Visible = 
                device.ActionDevice != null && device.ActionDevice.WasDriverLoaded;

            //Выбор устройства индикации
            if (device.OutputDevice == null)
            {
                // Same three-state check for the output device.
                errorProvider.SetError(outputDeviceTextBox, CultureStrings.BindingErrorOutputDeviceShoulBeSelected);
            }
            else
                if (!device.OutputDevice.WasDriverLoaded)
                {
                    errorProvider.SetError(outputDeviceTextBox, CultureStrings.BindingErrorUnableToLoadDriver);
                }
                else
                {
                    errorProvider.SetError(outputDeviceTextBox, string.Empty);
                }

                // Icon visibility follows the same ready test as the mark above.
                outputDevicePicturBox.Visible = 
                    device.OutputDevice != null && device.OutputDevice.WasDriverLoaded;

            //Выбор устройства оплаты
            if (device.PaymentDevice == null)
            {
                // Same three-state check for the payment device.
                errorProvider.SetError(paymentDeviceTextBox, CultureStrings.BindingErrorPaymentDeviceShouldBeSelected);
            }
            else
                if (!device.PaymentDevice.WasDriverLoaded)
                {
                    errorProvider.SetError(paymentDeviceTextBox, CultureStrings.BindingErrorUnableToLoadDriver);
                }
                else
                {
                    errorProvider.SetError(paymentDeviceTextBox, string.Empty);
                }

                paymentDevicePicturBox.Visible = 
                    device.PaymentDevice != null && device.PaymentDevice.WasDriverLoaded;

            //Выбор устройства печати чеков
            if (device.ReceiptPrinter == null)
            {
                // Same three-state check for the receipt printer.
                errorProvider.SetError(receiptDeviceTextBox, CultureStrings.BindingErrorReceiptPrinterShouldBeSelected);
            }
            else
                if (!device.ReceiptPrinter.WasDriverLoaded)
                {
                    errorProvider.SetError(receiptDeviceTextBox, CultureStrings.BindingErrorUnableToLoadDriver);
                }
                else
                {
                    errorProvider.SetError(receiptDeviceTextBox, string.Empty);
                }

                receiptDevicePicturBox.Visible = 
                    device.ReceiptPrinter != null && device.ReceiptPrinter.WasDriverLoaded;

            //Выбор устройства печати билетов
            if (device.TicketDevice == null)
            {
                // Same three-state check for the ticket device.
                errorProvider.SetError(ticketDeviceTextBox, CultureStrings.BindingErrorTicketDeviceShouldBeSelected);
            }
            else
                if (!device.TicketDevice.WasDriverLoaded)
                {
                    errorProvider.SetError(ticketDeviceTextBox, CultureStrings.BindingErrorUnableToLoadDriver);
                }
                else
                {
                    errorProvider.SetError(ticketDeviceTextBox, string.Empty);
                }

            // The last slot updated. Together these six marks and the pack mark are the full set
            // okButton_Click reads.
            ticketPrinterPicturBox.Visible = device.TicketDevice != null && device.TicketDevice.WasDriverLoaded;
        }

        #region После нажатия на Ok, проверяется правильность заполнения полей

        /// <summary>
        /// Only the pack mark and the six device marks are read here. The name mark set by
        /// deviceNameTextBox_Validating is not read; uniqueness is checked again directly below.
        /// </summary>
        private void okButton_Click(object sender, EventArgs e)
        {
            //Проверка привязки данных
            if (errorProvider.GetError(packNameTextBox) != string.Empty
                || errorProvider.GetError(inputDeviceTextBox) != string.Empty
                || errorProvider.GetError(actionDeviceTextBox) != string.Empty
                || errorProvider.GetError(outputDeviceTextBox) != string.Empty
                || errorProvider.GetError(paymentDeviceTextBox) != string.Empty
                || errorProvider.GetError(receiptDeviceTextBox) != string.Empty
                || errorProvider.GetError(ticketDeviceTextBox) != string.Empty)
            {
                // The '\n' is passed as format argument {0}, so the localized text gets a line
                // break wherever it contains {0}.
                string message = string.Format(CultureStrings.UnableToSaveVirtualDevice, '\n');
                MPMessage.ShowWarning(shellInterface.TopControl, message);
                // The OK button carries no DialogResult (Mono would close the dialog before this
                // handler runs): the dialog stays open, and closes only where OK is set below.
                return;
            }

            //Проверка название-уникально/неуникально
            if(!CheckDeviceName(device.Name))
            {
                // Reached only when all seven marks are clear. Unlike the first warning, no owner
                // control is passed.
                MPMessage.ShowWarning(CultureStrings.VirtualDeviceNameAlreadyExists);
                return;
            }

            // Setting DialogResult and closing here is the only path that ends this dialog with
            // OK.
            DialogResult = DialogResult.OK;
            Close();
        }

        #endregion

        /// <summary>
        /// Проверка: имя устройства занято/не занято
        /// </summary>
        private bool CheckDeviceName(string newName)
        {
            // Linear scan with ordinal, case-sensitive string equality. For example, with "A"
            // (DbId 1) and "B" (DbId 2), renaming device 1 to "B" returns false, keeping "A"
            // returns true because the match is the device itself, and "b" returns true. With the
            // empty array from the view constructor it always returns true.
            foreach (VirtualDevice vd in devices)
            {
                if (newName == vd.Name && device.DbId != vd.DbId)
                {
                    return false;
                }
            }
            return true;
        }

        #region Закрытие окна при Ок

        //Нужно ли закрыть окно по Ок?
        bool needToCloseWindow = true;

        /// <summary>
        /// A false flag would cancel one close attempt and then be reset to true, so a refusal
        /// never carries over to the next close.
        /// </summary>
        private void VirtualDeviceEditForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // No check clears the flag any more (a refused OK sets no DialogResult), so every
            // close goes through, whether by OK, Cancel, Escape or the title bar.
            e.Cancel = !needToCloseWindow;
            needToCloseWindow = true;
        }
        #endregion

        #region Обработчики событий нажатий на картинку с подсказкой

        private void inputDevicePicturBox_Click(object sender, EventArgs e)
        {
            // Pairs the chosen device with the virtual device it serves and hands the pair to the
            // editor's info window.
            ServedDevice sd = new ServedDevice(device.InputDevice, device);
            editor.ShowDeviceInfo(sd);
        }

        private void actionDevicePicturBox_Click(object sender, EventArgs e)
        {
            // Same as the input icon, for the action device.
            ServedDevice sd = new ServedDevice(device.ActionDevice, device);
            editor.ShowDeviceInfo(sd);
        }

        private void outputDevicePicturBox_Click(object sender, EventArgs e)
        {
            // Same as the input icon, for the output device.
            ServedDevice sd = new ServedDevice(device.OutputDevice, device);
            editor.ShowDeviceInfo(sd);
        }

        private void paymentDevicePicturBox_Click(object sender, EventArgs e)
        {
            // Same as the input icon, for the payment device.
            ServedDevice sd = new ServedDevice(device.PaymentDevice, device);
            editor.ShowDeviceInfo(sd);
        }

        private void receiptDevicePicturBox_Click(object sender, EventArgs e)
        {
            // Same as the input icon, for the receipt printer.
            ServedDevice sd = new ServedDevice(device.ReceiptPrinter, device);
            editor.ShowDeviceInfo(sd);
        }

        private void ticketPrinterPicturBox_Click(object sender, EventArgs e)
        {
            // Same as the input icon, for the ticket device.
            ServedDevice sd = new ServedDevice(device.TicketDevice, device);
            editor.ShowDeviceInfo(sd);
        }

        #endregion

        /// <summary>
        /// Runs when focus leaves the name box. It checks the typed text, which may not yet be in
        /// device.Name, and marks the box on errorProvider. e.Cancel is left unset, so focus still
        /// moves on.
        /// </summary>
        private void deviceNameTextBox_Validating(object sender, CancelEventArgs e)
        {
            //Проверка название-уникально/неуникально
            if (!CheckDeviceName(deviceNameTextBox.Text))
            {
                errorProvider.SetError(deviceNameTextBox, CultureStrings.VirtualDeviceNameAlreadyExists);
            }
            else
            {
                errorProvider.SetError(deviceNameTextBox, string.Empty);
            }
        }

        #region Элементы управления

        /// <summary>
        /// Owns the BindingSource and both ErrorProviders, so Dispose releases them through it.
        /// </summary>
        private IContainer components;
        private Label deviceNameLabel;
        private TextBox deviceNameTextBox;
        private TextBox packNameTextBox;
        private Label packNameLabel;
        private TextBox inputDeviceTextBox;
        private Label inputDeviceLabel;
        private TextBox actionDeviceTextBox;
        private Label actionDeviceLabel;
        private TextBox ticketDeviceTextBox;
        private Label ticketDeviceLabel;
        private TextBox receiptDeviceTextBox;
        private Label receiptDeviceLabel;
        private TextBox outputDeviceTextBox;
        private Label outputDeviceLabel;
        private CheckBox deviceActivityCheckBox;
        private Button editPackButton;
        private Button inputDeviceButton;
        private Button actionDeviceButton;
        private Button outputDeviceButton;
        private Button receiptDeviceButton;
        private Button ticketDeviceButton;
        private Button okButton;
        private Button cancelButton;
        /// <summary>
        /// Its DataSourceChanged event drives the refresh logic. The form replaces the DataSource
        /// on each change and does not edit the item it holds.
        /// </summary>
        private BindingSource virtualDeviceBindingSource;
        private Button paymentDeviceButton;
        private TextBox paymentDeviceTextBox;
        private Label paymentDeviceLabel;
        private PictureBox pictureBox;
        private GroupBox mainGroupBox;
        private Label blockingTimeLabel;
        private TextBox blockingTimeTextBox;
        private ComboBox paymentTypeComboBox;
        private Label paymentTypeLabel;
        /// <summary>
        /// Holds the pack, device and name marks set by code. okButton_Click reads the pack and
        /// device marks.
        /// </summary>
        private ErrorProvider errorProvider;
        /// <summary>
        /// Bound to virtualDeviceBindingSource, it shows errors raised through the binding itself.
        /// Only the Escape handler reads it.
        /// </summary>
        private ErrorProvider bindingItemErrorProvider;
        public PictureBox inputDevicePicturBox;
        public PictureBox ticketPrinterPicturBox;
        public PictureBox receiptDevicePicturBox;
        public PictureBox paymentDevicePicturBox;
        public PictureBox outputDevicePicturBox;
        public PictureBox actionDevicePicturBox;

        /// <summary>
        /// Освобождение ресурсов
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposing components releases the binding source and both error providers created
            // with it in InitializeComponent.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            // The base Form disposes its child controls.
            base.Dispose(disposing);
        }

        /// <summary>
        /// The Cancel button carries its DialogResult (OK's is set by okButton_Click), and
        /// AcceptButton and CancelButton map Enter and Escape to them. The binding member names below must match BindingItem
        /// properties.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(VirtualDeviceEditForm));
            this.deviceNameLabel = new Label();
            this.deviceNameTextBox = new TextBox();
            this.virtualDeviceBindingSource = new BindingSource(this.components);
            this.packNameTextBox = new TextBox();
            this.packNameLabel = new Label();
            this.inputDeviceTextBox = new TextBox();
            this.inputDeviceLabel = new Label();
            this.actionDeviceTextBox = new TextBox();
            this.actionDeviceLabel = new Label();
            this.ticketDeviceTextBox = new TextBox();
            this.ticketDeviceLabel = new Label();
            this.receiptDeviceTextBox = new TextBox();
            this.receiptDeviceLabel = new Label();
            this.outputDeviceTextBox = new TextBox();
            this.outputDeviceLabel = new Label();
            this.deviceActivityCheckBox = new CheckBox();
            this.editPackButton = new Button();
            this.inputDeviceButton = new Button();
            this.actionDeviceButton = new Button();
            this.outputDeviceButton = new Button();
            this.receiptDeviceButton = new Button();
            this.ticketDeviceButton = new Button();
            this.okButton = new Button();
            this.cancelButton = new Button();
            this.paymentDeviceButton = new Button();
            this.paymentDeviceTextBox = new TextBox();
            this.paymentDeviceLabel = new Label();
            this.pictureBox = new PictureBox();
            this.mainGroupBox = new GroupBox();
            this.ticketPrinterPicturBox = new PictureBox();
            this.receiptDevicePicturBox = new PictureBox();
            this.paymentDevicePicturBox = new PictureBox();
            this.outputDevicePicturBox = new PictureBox();
            this.actionDevicePicturBox = new PictureBox();
            this.inputDevicePicturBox = new PictureBox();
            this.paymentTypeComboBox = new ComboBox();
            this.paymentTypeLabel = new Label();
            this.blockingTimeLabel = new Label();
            this.blockingTimeTextBox = new TextBox();
            this.errorProvider = new ErrorProvider(this.components);
            this.bindingItemErrorProvider = new ErrorProvider(this.components);
            ((ISupportInitialize)(this.virtualDeviceBindingSource)).BeginInit();
            ((ISupportInitialize)(this.pictureBox)).BeginInit();
            this.mainGroupBox.SuspendLayout();
            ((ISupportInitialize)(this.ticketPrinterPicturBox)).BeginInit();
            ((ISupportInitialize)(this.receiptDevicePicturBox)).BeginInit();
            ((ISupportInitialize)(this.paymentDevicePicturBox)).BeginInit();
            ((ISupportInitialize)(this.outputDevicePicturBox)).BeginInit();
            ((ISupportInitialize)(this.actionDevicePicturBox)).BeginInit();
            ((ISupportInitialize)(this.inputDevicePicturBox)).BeginInit();
            ((ISupportInitialize)(this.errorProvider)).BeginInit();
            ((ISupportInitialize)(this.bindingItemErrorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // deviceNameLabel
            // 
            this.deviceNameLabel.ImeMode = ImeMode.NoControl;
            this.deviceNameLabel.Location = new Point(25, 20);
            this.deviceNameLabel.Name = "deviceNameLabel";
            this.deviceNameLabel.Size = new Size(161, 16);
            this.deviceNameLabel.TabIndex = 0;
            this.deviceNameLabel.Text = "Название устройства:";
            this.deviceNameLabel.TextAlign = ContentAlignment.MiddleRight;
            // 
            // deviceNameTextBox
            // 
            this.deviceNameTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.deviceNameTextBox.DataBindings.Add(new Binding("Text", this.virtualDeviceBindingSource, "Name", true));
            this.deviceNameTextBox.Location = new Point(192, 19);
            this.deviceNameTextBox.Name = "deviceNameTextBox";
            this.deviceNameTextBox.Size = new Size(245, 20);
            this.deviceNameTextBox.TabIndex = 1;
            this.deviceNameTextBox.Validating += new CancelEventHandler(this.deviceNameTextBox_Validating);
            // 
            // virtualDeviceBindingSource
            // 
            this.virtualDeviceBindingSource.DataSourceChanged += new EventHandler(this.virtualDeviceBindingSource_DataSourceChanged);
            // 
            // packNameTextBox
            // 
            this.packNameTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.packNameTextBox.DataBindings.Add(new Binding("Text", this.virtualDeviceBindingSource, "ArticleName", true));
            this.packNameTextBox.Location = new Point(192, 45);
            this.packNameTextBox.Name = "packNameTextBox";
            this.packNameTextBox.ReadOnly = true;
            this.packNameTextBox.Size = new Size(245, 20);
            this.packNameTextBox.TabIndex = 3;
            // 
            // packNameLabel
            // 
            this.packNameLabel.ImeMode = ImeMode.NoControl;
            this.packNameLabel.Location = new Point(25, 46);
            this.packNameLabel.Name = "packNameLabel";
            this.packNameLabel.Size = new Size(161, 16);
            this.packNameLabel.TabIndex = 2;
            this.packNameLabel.Text = "Название упаковки:";
            this.packNameLabel.TextAlign = ContentAlignment.MiddleRight;
            // 
            // inputDeviceTextBox
            // 
            this.inputDeviceTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.inputDeviceTextBox.DataBindings.Add(new Binding("Text", this.virtualDeviceBindingSource, "InputDeviceName", true));
            this.inputDeviceTextBox.Location = new Point(192, 124);
            this.inputDeviceTextBox.Name = "inputDeviceTextBox";
            this.inputDeviceTextBox.ReadOnly = true;
            this.inputDeviceTextBox.Size = new Size(245, 20);
            this.inputDeviceTextBox.TabIndex = 10;
            // 
            // inputDeviceLabel
            // 
            this.inputDeviceLabel.ImeMode = ImeMode.NoControl;
            this.inputDeviceLabel.Location = new Point(25, 125);
            this.inputDeviceLabel.Name = "inputDeviceLabel";
            this.inputDeviceLabel.Size = new Size(161, 16);
            this.inputDeviceLabel.TabIndex = 9;
            this.inputDeviceLabel.Text = "Источник события:";
            this.inputDeviceLabel.TextAlign = ContentAlignment.MiddleRight;
            // 
            // actionDeviceTextBox
            // 
            this.actionDeviceTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.actionDeviceTextBox.DataBindings.Add(new Binding("Text", this.virtualDeviceBindingSource, "ActionDeviceName", true));
            this.actionDeviceTextBox.Location = new Point(192, 150);
            this.actionDeviceTextBox.Name = "actionDeviceTextBox";
            this.actionDeviceTextBox.ReadOnly = true;
            this.actionDeviceTextBox.Size = new Size(245, 20);
            this.actionDeviceTextBox.TabIndex = 13;
            // 
            // actionDeviceLabel
            // 
            this.actionDeviceLabel.ImeMode = ImeMode.NoControl;
            this.actionDeviceLabel.Location = new Point(25, 151);
            this.actionDeviceLabel.Name = "actionDeviceLabel";
            this.actionDeviceLabel.Size = new Size(161, 16);
            this.actionDeviceLabel.TabIndex = 12;
            this.actionDeviceLabel.Text = "Исполнительное устройство:";
            this.actionDeviceLabel.TextAlign = ContentAlignment.MiddleRight;
            // 
            // ticketDeviceTextBox
            // 
            this.ticketDeviceTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.ticketDeviceTextBox.DataBindings.Add(new Binding("Text", this.virtualDeviceBindingSource, "TicketDeviceName", true));
            this.ticketDeviceTextBox.Location = new Point(192, 254);
            this.ticketDeviceTextBox.Name = "ticketDeviceTextBox";
            this.ticketDeviceTextBox.ReadOnly = true;
            this.ticketDeviceTextBox.Size = new Size(245, 20);
            this.ticketDeviceTextBox.TabIndex = 25;
            // 
            // ticketDeviceLabel
            // 
            this.ticketDeviceLabel.ImeMode = ImeMode.NoControl;
            this.ticketDeviceLabel.Location = new Point(25, 255);
            this.ticketDeviceLabel.Name = "ticketDeviceLabel";
            this.ticketDeviceLabel.Size = new Size(161, 16);
            this.ticketDeviceLabel.TabIndex = 24;
            this.ticketDeviceLabel.Text = "Принтер печати билетов:";
            this.ticketDeviceLabel.TextAlign = ContentAlignment.MiddleRight;
            // 
            // receiptDeviceTextBox
            // 
            this.receiptDeviceTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.receiptDeviceTextBox.DataBindings.Add(new Binding("Text", this.virtualDeviceBindingSource, "ReceiptPrinterName", true));
            this.receiptDeviceTextBox.Location = new Point(192, 228);
            this.receiptDeviceTextBox.Name = "receiptDeviceTextBox";
            this.receiptDeviceTextBox.ReadOnly = true;
            this.receiptDeviceTextBox.Size = new Size(245, 20);
            this.receiptDeviceTextBox.TabIndex = 22;
            // 
            // receiptDeviceLabel
            // 
            this.receiptDeviceLabel.ImeMode = ImeMode.NoControl;
            this.receiptDeviceLabel.Location = new Point(25, 229);
            this.receiptDeviceLabel.Name = "receiptDeviceLabel";
            this.receiptDeviceLabel.Size = new Size(161, 16);
            this.receiptDeviceLabel.TabIndex = 21;
            this.receiptDeviceLabel.Text = "Принтер печати чеков:";
            this.receiptDeviceLabel.TextAlign = ContentAlignment.MiddleRight;
            // 
            // outputDeviceTextBox
            // 
            this.outputDeviceTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.outputDeviceTextBox.DataBindings.Add(new Binding("Text", this.virtualDeviceBindingSource, "OutputDedviceName", true));
            this.outputDeviceTextBox.Location = new Point(192, 176);
            this.outputDeviceTextBox.Name = "outputDeviceTextBox";
            this.outputDeviceTextBox.ReadOnly = true;
            this.outputDeviceTextBox.Size = new Size(245, 20);
            this.outputDeviceTextBox.TabIndex = 16;
            // 
            // outputDeviceLabel
            // 
            this.outputDeviceLabel.ImeMode = ImeMode.NoControl;
            this.outputDeviceLabel.Location = new Point(25, 177);
            this.outputDeviceLabel.Name = "outputDeviceLabel";
            this.outputDeviceLabel.Size = new Size(161, 16);
            this.outputDeviceLabel.TabIndex = 15;
            this.outputDeviceLabel.Text = "Устройство индикации:";
            this.outputDeviceLabel.TextAlign = ContentAlignment.MiddleRight;
            // 
            // deviceActivityCheckBox
            // 
            this.deviceActivityCheckBox.AutoSize = true;
            this.deviceActivityCheckBox.DataBindings.Add(new Binding("Checked", this.virtualDeviceBindingSource, "IsActive", true));
            this.deviceActivityCheckBox.Location = new Point(192, 280);
            this.deviceActivityCheckBox.Name = "deviceActivityCheckBox";
            this.deviceActivityCheckBox.Size = new Size(130, 17);
            this.deviceActivityCheckBox.TabIndex = 27;
            this.deviceActivityCheckBox.Text = "Устройство активно";
            this.deviceActivityCheckBox.UseVisualStyleBackColor = true;
            // 
            // editPackButton
            // 
            this.editPackButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.editPackButton.Location = new Point(443, 43);
            this.editPackButton.Name = "editPackButton";
            this.editPackButton.Size = new Size(27, 23);
            this.editPackButton.TabIndex = 4;
            this.editPackButton.Text = "...";
            this.editPackButton.UseVisualStyleBackColor = true;
            this.editPackButton.Click += new EventHandler(this.ChoosePack);
            // 
            // inputDeviceButton
            // 
            this.inputDeviceButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.inputDeviceButton.Location = new Point(443, 122);
            this.inputDeviceButton.Name = "inputDeviceButton";
            this.inputDeviceButton.Size = new Size(27, 23);
            this.inputDeviceButton.TabIndex = 11;
            this.inputDeviceButton.Text = "...";
            this.inputDeviceButton.UseVisualStyleBackColor = true;
            this.inputDeviceButton.Click += new EventHandler(this.ChooseInputDevice);
            // 
            // actionDeviceButton
            // 
            this.actionDeviceButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.actionDeviceButton.Location = new Point(443, 148);
            this.actionDeviceButton.Name = "actionDeviceButton";
            this.actionDeviceButton.Size = new Size(27, 23);
            this.actionDeviceButton.TabIndex = 14;
            this.actionDeviceButton.Text = "...";
            this.actionDeviceButton.UseVisualStyleBackColor = true;
            this.actionDeviceButton.Click += new EventHandler(this.ChooseActionDevice);
            // 
            // outputDeviceButton
            // 
            this.outputDeviceButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.outputDeviceButton.Location = new Point(443, 173);
            this.outputDeviceButton.Name = "outputDeviceButton";
            this.outputDeviceButton.Size = new Size(27, 23);
            this.outputDeviceButton.TabIndex = 17;
            this.outputDeviceButton.Text = "...";
            this.outputDeviceButton.UseVisualStyleBackColor = true;
            this.outputDeviceButton.Click += new EventHandler(this.ChooseOutputDevice);
            // 
            // receiptDeviceButton
            // 
            this.receiptDeviceButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.receiptDeviceButton.Location = new Point(443, 225);
            this.receiptDeviceButton.Name = "receiptDeviceButton";
            this.receiptDeviceButton.Size = new Size(27, 23);
            this.receiptDeviceButton.TabIndex = 23;
            this.receiptDeviceButton.Text = "...";
            this.receiptDeviceButton.UseVisualStyleBackColor = true;
            this.receiptDeviceButton.Click += new EventHandler(this.ChooseReceiptDevice);
            // 
            // ticketDeviceButton
            // 
            this.ticketDeviceButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.ticketDeviceButton.Location = new Point(443, 251);
            this.ticketDeviceButton.Name = "ticketDeviceButton";
            this.ticketDeviceButton.Size = new Size(27, 23);
            this.ticketDeviceButton.TabIndex = 26;
            this.ticketDeviceButton.Text = "...";
            this.ticketDeviceButton.UseVisualStyleBackColor = true;
            this.ticketDeviceButton.Click += new EventHandler(this.ChooseTicketDevice);
            // 
            // okButton
            // 
            this.okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.okButton.Location = new Point(320, 309);
            this.okButton.Name = "okButton";
            this.okButton.Size = new Size(75, 23);
            this.okButton.TabIndex = 1;
            this.okButton.Text = "Ок";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new EventHandler(this.okButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.Location = new Point(401, 309);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new Size(75, 23);
            this.cancelButton.TabIndex = 2;
            this.cancelButton.Text = "Отмена";
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // paymentDeviceButton
            // 
            this.paymentDeviceButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.paymentDeviceButton.Location = new Point(443, 199);
            this.paymentDeviceButton.Name = "paymentDeviceButton";
            this.paymentDeviceButton.Size = new Size(27, 23);
            this.paymentDeviceButton.TabIndex = 20;
            this.paymentDeviceButton.Text = "...";
            this.paymentDeviceButton.UseVisualStyleBackColor = true;
            this.paymentDeviceButton.Click += new EventHandler(this.ChoosePaymentDeviceDevice);
            // 
            // paymentDeviceTextBox
            // 
            this.paymentDeviceTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.paymentDeviceTextBox.DataBindings.Add(new Binding("Text", this.virtualDeviceBindingSource, "PaymnetDeviceName", true));
            this.paymentDeviceTextBox.Location = new Point(192, 202);
            this.paymentDeviceTextBox.Name = "paymentDeviceTextBox";
            this.paymentDeviceTextBox.ReadOnly = true;
            this.paymentDeviceTextBox.Size = new Size(245, 20);
            this.paymentDeviceTextBox.TabIndex = 19;
            // 
            // paymentDeviceLabel
            // 
            this.paymentDeviceLabel.ImeMode = ImeMode.NoControl;
            this.paymentDeviceLabel.Location = new Point(25, 203);
            this.paymentDeviceLabel.Name = "paymentDeviceLabel";
            this.paymentDeviceLabel.Size = new Size(161, 16);
            this.paymentDeviceLabel.TabIndex = 18;
            this.paymentDeviceLabel.Text = "Устройство оплаты:";
            this.paymentDeviceLabel.TextAlign = ContentAlignment.MiddleRight;
            // 
            // pictureBox
            // 
            this.pictureBox.Image = (Image)resources.GetObject("pictureBox.Image");
            this.pictureBox.Location = new Point(6, 19);
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.Size = new Size(48, 48);
            this.pictureBox.TabIndex = 29;
            this.pictureBox.TabStop = false;
            // 
            // mainGroupBox
            // 
            this.mainGroupBox.Controls.Add(this.ticketPrinterPicturBox);
            this.mainGroupBox.Controls.Add(this.receiptDevicePicturBox);
            this.mainGroupBox.Controls.Add(this.paymentDevicePicturBox);
            this.mainGroupBox.Controls.Add(this.outputDevicePicturBox);
            this.mainGroupBox.Controls.Add(this.actionDevicePicturBox);
            this.mainGroupBox.Controls.Add(this.inputDevicePicturBox);
            this.mainGroupBox.Controls.Add(this.paymentTypeComboBox);
            this.mainGroupBox.Controls.Add(this.paymentTypeLabel);
            this.mainGroupBox.Controls.Add(this.blockingTimeLabel);
            this.mainGroupBox.Controls.Add(this.blockingTimeTextBox);
            this.mainGroupBox.Controls.Add(this.ticketDeviceTextBox);
            this.mainGroupBox.Controls.Add(this.pictureBox);
            this.mainGroupBox.Controls.Add(this.deviceNameLabel);
            this.mainGroupBox.Controls.Add(this.paymentDeviceButton);
            this.mainGroupBox.Controls.Add(this.deviceNameTextBox);
            this.mainGroupBox.Controls.Add(this.paymentDeviceTextBox);
            this.mainGroupBox.Controls.Add(this.packNameLabel);
            this.mainGroupBox.Controls.Add(this.paymentDeviceLabel);
            this.mainGroupBox.Controls.Add(this.packNameTextBox);
            this.mainGroupBox.Controls.Add(this.inputDeviceLabel);
            this.mainGroupBox.Controls.Add(this.inputDeviceTextBox);
            this.mainGroupBox.Controls.Add(this.ticketDeviceButton);
            this.mainGroupBox.Controls.Add(this.actionDeviceLabel);
            this.mainGroupBox.Controls.Add(this.receiptDeviceButton);
            this.mainGroupBox.Controls.Add(this.actionDeviceTextBox);
            this.mainGroupBox.Controls.Add(this.outputDeviceButton);
            this.mainGroupBox.Controls.Add(this.ticketDeviceLabel);
            this.mainGroupBox.Controls.Add(this.actionDeviceButton);
            this.mainGroupBox.Controls.Add(this.receiptDeviceLabel);
            this.mainGroupBox.Controls.Add(this.inputDeviceButton);
            this.mainGroupBox.Controls.Add(this.receiptDeviceTextBox);
            this.mainGroupBox.Controls.Add(this.editPackButton);
            this.mainGroupBox.Controls.Add(this.outputDeviceLabel);
            this.mainGroupBox.Controls.Add(this.deviceActivityCheckBox);
            this.mainGroupBox.Controls.Add(this.outputDeviceTextBox);
            this.mainGroupBox.Location = new Point(5, -1);
            this.mainGroupBox.Name = "mainGroupBox";
            this.mainGroupBox.Size = new Size(479, 304);
            this.mainGroupBox.TabIndex = 0;
            this.mainGroupBox.TabStop = false;
            // 
            // ticketPrinterPicturBox
            // 
            this.ticketPrinterPicturBox.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.ticketPrinterPicturBox.BackColor = SystemColors.Control;
            this.ticketPrinterPicturBox.Cursor = Cursors.Hand;
            this.ticketPrinterPicturBox.Image = (Image)resources.GetObject("ticketPrinterPicturBox.Image");
            this.ticketPrinterPicturBox.Location = new Point(420, 256);
            this.ticketPrinterPicturBox.Name = "ticketPrinterPicturBox";
            this.ticketPrinterPicturBox.Size = new Size(16, 16);
            this.ticketPrinterPicturBox.TabIndex = 35;
            this.ticketPrinterPicturBox.TabStop = false;
            this.ticketPrinterPicturBox.Click += new EventHandler(this.ticketPrinterPicturBox_Click);
            // 
            // receiptDevicePicturBox
            // 
            this.receiptDevicePicturBox.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.receiptDevicePicturBox.BackColor = SystemColors.Control;
            this.receiptDevicePicturBox.Cursor = Cursors.Hand;
            this.receiptDevicePicturBox.Image = (Image)resources.GetObject("receiptDevicePicturBox.Image");
            this.receiptDevicePicturBox.Location = new Point(420, 230);
            this.receiptDevicePicturBox.Name = "receiptDevicePicturBox";
            this.receiptDevicePicturBox.Size = new Size(16, 16);
            this.receiptDevicePicturBox.TabIndex = 34;
            this.receiptDevicePicturBox.TabStop = false;
            this.receiptDevicePicturBox.Click += new EventHandler(this.receiptDevicePicturBox_Click);
            // 
            // paymentDevicePicturBox
            // 
            this.paymentDevicePicturBox.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.paymentDevicePicturBox.BackColor = SystemColors.Control;
            this.paymentDevicePicturBox.Cursor = Cursors.Hand;
            this.paymentDevicePicturBox.Image = (Image)resources.GetObject("paymentDevicePicturBox.Image");
            this.paymentDevicePicturBox.Location = new Point(420, 204);
            this.paymentDevicePicturBox.Name = "paymentDevicePicturBox";
            this.paymentDevicePicturBox.Size = new Size(16, 16);
            this.paymentDevicePicturBox.TabIndex = 33;
            this.paymentDevicePicturBox.TabStop = false;
            this.paymentDevicePicturBox.Click += new EventHandler(this.paymentDevicePicturBox_Click);
            // 
            // outputDevicePicturBox
            // 
            this.outputDevicePicturBox.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.outputDevicePicturBox.BackColor = SystemColors.Control;
            this.outputDevicePicturBox.Cursor = Cursors.Hand;
            this.outputDevicePicturBox.Image = (Image)resources.GetObject("outputDevicePicturBox.Image");
            this.outputDevicePicturBox.Location = new Point(420, 178);
            this.outputDevicePicturBox.Name = "outputDevicePicturBox";
            this.outputDevicePicturBox.Size = new Size(16, 16);
            this.outputDevicePicturBox.TabIndex = 32;
            this.outputDevicePicturBox.TabStop = false;
            this.outputDevicePicturBox.Click += new EventHandler(this.outputDevicePicturBox_Click);
            // 
            // actionDevicePicturBox
            // 
            this.actionDevicePicturBox.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.actionDevicePicturBox.BackColor = SystemColors.Control;
            this.actionDevicePicturBox.Cursor = Cursors.Hand;
            this.actionDevicePicturBox.Image = (Image)resources.GetObject("actionDevicePicturBox.Image");
            this.actionDevicePicturBox.Location = new Point(420, 152);
            this.actionDevicePicturBox.Name = "actionDevicePicturBox";
            this.actionDevicePicturBox.Size = new Size(16, 16);
            this.actionDevicePicturBox.TabIndex = 31;
            this.actionDevicePicturBox.TabStop = false;
            this.actionDevicePicturBox.Click += new EventHandler(this.actionDevicePicturBox_Click);
            // 
            // inputDevicePicturBox
            // 
            this.inputDevicePicturBox.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.inputDevicePicturBox.BackColor = SystemColors.Control;
            this.inputDevicePicturBox.Cursor = Cursors.Hand;
            this.inputDevicePicturBox.Image = (Image)resources.GetObject("inputDevicePicturBox.Image");
            this.inputDevicePicturBox.Location = new Point(420, 126);
            this.inputDevicePicturBox.Name = "inputDevicePicturBox";
            this.inputDevicePicturBox.Size = new Size(16, 16);
            this.inputDevicePicturBox.TabIndex = 30;
            this.inputDevicePicturBox.TabStop = false;
            this.inputDevicePicturBox.Click += new EventHandler(this.inputDevicePicturBox_Click);
            // 
            // paymentTypeComboBox
            // 
            this.paymentTypeComboBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.paymentTypeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.paymentTypeComboBox.FormattingEnabled = true;
            this.paymentTypeComboBox.Items.AddRange(new object[] {
                "Наличными",
                "Карточкой",
                "Контур"});
            this.paymentTypeComboBox.Location = new Point(192, 71);
            this.paymentTypeComboBox.Name = "paymentTypeComboBox";
            this.paymentTypeComboBox.Size = new Size(245, 21);
            this.paymentTypeComboBox.TabIndex = 6;
            this.paymentTypeComboBox.SelectedIndexChanged += new EventHandler(this.paymentTypeComboBox_SelectedIndexChanged);
            // 
            // paymentTypeLabel
            // 
            this.paymentTypeLabel.ImeMode = ImeMode.NoControl;
            this.paymentTypeLabel.Location = new Point(25, 72);
            this.paymentTypeLabel.Name = "paymentTypeLabel";
            this.paymentTypeLabel.Size = new Size(161, 16);
            this.paymentTypeLabel.TabIndex = 5;
            this.paymentTypeLabel.Text = "Тип оплаты:";
            this.paymentTypeLabel.TextAlign = ContentAlignment.MiddleRight;
            // 
            // blockingTimeLabel
            // 
            this.blockingTimeLabel.ImeMode = ImeMode.NoControl;
            this.blockingTimeLabel.Location = new Point(7, 99);
            this.blockingTimeLabel.Name = "blockingTimeLabel";
            this.blockingTimeLabel.Size = new Size(179, 16);
            this.blockingTimeLabel.TabIndex = 7;
            this.blockingTimeLabel.Text = "Время блокировки пакета, мс.:";
            this.blockingTimeLabel.TextAlign = ContentAlignment.MiddleRight;
            // 
            // blockingTimeTextBox
            // 
            this.blockingTimeTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.blockingTimeTextBox.DataBindings.Add(new Binding("Text", this.virtualDeviceBindingSource, "BlockingTime", true));
            this.blockingTimeTextBox.Location = new Point(192, 98);
            this.blockingTimeTextBox.Name = "blockingTimeTextBox";
            this.blockingTimeTextBox.Size = new Size(245, 20);
            this.blockingTimeTextBox.TabIndex = 8;
            this.blockingTimeTextBox.PreviewKeyDown += new PreviewKeyDownEventHandler(this.blockingTimeTextBox_PreviewKeyDown);
            // 
            // errorProvider
            // 
            this.errorProvider.BlinkStyle = ErrorBlinkStyle.NeverBlink;
            this.errorProvider.ContainerControl = this;
            // 
            // bindingItemErrorProvider
            // 
            this.bindingItemErrorProvider.ContainerControl = this;
            this.bindingItemErrorProvider.DataSource = this.virtualDeviceBindingSource;
            // 
            // VirtualDeviceEditForm
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new Size(488, 344);
            this.Controls.Add(this.mainGroupBox);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "VirtualDeviceEditForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.FormClosing += new FormClosingEventHandler(this.VirtualDeviceEditForm_FormClosing);
            ((ISupportInitialize)(this.virtualDeviceBindingSource)).EndInit();
            ((ISupportInitialize)(this.pictureBox)).EndInit();
            this.mainGroupBox.ResumeLayout(false);
            this.mainGroupBox.PerformLayout();
            ((ISupportInitialize)(this.ticketPrinterPicturBox)).EndInit();
            ((ISupportInitialize)(this.receiptDevicePicturBox)).EndInit();
            ((ISupportInitialize)(this.paymentDevicePicturBox)).EndInit();
            ((ISupportInitialize)(this.outputDevicePicturBox)).EndInit();
            ((ISupportInitialize)(this.actionDevicePicturBox)).EndInit();
            ((ISupportInitialize)(this.inputDevicePicturBox)).EndInit();
            ((ISupportInitialize)(this.errorProvider)).EndInit();
            ((ISupportInitialize)(this.bindingItemErrorProvider)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// Объект привязки данных
        /// </summary>
        private sealed class BindingItem
        {
            /// <summary>
            /// Every property reads or writes this device directly, so the values shown match the
            /// device as of the last rebinding.
            /// </summary>
            private VirtualDevice device;

            /// <summary>
            /// Конструктор
            /// </summary>
            /// <param name="device">Виртуальное устройство</param>
            public BindingItem(VirtualDevice device)
            {
                // A null device fails here, at binding time, instead of later inside a getter.
                if (device == null)
                    throw new ArgumentNullException("device");

                this.device = device;
            }

            /// <summary>
            /// Название контейнера
            /// </summary>
            public string ArticleName
            {
                get
                {
                    // A missing article shows as an empty box. The pack error mark, not this text,
                    // signals that nothing is chosen.
                    return device.Article == null ? string.Empty : device.Article.Name;
                }
            }

            /// <summary>
            /// Наименование виртуального устройства
            /// </summary>
            public string Name
            {
                get
                {
                    return device.Name;
                }
                set
                {
                    // Written when the name box pushes its value to the binding, straight into the
                    // device, before any uniqueness check.
                    device.Name = value;
                }
            }

            /// <summary>
            /// Название пакета
            /// </summary>
            public string PackName
            {
                get
                {
                    // Same null-to-empty rule as ArticleName, applied to the pack.
                    return device.Pack == null ? string.Empty : device.Pack.PackName;
                }
            }

            /// <summary>
            /// Время блокировки сообщения пакеты выдачи, мс.
            /// </summary>
            public int BlockingTime
            {
                get
                {
                    return device.BlockingTime;
                }
                set
                {
                    // The Text binding has formatting enabled, so the box text is converted to int
                    // by the binding before this setter is called.
                    device.BlockingTime = value;
                }
            }

            /// <summary>
            /// Наименование исходного устройства
            /// </summary>
            public string InputDeviceName
            {
                get
                {
                    // Returns the device description, or an empty string when no device is chosen.
                    // The other five device names follow the same rule.
                    return device.InputDevice == null ? string.Empty : device.InputDevice.Description;
                }
            }

            /// <summary>
            /// Наименование исполнительного устройства
            /// </summary>
            public string ActionDeviceName
            {
                get
                {
                    return device.ActionDevice == null ? string.Empty : device.ActionDevice.Description;
                }
            }

            /// <summary>
            /// Наименование устройства отображения
            /// </summary>
            public string OutputDedviceName
            {
                get
                {
                    // OutputDedviceName is the member name the output box binding looks up, so it
                    // keeps this spelling.
                    return device.OutputDevice == null ? string.Empty : device.OutputDevice.Description;
                }
            }

            /// <summary>
            /// Наименование устройства оплаты
            /// </summary>
            public string PaymnetDeviceName
            {
                get
                {
                    // PaymnetDeviceName is the member name the payment box binding looks up, so it
                    // keeps this spelling.
                    return device.PaymentDevice == null ? string.Empty : device.PaymentDevice.Description;
                }
            }

            /// <summary>
            /// Наименование устройства печати чеков
            /// </summary>
            public string ReceiptPrinterName
            {
                get
                {
                    return device.ReceiptPrinter == null ? string.Empty : device.ReceiptPrinter.Description;
                }
            }

            /// <summary>
            /// Наименование устройства печати билетов
            /// </summary>
            public string TicketDeviceName
            {
                get
                {
                    return device.TicketDevice == null ? string.Empty : device.TicketDevice.Description;
                }
            }

            /// <summary>
            /// Признак активности устройства
            /// </summary>
            /// <value>Признак активности устройства</value>
            public bool IsActive
            {
                get
                {
                    return device.IsActive;
                }
                set
                {
                    // Written when the check box value is pushed. The check box is disabled in
                    // View mode, so it does not change there.
                    device.IsActive = value;
                }
            }
        }
        #endregion

        #region Общедоступные
        /// <summary>
        /// Режим работы формы
        /// </summary>
        public enum FormState
        {
            /// <summary>
            /// Режим создания
            /// </summary>
            Creating = 0,

            /// <summary>
            /// Режим редактирования
            /// </summary>
            Editing = 1,

            /// <summary>
            /// Режим просмотра
            /// </summary>
            View = 2
        }
        #endregion
    }
}
