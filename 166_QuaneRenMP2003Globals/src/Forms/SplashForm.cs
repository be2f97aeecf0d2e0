using System;
using System.Drawing;
using System.Windows.Forms;

namespace QuaneRen.MP2003.Globals.Forms
{
	/// <summary>
	/// Заставка, которая показывается на время запуска приложения: название программы и строка
	/// состояния. Пока заставка на экране, она запоминает последнюю нажатую клавишу
	/// (<see cref="PressedChar"/>), по которой приложение может, например, открыть настройки.
	/// </summary>
	public class SplashForm : Form
	{
		#region Members

		private readonly Label lblAppName;
		private readonly Label lblStatus;
		private char pressedChar;

		#endregion

		#region Constructor

		public SplashForm()
		{
			FormBorderStyle = FormBorderStyle.FixedSingle;
			ControlBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterScreen;
			TopMost = true;
			KeyPreview = true;
			ClientSize = new Size(400, 120);

			lblAppName = new Label();
			lblAppName.Dock = DockStyle.Fill;
			lblAppName.TextAlign = ContentAlignment.MiddleCenter;
			lblAppName.Font = new Font(Font.FontFamily, 14F, FontStyle.Bold);

			lblStatus = new Label();
			lblStatus.Dock = DockStyle.Bottom;
			lblStatus.Height = 30;
			lblStatus.TextAlign = ContentAlignment.MiddleCenter;

			Controls.Add(lblAppName);
			Controls.Add(lblStatus);
		}

		#endregion

		#region Public properties

		/// <summary>
		/// Строка состояния запуска; заставка перерисовывается сразу, не дожидаясь цикла
		/// сообщений.
		/// </summary>
		public string StatusText
		{
			get { return lblStatus.Text; }
			set
			{
				lblStatus.Text = value;
				if (Visible)
					Refresh();
			}
		}

		/// <summary>
		/// Последняя клавиша, нажатая пока заставка была активна; '\0', если ничего не нажимали.
		/// </summary>
		public char PressedChar
		{
			get { return pressedChar; }
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Показывает заставку без заголовка программы.
		/// </summary>
		public void Execute()
		{
			Execute(string.Empty);
		}

		/// <summary>
		/// Показывает заставку (немодально) с названием программы appName и сразу отрисовывает
		/// её: вызывающий код продолжает загрузку.
		/// </summary>
		public void Execute(string appName)
		{
			lblAppName.Text = appName;
			Text = appName;
			pressedChar = '\0';
			Show();
			Refresh();
		}

		#endregion

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			pressedChar = e.KeyChar;
			base.OnKeyPress(e);
		}
	}
}
