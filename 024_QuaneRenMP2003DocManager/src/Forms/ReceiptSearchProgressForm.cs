/*
 * Modal waiting dialog that runs one receipt search on a BackgroundWorker and closes itself when
 * the search ends. Each Execute overload wraps a repository query in a SearchMethod. Run stores
 * it, clears the last result and error, and shows the dialog. OnShown starts the worker, whose
 * completion handler records the data set or an error message and closes the form. Execute returns
 * true only when no error message was set, and ReceiptDataSet then holds the result.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using QuaneRen.Globals;
using QuaneRen.MP2003.Globals.OnlineServices;
using QuaneRen.MP2003.DocManager.Enviroment;
using QuaneRen.MP2003.DocManager.Repository;

namespace QuaneRen.MP2003.DocManager.Forms
{
	/// <summary>
	/// Окно ожидания поиска чеков: поиск идёт в фоне, окно закрывается по его окончании.
	/// </summary>
	internal class ReceiptSearchProgressForm : Form
	{
		private delegate RefundServiceDataSet SearchMethod();

		private readonly ReceiptRepository repository;
		private SearchMethod search;
		private RefundServiceDataSet receiptDataSet;
		private string errorMessage;

		public ReceiptSearchProgressForm()
			: this(new ReceiptRepository())
		{
		}

		public ReceiptSearchProgressForm(ReceiptRepository repository)
		{
			this.repository = repository;

			Text = "Поиск чека";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterScreen;
			// There is no close button in the title bar; OnSearchCompleted closes the form.
			ControlBox = false;
			ShowInTaskbar = false;
			ClientSize = new Size(320, 70);

			Label label = new Label();
			label.Text = "Идёт поиск чека на сервере данных...";
			label.Location = new Point(12, 10);
			label.Size = new Size(296, 20);
			Controls.Add(label);

			ProgressBar progressBar = new ProgressBar();
			progressBar.Style = ProgressBarStyle.Marquee;
			progressBar.Location = new Point(12, 36);
			progressBar.Size = new Size(296, 20);
			Controls.Add(progressBar);
		}

		public RefundServiceDataSet ReceiptDataSet
		{
			get { return receiptDataSet; }
		}

		public string ErrorMessage
		{
			get { return errorMessage; }
		}

		/// <summary>
		/// Поиск по штрихкоду чека.
		/// </summary>
		public bool Execute(string barcode)
		{
			// The barcode is captured by the delegate and read later on the worker thread.
			return Run(delegate { return repository.FindReceipts(barcode); });
		}

		/// <summary>
		/// Поиск по номеру кассы и (если заданы) торговой точке, номеру чека и дате.
		/// </summary>
		public bool Execute(int systemID, int? sareaID, string receiptNum, ReceiptNumSearchType searchType, DateTime? receiptDate)
		{
			return Run(delegate { return repository.FindReceipts(systemID, sareaID, receiptNum, searchType, receiptDate); });
		}

		private bool Run(SearchMethod method)
		{
			search = method;
			receiptDataSet = null;
			errorMessage = null;
			ShowDialog();
			// Worker exceptions and a null data set both set errorMessage, so false covers either
			// failure.
			return errorMessage == null;
		}

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);

			// The worker starts only after the dialog is shown, so the Close in the completion
			// handler acts on a visible form.
			BackgroundWorker worker = new BackgroundWorker();
			// Runs off the UI thread; an exception from search arrives in e.Error instead of
			// propagating.
			worker.DoWork += delegate(object sender, DoWorkEventArgs args) { args.Result = search(); };
			worker.RunWorkerCompleted += OnSearchCompleted;
			worker.RunWorkerAsync();
		}

		private void OnSearchCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			if (e.Error != null)
			{
				Log.Write(e.Error, this);
				errorMessage = e.Error.Message;
			}
			else
			{
				receiptDataSet = (RefundServiceDataSet)e.Result;
				// A search that succeeds but returns null is treated as a failure with its own
				// message.
				if (receiptDataSet == null)
					errorMessage = "Сервер данных не вернул данные чека.";
			}
			Close();
		}
	}
}
