using System;
using System.Drawing;
using System.Windows.Forms;

namespace QuaneRen.MP2003.Globals.Forms
{
	/// <summary>
	/// Немодальное уведомление о долгой операции («Загрузка данных...»). <see cref="Init"/>
	/// задаёт текст и отмечает, что уведомление действует; владелец показывает и прячет его
	/// (например, при сворачивании), пока не вызовет <see cref="UnInit"/>.
	/// </summary>
	public class InfoForm : Form
	{
		#region Members

		private readonly Label lblMessage;
		private bool initialized;

		#endregion

		#region Constructor

		public InfoForm()
		{
			FormBorderStyle = FormBorderStyle.FixedSingle;
			ControlBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(320, 70);

			lblMessage = new Label();
			lblMessage.Dock = DockStyle.Fill;
			lblMessage.TextAlign = ContentAlignment.MiddleCenter;
			Controls.Add(lblMessage);
		}

		#endregion

		#region Public properties

		/// <summary>
		/// Действует ли уведомление (между <see cref="Init"/> и <see cref="UnInit"/>).
		/// </summary>
		public bool Initialized
		{
			get { return initialized; }
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Задаёт текст уведомления. Показывает его владелец вызовом Show.
		/// </summary>
		public void Init(string message)
		{
			lblMessage.Text = message;
			initialized = true;
			if (Visible)
				Refresh();
		}

		/// <summary>
		/// Снимает уведомление и прячет окно.
		/// </summary>
		public void UnInit()
		{
			initialized = false;
			Hide();
		}

		#endregion
	}
}
