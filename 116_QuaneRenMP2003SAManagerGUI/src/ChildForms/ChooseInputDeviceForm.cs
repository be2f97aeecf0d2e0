/*
 * Shows a modal dialog that lets the user pick one input-device driver from a tree grouped by
 * device type. When the form loads, LoadData starts _LoadData on a thread-pool thread, which shows
 * the splash and asks the show domain to load its data. The domain then reports progress through
 * NeedToUpdateDBOperationInformation and signals completion through SourceUpdatingWasFinished,
 * whose handler builds the tree on the UI thread. The OK button and a double-click store the
 * selected leaf's driver in chosenInputDriverInfo, and ChooseInputDevice hands that driver back to
 * the caller. Closing the form detaches both domain handlers and clears the main domain.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using QuaneRen.MP2003.SAManager.Domain;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms
{
    public class ChooseInputDeviceForm : Form
    {
        #region  Поля, в которые помещаются сущности SAManager'a

        /// <summary>
        /// Root domain for the dialog; the other two domains are taken from it, and its Clear is
        /// called when the form closes.
        /// </summary>
        IChooseInputDeviceFormDomain              mainDomain;
        IChooseInputDeviceFormInputDevicesDomain  inputDevicesDomain;
        IChooseInputDeviceFormShowInputDevicesDomain showInputDevicesDomain;
        /// <summary>
        /// Holds the driver picked by the user; it stays null until OK or a double-click lands on a
        /// driver leaf.
        /// </summary>
        InputDeviceDriverInfo chosenInputDriverInfo;

        #endregion

        #region  Контролы на форме

        /// <summary>
        /// Created with this form as its argument; it is shown while data loads and receives the
        /// domain's progress text.
        /// </summary>
        Splash splash;

        #endregion

        #region  Конструктор

        public ChooseInputDeviceForm(Form owner, IChooseInputDeviceFormDomain mainDomain)
        {
            InitializeComponent();
            // Задание местоположения формы
            this.Owner = owner;
            // Centres the dialog over the owner's client area, e.g. owner client 800x600 and
            // dialog 350x320 give dx = 400 - 175 = 225 and dy = 300 - 160 = 140.
            int left = owner.ClientRectangle.Width / 2;
            int top = owner.ClientRectangle.Height / 2;
            int dx = left - this.Width / 2;
            int dy = top - this.Height / 2;
            // Manual start position makes WinForms keep the Location set below, and PointToScreen
            // turns the owner-relative point into the screen coordinates a top-level form needs.
            this.StartPosition = FormStartPosition.Manual;
            this.Location = owner.PointToScreen(new Point(dx, dy));

            splash = new Splash(this);

            // Задание сущностей SAManager'a
            this.chosenInputDriverInfo = null;
            this.mainDomain = mainDomain;
            this.inputDevicesDomain = mainDomain.IInputDevicesDomain;
            // Both handlers are attached here, before Load starts the data load, so events raised
            // during loading reach this form; FormClosing detaches them again.
            inputDevicesDomain.NeedToUpdateDBOperationInformation +=
                new InfoEventHandler(inputDevicesDomain_NeedToUpdateDBOperationInformation);
            inputDevicesDomain.SourceUpdatingWasFinished += 
                new MethodInvoker(
                    inputDevicesDomain_SourceUpdatingWasFinished);
            showInputDevicesDomain = inputDevicesDomain.IShowDomain;
        }

        private void ProcessEndingUpdatingInputDeviceSource()
        {
            InputDeviceDriverInfo[] source = showInputDevicesDomain.Source;

            string commonGroupText      = UIResourceManager.GetString(4351);
            string scannerGroupText     = UIResourceManager.GetString(4352);
            string cardReadersGroupText = UIResourceManager.GetString(4353);
            string tmKeysGroupText      = UIResourceManager.GetString(4354);
            string fiscalPrintersGroup  = UIResourceManager.GetString(4355);

            // Each node's image index is the enum value cast to int, so the InputDeviceType values
            // must line up with the image order in deviceIconsImageList.
            TreeNode commonNode      = new TreeNode(commonGroupText,      (int)InputDeviceType.Other,        (int)InputDeviceType.Other);
            TreeNode scannerNode     = new TreeNode(scannerGroupText,     (int)InputDeviceType.BarCodeReader,(int)InputDeviceType.BarCodeReader);
            TreeNode cardReadersNode = new TreeNode(cardReadersGroupText, (int)InputDeviceType.CardReader,   (int)InputDeviceType.CardReader);
            TreeNode tmKeysNode      = new TreeNode(tmKeysGroupText,      (int)InputDeviceType.TMKey,        (int)InputDeviceType.TMKey);
            TreeNode fiscalPrinters  = new TreeNode(fiscalPrintersGroup,  (int)InputDeviceType.FiscalPrinter, (int)InputDeviceType.FiscalPrinter);

            // Each driver becomes a leaf under its type's group; a DeviceType not listed in the
            // switch is skipped.
            foreach (InputDeviceDriverInfo driverInfo in source)
            {
                TreeNode selectedNode; 
                switch (driverInfo.DeviceType)
                {
                    case InputDeviceType.Other:
                    {
                        selectedNode = new TreeNode(driverInfo.DeviceFriendlyName, (int)InputDeviceType.Other, (int)InputDeviceType.Other);
                        // The leaf's Tag carries the driver, while group nodes have no Tag, and
                        // VerifyValuesOfUIElements relies on that difference to reject group
                        // headers.
                        selectedNode.Tag = driverInfo;
                        commonNode.Nodes.Add(selectedNode);
                    } break;
                    case InputDeviceType.BarCodeReader:
                    {
                        selectedNode = new TreeNode(driverInfo.DeviceFriendlyName, (int)InputDeviceType.BarCodeReader, (int)InputDeviceType.BarCodeReader);
                        selectedNode.Tag = driverInfo;
                        scannerNode.Nodes.Add(selectedNode);
                    } break;
                    case InputDeviceType.CardReader:
                    {
                        selectedNode = new TreeNode(driverInfo.DeviceFriendlyName, (int)InputDeviceType.CardReader, (int)InputDeviceType.CardReader);
                        selectedNode.Tag = driverInfo;
                        cardReadersNode.Nodes.Add(selectedNode);
                    } break;
                    case InputDeviceType.TMKey:
                    {
                        selectedNode = new TreeNode(driverInfo.DeviceFriendlyName, (int)InputDeviceType.TMKey, (int)InputDeviceType.TMKey);
                        selectedNode.Tag = driverInfo;
                        tmKeysNode.Nodes.Add(selectedNode);
                    } break;
                    case InputDeviceType.FiscalPrinter:
                    {
                        selectedNode = new TreeNode(driverInfo.DeviceFriendlyName, (int)InputDeviceType.FiscalPrinter, (int)InputDeviceType.FiscalPrinter);
                        selectedNode.Tag = driverInfo;
                        fiscalPrinters.Nodes.Add(selectedNode);
                    } break;
                }
            }
            // Only non-empty groups are added, always in this fixed order, so a type with no
            // drivers has no header at all.
            if (commonNode.Nodes.Count != 0)
            {
                inputDevicesTreeView.Nodes.Add(commonNode);
            }
            if (scannerNode.Nodes.Count != 0)
            {
                inputDevicesTreeView.Nodes.Add(scannerNode);
            }
            if (cardReadersNode.Nodes.Count != 0)
            {
                inputDevicesTreeView.Nodes.Add(cardReadersNode);
            }
            if (tmKeysNode.Nodes.Count != 0)
            {
                inputDevicesTreeView.Nodes.Add(tmKeysNode);
            }
            if (fiscalPrinters.Nodes.Count != 0)
            {
                inputDevicesTreeView.Nodes.Add(fiscalPrinters);
            }
        }
        #endregion

        #region  Главное действие

        /// <summary>
        /// ShowDialog blocks until the form closes; the driver is returned only when the result is
        /// OK, and Cancel or any other result yields null.
        /// </summary>
        public DialogResult ChooseInputDevice(
            out InputDeviceDriverInfo inputDriverInfo)
        {
            DialogResult res = this.ShowDialog();
            if (res == DialogResult.OK)
            {
                inputDriverInfo = this.chosenInputDriverInfo;
            }
            else
            {
                inputDriverInfo = null;
            }
            return res;
        }
        
        #endregion

        #region  Проверки согласованности значений элементов

        /// <summary>
        /// Returns true only when the selected node is a driver leaf, meaning it has a Tag; no
        /// selection or a group header returns false.
        /// </summary>
        bool VerifyValuesOfUIElements()
        {
            TreeNode selectedNode = inputDevicesTreeView.SelectedNode;
            if ((selectedNode == null) || (selectedNode.Tag == null))
            {
                return false;
            }
            return true;
        }
        #endregion

        #region ∆  События

        void LoadData()
        {
            MethodInvoker loadDataDelegate = new MethodInvoker(_LoadData);
            // Calling BeginInvoke on the delegate runs _LoadData on a thread-pool thread, so the
            // Load handler returns and the form can appear while data loads.
            loadDataDelegate.BeginInvoke(null, null);
        }

        /// <summary>
        /// Runs off the UI thread; any exception from loading is shown and logged through
        /// SAMessage, and the finally block hides the splash in every case.
        /// </summary>
        void _LoadData()
        {
            try
            {
                splash.Show();
                showInputDevicesDomain.LoadData();
            }
            catch (Exception problem)
            {
                splash.Hide();
                SAMessage.ShowAndLogApplicationError(this, problem);
            }
            finally
            {
                splash.Hide();
            }
        }

        private void ChooseInputDeviceForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Detaching uses new delegate instances, which match the attached ones because
            // delegates compare equal by target and method; this stops the domain from calling
            // into a closed form.
            inputDevicesDomain.NeedToUpdateDBOperationInformation -= 
                new InfoEventHandler(inputDevicesDomain_NeedToUpdateDBOperationInformation);
            inputDevicesDomain.SourceUpdatingWasFinished -= 
                new MethodInvoker(inputDevicesDomain_SourceUpdatingWasFinished);
            mainDomain.Clear();
        }

        private void ChooseInputDeviceForm_Load(object sender, EventArgs e)
        {
            LoadData();
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            // With no driver leaf selected the click does nothing, and the dialog stays open.
            if (!VerifyValuesOfUIElements())
            {
                return;
            }
            chosenInputDriverInfo = (InputDeviceDriverInfo)inputDevicesTreeView.SelectedNode.Tag;
            // Setting DialogResult on a modal form closes it and makes ChooseInputDevice return
            // OK.
            this.DialogResult = DialogResult.OK;
        }

        void inputDevicesDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs e)
        {
            // Shows the domain's current operation text on the splash.
            splash.SetText(e.message);
        }

        void inputDevicesDomain_SourceUpdatingWasFinished()
        {
            MethodInvoker updateSource = new MethodInvoker(ProcessEndingUpdatingInputDeviceSource);
            // The event may be raised on a thread other than the UI thread, so Invoke runs the
            // tree building on the form's own thread and waits until it finishes.
            this.Invoke(updateSource);
        }

        private void inputDevicesTreeView_DoubleClick(object sender, EventArgs e)
        {
            // Same check and outcome as the OK button, so double-clicking a group header only
            // expands or collapses it.
            if (!VerifyValuesOfUIElements())
            {
                return;
            }
            chosenInputDriverInfo = (InputDeviceDriverInfo)inputDevicesTreeView.SelectedNode.Tag;
            this.DialogResult = DialogResult.OK;
        }
        #endregion

        #region Component Designer code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Standard designer disposal: the components container owns deviceIconsImageList and
            // is disposed only when disposing is true.
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChooseInputDeviceForm));
            this.infoGroupBox = new System.Windows.Forms.GroupBox();
            this.inputDevicesTreeView = new System.Windows.Forms.TreeView();
            this.deviceIconsImageList = new System.Windows.Forms.ImageList(this.components);
            this.actionGroupBox = new System.Windows.Forms.GroupBox();
            this.cancelButton = new System.Windows.Forms.Button();
            this.okButton = new System.Windows.Forms.Button();
            this.infoGroupBox.SuspendLayout();
            this.actionGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // infoGroupBox
            // 
            this.infoGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                        | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.infoGroupBox.Controls.Add(this.inputDevicesTreeView);
            this.infoGroupBox.Location = new System.Drawing.Point(4, 1);
            this.infoGroupBox.Name = "infoGroupBox";
            this.infoGroupBox.Size = new System.Drawing.Size(333, 225);
            this.infoGroupBox.TabIndex = 0;
            this.infoGroupBox.TabStop = false;
            this.infoGroupBox.Text = "Информация";
            // 
            // inputDevicesTreeView
            // 
            this.inputDevicesTreeView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.inputDevicesTreeView.ImageIndex = 0;
            this.inputDevicesTreeView.ImageList = this.deviceIconsImageList;
            this.inputDevicesTreeView.Location = new System.Drawing.Point(3, 16);
            this.inputDevicesTreeView.Name = "inputDevicesTreeView";
            this.inputDevicesTreeView.SelectedImageIndex = 0;
            this.inputDevicesTreeView.Size = new System.Drawing.Size(327, 206);
            this.inputDevicesTreeView.TabIndex = 0;
            this.inputDevicesTreeView.DoubleClick += new System.EventHandler(this.inputDevicesTreeView_DoubleClick);
            // 
            // deviceIconsImageList
            // 
            this.deviceIconsImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("deviceIconsImageList.ImageStream")));
            this.deviceIconsImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.deviceIconsImageList.Images.SetKeyName(0, "BarCodeReader.bmp");
            this.deviceIconsImageList.Images.SetKeyName(1, "CardReader.bmp");
            this.deviceIconsImageList.Images.SetKeyName(2, "TMKey.bmp");
            this.deviceIconsImageList.Images.SetKeyName(3, "protect red.bmp");
            this.deviceIconsImageList.Images.SetKeyName(4, "computer_24x24.bmp");
            // 
            // actionGroupBox
            // 
            this.actionGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.actionGroupBox.Controls.Add(this.cancelButton);
            this.actionGroupBox.Controls.Add(this.okButton);
            this.actionGroupBox.Location = new System.Drawing.Point(4, 226);
            this.actionGroupBox.Name = "actionGroupBox";
            this.actionGroupBox.Size = new System.Drawing.Size(333, 56);
            this.actionGroupBox.TabIndex = 1;
            this.actionGroupBox.TabStop = false;
            this.actionGroupBox.Text = "Действия";
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cancelButton.Location = new System.Drawing.Point(231, 20);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(88, 23);
            this.cancelButton.TabIndex = 1;
            this.cancelButton.Text = "Отменить";
            // 
            // okButton
            // 
            this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.okButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.okButton.Location = new System.Drawing.Point(138, 20);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(88, 23);
            this.okButton.TabIndex = 0;
            this.okButton.Text = "Выбрать";
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // ChooseInputDeviceForm
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(341, 286);
            this.Controls.Add(this.infoGroupBox);
            this.Controls.Add(this.actionGroupBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ChooseInputDeviceForm";
            this.Text = "Устройства ввода.";
            this.Load += new System.EventHandler(this.ChooseInputDeviceForm_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ChooseInputDeviceForm_FormClosing);
            this.infoGroupBox.ResumeLayout(false);
            this.actionGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
        /// <summary>
        /// Designer-created controls; inputDevicesTreeView uses deviceIconsImageList for its node
        /// icons.
        /// </summary>
        private GroupBox infoGroupBox;
        private GroupBox actionGroupBox;
        private Button cancelButton;
        private Button okButton;
        private ImageList deviceIconsImageList;
        private TreeView inputDevicesTreeView;
        #endregion
    }
}
