/*
 * Dialog that edits the web server settings object in place. The constructor copies the settings
 * into the controls and syncs the SSL controls. OK runs Check, and Accept then writes the controls
 * back, so a failed check leaves the settings untouched. Default documents are collected in a list
 * box, each one vetted by CheckIndex before it is added, and the whole list replaces
 * settings.DefaultIndexes on accept. The SSL fields are validated only while the SSL box is
 * ticked.
 */
using System;
using System.IO;
using System.Windows.Forms;
using QuaneRen.Globals.Forms;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase;
using QuaneRen.MP2003.MPASPServer.SettingsSupport;

namespace QuaneRen.MP2003.MPASPServer.SettingsManagment
{
	/// <summary>
	/// Настройки веб-сервера. По OK поля проверяются и записываются в переданный объект настроек.
	/// </summary>
	internal class SettingsForm : Form
	{
		/// <summary>
		/// These are the inclusive bounds for both the HTTP and the HTTPS port checks.
		/// </summary>
		private const int MinPort = 1;
		private const int MaxPort = 65535;

		private Settings settings;
		private IShellInterface shellInterface;
		internal CheckBox startupCheckBox;
		private Label portLabel;
		internal TextBox portTextBox;
		private Label rootDirLabel;
		internal TextBox rootDirTextBox;
		private Button rootDirButton;
		private Label startPageLabel;
		internal TextBox startPageTextBox;
		private Label indexesLabel;
		internal ListBox indexesListBox;
		internal TextBox indexTextBox;
		private Button addIndexButton;
		private Button removeIndexButton;
		internal CheckBox sslCheckBox;
		private Label sslPortLabel;
		internal TextBox sslPortTextBox;
		private Label certificateLabel;
		internal TextBox certificateTextBox;
		private Button certificateButton;
		private Label keyPasswordLabel;
		internal TextBox keyPasswordTextBox;
		private Button okButton;
		private Button cancelButton;

		public SettingsForm(Settings settings, IShellInterface shellInterface)
		{
			if (settings == null)
			{
				throw new ArgumentNullException("settings");
			}
			this.settings = settings;
			this.shellInterface = shellInterface;
			InitializeComponent();

			startupCheckBox.Checked = settings.IsStartupWithService;
			portTextBox.Text = settings.Port.ToString();
			rootDirTextBox.Text = settings.ServerRootDir;
			startPageTextBox.Text = settings.ServerStartPage;
			foreach (string index in settings.DefaultIndexes)
			{
				indexesListBox.Items.Add(index);
			}
			sslCheckBox.Checked = settings.IsSSLSupported;
			sslPortTextBox.Text = settings.SSLPort.ToString();
			certificateTextBox.Text = settings.CertificateFile;
			keyPasswordTextBox.Text = settings.KeyPassword;
			// This call is made explicitly because setting Checked to false on a fresh checkbox
			// raises no CheckedChanged event. Without it, the SSL controls would stay enabled.
			UpdateSslControls();
		}

		/// <summary>
		/// Проверка номера порта
		/// </summary>
		/// <returns>Текст ошибки или null</returns>
		private static string CheckPort(string text, out int port)
		{
			// The out value must be assigned before the early return. Callers use it only when the
			// result is null.
			port = 0;
			text = text.Trim();
			if (text.Length == 0)
			{
				return CultureStrings.PortNotSpecified;
			}
			// Non-numeric text and values outside 1..65535 share one message. "8080" passes, while
			// "0", "70000" and "http" all fail.
			if (!int.TryParse(text, out port) || port < MinPort || port > MaxPort)
			{
				return CultureStrings.PortRange;
			}
			return null;
		}

		/// <summary>
		/// Проверка полей
		/// </summary>
		/// <returns>Текст ошибки или null, если все заполнено верно</returns>
		internal string Check()
		{
			// The checks run in a fixed order and the first failure is returned, so the user sees
			// one problem at a time.
			int port;
			string error = CheckPort(portTextBox.Text, out port);
			if (error != null)
			{
				return error;
			}
			string startPage = startPageTextBox.Text.Trim();
			if (startPage.Length > 0 && Path.GetExtension(startPage).Length == 0)
			{
				return CultureStrings.FileExtNotObtain;
			}
			if (sslCheckBox.Checked)
			{
				int sslPort;
				error = CheckPort(sslPortTextBox.Text, out sslPort);
				if (error != null)
				{
					return error;
				}
				// HTTP and HTTPS must use different ports, so 443 for both is refused.
				if (sslPort == port)
				{
					return CultureStrings.PortNumbersAreSame;
				}
				string certificate = certificateTextBox.Text.Trim();
				if (certificate.Length == 0)
				{
					return CultureStrings.CertFileNotSpecified;
				}
				// The certificate must be named with an extension. Whether the file exists is not
				// checked here.
				if (Path.GetExtension(certificate).Length == 0)
				{
					return CultureStrings.CertFileExtNotSpecified;
				}
			}
			return null;
		}

