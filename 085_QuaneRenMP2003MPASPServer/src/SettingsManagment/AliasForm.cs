/*
 * Dialog that edits one web application alias in place. The constructor copies the alias into the
 * text boxes, and OK runs Check, after which Accept copies the trimmed values back. The alias
 * object is written only when every check passes, so a rejected dialog leaves it as it was. Cancel
 * closes the dialog through its DialogResult and never touches the alias.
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
	/// Веб-приложение (алиас) сервера. По OK поля проверяются и записываются в переданный алиас;
	/// уникальность имени проверяет <see cref="AliasController"/>.
	/// </summary>
	internal class AliasForm : Form
	{
		private Alias alias;
		private IShellInterface shellInterface;
		private Label nameLabel;
		internal TextBox nameTextBox;
		private Label pathLabel;
		internal TextBox pathTextBox;
		private Button browseButton;
		private Label startupFileLabel;
		internal TextBox startupFileTextBox;
		private Label notFoundLabel;
		internal TextBox notFoundTextBox;
		private Label descriptionLabel;
		internal TextBox descriptionTextBox;
		internal CheckBox enabledCheckBox;
		private Button okButton;
		private Button cancelButton;

		public AliasForm(Alias alias, IShellInterface shellInterface)
		{
			if (alias == null)
			{
				throw new ArgumentNullException("alias");
			}
			this.alias = alias;
			this.shellInterface = shellInterface;
			InitializeComponent();

			nameTextBox.Text = alias.Name;
			pathTextBox.Text = alias.Path;
			startupFileTextBox.Text = alias.StartupFile;
			notFoundTextBox.Text = alias.NotFoundPagePath;
			descriptionTextBox.Text = alias.Description;
			enabledCheckBox.Checked = alias.Enabled;
		}

		/// <summary>
		/// Проверка полей
		/// </summary>
		/// <returns>Текст ошибки или null, если все заполнено верно</returns>
		internal string Check()
		{
			string name = nameTextBox.Text.Trim();
			// A name that is blank after trimming, or that holds a slash or backslash, is
			// rejected. For example, "shop" passes while "shop/admin" fails.
			if (name.Length == 0 || name.IndexOfAny(new char[] { '/', '\\' }) >= 0)
			{
				return CultureStrings.VirDirNotObtain;
			}
			if (pathTextBox.Text.Trim().Length == 0)
			{
				return CultureStrings.RootDirNotObtain;
			}
			string startupFile = startupFileTextBox.Text.Trim();
			// The startup file may be empty, but if it is given it needs an extension.
			// "default.aspx" passes; "default" gives an empty extension and fails.
			if (startupFile.Length > 0 && Path.GetExtension(startupFile).Length == 0)
			{
				return CultureStrings.FileExtNotObtain;
			}
			return null;
		}

		/// <summary>
		/// Проверяет поля и записывает их в алиас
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
			// This is reached only after Check returned null, so the fields written below already
			// meet its rules. The 404 page field is not validated.
			alias.Name = nameTextBox.Text.Trim();
			alias.Path = pathTextBox.Text.Trim();
			alias.StartupFile = startupFileTextBox.Text.Trim();
			alias.NotFoundPagePath = notFoundTextBox.Text.Trim();
			// The description is stored without trimming, unlike the other text fields.
			alias.Description = descriptionTextBox.Text;
			alias.Enabled = enabledCheckBox.Checked;
			return true;
		}

		private void okButton_Click(object sender, EventArgs e)
		{
			if (Accept())
			{
				// DialogResult is set only on success, so after a warning the form stays open for
				// correction.
				DialogResult = DialogResult.OK;
			}
		}

		private void browseButton_Click(object sender, EventArgs e)
		{
			using (FolderBrowserDialog dialog = new FolderBrowserDialog())
			{
				dialog.SelectedPath = pathTextBox.Text;
				if (dialog.ShowDialog(this) == DialogResult.OK)
				{
					pathTextBox.Text = dialog.SelectedPath;
				}
			}
		}

		private void InitializeComponent()
		{
			this.nameLabel = new Label();
			this.nameTextBox = new TextBox();
			this.pathLabel = new Label();
			this.pathTextBox = new TextBox();
			this.browseButton = new Button();
			this.startupFileLabel = new Label();
			this.startupFileTextBox = new TextBox();
			this.notFoundLabel = new Label();
			this.notFoundTextBox = new TextBox();
			this.descriptionLabel = new Label();
			this.descriptionTextBox = new TextBox();
			this.enabledCheckBox = new CheckBox();
			this.okButton = new Button();
			this.cancelButton = new Button();
			this.SuspendLayout();

			this.nameLabel.Text = "Имя (виртуальный каталог):";
			this.nameLabel.SetBounds(12, 15, 170, 20);
			this.nameTextBox.Name = "nameTextBox";
			this.nameTextBox.SetBounds(190, 12, 250, 22);

			this.pathLabel.Text = "Каталог приложения:";
			this.pathLabel.SetBounds(12, 45, 170, 20);
			this.pathTextBox.Name = "pathTextBox";
			this.pathTextBox.SetBounds(190, 42, 220, 22);
			this.browseButton.Text = "...";
			this.browseButton.SetBounds(414, 41, 26, 24);
			this.browseButton.Click += new EventHandler(this.browseButton_Click);

			this.startupFileLabel.Text = "Стартовая страница:";
			this.startupFileLabel.SetBounds(12, 75, 170, 20);
			this.startupFileTextBox.Name = "startupFileTextBox";
			this.startupFileTextBox.SetBounds(190, 72, 250, 22);

			this.notFoundLabel.Text = "Страница ошибки 404:";
			this.notFoundLabel.SetBounds(12, 105, 170, 20);
			this.notFoundTextBox.Name = "notFoundTextBox";
			this.notFoundTextBox.SetBounds(190, 102, 250, 22);

			this.descriptionLabel.Text = "Описание:";
			this.descriptionLabel.SetBounds(12, 135, 170, 20);
			this.descriptionTextBox.Name = "descriptionTextBox";
			this.descriptionTextBox.SetBounds(190, 132, 250, 22);

			this.enabledCheckBox.Name = "enabledCheckBox";
			this.enabledCheckBox.Text = "Приложение включено";
			this.enabledCheckBox.SetBounds(190, 162, 250, 22);

			this.okButton.Name = "okButton";
			this.okButton.Text = "OK";
			this.okButton.SetBounds(284, 196, 75, 25);
			this.okButton.Click += new EventHandler(this.okButton_Click);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Text = "Отмена";
			this.cancelButton.DialogResult = DialogResult.Cancel;
			this.cancelButton.SetBounds(365, 196, 75, 25);

			this.AcceptButton = this.okButton;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(452, 233);
			this.Controls.AddRange(new Control[] {
				this.nameLabel, this.nameTextBox, this.pathLabel, this.pathTextBox, this.browseButton,
				this.startupFileLabel, this.startupFileTextBox, this.notFoundLabel, this.notFoundTextBox,
				this.descriptionLabel, this.descriptionTextBox, this.enabledCheckBox, this.okButton, this.cancelButton });
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Веб-приложение";
			this.ResumeLayout(false);
		}
	}
}
