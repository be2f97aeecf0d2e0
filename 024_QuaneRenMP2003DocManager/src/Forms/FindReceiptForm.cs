/*
 * Runs a modal receipt search and keeps the single chosen receipt in its own data set. The
 * criteria are a system ID, an optional area ID, a receipt number and a date, or a scanned
 * barcode. The ReceiptDate, ReceiptNum and SAreaID setters hide their input and switch that
 * criterion off when given null. Execute resets state and shows the dialog. The Find button, the
 * Enter key and scanner messages all lead to OnFindReceipt, which hides the dialog, runs
 * FindReceipt and then either shows the dialog again to retry or closes it with OK or Cancel.
 */
using System;
using System.Windows.Forms;
using System.Data;

using QuaneRen.MP2003.Globals.OnlineServices;

using QuaneRen.MP2003.DocManager.Enviroment;
using QuaneRen.MP2003.DocManager.Repository;

using QuaneRen.MP2003.Globals.Forms;

using QuaneRen.Globals;
using QuaneRen.Globals.Forms;

using QuaneRen.MP2003.DocManager.Properties;
namespace QuaneRen.MP2003.DocManager.Forms
{
	internal partial class FindReceiptForm : Form
	{
		#region Private members

		/// <summary>
		/// Outcome of one search attempt: OnFindReceipt shows the dialog again on Retry and closes
		/// it on Cancel or Found.
		/// </summary>
		private enum SearchResult
		{
			Found,
			Retry,
			Cancel
		}

		#region Fields

		private ReceiptNumSearchType receiptNumSearchType;
		/// <summary>
		/// Non-null only while ProcessScannerMessage runs; while set, ExecuteReceiptSearch searches
		/// by it and ignores the typed fields.
		/// </summary>
		private string barcode;
		/// <summary>
		/// Replaced with an empty set on every Execute and before each copy in FindReceipt, so
		/// ReceiptDataSet never returns a receipt from an earlier run.
		/// </summary>
		private RefundServiceDataSet foundReceiptDataSet = new RefundServiceDataSet();

		#endregion

		#region Flags

		/// <summary>
		/// Each flag is cleared by its property setter when that setter gets null; ValidateData
		/// then skips the field and the getter returns null.
		/// </summary>
		private bool useSAreaSearch = true;
		private bool useDateSearch = true;
		private bool useReceiptNumSearch = true;

		#endregion

		#endregion

		#region FindReceiptForm

		public FindReceiptForm()
		{
			InitializeComponent();
		}

		#endregion

		#region Public properties

		#region Properties

		#region SystemID

		public int SystemID
			{ 
				// Convert.ToInt32 throws on empty or non-numeric text; ValidateData checks the
				// text before a typed search reads this.
				get {return Convert.ToInt32(ctlSystemID.Text);}
				set {ctlSystemID.Text = value.ToString();}
			}

		#endregion

		#region ReceiptDate

		public DateTime? ReceiptDate
		{
			get
			{
				return useDateSearch ? (DateTime?) ctlReceiptDate.Value : null;
			}
			set
			{
				useDateSearch = value.HasValue;
				lblReceiptDate.Visible = useDateSearch;
				ctlReceiptDate.Visible = useDateSearch;

				if (!value.HasValue)
					return;
				ctlReceiptDate.Value = value.Value;
			}
		}
		#endregion
		
		#region ReceiptNum

		public string ReceiptNum
		{
			get
			{
				// Empty text gives null, the same as a disabled criterion.
				return (!useReceiptNumSearch || ctlReceiptNum.Text.Length == 0) ? null : ctlReceiptNum.Text;
			}
			set
			{
				useReceiptNumSearch = value != null;
				lblReceiptNum.Visible = useReceiptNumSearch;
				ctlReceiptNum.Visible = useReceiptNumSearch;

				if (value == null)
				{
					// Clears the hidden box so no old text remains behind a switched-off
					// criterion.
					ctlReceiptNum.Text = "";
					return;
				}

				ctlReceiptNum.Text = value;

			}
		}
		#endregion
		
		#region SAreaID

		public int? SAreaID
		{
			get
			{
				// An empty box gives null, and non-numeric text would throw here; ValidateData
				// rejects such text before a typed search.
				return (!useSAreaSearch || ctlSAreaID.Text.Length == 0) ? null : (int?) Convert.ToInt32(ctlSAreaID.Text);
			}
			set 
			{

				useSAreaSearch = value.HasValue;
				lblSAreaID.Visible = useSAreaSearch;
				ctlSAreaID.Visible = useSAreaSearch;

				if (!value.HasValue)
				{
					ctlSAreaID.Text = "";
					return;
				}

				ctlSAreaID.Text = value.ToString();
			}
		}
		
		#endregion

		#region ReceiptNumSearchType

		public ReceiptNumSearchType ReceiptNumSearchType
		{
			get
			{
				return receiptNumSearchType;
			}
			set
			{
				receiptNumSearchType = value;
			}
		}
		#endregion

