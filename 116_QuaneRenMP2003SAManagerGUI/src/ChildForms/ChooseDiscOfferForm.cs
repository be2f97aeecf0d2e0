/*
 * Shows a modal picker listing the not-deleted goods discount offers of the current shop and
 * returns the selected ones as an id-to-name list. The constructor gets the domain chain and
 * subscribes to its progress and source-finished events. Load starts loading through an
 * asynchronous delegate call with a splash showing progress. The finished event is marshalled to
 * the UI thread, where the grid is bound. The choose button or a double-click stores the selected
 * rows in discountArtsInfo and closes the dialog. Closing removes the handlers and clears the main
 * domain.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

using QuaneRen.MP2003.SAManager.GUI;
using QuaneRen.MP2003.SAManager.Domain;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms
{
  public partial class ChooseDiscOfferForm : Form
  {
      /// <summary>
      /// Returned by ChooseDiscountArts; it starts as an empty list, so cancelling returns an empty
      /// list, not null.
      /// </summary>
      private SortedList<int, string> discountArtsInfo;
      #region Источники информации

      /// <summary>
      /// The chain runs mainDomain, then the discount-offer domain taken from it, then the show
      /// domain taken from that, as wired in the constructor.
      /// </summary>
      private IChooseDiscountArtFormDomain mainDomain;
      private IChooseDiscountArtFormDiscountArtDomain discountArtDomain;
      private IChooseDiscountArtFormShowDiscountArtDomain showDiscountArtDomain;

      #endregion

      /// <summary>
      /// Visible while loading runs; its text is updated from the domain's progress messages.
      /// </summary>
      private Splash splash;

      #region Конструкторы

      public ChooseDiscOfferForm(IChooseDiscountArtFormDomain mainDomain)
      {
          InitializeComponent();

          discountArtsInfo = new SortedList<int, string>();

          this.mainDomain = mainDomain;
          discountArtDomain = mainDomain.IDiscountArtDomain;

          // Undone in the FormClosing handler; until then the domain keeps references to this
          // form.
          discountArtDomain.NeedToUpdateDBOperationInformation +=
              new InfoEventHandler(discountArtDomain_NeedToUpdateDBOperationInformation);
          discountArtDomain.SourceUpdatingWasFinished +=
              new MethodInvoker(discountArtDomain_SourceUpdatingWasFinished);

          showDiscountArtDomain = discountArtDomain.IShowDomain;

          splash = new Splash(this);
      }

      #endregion

      #region Другие методы

      /// <summary>
      /// обработать окончание обновления источника данных скидок
      /// </summary>
      private void ProcessEndingUpdatingDiscountArtSource()
      {
          // Styling waits until data has arrived. The designer columns are then mapped to the
          // source's column names, so the bound DataTable fills the Id and name columns.
          dgvDiscountArt.RowTemplate.Height = 18;
          dgvDiscountArt.RowsDefaultCellStyle.SelectionBackColor = Consts.DataGridRowColor;

          dgvDiscountArt.Columns[DiscountArtIdColumn.Name].DataPropertyName =
              showDiscountArtDomain.DiscOfferIdColumnName;
          dgvDiscountArt.Columns[DiscountArtNameColumn.Name].DataPropertyName =
              showDiscountArtDomain.DisckOfferNameColumnName;

          DataTable dt = showDiscountArtDomain.Source;
          dgvDiscountArt.DataSource = dt;

          // Choosing is disabled when the table has no rows.
          okButton.Enabled = (dt.Rows.Count != 0);
      }

      #endregion

      /// <summary>
      /// загрузить данные
      /// </summary>
      private void LoadData()
      {
          MethodInvoker md = new MethodInvoker(_LoadData);
          // BeginInvoke runs _LoadData on a thread-pool thread so the form is not held up. The
          // loaded data arrives later via SourceUpdatingWasFinished.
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

              // The shop number from the application profile restricts the loaded offers to that
              // shop.
              int shopNumber = SAManagerProfile.GetInstance().Numbers[ApplicationNumbers.shopNumber];
              showDiscountArtDomain.LoadNotDeletedData(shopNumber);
          }
          catch (Exception exc)
          {
              splash.Hide();

              // Errors are shown and logged here since BeginInvoke is never paired with EndInvoke,
              // which could observe them.
              SAMessage.ShowAndLogApplicationError(this, exc);
          }
          finally
          {
              splash.Hide();
          }
      }

      public SortedList<int, string> ChooseDiscountArts()
      {
          // Waits for the dialog to close, then returns what the last choose action stored.
          ShowDialog();
          return discountArtsInfo;
      }

      /// <summary>
      /// получить информацию по выбранным скидкам
      /// </summary>
      private SortedList<int, string> GetSelectedDiscountArtsInfo()
      {
          // Collects the selected rows; with none selected the result is empty. For example, ids
          // 12 and 5 come out ordered 5, 12. Add throws on a duplicate id.
          DataGridViewSelectedRowCollection rows = dgvDiscountArt.SelectedRows;
          int count = rows.Count;
          SortedList<int, string> result = new SortedList<int, string>();

          for (int i = 0; i < count; i++)
          {
              DataGridViewRow r = rows[i];
              int disc_offer_id = (int)r.Cells[DiscountArtIdColumn.Name].Value;
              string disc_offer_name = (string)r.Cells[DiscountArtNameColumn.Name].Value;

              result.Add(disc_offer_id, disc_offer_name);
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
              // Mirrors the grid setting; set it before ChooseDiscountArts to allow several offers
              // to be picked.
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
          discountArtsInfo = GetSelectedDiscountArtsInfo();
          // Setting the form's DialogResult ends the modal loop so ChooseDiscountArts can return.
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

      private void ChooseDiscountArtForm_Load(object sender, EventArgs e)
      {
          LoadData();
      }

      private void ChooseDiscountArtForm_FormClosing(object sender, FormClosingEventArgs e)
      {
          // Removal works with a fresh delegate because delegates compare equal by target and
          // method.
          discountArtDomain.NeedToUpdateDBOperationInformation -=
              new InfoEventHandler(discountArtDomain_NeedToUpdateDBOperationInformation);
          discountArtDomain.SourceUpdatingWasFinished -=
              new MethodInvoker(discountArtDomain_SourceUpdatingWasFinished);

          // Runs however the dialog is closed, so the main domain is cleared on cancel as well as
          // on choose.
          mainDomain.Clear();
      }

      private void discountArtDomain_SourceUpdatingWasFinished()
      {
          MethodInvoker md = new MethodInvoker(ProcessEndingUpdatingDiscountArtSource);
          // The event may come from the loading thread, so the grid is updated only through Invoke
          // on the form's thread.
          this.Invoke(md);
      }

      private void discountArtDomain_NeedToUpdateDBOperationInformation(
          object sender, InfoEventArgs e
          )
      {
          // Copies each domain progress message to the splash.
          splash.SetText(e.message);
      }

      private void dgvDiscountArt_DoubleClick(object sender, EventArgs e)
      {
          // A double-click on the grid does the same as the choose button.
          discountArtsInfo = GetSelectedDiscountArtsInfo();
          DialogResult = DialogResult.OK;
      }

      #endregion

      #endregion
  }
}
