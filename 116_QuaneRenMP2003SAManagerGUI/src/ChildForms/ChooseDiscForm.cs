/*
 * Shows a modal picker listing the not-deleted client discounts of the current shop and returns
 * the ones the user selects as an id-to-name list. The constructor takes its data from the domain
 * chain and subscribes to the domain's progress and source-finished events. On Load, loading
 * starts through an asynchronous delegate call while a splash shows progress. The finished event
 * is marshalled back to the UI thread, which binds the grid. Choosing by button or double-click
 * copies the selected rows into discountClientsInfo and closes the dialog. Closing removes the
 * handlers and clears the main domain.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

using QuaneRen.MP2003.SAManager.GUI;
using QuaneRen.MP2003.SAManager.Domain;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms
{
  public partial class ChooseDiscForm : Form
  {
      /// <summary>
      /// Returned by ChooseDiscountClients; it starts empty, so a cancelled dialog yields an empty
      /// list rather than null.
      /// </summary>
      private SortedList<int, string> discountClientsInfo;
      #region Источники информации

      /// <summary>
      /// The domains form a chain: the discount-client domain is taken from mainDomain and the show
      /// domain from that one, as the constructor does.
      /// </summary>
      private IChooseDiscountClientFormDomain mainDomain;
      private IChooseDiscountClientFormDiscountClientDomain discountClientDomain;
      private IChooseDiscountClientFormShowDiscountClientDomain showDiscountClientDomain;

      #endregion

      /// <summary>
      /// A progress window is kept visible while loading runs, and its text follows the domain's
      /// progress messages.
      /// </summary>
      private Splash splash;

      #region Конструкторы

      public ChooseDiscForm(IChooseDiscountClientFormDomain mainDomain)
      {
          InitializeComponent();

          discountClientsInfo = new SortedList<int, string>();

          this.mainDomain = mainDomain;
          discountClientDomain = mainDomain.IDiscountClientDomain;

          // These subscriptions are undone in the FormClosing handler; while they stay, the domain
          // holds references to this form.
          discountClientDomain.NeedToUpdateDBOperationInformation +=
              new InfoEventHandler(discountClientDomain_NeedToUpdateDBOperationInformation);
          discountClientDomain.SourceUpdatingWasFinished +=
              new MethodInvoker(discountClientDomain_SourceUpdatingWasFinished);

          showDiscountClientDomain = discountClientDomain.IShowDomain;

          splash = new Splash(this);
      }

      #endregion

      #region Другие методы

      /// <summary>
      /// обработать окончание обновления источника данных скидок по клиентам
      /// </summary>
      private void ProcessEndingUpdatingDiscountClientSource()
      {
          // Styling is applied only once data has arrived. The designer-made columns are then tied
          // to the source's column names, so binding the DataTable fills the Id and name columns.
          dgvDiscountArt.RowTemplate.Height = 18;
          dgvDiscountArt.RowsDefaultCellStyle.SelectionBackColor = Consts.DataGridRowColor;

          dgvDiscountArt.Columns[DiscountClientIdColumn.Name].DataPropertyName =
              showDiscountClientDomain.DiscIdColumnName;
          dgvDiscountArt.Columns[DiscountClientNameColumn.Name].DataPropertyName =
              showDiscountClientDomain.DisckNameColumnName;

          DataTable dt = showDiscountClientDomain.Source;
          dgvDiscountArt.DataSource = dt;

          // An empty table leaves nothing to choose, so the choose button is disabled.
          okButton.Enabled = (dt.Rows.Count != 0);
      }

      #endregion

      /// <summary>
      /// загрузить данные
      /// </summary>
      private void LoadData()
      {
          // BeginInvoke runs _LoadData on a thread-pool thread so the form can show while loading
          // goes on. The data comes back through SourceUpdatingWasFinished, not from this call.
          MethodInvoker md = new MethodInvoker(_LoadData);
          md.BeginInvoke(null, null);
      }

      /// <summary>
      /// загрузить данные
      /// </summary>
      private void _LoadData()
      {
          try
          {
              splash.Show();

              // The shop number from the application profile limits the loaded discounts to that
              // shop.
              int shopNumber = SAManagerProfile.GetInstance().Numbers[ApplicationNumbers.shopNumber];
              showDiscountClientDomain.LoadNotDeletedData(shopNumber);
          }
          catch (Exception exc)
          {
              splash.Hide();

              // Errors are shown and logged here because this method runs through BeginInvoke, and
              // no EndInvoke is ever called to observe them.
              SAMessage.ShowAndLogApplicationError(this, exc);
          }
          finally
          {
              splash.Hide();
          }
      }

      public SortedList<int, string> ChooseDiscountClients()
      {
          // Blocks until the dialog closes, then returns whatever the last choose action stored.
          ShowDialog();
          return discountClientsInfo;
      }

      /// <summary>
      /// получить информацию по выбранным скидкам
      /// </summary>
      private SortedList<int, string> GetSelectedDiscountClientInfo()
      {
          // Reads the selected rows. If no row is selected the list is empty. For example,
          // selected ids 7 and 3 come out ordered 3, 7. Add throws if two selected rows share an
          // id.
          DataGridViewSelectedRowCollection rows = dgvDiscountArt.SelectedRows;
          int count = rows.Count;
          SortedList<int, string> result = new SortedList<int, string>();

          for (int i = 0; i < count; i++)
          {
              DataGridViewRow r = rows[i];
              int discount_client_id = (int)r.Cells[DiscountClientIdColumn.Name].Value;
              string discount_client_name = (string)r.Cells[DiscountClientNameColumn.Name].Value;

              result.Add(discount_client_id, discount_client_name);
          }

          return result;
      }

      #region Свойства

      /// <summary>
      /// можно ли выбирать по несколько скидок
      /// </summary>
      public bool MultiSelect
      {
          get
          {
              // Passes straight through to the grid; set it before calling ChooseDiscountClients
              // to allow picking several discounts.
              return dgvDiscountArt.MultiSelect;
          }
          set
          {
              dgvDiscountArt.MultiSelect = value;
          }
      }

      #endregion

      #region Обработчики событий

      /// <summary>
      /// нажата кнопка выбора
      /// </summary>
      private void okButton_Click(object sender, EventArgs e)
      {
          discountClientsInfo = GetSelectedDiscountClientInfo();
          // Setting the form's DialogResult closes the modal dialog and lets ChooseDiscountClients
          // return.
          DialogResult = DialogResult.OK;
      }

      /// <summary>
      /// нажата кнопка отмены
      /// </summary>
      private void btnCancel_Click(object sender, EventArgs e)
      {
          DialogResult = DialogResult.Cancel;
      }

      #region Events

      private void ChooseDiscountClientForm_Load(object sender, EventArgs e)
      {
          LoadData();
      }

      private void ChooseDiscountClientForm_FormClosing(object sender, FormClosingEventArgs e)
      {
          // A new delegate for the same method removes the earlier subscription, because delegates
          // compare equal by target and method.
          discountClientDomain.NeedToUpdateDBOperationInformation -=
              new InfoEventHandler(discountClientDomain_NeedToUpdateDBOperationInformation);
          discountClientDomain.SourceUpdatingWasFinished -=
              new MethodInvoker(discountClientDomain_SourceUpdatingWasFinished);

          // Runs however the dialog is closed, so the main domain is cleared after both choosing
          // and cancelling.
          mainDomain.Clear();
      }

      private void discountClientDomain_SourceUpdatingWasFinished()
      {
          MethodInvoker md = new MethodInvoker(ProcessEndingUpdatingDiscountClientSource);
          // The event may arrive on the loading thread, so the grid is touched only through Invoke
          // on the form's thread.
          this.Invoke(md);
      }

      private void discountClientDomain_NeedToUpdateDBOperationInformation(
          object sender, InfoEventArgs e
          )
      {
          // Forwards each domain progress message to the splash text.
          splash.SetText(e.message);
      }

      private void dgvDiscountClient_DoubleClick(object sender, EventArgs e)
      {
          // A double-click on the grid acts like the choose button.
          discountClientsInfo = GetSelectedDiscountClientInfo();
          DialogResult = DialogResult.OK;
      }

      #endregion

      #endregion
  }
}