		#region ReceiptDataSet

		public RefundServiceDataSet ReceiptDataSet
		{
			get { return foundReceiptDataSet; }
		}
		#endregion

		#endregion

		#endregion

		#region Public methods

		#region Execute

		public DialogResult Execute()
		{
			barcode = null;
			foundReceiptDataSet = new RefundServiceDataSet();
			
			// The label wording follows the search type, so ReceiptNumSearchType has to be set
			// before Execute is called.
			if (receiptNumSearchType == ReceiptNumSearchType.Fiscal)
				lblReceiptNum.Text = CultureStrings.LblFNum;
			else
				lblReceiptNum.Text = CultureStrings.LblSNum;

            return ShowDialog();
		}

		#endregion

		#endregion

		#region Event handling

		#region EventHandlers

		#region btnFind_Click

		private void btnFind_Click(object sender, EventArgs e)
		{
			OnFindReceipt(true);
		}

		#endregion

		#region OnFindReceipt

		/// <summary>
		/// Trims the three boxes in place, so the property getters later read trimmed text, and
		/// stops at the first failing rule with a warning. The system ID is always checked, the
		/// area ID only when enabled, and the receipt number only when enabled. A Sequenced number
		/// must be numeric, and any number must be non-empty.
		/// </summary>
		private bool ValidateData()
		{
			ctlSystemID.Text = ctlSystemID.Text.Trim();
			ctlSAreaID.Text = ctlSAreaID.Text.Trim();
			ctlReceiptNum.Text = ctlReceiptNum.Text.Trim();

			if (!StringHelper.IsNumeric(ctlSystemID.Text))
			{
				MPMessage.ShowWarning(CultureStrings.InvalidReceiptSystemID);
				return false;
			}

			if (useSAreaSearch && !StringHelper.IsNumeric(ctlSAreaID.Text))
			{
				MPMessage.ShowWarning(CultureStrings.InvalidReceiptSAreaID);
				return false;
			}

			if (useReceiptNumSearch)
			{
				if (receiptNumSearchType == ReceiptNumSearchType.Sequenced && !StringHelper.IsNumeric(ctlReceiptNum.Text))
				{
					MPMessage.ShowWarning(CultureStrings.InvalidReceiptSNumRec);
					return false;
				}

				if (ctlReceiptNum.Text.Length == 0)
				{
					MPMessage.ShowWarning(CultureStrings.ReceiptFNumRecIsEmpty);
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Scanner input passes false because the barcode replaces the typed fields. On Retry the
		/// dialog is shown again with the entered values kept.
		/// </summary>
		private void OnFindReceipt(bool needValidation)
		{
			if (needValidation && !ValidateData())
				return;

			Hide();
	
			SearchResult findResult = FindReceipt();

			if (findResult == SearchResult.Retry)
			{
				Show();
				return;
			}
			
			if (findResult == SearchResult.Cancel)
			{
				DialogResult = DialogResult.Cancel;
				Close();
				return;
			}

			DialogResult = DialogResult.OK;
			Close();
		}

		#endregion

		#region FindReceipt

		/// <summary>
		/// Null from the search has already been warned about and becomes Retry, and zero rows give
		/// a not-found note and Retry. Several headers, for example three, open ReceiptListForm,
		/// whose Retry or Cancel is passed straight through. A single header is taken directly. Any
		/// exception is logged, shown, and also becomes Retry.
		/// </summary>
		private SearchResult FindReceipt()
		{
			try
			{

				RefundServiceDataSet findReceiptDataSet = ExecuteReceiptSearch();

				if (findReceiptDataSet == null)
					return SearchResult.Retry;
				
				if (findReceiptDataSet.ReceiptHeader.Rows.Count == 0)
				{
					MPMessage.ShowInfo(CultureStrings.ReceiptNotFound);
					return SearchResult.Retry;
				}

				RefundServiceDataSet.ReceiptHeaderRow receiptHeader = null;

				if (findReceiptDataSet.ReceiptHeader.Rows.Count > 1)
				{
					ReceiptListForm receiptListForm = new ReceiptListForm();
					DialogResult result = receiptListForm.Execute(findReceiptDataSet.ReceiptHeader);

					if (result == DialogResult.Retry)
						return SearchResult.Retry;

					if (result == DialogResult.Cancel)
						return SearchResult.Cancel;

					receiptHeader = receiptListForm.ReceiptHeader;
				}
				else
				{
					receiptHeader = (RefundServiceDataSet.ReceiptHeaderRow) findReceiptDataSet.ReceiptHeader.Rows[0];
				}

				RefundServiceDataSet.ReceiptHeaderRow foundReceiptHeaderRow;

				foundReceiptDataSet = new RefundServiceDataSet();
	
				foundReceiptHeaderRow = foundReceiptDataSet.ReceiptHeader.NewReceiptHeaderRow();
				
				// Copies by the target table's column names, so each must exist in the source row;
				// a missing one throws and ends in Retry.
				foreach (DataColumn column in foundReceiptDataSet.ReceiptHeader.Columns)
					foundReceiptHeaderRow[column.ColumnName] = receiptHeader[column.ColumnName];

				foundReceiptDataSet.ReceiptHeader.Rows.Add(foundReceiptHeaderRow);

				// Copies only the payment and position rows that belong to the chosen header, so
				// other headers' child rows are left out.
				foreach (DataRow receiptPaymentRow in receiptHeader.GetReceiptPaymentRows())
				{
					RefundServiceDataSet.ReceiptPaymentRow foundReceiptPaymentRow;
					
					foundReceiptPaymentRow = foundReceiptDataSet.ReceiptPayment.NewReceiptPaymentRow();

					foreach (DataColumn column in foundReceiptDataSet.ReceiptPayment.Columns)
						foundReceiptPaymentRow[column.ColumnName] = receiptPaymentRow[column.ColumnName];

					foundReceiptDataSet.ReceiptPayment.Rows.Add(foundReceiptPaymentRow);

				}
				
				foreach (DataRow receiptPositionRow in receiptHeader.GetReceiptPositionRows())
				{
					RefundServiceDataSet.ReceiptPositionRow foundReceiptPositionRow;
					foundReceiptPositionRow = foundReceiptDataSet.ReceiptPosition.NewReceiptPositionRow();

					foreach (DataColumn column in foundReceiptDataSet.ReceiptPosition.Columns)
						foundReceiptPositionRow[column.ColumnName] = receiptPositionRow[column.ColumnName];

					foundReceiptDataSet.ReceiptPosition.Rows.Add(foundReceiptPositionRow);
				}
				return SearchResult.Found;
			}
			catch (Exception exception)
			{
				Log.Write(exception, null);
				MPMessage.ShowErrorEx(CultureStrings.ReceiptSearchError, exception);
			}

			return SearchResult.Retry;
		}

		#endregion

		#region SearchReceipt

		/// <summary>
		/// A barcode takes priority over the typed criteria. A failed query shows the progress
		/// form's ErrorMessage and returns null.
		/// </summary>
		private RefundServiceDataSet ExecuteReceiptSearch()
		{
			ReceiptSearchProgressForm progressForm = new ReceiptSearchProgressForm();
			
			bool queryResult;
			if (barcode != null)
				queryResult = progressForm.Execute(barcode);
			else
				queryResult = progressForm.Execute(SystemID, SAreaID, ReceiptNum, ReceiptNumSearchType, ReceiptDate);


			if (!queryResult)
			{
				MPMessage.ShowWarning(progressForm.ErrorMessage);
				return null;
			}

			return progressForm.ReceiptDataSet;
		}

		#endregion

		#region FindReceiptForm_KeyDown

		/// <summary>
		/// KeyPreview is set on the form, so Enter starts a search from any focused control.
		/// </summary>
		private void FindReceiptForm_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Enter)
				OnFindReceipt(true);
		}
		#endregion

		#endregion

		#region Scanner support

		private delegate void ScannerMessageEventHandler(InputDeviceManagerEventArgs args);

		/// <summary>
		/// BeginInvoke queues the work on the thread that owns the form's handle and returns
		/// without waiting.
		/// </summary>
		private void OnScannerMessage(object sender, InputDeviceManagerEventArgs args)
		{
			BeginInvoke(new ScannerMessageEventHandler(ProcessScannerMessage), args);
		}

		
		private void RegisterDeviceEvents()
		{
			InputDeviceManagerBase deviceManager = EnviromentFactory.GetDeviceManager();
			deviceManager.ArticleMessage += OnScannerMessage;
		}

		private void UnRegisterDeviceEvents()
		{
			InputDeviceManagerBase deviceManager = EnviromentFactory.GetDeviceManager();
			deviceManager.ArticleMessage -= OnScannerMessage;
		}

		/// <summary>
		/// Subscribes on load and unsubscribes in FormClosed, so scans reach the form only while it
		/// is open.
		/// </summary>
		private void FindReceiptForm_Load(object sender, EventArgs e)
		{
			RegisterDeviceEvents();
		}

		private void FindReceiptForm_FormClosed(object sender, FormClosedEventArgs e)
		{
			UnRegisterDeviceEvents();			
		}

		#region ProcessScannerMessage

		/// <summary>
		/// Synchronized locks on this instance for the whole call. Unsubscribing first stops
		/// further scans from arriving during the search. The finally block clears barcode, so
		/// later button or Enter searches use the typed fields, and subscribes again.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		private void ProcessScannerMessage(InputDeviceManagerEventArgs args)
		{
			try
			{
				UnRegisterDeviceEvents();

				barcode = args.Message;

				OnFindReceipt(false);
			}
			catch (Exception exception)
			{
				Log.Write(exception, this);
				MPMessage.ShowErrorEx(CultureStrings.UnknownError, exception);
			}
			finally
			{
				barcode = null;
				RegisterDeviceEvents();
			}

		}
		#endregion

		#endregion
		#endregion
	}
}
