/*
 * Builds the console window in code and hands its parts to the rest of the program. Plug-in
 * contexts reach the service menu, plug-in tool bar, tab control and panels through the read-only
 * properties. Menu and tool bar clicks go straight to the controller given by SetController, so it
 * must be set before the user can click. On close, any current connection context is destroyed and
 * the tray icon is hidden.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using QuaneRen.MP2003.ProcessingCenter.ManagmentConsole.ApplicationLayer;

namespace QuaneRen.MP2003.ProcessingCenter.ManagmentConsole.MainFormSupport
{
	/// <summary>
	/// Main form of the console: menu and tool bars, division tabs over the division panel,
	/// the plug-in status panel and the status strip.
	/// </summary>
	internal class MainForm : Form
	{
		/// <summary>
		/// Null until SetController is called; each click handler calls through it.
		/// </summary>
		private MainFormController controller;

		private MenuStrip mainMenuStrip;
		private ToolStripMenuItem consoleToolStripMenuItem;
		private ToolStripMenuItem connectToolStripMenuItem;
		/// <summary>
		/// Starts disabled, like its tool bar button; being internal, both can be switched by other
		/// classes of the assembly.
		/// </summary>
		internal ToolStripMenuItem destroyContextToolStripMenuItem;
		private ToolStripMenuItem blockToolStripMenuItem;
		private ToolStripMenuItem settingsToolStripMenuItem;
		private ToolStripMenuItem pluginsToolStripMenuItem;
		private ToolStripMenuItem exitToolStripMenuItem;
		private ToolStripMenuItem serviceToolStripMenuItem;
		private ToolStrip mainToolStrip;
		private ToolStripButton connectToolStripButton;
		internal ToolStripButton destroyContextToolStripButton;
		private ToolStripButton blockToolStripButton;
		private ToolStrip pluginToolStrip;
		private TabControl tabControl;
		private ImageList tabImageList;
		private Panel tabPanel;
		private Panel bottomPanel;
		private StatusStrip statusStrip;
		/// <summary>
		/// The four server and service labels start hidden; being internal, their text and
		/// visibility can be set from outside the form.
		/// </summary>
		internal ToolStripStatusLabel serverAddressStatusLabel;
		internal ToolStripStatusLabel serverAddressValueStatusLabel;
		internal ToolStripStatusLabel serviceTypeStatusLabel;
		internal ToolStripStatusLabel serviceTypeValueStatusLabel;
		private NotifyIcon notifyIcon;

		public MainForm()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Connects the menu and tool bar commands to the controller
		/// </summary>
		public void SetController(MainFormController controller)
		{
			if (controller == null)
				throw new ArgumentNullException("controller");

			this.controller = controller;
		}

		/// <summary>
		/// Tabs of the divisions
		/// </summary>
		public TabControl TabControl
		{
			get { return tabControl; }
		}

		/// <summary>
		/// Panel the current division is shown in
		/// </summary>
		public Panel TabPanel
		{
			get { return tabPanel; }
		}

		/// <summary>
		/// Menu of the plug-in actions
		/// </summary>
		public ToolStripMenuItem ServiceMenuItem
		{
			get { return serviceToolStripMenuItem; }
		}

		/// <summary>
		/// Tool bar of the plug-in actions
		/// </summary>
		public ToolStrip PluginToolStrip
		{
			get { return pluginToolStrip; }
		}

		/// <summary>
		/// Panel of the plug-in status
		/// </summary>
		public Panel StatusPanel
		{
			get { return bottomPanel; }
		}

		/// <summary>
		/// Shows or hides the same panel that StatusPanel returns.
		/// </summary>
		public bool BottomPanelVisibility
		{
			get { return bottomPanel.Visible; }
			set { bottomPanel.Visible = value; }
		}

		public NotifyIcon NotifyIcon
		{
			get { return notifyIcon; }
		}

		private void connect_Click(object sender, EventArgs e)
		{
			controller.Connect();
		}

		private void destroyContext_Click(object sender, EventArgs e)
		{
			controller.DestroyConnectionContext();
		}

		private void block_Click(object sender, EventArgs e)
		{
			controller.BlockApplication();
		}

		private void settings_Click(object sender, EventArgs e)
		{
			controller.SetSettings();
		}

		private void plugins_Click(object sender, EventArgs e)
		{
			controller.SetPlugins();
		}

		private void exit_Click(object sender, EventArgs e)
		{
			controller.CloseApplication();
		}

		/// <summary>
		/// ContextManager is checked for null and for a current context, so closing before any
		/// connection skips the destroy call.
		/// </summary>
		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			// The plug-in stops its monitoring and the connection is released before exit.
			if (ServicesHelper.ContextManager != null && ServicesHelper.ContextManager.CurrentContextExists)
			{
				ServicesHelper.ContextManager.DestroyCurrentContext();
			}
			notifyIcon.Visible = false;
			base.OnFormClosed(e);
		}

		/// <summary>
		/// Controls docked later take the outer edges, so the Fill panel is added first. NotifyIcon
		/// rejects text of 64 characters or more, so a 70-character caption is cut to its first 63.
		/// </summary>
		private void InitializeComponent()
		{
			mainMenuStrip = new MenuStrip();
			consoleToolStripMenuItem = new ToolStripMenuItem();
			connectToolStripMenuItem = new ToolStripMenuItem();
			destroyContextToolStripMenuItem = new ToolStripMenuItem();
			blockToolStripMenuItem = new ToolStripMenuItem();
			settingsToolStripMenuItem = new ToolStripMenuItem();
			pluginsToolStripMenuItem = new ToolStripMenuItem();
			exitToolStripMenuItem = new ToolStripMenuItem();
			serviceToolStripMenuItem = new ToolStripMenuItem();
			mainToolStrip = new ToolStrip();
			connectToolStripButton = new ToolStripButton();
			destroyContextToolStripButton = new ToolStripButton();
			blockToolStripButton = new ToolStripButton();
			pluginToolStrip = new ToolStrip();
			tabControl = new TabControl();
			tabImageList = new ImageList();
			tabPanel = new Panel();
			bottomPanel = new Panel();
			statusStrip = new StatusStrip();
			serverAddressStatusLabel = new ToolStripStatusLabel();
			serverAddressValueStatusLabel = new ToolStripStatusLabel();
			serviceTypeStatusLabel = new ToolStripStatusLabel();
			serviceTypeValueStatusLabel = new ToolStripStatusLabel();
			notifyIcon = new NotifyIcon();

			SuspendLayout();

			// Menu
			connectToolStripMenuItem.Text = "Подключиться...";
			connectToolStripMenuItem.Click += new EventHandler(connect_Click);
			destroyContextToolStripMenuItem.Text = "Закрыть соединение";
			destroyContextToolStripMenuItem.Enabled = false;
			destroyContextToolStripMenuItem.Click += new EventHandler(destroyContext_Click);
			blockToolStripMenuItem.Text = "Заблокировать";
			blockToolStripMenuItem.Click += new EventHandler(block_Click);
			settingsToolStripMenuItem.Text = "Настройки...";
			settingsToolStripMenuItem.Click += new EventHandler(settings_Click);
			pluginsToolStripMenuItem.Text = "Плагины...";
			pluginsToolStripMenuItem.Click += new EventHandler(plugins_Click);
			exitToolStripMenuItem.Text = "Выход";
			exitToolStripMenuItem.Click += new EventHandler(exit_Click);
			consoleToolStripMenuItem.Text = "Консоль";
			consoleToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
				connectToolStripMenuItem, destroyContextToolStripMenuItem, new ToolStripSeparator(),
				blockToolStripMenuItem, settingsToolStripMenuItem, pluginsToolStripMenuItem,
				new ToolStripSeparator(), exitToolStripMenuItem });
			serviceToolStripMenuItem.Text = "Служба";
			mainMenuStrip.Items.AddRange(new ToolStripItem[] { consoleToolStripMenuItem, serviceToolStripMenuItem });
			mainMenuStrip.Dock = DockStyle.Top;

			// Tool bars
			connectToolStripButton.Text = "Подключиться";
			connectToolStripButton.Click += new EventHandler(connect_Click);
			destroyContextToolStripButton.Text = "Закрыть соединение";
			destroyContextToolStripButton.Enabled = false;
			destroyContextToolStripButton.Click += new EventHandler(destroyContext_Click);
			blockToolStripButton.Text = "Заблокировать";
			blockToolStripButton.Click += new EventHandler(block_Click);
			mainToolStrip.Items.AddRange(new ToolStripItem[] {
				connectToolStripButton, destroyContextToolStripButton, new ToolStripSeparator(), blockToolStripButton });
			mainToolStrip.Dock = DockStyle.Top;
			pluginToolStrip.Dock = DockStyle.Top;

			// Division tabs: only the tab headers; the divisions are shown in the panel below
			tabImageList.ImageSize = new Size(16, 16);
			tabImageList.ColorDepth = ColorDepth.Depth32Bit;
			tabControl.ImageList = tabImageList;
			tabControl.Dock = DockStyle.Top;
			tabControl.Height = 26;
			tabPanel.Dock = DockStyle.Fill;

			// Plug-in status
			bottomPanel.Dock = DockStyle.Bottom;
			bottomPanel.Padding = new Padding(3);
			bottomPanel.Height = 26;

			// Status strip
			serverAddressStatusLabel.Text = "Сервер:";
			serverAddressStatusLabel.Visible = false;
			serverAddressValueStatusLabel.Visible = false;
			serviceTypeStatusLabel.Text = "Служба:";
			serviceTypeStatusLabel.Visible = false;
			serviceTypeValueStatusLabel.Visible = false;
			statusStrip.Items.AddRange(new ToolStripItem[] {
				serverAddressStatusLabel, serverAddressValueStatusLabel,
				serviceTypeStatusLabel, serviceTypeValueStatusLabel });

			notifyIcon.Text = CultureStrings.MainFormCaption.Length < 64 ?
				CultureStrings.MainFormCaption : CultureStrings.MainFormCaption.Substring(0, 63);
			notifyIcon.Visible = false;

			// Fill first, then the edges from the inside out
			Controls.Add(tabPanel);
			Controls.Add(tabControl);
			Controls.Add(bottomPanel);
			Controls.Add(pluginToolStrip);
			Controls.Add(mainToolStrip);
			Controls.Add(mainMenuStrip);
			Controls.Add(statusStrip);
			MainMenuStrip = mainMenuStrip;

			Text = CultureStrings.MainFormCaption;
			ClientSize = new Size(900, 600);
			StartPosition = FormStartPosition.CenterScreen;

			ResumeLayout(false);
			PerformLayout();
		}
	}
}
