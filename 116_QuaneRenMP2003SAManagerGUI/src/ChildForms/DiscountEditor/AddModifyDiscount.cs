/*
 * Edits one discount: a list of logical parts (DiscInfo) from the discount's parser, each with a
 * value, a date rule, a time window and a condition. AddModifyDiscountParameters binds the list to
 * the grid and shows the form as a dialog. Each time the current part changes, UpdateFormState
 * copies that part into the editors. User-driven events (Click, SelectionChangeCommitted,
 * TextChanged, ValueChanged) then write each edit straight back into the current DiscInfo, so only
 * the name waits for the OK result. Lookups that the condition editors need (articles, groups,
 * price levels, offers, areas) are raised as Need* events for an outside handler, and the Get*
 * helpers turn a missing answer into an empty array.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data.SqlClient;
using System.Text;
using System.Windows.Forms;

using QuaneRen.Globals;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.Globals.Forms;
using QuaneRen.MP2003.DataControls;

using QuaneRen.MP2003.SAManager.Domain;
using QuaneRen.MP2003.SAManager.Domain.BaseFunctionality;
using QuaneRen.MP2003.SAManager.Domain.Objects;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls;
using QuaneRen.MP2003.SAManager.GUI.ChildForms.ArticleGroupManagement;
using QuaneRen.MP2003.CashDesk.Discount.DiscParser;
using QuaneRen.MP2003.DataControls.SqlServer;
using QuaneRen.MP2003.DataControls.SqlServer.DiscountHandling;
using DiscInfo = QuaneRen.MP2003.DataControls.SqlServer.DiscountHandling.DiscInfo;
using DiscDateType = QuaneRen.MP2003.DataControls.SqlServer.DiscountHandling.DiscDateType;
using DiscValueType = QuaneRen.MP2003.DataControls.SqlServer.DiscountHandling.DiscValueType;
using LogicalOperators = QuaneRen.MP2003.DataControls.SqlServer.DiscountHandling.LogicalOperators;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.DiscountEditor
{
    /// <summary>
    /// Форма редактирования скидки.
    /// </summary>
    public sealed partial class AddModifyDiscount : AddModifyTemplateForm, IAddModifyDiscountView
    {
        /// <summary>
        /// The discount being edited; set by AddModifyDiscountParameters and read by every handler
        /// that reaches its DiscountParser.
        /// </summary>
        private IDiscount _discount;

        // true, если текущий режим обновления.
        private bool _isUpdateMode;

        /// <summary>
        /// Форма является бонусом (не акционная скидка)
        /// </summary>
        private bool _isBonus;


        #region конструктор и перегрузка методов родителя

        /// <param name="owner">Родительская форма.</param>
        /// <param name="captionText">Заголовок окна.</param>
        /// <param name="isBonus">Форма является бонусом (не акционная скидка)</param>
        public AddModifyDiscount(Form owner, string captionText, bool isBonus)
            : base(owner)
        {
            // Must be assigned before InitializeComponent, because the designer code builds
            // pnlCondition with new DiscConditionPanel(_isBonus) and would otherwise get the
            // default false.
            _isBonus = isBonus;
            InitializeComponent();
            this.Text = captionText;
        }

        /// <summary>
        /// Добавляет/Корректирует скидку.
        /// </summary>
        public DialogResult AddModifyDiscountParameters(IDiscount discount)
        {
            // Update mode makes ConditionModified return false, so handlers that fire while the
            // controls are being filled do not try to parse the condition text.
            BeginUpdate();

            this._discount = discount;
            //изменять порядок установки нельзя!
            cbValueType.DisplayMember = "Description";
            // DisplayMember and ValueMember are set before DataSource, so that when binding raises
            // SelectedIndexChanged, SelectedValue is already a DiscValueType and the type check in
            // cbValueType_SelectedIndexChanged passes.
            cbValueType.ValueMember = "DiscValueType";
            cbValueType.DataSource = discount.ValueTypes;
            // Manual input is a setting of the whole parser, not of one logical part, so its
            // checkbox is shown or hidden once per discount.
            cbManualInput.Visible = discount.ShowManualInput;

            tbName.Text = discount.Name;

            // Binding can raise CurrentChanged, which already calls UpdateFormState; the explicit
            // call below covers an empty list, where Current stays null and the groups still need
            // disabling.
            discInfoBindingSource.DataSource = discount.DiscountParser.DiscountList;
            UpdateFormState();

            EndUpdate();

            // Modal: returns after the user closes the form, and DataIsValid from the base form
            // decides whether OK is accepted.
            DialogResult r = ShowDialog();

            if (r == DialogResult.OK)
            {
                // Only the name is copied on OK; parts, values, dates and conditions were already
                // written into the parser's DiscInfo objects by the event handlers while the
                // dialog was open.
                discount.Name = tbName.Text;
            }
            return r;
        }

        /// <summary>
        /// Возвращает значение, показывающее корректность ввода.
        /// </summary>
        protected override bool DataIsValid()
        {
            string mstr;

            // Whitespace-only names count as empty; for example "   " trims to length 0 and is
            // rejected with resource message 7500.
            if (tbName.Text.Trim().Length == 0)
            {  // проверяем наличие наименования.
                mstr = UIResourceManager.GetString(7500);
                SAMessage.ShowInformation(this, mstr);
                return false;
            }

            // Condition text that is typed but not yet accepted is parsed here; if parsing fails,
            // AcceptConditionText shows the error and the form stays open.
            return !ConditionModified || AcceptConditionText();
        }

        #endregion

        /// <summary>
        /// Запускает режим обновления.
        /// </summary>
        private void BeginUpdate()
        {
            _isUpdateMode = true;
        }

        /// <summary>
        /// Завершает режим обновления.
        /// </summary>
        private void EndUpdate()
        {
            _isUpdateMode = false;
        }

        /// <summary>
        /// Обновляет состояние элементов.
        /// </summary>
        private void UpdateFormState()
        {
            // Copies the current part into every editor. Setting control properties raises
            // CheckedChanged, ValueChanged and SelectedIndexChanged, but not Click or
            // SelectionChangeCommitted, so the Click-based model writers stay quiet here.
            var di = CurrentDiscInfo;
            bool diNotNull = di != null;

            // With manual input on, only the value group stays usable; with no current part (empty
            // list), all four groups are disabled.
            gbCondition.Enabled = diNotNull && !_discount.DiscountParser.IsManualInput;
            gbDate.Enabled = diNotNull && !_discount.DiscountParser.IsManualInput;
            gbTime.Enabled = diNotNull && !_discount.DiscountParser.IsManualInput;
            gbValue.Enabled = diNotNull;

            if (!diNotNull)
            {// следующий код выполняем только если di не null.
                return;
            }

            // The day checkboxes raise CheckStateChanged, which writes the same value back into
            // di.Date, so reloading leaves the model unchanged.
            cbSunday.Checked = di.Date.Sunday;
            cbMonday.Checked = di.Date.Monday;
            cbTuesday.Checked = di.Date.Tuesday;
            cbWednesday.Checked = di.Date.Wednesday;
            cbThursday.Checked = di.Date.Thursday;
            cbFriday.Checked = di.Date.Friday;
            cbSaturday.Checked = di.Date.Saturday;

            // The checkboxes are set before the pickers' values on purpose:
            // dtpDateBegin_ValueChanged writes only while cbDateBegin is checked, so the
            // DateTime.Now placeholder used for a missing period is never stored as a real bound.
            cbDateBegin.Checked = di.Date.BeginPeriod.HasValue;
            cbDateEnd.Checked = di.Date.EndPeriod.HasValue;

            dtpDateBegin.Enabled = di.Date.BeginPeriod.HasValue;
            dtpDateEnd.Enabled = di.Date.EndPeriod.HasValue;

            // When there is no begin date, the picker shows today's date but stays disabled and
            // unchecked.
            dtpDateBegin.Value = !di.Date.BeginPeriod.HasValue ? DateTime.Now : di.Date.BeginPeriod.Value;
            dtpDateEnd.Value = !di.Date.EndPeriod.HasValue ? DateTime.Now : di.Date.EndPeriod.Value;

            // An empty date rule shows as "no limit"; otherwise the Type picks days-of-week or a
            // day range. Programmatic Checked does not raise Click, so rbDaysNoLimit_Click does
            // not rewrite di.Date here.
            if (di.Date.IsEmpty)
            {//дата не ограничена.
                rbDaysNoLimit.Checked = true;
            }
            else
            {
                if (di.Date.Type == DiscDateType.DaysOfWeek)
                {
                    rbDaysOfWeek.Checked = true;
                }
                else
                {
                    rbDayRange.Checked = true;
                }
            }

            // The panel states are set explicitly because CheckedChanged is raised only when a
            // radio button actually changes state.
            pnlDayRange.Enabled = rbDayRange.Checked;
            pnlDaysOfWeek.Enabled = rbDaysOfWeek.Checked;

            cbTimeUnlimited.Checked = di.Time.IsEmpty;
            pnlTimeParam.Enabled = !di.Time.IsEmpty;

            // The stored times are offsets within a day; they are shown on today's date, and the
            // ValueChanged handlers keep only TimeOfDay, so the date part never reaches the model.
            dtpTimeBegin.Value = DateTime.Today.Add(di.Time.BeginTime);
            dtpTimeEnd.Value = DateTime.Today.Add(di.Time.EndTime);

            switch (di.Value.Type)
            {
                case DiscValueType.AmountMoney:
                case DiscValueType.DecreasingMoney:
                case DiscValueType.IncreasingAmountMoney:
                case DiscValueType.IncreasingMoney:
                    // The unused editor is reset to zero. The TextChanged handlers write only when
                    // the part's type matches their editor, so these resets do not change the
                    // other value in di.
                    tbValueMoney.Money = di.Value.MoneyValue;
                    tbValuePercent.Percent = new Percent(0);
                    break;
                case DiscValueType.AmountPercent:
                case DiscValueType.PriceExceedingPercent:
                    tbValuePercent.Percent = di.Value.PercentValue;
                    tbValueMoney.Money = new Money(0);
                    break;
                case DiscValueType.PriceLevel:
                    // If the price level list is not bound yet, this selection may not take; the
                    // PriceLevelList setter calls UpdateFormState again after binding.
                    cbPrcLevel.SelectedValue = di.Value.PrcLevel;
                    break;
            }

            // Setting Checked raises CheckedChanged, which enables or disables the date, time and
            // condition groups again; Click is not raised, so the parser flag is not rewritten.
            cbManualInput.Checked = this._discount.DiscountParser.IsManualInput;

            // May raise SelectedIndexChanged and switch panels, but not SelectionChangeCommitted,
            // so SetCurrentValue does not run while loading.
            cbValueType.SelectedValue = di.Value.Type;

            // Called directly as well, because SelectedIndexChanged does not fire when the new
            // part has the same value type as the previous one.
            SetValueType(di.Value.Type);

            // The panel and the text box both show the same parsed condition, so after loading
            // ConditionModified sees equal text and reports no change.
            pnlCondition.ExpressionObject = di.Condition.RootNode.ExpressionObject;
            tbCondition.Text = di.Condition.ConditionString;
        }

        /// <summary>
        /// Возвращает текущий DiscInfo.
        /// </summary>
        private DiscInfo CurrentDiscInfo
        {
            get
            {
                // The 'as' cast returns null both when the list is empty and when Current is not
                // this DiscInfo type; callers treat null as "no part selected".
                return discInfoBindingSource.Current as DiscInfo;
            }
        }

        /// <summary>
        /// Добавляет логическую часть.
        /// </summary>
        private void AddDiscInfo()
        {
            // A new part takes the value type currently chosen in the combo box. The cast needs
            // SelectedValue to be a DiscValueType, so ValueTypes must be bound first.
            DiscValueType valType = (DiscValueType) cbValueType.SelectedValue;
            _discount.DiscountParser.DiscountList.AddNewEmptyDiscInfo(valType);

            // ResetBindings makes the grid read the list again after it was changed directly.
            discInfoBindingSource.ResetBindings(false);
            // Selects the last row, which raises CurrentChanged and fills the editors from that
            // part.
            discInfoBindingSource.MoveLast();
        }

        /// <summary>
        /// Удаляет текущую логическую часть.
        /// </summary>
        private void DeleteDiscInfo()
        {
            var di = CurrentDiscInfo;

            if (di != null)
            {
                _discount.DiscountParser.DiscountList.Remove(di);
            }

            // The grid is refreshed even when nothing was removed; after a removal the binding
            // source picks a new current item, and UpdateFormState then runs through
            // CurrentChanged.
            discInfoBindingSource.ResetBindings(false);
        }

        /// <summary>
        /// Перемещает текущую логическую часть вниз.
        /// </summary>
        private void MoveDownDiscInfo()
        {
            var di = CurrentDiscInfo;

            if (di != null)
            {
                // The list moves the item itself; after the reset the binding source keeps its old
                // position, so MoveNext makes the moved item current again. For example, a part at
                // index 1 moved to index 2 is followed by the selection moving from 1 to 2. On the
                // last row MoveNext does nothing.
                _discount.DiscountParser.DiscountList.MoveDown(di);
                discInfoBindingSource.ResetBindings(false);
                discInfoBindingSource.MoveNext();
            }
        }

        /// <summary>
        /// Перемещает текущую логическую часть вверх.
        /// </summary>
        private void MoveUpDiscInfo()
        {
            var di = CurrentDiscInfo;

            if (di != null)
            {
                // Mirror of MoveDownDiscInfo: after the reset, MovePrevious follows the moved part
                // up by one row.
                _discount.DiscountParser.DiscountList.MoveUp(di);
                discInfoBindingSource.ResetBindings(false);
                discInfoBindingSource.MovePrevious();
            }
        }

        #region условие

        /// <summary>
        /// Добавляет часть условия.
        /// </summary>
        private void AddCondition()
        {
            // The add-condition dialog gets the same bonus flag as pnlCondition, so it offers the
            // same choices.
            AddConditionForm acf = new AddConditionForm(this._isBonus);

            // The dialog is wired to this form's handlers, so its lookups and pickers go through
            // the same Need* events as pnlCondition.
            acf.NeedAddArticle += pnlCondition_NeedAddArticle;
            acf.NeedAddArticleGroup += pnlCondition_NeedAddArticleGroup;
            acf.NeedAddClientGroup += pnlCondition_NeedAddClientGroup;
            acf.NeedAddDiscountArt += pnlCondition_NeedAddDiscountArt;
            acf.NeedAddDiscountClient += pnlCondition_NeedAddDiscountClient;

            acf.NeedArticleInfo += pnlCondition_NeedArticleInfo;
            acf.NeedArticleGroupInfo += pnlCondition_NeedArticleGroupInfo;
            acf.NeedClientGroupInfo += pnlCondition_NeedClientGroupInfo;
            acf.NeedDiscountArtInfo += pnlCondition_NeedDiscountArtInfo;
            acf.NeedDiscountClientInfo += pnlCondition_NeedDiscountClientInfo;
            acf.NeedPriceLevelList += pnlCondition_NeedPriceLevelList;
            acf.NeedSareaInfoList += pnlCondition_NeedSareaInfoList;
            acf.NeedAddLoyExtValue += pnlCondition_NeedAddLoyExtValues;

            try
            {
                if (acf.ShowDialog() == DialogResult.OK)
                {
                    if (acf.ExpressionObject != null)
                    {
                        // Parts are joined with "&" for And and "|" otherwise. For example, text
                        // "A" plus a new part "B" with And gives "A&B"; empty text gives just "B".
                        if (!string.IsNullOrEmpty(tbCondition.Text))
                        {
                            tbCondition.Text += acf.LogicalOperator == LogicalOperators.And ? "&" : "|";
                        }

                        // Only the text box changes here. Parsing into the current part happens
                        // later in AcceptConditionText, through the accept button, leaving the
                        // box, entering the grid or DataIsValid.
                        tbCondition.Text += acf.ExpressionObject.DBData;
                    }
                }
            }
            finally
            {
                // The subscriptions are removed in finally, so the dialog keeps no references to
                // this form even if ShowDialog throws.
                acf.NeedAddArticle -= pnlCondition_NeedAddArticle;
                acf.NeedAddArticleGroup -= pnlCondition_NeedAddArticleGroup;
                acf.NeedAddClientGroup -= pnlCondition_NeedAddClientGroup;
                acf.NeedAddDiscountArt -= pnlCondition_NeedAddDiscountArt;
                acf.NeedAddDiscountClient -= pnlCondition_NeedAddDiscountClient;

                acf.NeedArticleInfo -= pnlCondition_NeedArticleInfo;
                acf.NeedArticleGroupInfo -= pnlCondition_NeedArticleGroupInfo;
                acf.NeedClientGroupInfo -= pnlCondition_NeedClientGroupInfo;
                acf.NeedDiscountArtInfo -= pnlCondition_NeedDiscountArtInfo;
                acf.NeedDiscountClientInfo -= pnlCondition_NeedDiscountClientInfo;
                acf.NeedPriceLevelList -= pnlCondition_NeedPriceLevelList;
                acf.NeedSareaInfoList -= pnlCondition_NeedSareaInfoList;
                acf.NeedAddLoyExtValue -= pnlCondition_NeedAddLoyExtValues;
            }
        }

        /// <summary>
        /// Подтверждает текст условия.
        /// </summary>
        private bool AcceptConditionText()
        {
            // With no current part there is nothing to parse into, and the method reports success.
            var di = CurrentDiscInfo;

            if (di != null)
            {
                try
                {
                    // Assigning ConditionString parses the text and can throw on bad syntax. In
                    // that case the error is logged and shown, the typed text stays in the box,
                    // and false lets callers keep the dialog or focus where they are.
                    di.Condition.ConditionString = tbCondition.Text;
                }
                catch (Exception e)
                {
                    Log.Write(e, this);
                    SAMessage.ShowApplicationError(e.Message);
                    return false;
                }

                // After a successful parse, the panel is rebuilt from the new root node so the
                // structured and text views agree.
                pnlCondition.ExpressionObject = di.Condition.RootNode.ExpressionObject;
            }

            return true;
        }

        /// <summary>
        /// Проверяет, что конфигурация условия была модифицирована. 
        /// </summary>
        private bool ConditionModified
        {
            get
            {
                try
                {
                    var di = CurrentDiscInfo;

                    // True only when a part is selected, the box text differs from that part's
                    // stored ConditionString, and the form is not loading. Any exception is logged
                    // and treated as "not modified".
                    return di != null && tbCondition.Text != di.Condition.ConditionString && !_isUpdateMode;
                }
                catch (Exception e)
                {
                    Log.Write(e, this);
                    SAMessage.ShowApplicationError(e.Message);
                }

                return false;
            }
        }
        #endregion

        #region значения

        /// <summary>
        /// Показывает панель ввода значения в соответствии с типом скидки.
        /// </summary>
        private void SetValueType(DiscValueType valueType)
        {
            // All three panels share one docked area, so every panel is hidden first and at most
            // one is shown; a type not listed in the switch leaves them all hidden.
            pnlValueMoney.Visible = false;
            pnlValuePercent.Visible = false;
            pnlValuePrcLevel.Visible = false;

            switch (valueType)
            {
                case DiscValueType.AmountMoney:
                case DiscValueType.DecreasingMoney:
                case DiscValueType.IncreasingAmountMoney:
                case DiscValueType.IncreasingMoney:
                    pnlValueMoney.Visible = true;
                    break;
                case DiscValueType.AmountPercent:
                case DiscValueType.PriceExceedingPercent:
                    pnlValuePercent.Visible = true;
                    break;
                case DiscValueType.PriceLevel:
                    pnlValuePrcLevel.Visible = true;
                    break;
            }
        }

        /// <summary>
        /// Применяет данные в текущем DiscInfo в соответствии с выбранным типом скидки.
        /// </summary>
        private void SetCurrentValue()
        {
            // Runs only on SelectionChangeCommitted, that is after a user picks a type, and moves
            // the value from the matching editor into the current part.
            DiscInfo di = this.CurrentDiscInfo;

            // SelectedValue can be null or another type while the combo box is being bound, and
            // the cast below would then fail.
            if (di == null || !(cbValueType.SelectedValue is DiscValueType))
            {// если информации нет или информация не может интерпретироваться как DiscValueType
                return;
            }

            DiscValueType valueType = (DiscValueType)cbValueType.SelectedValue;

            // The type is stored before the value, so a later TextChanged on the matching editor
            // passes its type check.
            di.Value.Type = valueType;

            switch (valueType)
            {
                case DiscValueType.AmountMoney:
                case DiscValueType.DecreasingMoney:
                case DiscValueType.IncreasingAmountMoney:
                case DiscValueType.IncreasingMoney:
                    di.Value.MoneyValue = tbValueMoney.Money;
                    break;
                case DiscValueType.AmountPercent:
                case DiscValueType.PriceExceedingPercent:
                    di.Value.PercentValue = tbValuePercent.Percent;
                    break;
                case DiscValueType.PriceLevel:
                    // If no price level is selected, the part keeps its previous PrcLevel.
                    if (cbPrcLevel.SelectedValue is Int32)
                    {
                        di.Value.PrcLevel = (Int32)cbPrcLevel.SelectedValue;
                    }
                    break;
            }
        }


        /// <summary>
        /// Вернуть перечень уровней цен из внешнего домена.
        /// </summary>
        public PriceLevel[] PriceLevelList
        {
            set
            {
                // Runs on the form's UI thread through DoOperationTheViewThread, so the setter can
                // be called from another thread.
                MethodInvoker mi = delegate
                {
                    // As with cbValueType, the member names are set before DataSource so that
                    // SelectedValue holds the Id.
                    cbPrcLevel.DisplayMember = "Name";
                    cbPrcLevel.ValueMember = "Id";
                    cbPrcLevel.DataSource = value;
                    // Reapplies the current part, so its stored PrcLevel can now be selected in
                    // the newly filled list.
                    UpdateFormState();
                };

                DoOperationTheViewThread(mi);
            }
        }

        #endregion

        #region NeedArticleInfo - получить данные об артикулах

        /// <summary>
        /// Событие, возникающее при необходимости получить данные об артикулах.
        /// </summary>
        public event EventHandler<NeedArticleInfoEventArgs> NeedArticleInfo;

        /// <summary>
        /// Получить данные об артикулах.
        /// </summary>
        /// <param name="artCodes">Коды артикулов информацию о которых, необходимо получить. </param>
        private ArticleInformation[] GetArticleInfo(Int32[] artCodes)
        {
            // The handler, if any, fills e.ArtInfo; if it is still null after the event, an empty
            // array is returned, so callers never get null.
            NeedArticleInfoEventArgs e = new NeedArticleInfoEventArgs(artCodes);

            EventHelper.RaiseEvent(NeedArticleInfo, this, e);

            if (e.ArtInfo == null)
            {
                return new ArticleInformation[0];
            }

            return e.ArtInfo;
        }

        #endregion

        #region NeedArticleGroupInfo - получить данные о группах артикулов

        /// <summary>
        /// Событие, возникающее при необходимости получить данные о группах артикулов.
        /// </summary>
        public event EventHandler<NeedArticleGroupInfoEventArgs> NeedArticleGroupInfo;

        /// <summary>
        /// Получить данные о группах артикулов.
        /// </summary>
        /// <param name="artGroupCodes">Коды групп артикулов информацию о которых, необходимо получить. </param>
        private ArticleGroupInformation[] GetArticleGroupInfo(Int32[] artGroupCodes)
        {
            // Same pattern as GetArticleInfo: a result left unset by the handler becomes an empty
            // array.
            NeedArticleGroupInfoEventArgs e = new NeedArticleGroupInfoEventArgs(artGroupCodes);

            EventHelper.RaiseEvent(NeedArticleGroupInfo, this, e);

            if (e.ArtGroupInfo == null)
            {
                return new ArticleGroupInformation[0];
            }

            return e.ArtGroupInfo;
        }

        #endregion

        #region NeedClientGroupInfo - получить данные о группах клиентов

        /// <summary>
        /// Событие, возникающее при необходимости получить данные о группах клиентов.
        /// </summary>
        public event EventHandler<NeedClientGroupInfoEventArgs> NeedClientGroupInfo;

        /// <summary>
        /// Получить данные о группах клиентов.
        /// </summary>
        /// <param name="clntGroupsId">Коды групп клиентов информацию о которых, необходимо получить. </param>
        private ClientGroupInformation[] GetClientGroupInfo(Int32[] clntGroupsId)
        {
            // Same pattern: a ClntGroupInfo left null becomes an empty array.
            NeedClientGroupInfoEventArgs e = new NeedClientGroupInfoEventArgs(clntGroupsId);

            EventHelper.RaiseEvent(NeedClientGroupInfo, this, e);

            if (e.ClntGroupInfo == null)
            {
                return new ClientGroupInformation[0];
            }

            return e.ClntGroupInfo;
        }

        #endregion

        #region NeedPriceLevelList - получить данные об уровнях цен

        /// <summary>
        /// Событие, возникающее при необходимости получить данные об уровнях цен.
        /// </summary>
        public event EventHandler<NeedPriceLevelInfoListEventArgs> NeedPriceLevelList;

        /// <summary>
        /// Получить данные об уровнях цен.
        /// </summary>
        private PriceLevel[] GetPriceLevelList()
        {
            // Takes no codes; asks for the whole price level list, with an empty array when no
            // handler fills it.
            NeedPriceLevelInfoListEventArgs e = new NeedPriceLevelInfoListEventArgs();

            EventHelper.RaiseEvent(NeedPriceLevelList, this, e);

            if (e.PriceLevelList == null)
            {
                return new PriceLevel[0];
            }

            return e.PriceLevelList;
        }

        #endregion

        #region NeedDiscountArtInfo - получить данные об акциях

        /// <summary>
        /// Событие, возникающее при необходимости получить данные об акциях.
        /// </summary>
        public event EventHandler<NeedDiscountArtInfoEventArgs> NeedDiscountArtInfo;

        /// <summary>
        /// Получить данные об акциях.
        /// </summary>
        /// <param name="discOfferId">Коды акций информацию о которых, необходимо получить. </param>
        private DiscViewInfo[] GetDiscountArtInfo(Int32[] discOfferId)
        {
            // Uses '??' for the same null-to-empty rule as the other Get* helpers.
            NeedDiscountArtInfoEventArgs e = new NeedDiscountArtInfoEventArgs(discOfferId);

            EventHelper.RaiseEvent(NeedDiscountArtInfo, this, e);

            return e.DiscOffersInfo ?? new DiscViewInfo[0];
        }

        #endregion

        #region NeedDiscountClientInfo - получить данные о скидках

        /// <summary>
        /// Событие, возникающее при необходимости получить данные о скидках.
        /// </summary>
        public event EventHandler<NeedDiscountClientInfoEventArgs> NeedDiscountClientInfo;

        /// <summary>
        /// Получить данные о скидках.
        /// </summary>
        /// <param name="discId">Коды скидок информацию о которых, необходимо получить. </param>
        private DiscViewInfo[] GetDiscountClientInfo(Int32[] discId)
        {
            // Same null-to-empty rule for client discounts.
            NeedDiscountClientInfoEventArgs e = new NeedDiscountClientInfoEventArgs(discId);

            EventHelper.RaiseEvent(NeedDiscountClientInfo, this, e);

            return e.DiscsInfo ?? new DiscViewInfo[0];
        }

        #endregion

        #region NeedSareaInfoList - получить данные об участках


        /// <summary>
        /// Событие, возникающее при необходимости получить данные об участках.
        /// </summary>
        public event EventHandler<NeedSareaInfoListEventArgs> NeedSareaInfoList;

        /// <summary>
        /// Получить данные об участках.
        /// </summary>
        private SareaInformation[] GetSareaInfoList()
        {
            // Requests the full area list; a null SariaList becomes an empty array.
            NeedSareaInfoListEventArgs e = new NeedSareaInfoListEventArgs();

            EventHelper.RaiseEvent(NeedSareaInfoList, this, e);

            if (e.SariaList == null)
            {
                return new SareaInformation[0];
            }

            return e.SariaList;
        }

        #endregion

        #region обработчики событий дочерних контролов

        private void discInfoBindingSource_CurrentChanged(object sender, EventArgs e)
        {
            // Single point where switching parts, whether by the user, the list buttons or
            // binding, refreshes every editor.
            UpdateFormState();
        }

        private void tsDiscInfoAdd_Click(object sender, EventArgs e)
        {
            // The toolbar and the context menu call the same four list operations.
            AddDiscInfo();
        }

        private void tsDiscInfoDel_Click(object sender, EventArgs e)
        {
            DeleteDiscInfo();
        }

        private void tsDiscInfoDown_Click(object sender, EventArgs e)
        {
            MoveDownDiscInfo();
        }

        private void tsDiscInfoUp_Click(object sender, EventArgs e)
        {
            MoveUpDiscInfo();
        }

        private void cmDiscInfoAdd_Click(object sender, EventArgs e)
        {
            AddDiscInfo();
        }

        private void cmDiscInfoDel_Click(object sender, EventArgs e)
        {
            DeleteDiscInfo();
        }

        private void cmDiscInfoDown_Click(object sender, EventArgs e)
        {
            MoveDownDiscInfo();
        }

        private void cmDiscInfoUp_Click(object sender, EventArgs e)
        {
            MoveUpDiscInfo();
        }

        private void rbDaysOfWeek_CheckedChanged(object sender, EventArgs e)
        {
            // Shared by all three radio buttons: it only enables the panel of the selected mode,
            // including when UpdateFormState sets Checked; the model is changed in
            // rbDaysNoLimit_Click.
            pnlDayRange.Enabled = rbDayRange.Checked;
            pnlDaysOfWeek.Enabled = rbDaysOfWeek.Checked;
        }

        private void cbDateBegin_CheckedChanged(object sender, EventArgs e)
        {
            // UI only; the model change for this checkbox happens in cbDateBegin_Click.
            dtpDateBegin.Enabled = cbDateBegin.Checked;
        }

        private void cbDateEnd_CheckedChanged(object sender, EventArgs e)
        {
            dtpDateEnd.Enabled = cbDateEnd.Checked;
        }

        private void cbMonday_CheckStateChanged(object sender, EventArgs e)
        {
            // Each day checkbox writes its own flag into the current part's date rule; with no
            // part selected the change stays in the UI only.
            DiscInfo di = CurrentDiscInfo;

            if (di != null)
            {
                di.Date.Monday = cbMonday.Checked;
            }
        }

        private void cbTuesday_CheckStateChanged(object sender, EventArgs e)
        {
            DiscInfo di = CurrentDiscInfo;

            if (di != null)
            {
                di.Date.Tuesday = cbTuesday.Checked;
            }
        }

        private void cbWednesday_CheckStateChanged(object sender, EventArgs e)
        {
            DiscInfo di = CurrentDiscInfo;

            if (di != null)
            {
                di.Date.Wednesday = cbWednesday.Checked;
            }
        }

        private void cbThursday_CheckStateChanged(object sender, EventArgs e)
        {
            DiscInfo di = CurrentDiscInfo;

            if (di != null)
            {
                di.Date.Thursday = cbThursday.Checked;
            }
        }

        private void cbFriday_CheckStateChanged(object sender, EventArgs e)
        {
            DiscInfo di = CurrentDiscInfo;

            if (di != null)
            {
                di.Date.Friday = cbFriday.Checked;
            }
        }

        private void cbSaturday_CheckStateChanged(object sender, EventArgs e)
        {
            DiscInfo di = CurrentDiscInfo;

            if (di != null)
            {
                di.Date.Saturday = cbSaturday.Checked;
            }
        }

        private void cbSunday_CheckStateChanged(object sender, EventArgs e)
        {
            DiscInfo di = CurrentDiscInfo;

            if (di != null)
            {
                di.Date.Sunday = cbSunday.Checked;
            }
        }

        private void cbDateBegin_Click(object sender, EventArgs e)
        {
            DiscInfo di = CurrentDiscInfo;

            if (di != null)
            {
                // By the time Click fires the checkbox has already toggled, so Checked is the new
                // state: checked stores the picker's date, unchecked clears the bound to null.
                di.Date.BeginPeriod = cbDateBegin.Checked ? dtpDateBegin.Value : new DateTime?();
            }
        }

        private void cbDateEnd_Click(object sender, EventArgs e)
        {
            DiscInfo di = CurrentDiscInfo;

            if (di != null)
            {
                // Same rule for the end bound: checked stores dtpDateEnd.Value, unchecked stores
                // null.
                di.Date.EndPeriod = cbDateEnd.Checked ? dtpDateEnd.Value : new DateTime?();
            }
        }

        private void rbDaysNoLimit_Click(object sender, EventArgs e)
        {
            // Wired to the Click of all three radio buttons, so it runs only on user action and
            // reads which one is now checked.
            DiscInfo di = CurrentDiscInfo;

            if (di != null)
            {
                // IsEmpty is reset first and set again only for "no limit". For example, choosing
                // days-of-week gives IsEmpty false and Type DaysOfWeek, while choosing "no limit"
                // gives IsEmpty true and leaves Type as it was.
                di.Date.IsEmpty = false;

                if (rbDaysNoLimit.Checked)
                {//дата не ограничена.
                    di.Date.IsEmpty = true;
                    return;
                }

                if (rbDaysOfWeek.Checked)
                {
                    di.Date.Type = DiscDateType.DaysOfWeek;
                }
                else
                {
                    di.Date.Type = DiscDateType.DayRange;
                }
            }
        }

        private void dtpDateBegin_ValueChanged(object sender, EventArgs e)
        {
            DiscInfo di = CurrentDiscInfo;

            // Stores the date only while its bound is switched on, so moving a disabled picker
            // never creates a bound.
            if (di != null && cbDateBegin.Checked)
            {
                di.Date.BeginPeriod = dtpDateBegin.Value;
            }
        }

        private void dtpDateEnd_ValueChanged(object sender, EventArgs e)
        {
            DiscInfo di = CurrentDiscInfo;

            if (di != null && cbDateEnd.Checked)
            {
                di.Date.EndPeriod = dtpDateEnd.Value;
            }
        }

        private void cbTimeUnlimited_CheckedChanged(object sender, EventArgs e)
        {
            // UI only; runs for programmatic changes too, and the model flag is written in
            // cbTimeUnlimited_Click.
            pnlTimeParam.Enabled = !cbTimeUnlimited.Checked;
        }

        private void cbTimeUnlimited_Click(object sender, EventArgs e)
        {
            DiscInfo di = CurrentDiscInfo;

            if (di != null)
            {
                // Checked means no time restriction, so it maps straight onto Time.IsEmpty; the
                // stored begin and end times are left as they were.
                di.Time.IsEmpty = cbTimeUnlimited.Checked;
            }
        }

        private void dtpTimeBegin_ValueChanged(object sender, EventArgs e)
        {
            DiscInfo di = CurrentDiscInfo;

            if (di != null)
            {
                // Only the time of day is stored; the picker's date part is dropped.
                di.Time.BeginTime = dtpTimeBegin.Value.TimeOfDay;
            }
        }

        private void dtpTimeEnd_ValueChanged(object sender, EventArgs e)
        {
            DiscInfo di = CurrentDiscInfo;

            if (di != null)
            {
                di.Time.EndTime = dtpTimeEnd.Value.TimeOfDay;
            }
        }

        private void cbValueType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Switches only the visible panel. This also runs for programmatic changes, so it must
            // not write into the model.
            if (cbValueType.SelectedValue is DiscValueType)
            {
                this.SetValueType((DiscValueType)cbValueType.SelectedValue);
            }
        }

        private void cbValueType_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // Raised only for user selections, so loading a part never overwrites its stored
            // value.
            this.SetCurrentValue();
        }

        private void cbManualInput_Click(object sender, EventArgs e)
        {
            if (_discount != null)
            {
                // Written on Click rather than CheckedChanged, so the flag changes only on user
                // action and not when UpdateFormState sets Checked.
                _discount.DiscountParser.IsManualInput = cbManualInput.Checked;
            }
        }

        private void cbManualInput_CheckedChanged(object sender, EventArgs e)
        {
            // Mirrors the manual-input part of UpdateFormState's rules, but without checking for a
            // current part.
            gbDate.Enabled = !cbManualInput.Checked;
            gbTime.Enabled = !cbManualInput.Checked;
            gbCondition.Enabled = !cbManualInput.Checked;
        }

        private void tbValueMoney_TextChanged(object sender, EventArgs e)
        {
            var ci = CurrentDiscInfo;

            // Invalid partial text (ValidateValue false) is not stored, and the value is written
            // only when the part is of a money type, so a reset of this box for a percent part
            // changes nothing.
            if (tbValueMoney.ValidateValue() && ci != null)
            {
                if (ci.Value.Type == DiscValueType.AmountMoney || ci.Value.Type == DiscValueType.DecreasingMoney
                    || ci.Value.Type == DiscValueType.IncreasingAmountMoney ||
                    ci.Value.Type == DiscValueType.IncreasingMoney)
                {
                    ci.Value.MoneyValue = tbValueMoney.Money;
                }
            }
        }

        private void tbValuePercent_TextChanged(object sender, EventArgs e)
        {
            DiscInfo di = CurrentDiscInfo;

            if (tbValuePercent.ValidateValue() && di != null)
            {
                // Percent counterpart of tbValueMoney_TextChanged: it writes only valid input into
                // parts of the two percent types.
                if (di.Value.Type == DiscValueType.AmountPercent ||
                    di.Value.Type == DiscValueType.PriceExceedingPercent)
                {
                    di.Value.PercentValue = tbValuePercent.Percent;
                }
            }
        }

        private void cbPrcLevel_SelectionChangeCommitted(object sender, EventArgs e)
        {
            var di = CurrentDiscInfo;

            // Raised only by user selection, and it writes only into price-level parts whose
            // selected value is an Int32 Id.
            if (di != null && di.Value.Type == DiscValueType.PriceLevel && cbPrcLevel.SelectedValue is Int32)
            {
                di.Value.PrcLevel = (Int32)cbPrcLevel.SelectedValue;
            }
        }

        private void pnlCondition_ExpressionObjectChanged(object sender, EventArgs e)
        {
            DiscInfo di = CurrentDiscInfo;

            if (di != null)
            {
                // Structured edits in the panel replace the root expression, and the text box is
                // rebuilt from it, so the text equals ConditionString again and ConditionModified
                // stays false.
                di.Condition.RootNode.ExpressionObject = pnlCondition.ExpressionObject;
                tbCondition.Text = di.Condition.ConditionString;
            }
        }

        private void btnAcceptConditionText_Click(object sender, EventArgs e)
        {
            AcceptConditionText();
        }

        private void pnlCondition_NeedArticleInfo(object sender, NeedArticleInfoEventArgs e)
        {
            // These forwarders let pnlCondition and AddConditionForm use the form's own Need*
            // events through the Get* helpers.
            e.ArtInfo = GetArticleInfo(e.ArtCodes);
        }

        private void pnlCondition_NeedArticleGroupInfo(object sender, NeedArticleGroupInfoEventArgs e)
        {
            e.ArtGroupInfo = GetArticleGroupInfo(e.ArtGroupCodes);
        }

        private void pnlCondition_NeedClientGroupInfo(object sender, NeedClientGroupInfoEventArgs e)
        {
            e.ClntGroupInfo = GetClientGroupInfo(e.ClntGroupsId);
        }

        private void pnlCondition_NeedDiscountArtInfo(object sender, NeedDiscountArtInfoEventArgs e)
        {
            e.DiscOffersInfo = GetDiscountArtInfo(e.DiscountsId);
        }

        private void pnlCondition_NeedDiscountClientInfo(object sender, NeedDiscountClientInfoEventArgs e)
        {
            e.DiscsInfo = GetDiscountClientInfo(e.DiscountsId);
        }

        private void pnlCondition_NeedAddDiscountArt(object sender, NeedAddDiscountArtEventArgs e)
        {
            // Opens the offer chooser from the domain manager's nested domains, placed at the same
            // screen position as this form.
            DomainsManager dm = DomainsManager.GetInstance();
            IChooseDiscountArtFormDomain chooseDiscountArtDomain = dm.DiscFormDomain.IUpdateDiscFormDomain.IUpdateDiscValAndCondFormDomain.IChooseDiscountArtDomain;

            ChooseDiscOfferForm chdf = new ChooseDiscOfferForm(chooseDiscountArtDomain);

            chdf.ShowInTaskbar = false;
            chdf.Owner = this;
            chdf.Location = new Point(this.Location.X, this.Location.Y);

            // The sorted list maps offer Id to display text; each pair becomes one DiscViewInfo in
            // key order.
            SortedList<Int32, String> sl = chdf.ChooseDiscountArts();

            Int32 count = sl.Count;

            if (count > 0)
            {
                List<DiscViewInfo> discViewList = new List<DiscViewInfo>(count);

                foreach (KeyValuePair<Int32, String> sle in sl)
                {
                    discViewList.Add(new DiscViewInfo(sle.Key, sle.Value));
                }

                // Set only when something was chosen; otherwise e.DiscountArtInfo keeps whatever
                // the event args started with.
                e.DiscountArtInfo = discViewList.ToArray();
            }
        }

        private void pnlCondition_NeedAddDiscountClient(object sender, NeedAddDiscountClientEventArgs e)
        {
            DomainsManager dm = DomainsManager.GetInstance();
            IChooseDiscountClientFormDomain chooseDiscountClientDomain = dm.DiscFormDomain.IUpdateDiscFormDomain.IUpdateDiscValAndCondFormDomain.IChooseDiscountClientDomain;

            ChooseDiscForm chdf = new ChooseDiscForm(chooseDiscountClientDomain);

            chdf.ShowInTaskbar = false;
            chdf.Owner = this;
            chdf.Location = new Point(this.Location.X, this.Location.Y);

            // Same flow as pnlCondition_NeedAddDiscountArt, but with client discounts and
            // e.DiscountClientInfo.
            SortedList<Int32, String> sl = chdf.ChooseDiscountClients();

            Int32 count = sl.Count;

            if (count > 0)
            {
                List<DiscViewInfo> discViewList = new List<DiscViewInfo>(count);

                foreach (KeyValuePair<Int32, String> sle in sl)
                {
                    discViewList.Add(new DiscViewInfo(sle.Key, sle.Value));
                }

                e.DiscountClientInfo = discViewList.ToArray();
            }
        }

        private void pnlCondition_NeedSareaInfoList(object sender, NeedSareaInfoListEventArgs e)
        {
            e.SariaList = GetSareaInfoList();
        }

        private void pnlCondition_NeedPriceLevelList(object sender, NeedPriceLevelInfoListEventArgs e)
        {
            e.PriceLevelList = GetPriceLevelList();
        }

        private void pnlCondition_NeedAddLoyExtValues(object sender, NeedAddLoyExtValueEventArgs e)
        {
            ChooseLoyExtValueForm chForm = new ChooseLoyExtValueForm();
            Rectangle r = this.ClientRectangle;
            // The chooser spans the client width minus 10 and sits along the bottom edge. For
            // example, with a 725x595 client area and a 200-pixel-high chooser, the width is 715
            // and the client point is (5, -5 + 395) = (5, 390), which is then converted to screen
            // coordinates.
            chForm.Size = new Size(r.Width - 10, chForm.Height);
            chForm.Location = this.PointToScreen(new Point(r.X + 5, r.Y - 5 + (r.Height - chForm.Height)));
            e.LoyExtValues = chForm.Execute();
        }

        private void pnlCondition_NeedAddArticleGroup(object sender, NeedAddArticleGroupEventArgs e)
        {
            ChooseArticleGroupForm chForm = new ChooseArticleGroupForm();
            Rectangle r = this.ClientRectangle;
            chForm.Size = new Size(r.Width - 10, chForm.Height);
            chForm.Location = this.PointToScreen(new Point(r.X + 5, r.Y - 5 + (r.Height - chForm.Height)));
            // Execute returns -1 when no group is chosen, which gives an empty result; any other
            // code is looked up through GetArticleGroupInfo to get full group data.
            Int32 artGroupCode = chForm.Execute();
            e.ArtGroupInfo = artGroupCode == -1 ? new ArticleGroupInformation[0] : this.GetArticleGroupInfo(new Int32[] { artGroupCode });
        }

        private void pnlCondition_NeedAddArticle(object sender, NeedAddArticleEventArgs e)
        {
            DomainsManager dm = DomainsManager.GetInstance();
            IArtSearchingFormDomain artSearchingDomain = dm.HallFormDomain.IUpdateHallFormDomain.IUpdatePlaceFormDomain.IArtSearchingDomain;

            ArtSearchingForm asf = new ArtSearchingForm(artSearchingDomain);

            asf.ShowInTaskbar = false;
            // Search form setup: it closes as soon as an article is selected, and it leaves out
            // deleted articles.
            asf.CloseAfterSelect = true;
            asf.Owner = this;
            asf.LookForDeleted = false;

            Rectangle r = this.ClientRectangle;
            asf.Size = new Size(r.Width - 10, asf.Height);
            // Placed along the bottom of this form with the same size rule as the loyalty-value
            // chooser.
            asf.Location = this.PointToScreen(new Point(r.X + 5, r.Y - 5 + (r.Height - asf.Height)));

            if (asf.ShowDialog() == DialogResult.OK)
            {
                Int32 artCode = asf.GetCurrentArtCode();

                // A cancelled dialog or a code of -1 both give an empty array; otherwise the
                // chosen code is looked up with GetArticleInfo.
                e.ArtInfo = artCode == -1 ? new ArticleInformation[0] : this.GetArticleInfo(new Int32[] { artCode });
            }
            else
            {
                e.ArtInfo = new ArticleInformation[0];
            }
        }

        private void pnlCondition_NeedAddClientGroup(object sender, NeedAddClientGroupEventArgs e)
        {
            DomainsManager dm = DomainsManager.GetInstance();
            IChooseClntGrpFormDomain chooseClntGrpDomain = dm.DiscFormDomain.IUpdateDiscFormDomain.IUpdateDiscValAndCondFormDomain.IChooseClntGrpDomain;

            ChooseClntGrpForm chdf = new ChooseClntGrpForm(chooseClntGrpDomain);

            chdf.ShowInTaskbar = false;
            chdf.Owner = this;
            chdf.Location = new Point(this.Location.X, this.Location.Y);

            // Group Ids and names from the chooser become ClientGroupInformation directly, without
            // a lookup; if nothing was chosen, e.ClntGroupInfo is left unset.
            SortedList<Int32, String> sl = chdf.ChooseClntGrps();

            Int32 count = sl.Count;

            if (count > 0)
            {
                List<ClientGroupInformation> cgiList = new List<ClientGroupInformation>(count);

                foreach (KeyValuePair<Int32, String> sle in sl)
                {
                    cgiList.Add(new ClientGroupInformation(sle.Key, sle.Value));
                }

                e.ClntGroupInfo = cgiList.ToArray();
            }
        }

        private void btnAddCondition_Click(object sender, EventArgs e)
        {
            AddCondition();
        }

        private void tbCondition_Validating(object sender, CancelEventArgs e)
        {
            if (ConditionModified)
            {
                // If the text does not parse, Cancel keeps the focus in the condition box until it
                // is fixed or restored.
                e.Cancel = !AcceptConditionText();
            }
        }

        private void tbCondition_Leave(object sender, EventArgs e)
        {
            // Accepts edited text when focus leaves the box, so it reaches the part before the
            // user moves on.
            if (ConditionModified)
            {
                AcceptConditionText();
            }
        }

        private void dgvDiscInfo_Enter(object sender, EventArgs e)
        {
            // Accepts pending text before the grid can change the current part; otherwise
            // CurrentChanged would refill tbCondition and drop what was typed.
            if (ConditionModified)
            {
                AcceptConditionText();
            }
        }

        #endregion
    }
}