		/// <summary>
		/// Проверка имени документа по умолчанию перед добавлением в список
		/// </summary>
		/// <returns>Текст ошибки или null</returns>
		internal string CheckIndex(string index)
		{
			index = index.Trim();
			if (index.Length == 0)
			{
				return CultureStrings.DefaultDocIsEmpty;
			}
			if (Path.GetExtension(index).Length == 0)
			{
				return CultureStrings.FileExtNotObtain;
			}
			// Duplicates are compared ignoring case, so "Index.aspx" is refused when "index.aspx"
			// is already listed.
			foreach (string item in indexesListBox.Items)
			{
				if (string.Equals(item, index, StringComparison.OrdinalIgnoreCase))
				{
					return CultureStrings.DefaultDocExistAlready;
				}
			}
			return null;
		}

		/// <summary>
		/// Проверяет поля и записывает их в настройки
		/// </summary>
		/// <returns>true, если поля записаны</returns>
		internal bool Accept()
		{
			string error = Check();
			if (error != null)
			{
				MPMessage.ShowWarning(this, error);
				return false;
			}
			settings.IsStartupWithService = startupCheckBox.Checked;
			// int.Parse cannot fail here, because Check has just parsed the same trimmed text.
			settings.Port = int.Parse(portTextBox.Text.Trim());
			settings.ServerRootDir = rootDirTextBox.Text.Trim();
			settings.ServerStartPage = startPageTextBox.Text.Trim();
			// The list box is the sole source: the stored list is cleared and refilled in the
			// displayed order.
			settings.DefaultIndexes.Clear();
			foreach (string index in indexesListBox.Items)
			{
				settings.DefaultIndexes.Add(index);
			}
			settings.IsSSLSupported = sslCheckBox.Checked;
			// The SSL port is parsed only when SSL is on, because its text was validated only
			// then. Otherwise the stored port keeps its old value.
			if (sslCheckBox.Checked)
			{
				settings.SSLPort = int.Parse(sslPortTextBox.Text.Trim());
			}
			// The certificate and key password are written even when SSL is off, and the password
			// is kept untrimmed.
			settings.CertificateFile = certificateTextBox.Text.Trim();
			settings.KeyPassword = keyPasswordTextBox.Text;
			return true;
		}

		private void UpdateSslControls()
		{
			// All SSL inputs follow the checkbox, so the disabled fields match the fields that
			// Check ignores.
			sslPortTextBox.Enabled = sslCheckBox.Checked;
			certificateTextBox.Enabled = sslCheckBox.Checked;
			certificateButton.Enabled = sslCheckBox.Checked;
			keyPasswordTextBox.Enabled = sslCheckBox.Checked;
		}

		private void okButton_Click(object sender, EventArgs e)
		{
			if (Accept())
			{
				DialogResult = DialogResult.OK;
			}
		}

		private void sslCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			UpdateSslControls();
		}

		private void addIndexButton_Click(object sender, EventArgs e)
		{
			string error = CheckIndex(indexTextBox.Text);
			if (error != null)
			{
				MPMessage.ShowWarning(this, error);
				return;
			}
			// The trimmed text is added, matching what CheckIndex validated, and the input box is
			// then cleared for the next entry.
			indexesListBox.Items.Add(indexTextBox.Text.Trim());
			indexTextBox.Clear();
		}

		private void removeIndexButton_Click(object sender, EventArgs e)
		{
			// SelectedIndex is -1 when nothing is selected, so the button does nothing in that
			// case.
			if (indexesListBox.SelectedIndex >= 0)
			{
				indexesListBox.Items.RemoveAt(indexesListBox.SelectedIndex);
			}
		}

		private void rootDirButton_Click(object sender, EventArgs e)
		{
			using (FolderBrowserDialog dialog = new FolderBrowserDialog())
			{
				dialog.SelectedPath = rootDirTextBox.Text;
				if (dialog.ShowDialog(this) == DialogResult.OK)
				{
					rootDirTextBox.Text = dialog.SelectedPath;
				}
			}
		}

		private void certificateButton_Click(object sender, EventArgs e)
		{
			using (OpenFileDialog dialog = new OpenFileDialog())
			{
				dialog.FileName = certificateTextBox.Text;
				// The filter offers PKCS#12 files first, with an all-files fallback.
				dialog.Filter = "PKCS#12 (*.pfx;*.p12)|*.pfx;*.p12|*.*|*.*";
				if (dialog.ShowDialog(this) == DialogResult.OK)
				{
					certificateTextBox.Text = dialog.FileName;
				}
			}
		}

