/*
 * Runs a test print. The user picks one of the given devices and one of the given templates, may
 * type a message, and presses Print, which passes the three values to
 * PrintersController.ProceedPrinting. Print does not close the form, so several attempts can be
 * made before Close.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QuaneRen.MP2003.DeviceSupport.Entities;
using QuaneRen.MP2003.PrintServer.PrintersSupport;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase;

namespace QuaneRen.MP2003.PrintServer.PrintServerPlugin.PrintersManagment
{
    /// <summary>
    /// Пробная печать: шаблон из MediaData\PrintTemplate сервера на выбранном принтере.
    /// </summary>
    internal class TestPrintingForm : Form
    {
        /// <summary>
        /// Required: the constructor throws ArgumentNullException without it, since every print
        /// goes through it.
        /// </summary>
        private PrintersController controller;
        private IShellInterface shellInterface;
        private Label deviceLabel;
        private ComboBox deviceComboBox;
        private Label templateLabel;
        private ComboBox templateComboBox;
        private Label messageLabel;
        private TextBox messageTextBox;
        private Button printButton;
        private Button closeButton;

        public TestPrintingForm(PrintersController controller, IEnumerable<Device> devices,
            IEnumerable<PrintingTemplate> templates, IShellInterface shellInterface)
        {
            if (controller == null)
            {
                throw new ArgumentNullException("controller");
            }
            this.controller = controller;
            this.shellInterface = shellInterface;
            InitializeComponent();

            // The combo boxes hold the Device and PrintingTemplate objects; Description and
            // FileName are only the text shown for them.
            deviceComboBox.DisplayMember = "Description";
            foreach (Device device in devices)
            {
                deviceComboBox.Items.Add(device);
            }
            templateComboBox.DisplayMember = "FileName";
            foreach (PrintingTemplate template in templates)
            {
                templateComboBox.Items.Add(template);
            }
            // The first entry of each list is preselected, and the DropDownList style limits the
            // choice to listed items.
            if (deviceComboBox.Items.Count > 0)
            {
                deviceComboBox.SelectedIndex = 0;
            }
            if (templateComboBox.Items.Count > 0)
            {
                templateComboBox.SelectedIndex = 0;
            }
            // Print is enabled only when both lists have entries, so printButton_Click gets a
            // selected device and template to cast.
            printButton.Enabled = deviceComboBox.Items.Count > 0 && templateComboBox.Items.Count > 0;
        }

        /// <summary>
        /// Reads the current selections and message each time it is clicked; the form stays open
        /// afterwards.
        /// </summary>
        private void printButton_Click(object sender, EventArgs e)
        {
            controller.ProceedPrinting((Device)deviceComboBox.SelectedItem,
                (PrintingTemplate)templateComboBox.SelectedItem, messageTextBox.Text);
        }

        /// <summary>
        /// Close carries DialogResult.Cancel and is the CancelButton, so Escape also ends the
        /// dialog; Print has no DialogResult and never closes it.
        /// </summary>
        private void InitializeComponent()
        {
            this.deviceLabel = new Label();
            this.deviceComboBox = new ComboBox();
            this.templateLabel = new Label();
            this.templateComboBox = new ComboBox();
            this.messageLabel = new Label();
            this.messageTextBox = new TextBox();
            this.printButton = new Button();
            this.closeButton = new Button();
            this.SuspendLayout();

            this.deviceLabel.Text = "Принтер:";
            this.deviceLabel.SetBounds(12, 15, 90, 20);
            this.deviceComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.deviceComboBox.SetBounds(110, 12, 250, 22);
            this.templateLabel.Text = "Шаблон:";
            this.templateLabel.SetBounds(12, 45, 90, 20);
            this.templateComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.templateComboBox.SetBounds(110, 42, 250, 22);
            this.messageLabel.Text = "Сообщение:";
            this.messageLabel.SetBounds(12, 75, 90, 20);
            this.messageTextBox.SetBounds(110, 72, 250, 22);

            this.printButton.Text = "Печать";
            this.printButton.SetBounds(204, 108, 75, 25);
            this.printButton.Click += new EventHandler(this.printButton_Click);
            this.closeButton.Text = "Закрыть";
            this.closeButton.DialogResult = DialogResult.Cancel;
            this.closeButton.SetBounds(285, 108, 75, 25);

            this.CancelButton = this.closeButton;
            this.ClientSize = new System.Drawing.Size(372, 145);
            this.Controls.AddRange(new Control[] {
                this.deviceLabel, this.deviceComboBox, this.templateLabel, this.templateComboBox,
                this.messageLabel, this.messageTextBox, this.printButton, this.closeButton });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Пробная печать";
            this.ResumeLayout(false);
        }
    }
}
