/*
 * Reconnects to the database on a background thread, while the calling thread can wait in a modal
 * dialog. Execute sets the flags, starts the worker and, unless silent, shows the dialog.
 * Reconnect tries Close then Open until one attempt works, reports each failure to the label, and
 * on exit clears isRunning and closes the dialog. The Cancel button only sets isCanceled, which
 * the loop checks before each attempt.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

using QuaneRen.Globals;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.ScaleManager
{
	/// <summary>
	/// Восстановление связи с локальной базой в фоне: соединение закрывается и открывается снова
	/// (с параметрами файла настроек), пока это не удастся или не кончатся попытки. Без silent
	/// окно показывает ход попыток и позволяет прекратить их.
	/// </summary>
	public class ReconnectForm : System.Windows.Forms.Form
	{
		/// <summary>Пауза между попытками, мс</summary>
		public static readonly int RetryTimeout = 5000;

		private System.Windows.Forms.Label infoLabel;
		private System.Windows.Forms.Button btnCancel;
		private Thread reconnectThread;
		/// <summary>
		/// Volatile because the worker clears it and the UI thread reads it.
		/// </summary>
		private volatile bool isRunning;
		/// <summary>
		/// Checked only between attempts, so a cancel takes effect after the current Open or pause
		/// ends.
		/// </summary>
		private volatile bool isCanceled;

		public ReconnectForm()
		{
			InitializeComponent();
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.infoLabel = new System.Windows.Forms.Label();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			this.infoLabel.Location = new System.Drawing.Point(8, 8);
			this.infoLabel.Name = "infoLabel";
			this.infoLabel.Size = new System.Drawing.Size(304, 40);
			this.infoLabel.Text = "Восстановление связи с базой данных...";
			this.btnCancel.Location = new System.Drawing.Point(232, 56);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(80, 24);
			this.btnCancel.Text = "Прекратить";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			this.ClientSize = new System.Drawing.Size(320, 88);
			this.ControlBox = false;
			this.Controls.Add(this.infoLabel);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "ReconnectForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Связь с базой данных";
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Идет ли восстановление связи.
		/// </summary>
		public bool IsRunning
		{
			get { return isRunning; }
		}

		/// <summary>
		/// Начать восстановление связи с базой dataBase: attempts попыток (0 - пока не удастся),
		/// silent - без окна.
		/// </summary>
		public void Execute(IMPDataBase dataBase, int attempts, Form owner, bool silent)
		{
			// A call while a worker is running returns at once and ignores its arguments.
			if (isRunning)
				return;
			isRunning = true;
			isCanceled = false;
			reconnectThread = new Thread(delegate() { Reconnect(dataBase, attempts, owner, silent); });
			reconnectThread.IsBackground = true;
			reconnectThread.Name = "ReconnectLocalDB";
			reconnectThread.Start();
			// ShowDialog blocks until CloseDialog sets DialogResult. When silent is set or there
			// is no owner, Execute returns at once.
			if (!silent && owner != null)
				ShowDialog(owner);
		}

		private void Reconnect(IMPDataBase dataBase, int attempts, Form owner, bool silent)
		{
			try
			{
				// Example: attempts = 3 makes tries 1, 2 and 3 with a 5000 ms pause after each
				// failure; attempts = 0 keeps trying until success or cancel.
				for (int attempt = 1; !isCanceled && (attempts == 0 || attempt <= attempts); attempt++)
				{
					try
					{
						lock (dataBase)
						{
							// Errors from Close are swallowed, so only the result of Open decides
							// whether the attempt succeeded.
							try
							{
								dataBase.Close();
							}
							catch (Exception)
							{
							}
							dataBase.Open(null, false, false);
						}
						Log.Write(CultureStrings.LocalDBReconnected, Log.MessageType.Information,
							MPLogInfoHolder.GetLogInfo(LogEventCodes.ScaleManager.ErrorInLogControl));
						// The return still runs the finally block, so isRunning is cleared and the
						// dialog closes on success too.
						return;
					}
					catch (Exception ex)
					{
						SetInfo(string.Format(CultureStrings.LocalDBReconnectError, attempt, ex.Message), silent);
					}
					Thread.Sleep(RetryTimeout);
				}
			}
			finally
			{
				isRunning = false;
				if (!silent)
					CloseDialog();
			}
		}

		private void SetInfo(string text, bool silent)
		{
			if (silent || !IsHandleCreated)
				return;
			// BeginInvoke runs the label update on the UI thread, because the worker must not
			// touch controls directly.
			BeginInvoke(new MethodInvoker(delegate { infoLabel.Text = text; }));
		}

		private void CloseDialog()
		{
			if (!IsHandleCreated)
				return;
			BeginInvoke(new MethodInvoker(delegate { DialogResult = DialogResult.OK; }));
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			isCanceled = true;
			btnCancel.Enabled = false;
		}
	}
}
