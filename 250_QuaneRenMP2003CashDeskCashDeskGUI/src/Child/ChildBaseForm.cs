using System;
using System.Drawing;
using System.Windows.Forms;
using QuaneRen.MP2003.CashDesk.CashDeskSys;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;

namespace QuaneRen.MP2003.CashDesk.CashDeskGUI
{
	/// <summary>
	/// Откуда открыта дочерняя форма: окно кассы, над которым она показывается.
	/// </summary>
	public class ChildInfo
	{
		public ChildInfo(Form owner)
		{
			Owner = owner;
		}

		public Form Owner { get; private set; }
	}

	/// <summary>
	/// Дочерняя форма окна кассы (меню отчётов, команды терминала ...): заголовок с иконкой,
	/// информационная и нижняя панели. ChildShow показывает её над окном ChildInfo (сначала
	/// ChildShowed - форма настраивает кнопки и клавиши), ChildHide - скрывает.
	/// </summary>
	public class ChildBaseForm : CashDeskBaseForm
	{
		public delegate void ChildShowedEventHandler(object sender, EventArgs e);

		/// <summary>Форма показывается (перед показом).</summary>
		public event ChildShowedEventHandler ChildShowed;

		protected Panel captionPanel;
		protected PictureBox formIcon;
		protected Label captionLabel;
		protected Panel topButtonPanel;
		protected Panel rightIndentPanel;
		protected Panel infoPanel;
		protected Panel bottomPanel;

		protected DeviceManager deviceManager;
		protected CashDeskDomainService domainService;

		private ChildInfo childInfo;

		public ChildBaseForm()
		{
			captionPanel = new Panel();
			formIcon = new PictureBox();
			captionLabel = new Label();
			topButtonPanel = new Panel();
			rightIndentPanel = new Panel();
			infoPanel = new Panel();
			bottomPanel = new Panel();
			((System.ComponentModel.ISupportInitialize)(formIcon)).BeginInit();
			captionPanel.SuspendLayout();
			SuspendLayout();

			formIcon.Dock = DockStyle.Left;
			formIcon.Width = 32;
			topButtonPanel.Dock = DockStyle.Right;
			topButtonPanel.Width = 0;
			rightIndentPanel.Dock = DockStyle.Right;
			rightIndentPanel.Width = 0;
			captionLabel.Dock = DockStyle.Fill;
			captionLabel.TextAlign = ContentAlignment.MiddleLeft;
			captionLabel.Font = new Font(Font.FontFamily, 12f, FontStyle.Bold);
			captionPanel.Controls.Add(captionLabel);
			captionPanel.Controls.Add(formIcon);
			captionPanel.Controls.Add(topButtonPanel);
			captionPanel.Controls.Add(rightIndentPanel);
			captionPanel.Dock = DockStyle.Top;
			captionPanel.Height = 36;
			infoPanel.Dock = DockStyle.Top;
			infoPanel.Height = 8;
			bottomPanel.Dock = DockStyle.Bottom;
			bottomPanel.Height = 8;
			Controls.Add(bottomPanel);
			Controls.Add(infoPanel);
			Controls.Add(captionPanel);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			ShowInTaskbar = false;

			((System.ComponentModel.ISupportInitialize)(formIcon)).EndInit();
			captionPanel.ResumeLayout(false);
			ResumeLayout(false);

			deviceManager = DeviceManager.GetUniqueInstance();
			domainService = CashDeskDomainService.GetUniqueInstance();
		}

		/// <summary>Откуда форма открыта (null - не открыта).</summary>
		public ChildInfo ChildInfo
		{
			get { return childInfo; }
		}

		/// <summary>
		/// Показывает форму над окном info.Owner; команды формы - её быстрые клавиши.
		/// </summary>
		public void ChildShow(ChildInfo info)
		{
			childInfo = info;
			// меню (100) открывает свои формы с ChildInfo окна кассы: после них активно снова меню
			opener = shown != null && shown != this && shown.Visible ? shown : null;
			shown = this;
			if (string.IsNullOrEmpty(captionLabel.Text))
			{
				captionLabel.Text = Text;
			}
			ChildShowedEventHandler handler = ChildShowed;
			if (handler != null)
			{
				handler(this, EventArgs.Empty);
			}
			if (info != null && info.Owner != null && info.Owner != this)
			{
				Show(info.Owner);
			}
			else
			{
				Show();
			}
		}

		/// <summary>Скрывает форму; окно, открывшее её, снова активно.</summary>
		public void ChildHide()
		{
			Hide();
			if (shown == this)
			{
				shown = opener;
			}
			// без оконного менеджера (Mono) Activate() не переводит клавиатуру: её переводит Focus()
			if (opener != null && !opener.IsDisposed && opener.Visible)
			{
				opener.Activate();
				opener.Focus();
			}
			else if (childInfo != null && childInfo.Owner != null && !childInfo.Owner.IsDisposed)
			{
				childInfo.Owner.Activate();
				childInfo.Owner.Focus();
			}
		}

		/// <summary>Последняя показанная дочерняя форма и та, что была показана до этой (её открывшая).</summary>
		private static ChildBaseForm shown;
		private ChildBaseForm opener;
	}
}