		private void InitializeComponent()
		{
			this.startupCheckBox = new CheckBox();
			this.portLabel = new Label();
			this.portTextBox = new TextBox();
			this.rootDirLabel = new Label();
			this.rootDirTextBox = new TextBox();
			this.rootDirButton = new Button();
			this.startPageLabel = new Label();
			this.startPageTextBox = new TextBox();
			this.indexesLabel = new Label();
			this.indexesListBox = new ListBox();
			this.indexTextBox = new TextBox();
			this.addIndexButton = new Button();
			this.removeIndexButton = new Button();
			this.sslCheckBox = new CheckBox();
			this.sslPortLabel = new Label();
			this.sslPortTextBox = new TextBox();
			this.certificateLabel = new Label();
			this.certificateTextBox = new TextBox();
			this.certificateButton = new Button();
			this.keyPasswordLabel = new Label();
			this.keyPasswordTextBox = new TextBox();
			this.okButton = new Button();
			this.cancelButton = new Button();
			this.SuspendLayout();

			this.startupCheckBox.Text = "Запускать веб-сервер при старте службы";
			this.startupCheckBox.SetBounds(12, 12, 330, 22);

			this.portLabel.Text = "Порт HTTP:";
			this.portLabel.SetBounds(12, 45, 150, 20);
			this.portTextBox.Name = "portTextBox";
			this.portTextBox.SetBounds(170, 42, 80, 22);

			this.rootDirLabel.Text = "Корневой каталог:";
			this.rootDirLabel.SetBounds(12, 75, 150, 20);
			this.rootDirTextBox.Name = "rootDirTextBox";
			this.rootDirTextBox.SetBounds(170, 72, 220, 22);
			this.rootDirButton.Text = "...";
			this.rootDirButton.SetBounds(394, 71, 26, 24);
			this.rootDirButton.Click += new EventHandler(this.rootDirButton_Click);

			this.startPageLabel.Text = "Стартовая страница:";
			this.startPageLabel.SetBounds(12, 105, 150, 20);
			this.startPageTextBox.Name = "startPageTextBox";
			this.startPageTextBox.SetBounds(170, 102, 250, 22);

			this.indexesLabel.Text = "Документы по умолчанию:";
			this.indexesLabel.SetBounds(12, 135, 150, 20);
			this.indexesListBox.Name = "indexesListBox";
			this.indexesListBox.SetBounds(170, 132, 160, 70);
			this.indexTextBox.Name = "indexTextBox";
			this.indexTextBox.SetBounds(170, 206, 160, 22);
			this.addIndexButton.Text = "Добавить";
			this.addIndexButton.SetBounds(336, 205, 84, 24);
			this.addIndexButton.Click += new EventHandler(this.addIndexButton_Click);
			this.removeIndexButton.Text = "Удалить";
			this.removeIndexButton.SetBounds(336, 132, 84, 24);
			this.removeIndexButton.Click += new EventHandler(this.removeIndexButton_Click);

			this.sslCheckBox.Name = "sslCheckBox";
			this.sslCheckBox.Text = "Поддержка HTTPS (SSL)";
			this.sslCheckBox.SetBounds(12, 240, 330, 22);
			this.sslCheckBox.CheckedChanged += new EventHandler(this.sslCheckBox_CheckedChanged);

			this.sslPortLabel.Text = "Порт HTTPS:";
			this.sslPortLabel.SetBounds(12, 273, 150, 20);
			this.sslPortTextBox.Name = "sslPortTextBox";
			this.sslPortTextBox.SetBounds(170, 270, 80, 22);

			this.certificateLabel.Text = "Файл сертификата:";
			this.certificateLabel.SetBounds(12, 303, 150, 20);
			this.certificateTextBox.Name = "certificateTextBox";
			this.certificateTextBox.SetBounds(170, 300, 220, 22);
			this.certificateButton.Text = "...";
			this.certificateButton.SetBounds(394, 299, 26, 24);
			this.certificateButton.Click += new EventHandler(this.certificateButton_Click);

			this.keyPasswordLabel.Text = "Пароль ключа:";
			this.keyPasswordLabel.SetBounds(12, 333, 150, 20);
			this.keyPasswordTextBox.Name = "keyPasswordTextBox";
			this.keyPasswordTextBox.PasswordChar = '*';
			this.keyPasswordTextBox.SetBounds(170, 330, 160, 22);

			this.okButton.Name = "okButton";
			this.okButton.Text = "OK";
			this.okButton.SetBounds(264, 370, 75, 25);
			this.okButton.Click += new EventHandler(this.okButton_Click);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Text = "Отмена";
			this.cancelButton.DialogResult = DialogResult.Cancel;
			this.cancelButton.SetBounds(345, 370, 75, 25);

			this.AcceptButton = this.okButton;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(432, 407);
			this.Controls.AddRange(new Control[] {
				this.startupCheckBox, this.portLabel, this.portTextBox, this.rootDirLabel, this.rootDirTextBox,
				this.rootDirButton, this.startPageLabel, this.startPageTextBox, this.indexesLabel, this.indexesListBox,
				this.indexTextBox, this.addIndexButton, this.removeIndexButton, this.sslCheckBox, this.sslPortLabel,
				this.sslPortTextBox, this.certificateLabel, this.certificateTextBox, this.certificateButton,
				this.keyPasswordLabel, this.keyPasswordTextBox, this.okButton, this.cancelButton });
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Настройки веб-сервера";
			this.ResumeLayout(false);
		}
	}
}
