/*
 * Edits one client in a modal dialog, adding, modifying or restoring it together with its cards
 * and questionnaire answers. The constructor centres the form on its owner and subscribes to the
 * client, group and company domain objects. On Load, _LoadData runs on a thread-pool thread and
 * asks those domains for data; their SourceUpdatingWasFinished events are marshalled back to the
 * UI thread to fill the controls, while cards and questionnaires arrive through the DCards and
 * ClientForms setters, which also switch to the UI thread. Accept validates on the UI thread, then
 * _SaveData writes the client first, then form results and cards under that client's id, and
 * closes the dialog with OK.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using System.Drawing;
using QuaneRen.MP2003.SAManager.Domain;
using System.Data;
using QuaneRen.MP2003.SAManager.Domain.Gates;
using QuaneRen.MP2003.SAManager.Domain.Objects;
using System.Text;
using System.Globalization;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.Views;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms
{
    /// <summary>
    /// Представляет класс реализующий форму представления окна информации об клиенте.
    /// </summary>
    public partial class UpdateClntFullForm : HelperFunctionality.Controls.Views.BaseView
    {
        #region Поля

        /// <summary>
        /// Chooses the title in the constructor, whether the record is loaded in _LoadData, and
        /// which domain call _SaveData makes.
        /// </summary>
        private UserActionType userAction;
        /// <summary>
        /// Progress window shown during loading and saving; every
        /// NeedToUpdateDBOperationInformation handler writes its message text into it.
        /// </summary>
        private Splash splash;
        /// <summary>
        /// Id of the edited client; -1 for Add until _SaveData replaces it with the id returned by
        /// Add, so card and form results are then saved under the new client.
        /// </summary>
        private int currentClntId;
        /// <summary>
        /// When it has a value, questionnaires are loaded for this id and the client's existing
        /// cards are fetched; when null, only the placeholder card is offered.
        /// </summary>
        private int? currentSareaId;
        /// <summary>
        /// Id of the chosen property group; _SaveData passes it on only while
        /// usePropertyGrpCheckBox is checked.
        /// </summary>
        private int? currentPropertyGrpId;
        private IUpdateClntFormDomain mainDomain;
        private IUpdateClntFormClntDomain clntDomain;
        private IUpdateClntFormShowClntDomain showClntDomain;
        private IUpdateClntFormClntGrpDomain clntGrpDomain;
        private IUpdateClntFormShowClntGrpDomain showClntGrpDomain;
        private IUpdateClntFormCompanyDomain companyDomain;
        private IUpdateClntFormShowCompanyDomain showCompanyDomain;
        /// <summary>
        /// Loads questionnaires with their answers and saves the edited answers for the client.
        /// </summary>
        private readonly ClientFormGate clientFormGate;
        /// <summary>
        /// Same list instance that is bound to clientFormBindingSource, so grid edits land in these
        /// objects; null until the ClientForms setter runs.
        /// </summary>
        private List<ClientForm> currentClientForms;
        /// <summary>
        /// Loads the client's cards, checks whether a card code already exists, and saves the card
        /// list.
        /// </summary>
        private readonly DCardGate dCardGate;
        /// <summary>
        /// Bound to cbCards; index 0 is always the placeholder "Новая карта" added by _LoadData,
        /// and real cards follow it.
        /// </summary>
        private List<DCard> currentDCards;
        /// <summary>
        /// Card whose values are currently shown in the card text boxes; SaveCardData writes the
        /// boxes back into it before another card is selected or the cards are validated.
        /// </summary>
        private DCard currentCard;
        /// <summary>
        /// Set while the search box text is written from the combo selection, so
        /// tbCompanySearch_TextChanged does not filter again on that programmatic change.
        /// </summary>
        private bool isSetFromSelectedValueChanged;
        /// <summary>
        /// Set while the search box is re-filtering the combo box, so the SelectedValueChanged
        /// raised by that rebinding does not overwrite the text being typed.
        /// </summary>
        private bool isSetFromSearchTextBox;
        /// <summary>
        /// Tracks whether the search box has already selected all its text for the current focus,
        /// so a later click can place the caret normally.
        /// </summary>
        private bool alreadyFocused;

        #endregion

        #region Конструктор

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="UpdateClntFullForm"/>
        /// </summary>
        /// <param name="owner">Родительская форма</param>
        /// <param name="mainDomain">Ссылка на доменный объект слоя работы с бизнес-логикой</param>
        /// <param name="userAction">Действие пользователя с клиентом в рамках текущего окна</param>
        /// <param name="clntId">Id клиента</param>
        /// <param name="sareaId">Id торговли</param>
        /// <remarks>Бизнес-логика слоя пользовательского взаимодействия</remarks>
        public UpdateClntFullForm(Form owner, IUpdateClntFormDomain mainDomain, UserActionType userAction, int clntId, int? sareaId)
        {
            // Controls must exist before Width, Height and Text are used below.
            InitializeComponent();

            // Centres the form on the owner's client area. Example: an owner client area of
            // 1000x800 and a form of 500x700 give left = 500 - 250 = 250 and top = 400 - 350 = 50,
            // which PointToScreen turns into screen coordinates; a form larger than the owner gets
            // negative offsets.
            Owner = owner;
            int absoluteChildFormLocationX = ((Owner.ClientRectangle.Width) / 2);
            int absoluteChildFormLocationY = ((Owner.ClientRectangle.Height) / 2);
            int left = absoluteChildFormLocationX - Width / 2;
            int top = absoluteChildFormLocationY - Height / 2;
            Location = Owner.PointToScreen(new Point(left, top));

            // Add gets a title and the id -1, Modify gets a title and keeps the passed id, and
            // Restore keeps the passed id with the designer's title.
            this.userAction = userAction;
            currentSareaId = sareaId;
            switch (userAction)
            {
                case UserActionType.Add:
                    Text = UIResourceManager.GetString("UpdateClntForm_UpdateClntForm_Add");
                    currentClntId = -1;
                    break;
                case UserActionType.Modify:
                    Text = UIResourceManager.GetString("UpdateClntForm_UpdateClntForm_Modify");
                    currentClntId = clntId;
                    break;
                case UserActionType.Restore:
                    currentClntId = clntId;
                    break;
            }

            // Created before the domain events are subscribed, because their handlers call
            // splash.SetText.
            splash = new Splash(this);

            //mainDomain
            this.mainDomain = mainDomain;
            // Each domain gets a handler for its operation messages and, where it has one, for the
            // end of its source update; UpdateClntForm_Closing removes exactly these
            // subscriptions.
            this.mainDomain.NeedToUpdateDBOperationInformation += mainDomain_NeedToUpdateDBOperationInformation;
            //clntDomain
            clntDomain = mainDomain.IClntDomain;
            clntDomain.SourceUpdatingWasFinished += clntDomain_SourceUpdatingWasFinished;
            clntDomain.NeedToUpdateDBOperationInformation += clntDomain_NeedToUpdateDBOperationInformation;
            showClntDomain = clntDomain.IShowDomain;
            //clntGrpDomain
            clntGrpDomain = mainDomain.IClntGrpDomain;
            clntGrpDomain.SourceUpdatingWasFinished += clntGrpDomain_SourceUpdatingWasFinished;
            clntGrpDomain.NeedToUpdateDBOperationInformation += clntGrpDomain_NeedToUpdateDBOperationInformation;
            showClntGrpDomain = clntGrpDomain.IShowDomain;
            //companyDomain
            companyDomain = mainDomain.ICompanyDomain;
            companyDomain.SourceUpdatingWasFinished += companyDomain_SourceUpdatingWasFinished;
            companyDomain.NeedToUpdateDBOperationInformation += companyDomain_NeedToUpdateDBOperationInformation;
            showCompanyDomain = companyDomain.IShowDomain;
            // Raised by the base view when the card-number subsystem sends a message; handled by
            // parsing it into card and client fields.
            InputCardNumberSubsystemMessageReceived += new InputCardNumberSubsystemMessageWasReceivedEventHandler(UpdateClntFullForm_InputCardNumberSubsystemMessageReceived);

            // Both gates are created here and used from the loading and saving threads as well as
            // the UI thread.
            clientFormGate = new ClientFormGate();
            dCardGate = new DCardGate();
        }

        #endregion

        #region События

        /// <summary>
        /// Shows the domain's current operation text in the splash window.
        /// </summary>
        private void mainDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info)
        {
            splash.SetText(info.message);
        }

        /// <summary>
        /// Обработчик завершения обновления источника данных для UI-отображения данных
        /// </summary>
        private void clntDomain_SourceUpdatingWasFinished()
        {
            //Отображаем данные в элементах UI-интерфейса
            MethodInvoker method = new MethodInvoker(ProcessEndingUpdatingClntSource);
            // The event can arrive on the loading thread, so Invoke runs the UI update on the
            // form's thread and waits until it finishes.
            Invoke(method);
        }

        /// <summary>
        /// Обработчик события изменения информации об операции обновления в базе данных
        /// </summary>
        /// <param name="sender">Объект инициатор</param>
        /// <param name="info">Аргумент события с информацией об операции</param>
        private void clntDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info)
        {
            // Same splash update as the main domain's handler, for client operations.
            splash.SetText(info.message);
        }

        /// <summary>
        /// Обработчик завершения обновления источника данных для UI-отображения данных
        /// </summary>
        private void clntGrpDomain_SourceUpdatingWasFinished()
        {
            //Отображаем данные в элементах UI-интерфейса
            MethodInvoker method = new MethodInvoker(ProcessEndingUpdatingClntGrpSource);
            // Binds the group combo box on the UI thread once the group list is ready.
            Invoke(method);
        }

        /// <summary>
        /// Обработчик события изменения информации об операции обновления в базе данных
        /// </summary>
        /// <param name="sender">Объект инициатор</param>
        /// <param name="info">Аргумент события с информацией об операции</param>
        private void clntGrpDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info)
        {
            // Same splash update, for client group operations.
            splash.SetText(info.message);
        }

        /// <summary>
        /// Обработчик завершения обновления источника данных для UI-отображения данных
        /// </summary>
        private void companyDomain_SourceUpdatingWasFinished()
        {
            //Отображаем данные в элементах UI-интерфейса
            MethodInvoker method = new MethodInvoker(ProcessEndingUpdatingCompanySource);
            // Binds the company combo box on the UI thread once the company list is ready.
            Invoke(method);
        }

        /// <summary>
        /// Обработчик события изменения информации об операции обновления в базе данных
        /// </summary>
        /// <param name="sender">Объект инициатор</param>
        /// <param name="info">Аргумент события с информацией об операции</param>
        private void companyDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info)
        {
            // Same splash update, for company operations.
            splash.SetText(info.message);
        }

        #endregion

        #region Методы

        /// <summary>
        /// Обрабатывает завершение обновления источника данных по клиенту для UI-отображения данных
        /// </summary>
        private void ProcessEndingUpdatingClntSource()
        {
            // Copies the loaded client into the controls; when no record was found, every control
            // keeps its current value.
            ClntInfo clntInfo = showClntDomain.Source;
            if (clntInfo.RecordWasFound)
            {
                clntNameTextBox.Text = clntInfo.ClntName;
                cbLocked.Checked = clntInfo.Locked;
                // Matches an item only if the group combo box has already been bound, which is why
                // _LoadData requests the groups before the client record.
                clntGrpComboBox.SelectedValue = clntInfo.ClntGrpId;
                clntBirthdayTimePicker.Checked = clntInfo.ClntBirthday.HasValue;
                tbEmail.Text = clntInfo.ClntEMail;
                tbPhone.Text = clntInfo.ClntPhone;

                // The picker's check box carries "no birthday"; Value is only set when a date
                // exists, so a missing date keeps whatever date the picker already held.
                if (clntInfo.ClntBirthday.HasValue)
                {
                    clntBirthdayTimePicker.Value = clntInfo.ClntBirthday.Value;
                }

                // Checking the box also enables the company combo box and search box through
                // cbUseCompany_CheckedChanged.
                cbUseCompany.Checked = clntInfo.CompanyId.HasValue;
                if (clntInfo.CompanyId.HasValue)
                {
                    companyComboBox.SelectedValue = clntInfo.CompanyId.Value;
                }

                // Keeps the group id in a field because the name text box is read-only and shows
                // only the name.
                if (clntInfo.PropertyGrpInfo.HasValue)
                {
                    currentPropertyGrpId = clntInfo.PropertyGrpInfo.Value.PropertyGrpId;
                    propertyGrpNameTextBox.Text = clntInfo.PropertyGrpInfo.Value.PropertyGrpName;
                    usePropertyGrpCheckBox.Checked =
                        true;
                }
                else
                {
                    // Clearing the id matters as well as the check box, since
                    // choosePropertyGrpButton_Click and _SaveData both read the field.
                    currentPropertyGrpId = null;
                    propertyGrpNameTextBox.Text = null;
                    usePropertyGrpCheckBox.Checked =
                        false;
                }
            }
        }

        /// <summary>
        /// Обрабатывает завершение обновления источника данных по группам клиентов для UI-отображения данных
        /// </summary>
        private void ProcessEndingUpdatingClntGrpSource()
        {
            // The value and display members are set before DataSource, so the combo box binds with
            // the domain's column names from the start.
            clntGrpComboBox.ValueMember = showClntGrpDomain.ClntGrpIdColumnName;
            clntGrpComboBox.DisplayMember = showClntGrpDomain.ClntGrpNameColumnName;
            clntGrpComboBox.DataSource = showClntGrpDomain.Source;
        }

        /// <summary>
        /// Обрабатывает завершение обновления источника данных по контрагентам для UI-отображения данных
        /// </summary>
        private void ProcessEndingUpdatingCompanySource()
        {
            // Same binding order as for groups; companyComboBox_Format then replaces the display
            // text of each item.
            companyComboBox.ValueMember = showCompanyDomain.CompanyIdColumnName;
            companyComboBox.DisplayMember = showCompanyDomain.CompanyNameColumnName;
            companyComboBox.DataSource = showCompanyDomain.Source;
        }

        /// <summary>
        /// Выполняет валидацию значений UI-элементов
        /// </summary>
        /// <returns>True, если валидация прошла успешно</returns>
        private bool VerificationValuesOfUIElements()
        {
            // The name is trimmed, so a name made only of spaces counts as empty.
            string clntName = clntNameTextBox.Text.Trim();

            if (clntName.Length == 0)
            {
                string message = UIResourceManager.GetString("UpdateClntForm_VerificationValuesOfUIElements_NameIsNotSet");
                SAMessage.ShowInformation(this, message);
                return false;
            }

            // Another record with the same name blocks saving; for Add, currentClntId is -1, so
            // any match counts. A deleted match gets its own message, but both cases return false.
            ClntInfo clntInfo = clntDomain.GetClntInfo(clntName);
            if (clntInfo.RecordWasFound && clntInfo.ClntId != currentClntId)
            {
                if (!clntInfo.Delflag)
                {
                    string message = UIResourceManager.GetString("UpdateClntForm_VerificationValuesOfUIElements_NameIsNotUnique");
                    SAMessage.ShowInformation(this, message);
                    return false;
                }
                else
                {
                    string message = UIResourceManager.GetString("UpdateClntForm_VerificationValuesOfUIElements_NameIsNotUniqueDeleted");
                    SAMessage.ShowInformation(this, message);
                    return false;
                }
            }

            // A group is required; _SaveData later reads this value with .Value and relies on this
            // check.
            int? clntGrpId = ControlHelper.GetComboBoxSelectedValue(clntGrpComboBox);
            if (!clntGrpId.HasValue)
            {
                string message = UIResourceManager.GetString("UpdateClntForm_VerificationValuesOfUIElements_NameIsNotSet1");
                SAMessage.ShowInformation(this, message);
                return false;
            }

            // A company is required only while the company box is checked; unchecked, any
            // selection in the combo box is ignored.
            if (cbUseCompany.Checked)
            {
                int? companyId = GetCurrentCompanyId();
                if (!companyId.HasValue)
                {
                    string message = UIResourceManager.GetString("UpdateClntForm_VerificationValuesOfUIElements_NameIsNotSet2");
                    SAMessage.ShowInformation(this, message);
                    return false;
                }
            }

            // Writes the card text boxes into the current card first, so the loop also checks
            // edits that were not yet saved by switching cards.
            SaveCardData();
            foreach (DCard card in currentDCards)
            {
                // A card with neither code nor id is the untouched placeholder and is skipped;
                // _SaveData later drops such cards instead of saving them.
                if (!string.IsNullOrEmpty(card.Code) || !string.IsNullOrEmpty(card.Id))
                {
                    if (card.Code.Length == 0)
                    {
                        string message = UIResourceManager.GetString("SetClCredOff_SetSettingsToUIElements_EnterChequeCardCode");
                        SAMessage.ShowInformation(this, message);
                        return false;
                    }
                    if (card.Name.Length == 0)
                    {
                        string message = UIResourceManager.GetString("SetClCredOff_SetSettingsToUIElements_EnterCardName");
                        SAMessage.ShowInformation(this, message);
                        return false;
                    }
                    // Only cards without an id, meaning new ones, are checked for a code that
                    // already exists; existing cards keep their code without this lookup.
                    if (string.IsNullOrEmpty(card.Id) && dCardGate.IsAnyCard(card.Code))
                    {
                        string message = UIResourceManager.GetString("SetClCredOff_SetSettingsToUIElements_CardCodeIsNotUnique");
                        SAMessage.ShowInformation(this, string.Format(message, card.Code));
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Cоздает выполняющий поток на загрузку данных
        /// </summary>
        private void LoadData()
        {
            // Delegate BeginInvoke runs _LoadData on a thread-pool thread, so Load returns at once
            // while the splash window shows progress; errors are handled inside _LoadData.
            MethodInvoker loadData = new MethodInvoker(_LoadData);
            loadData.BeginInvoke(null, null);
        }

        /// <summary>
        /// Загружает данные для показа
        /// </summary>
        private void _LoadData()
        {
            try
            {
                splash.Show();
                Thread.Sleep(100);
                // The computer number from the profile limits which groups and companies are
                // loaded; both lists are requested before the client record so the combo boxes can
                // take its selected values.
                int computerNumber = SAManagerProfile.GetInstance().Numbers[ApplicationNumbers.ComputerNumber];
                showClntGrpDomain.LoadNotDeletedData(computerNumber);
                showCompanyDomain.LoadNotDeletedData(computerNumber);

                // The placeholder card is always first, so the card list is never empty and the
                // DCards setter can always index it.
                List<DCard> dCards = new List<DCard>();
                dCards.Add(new DCard { Id = string.Empty, Code = string.Empty, Name = "Новая карта" });
                if (currentSareaId.HasValue)
                {
                    // With a trading id, questionnaires come from the overload that takes it and
                    // the client's cards are added after the placeholder; without one, only the
                    // placeholder card is offered.
                    ClientForms = clientFormGate.GetClientFormObjectsWithResults(currentClntId, currentSareaId.Value, DateTime.Now);
                    var cards = dCardGate.GetDCards(currentClntId);
                    if (cards.Count > 0)
                    {
                        dCards.AddRange(cards);
                    }
                }
                else
                {
                    ClientForms = clientFormGate.GetClientFormObjectsWithResults(currentClntId, DateTime.Now);
                }
                // Assigned after the client's cards are added, so the setter can select the first
                // real card when one exists.
                DCards = dCards;

                // Add has no stored record, so only Modify and Restore load the client; the
                // controls are filled when the client domain raises SourceUpdatingWasFinished.
                switch (userAction)
                {
                    case UserActionType.Modify:
                    case UserActionType.Restore:
                        showClntDomain.LoadRecordIntoDataSet(currentClntId);
                        break;
                }
            }
            catch (Exception e)
            {
                // On error the splash is hidden before the message box appears, so the box is not
                // covered.
                splash.Hide();
                SAMessage.ShowAndLogApplicationError(this, e);
            }
            finally
            {
                splash.Hide();
            }
        }

        /// <summary>
        /// Returns null whenever the company box is unchecked, even if a company is still selected
        /// in the combo box.
        /// </summary>
        private int? GetCurrentCompanyId()
        {
            return cbUseCompany.Checked ?
                        ControlHelper.GetComboBoxSelectedValue(companyComboBox) : (int?)null;
        }

        /// <summary>
        /// Сохраняет данные формы в БД
        /// </summary>
        private void SaveData()
        {
            // Runs _SaveData on a thread-pool thread; acceptButton_Click calls this only after
            // validation succeeds.
            MethodInvoker saveData = new MethodInvoker(_SaveData);
            saveData.BeginInvoke(null, null);
        }

        private void _SaveData()
        {
            try
            {
                splash.Show();
                // Empty email and phone are saved as null rather than as empty strings.
                string clntName = clntNameTextBox.Text.Trim();
                string email = tbEmail.Text.Trim();
                email = email.Length == 0 ? null : email;
                string phone = tbPhone.Text.Trim();
                phone = phone.Length == 0 ? null : phone;
                // .Value cannot fail here, because VerificationValuesOfUIElements already rejected
                // a missing group.
                int clntGrpId = ControlHelper.GetComboBoxSelectedValue(clntGrpComboBox).Value;
                int? companyId = GetCurrentCompanyId();
                DateTime? clntBirthday = null;
                // The check box states are read through ControlHelper.GetPropertyValue; the
                // birthday is taken only while the picker's check box is set, otherwise it stays
                // null.
                bool locked = ControlHelper.GetPropertyValue<bool, CheckBox>(cbLocked, "Checked");
                if (ControlHelper.GetPropertyValue<bool, DateTimePicker>(clntBirthdayTimePicker, "Checked"))
                {
                    clntBirthday = clntBirthdayTimePicker.Value;
                }
                int? propertyGrpId = null;
                if (ControlHelper.GetPropertyValue<bool, CheckBox>(usePropertyGrpCheckBox, "Checked"))
                {
                    propertyGrpId = currentPropertyGrpId;
                }

                // The client is written first, because Add returns the new id that the form
                // results and cards below are saved under.
                switch (userAction)
                {
                    case UserActionType.Add:
                        IUpdateClntFormAddClntDomain addDomain = clntDomain.IAddDomain;
                        currentClntId = addDomain.Add(clntName, clntGrpId, companyId, clntBirthday, locked, email, phone, propertyGrpId);
                        break;
                    case UserActionType.Modify:
                        IUpdateClntFormModifyClntDomain modifyDomain = clntDomain.IModifyDomain;
                        modifyDomain.Modify(currentClntId, clntName, clntGrpId, companyId, clntBirthday, locked, email, phone, propertyGrpId);
                        break;
                    case UserActionType.Restore:
                        IUpdateClntFormRestoreClntDomain restoreDomain = clntDomain.IRestoreDomain;
                        restoreDomain.Restore(currentClntId, clntName, clntGrpId, companyId, clntBirthday, locked, email, phone, propertyGrpId);
                        break;
                }

                // Null when the form results were never loaded; the answers edited in the grid
                // live in these same objects.
                if (currentClientForms != null)
                {
                    clientFormGate.SaveFormResults(currentClientForms, currentClntId);
                }
                // Drops the placeholder and any card left without both code and id; the list is
                // bound to cbCards, so they also disappear from it.
                currentDCards.RemoveAll(d => string.IsNullOrEmpty(d.Code) && string.IsNullOrEmpty(d.Id));
                if (currentDCards.Count > 0)
                {
                    dCardGate.SaveDcards(currentDCards, currentClntId);
                }

                // Saved only after client, form results and cards; an exception before this point
                // skips it and leaves the dialog open.
                mainDomain.Save();

                // Reached only when every step succeeded; the dialog then closes with OK.
                SetFormOkDialogResult();
            }
            catch (ServerPolicyException ex)
            {
                // Server policy errors are shown as warnings and other errors as application
                // errors; in both cases the dialog stays open for correction.
                splash.Hide();
                SAMessage.ShowAndLogServerPolicyWarning(this, ex);
            }
            catch (Exception e)
            {
                splash.Hide();
                SAMessage.ShowAndLogApplicationError(this, e);
            }
            finally
            {
                splash.Hide();
            }
        }

        private void SetFormOkDialogResult()
        {
            // _SaveData calls this from a thread-pool thread, so DialogResult has to be set on the
            // form's own thread.
            if (InvokeRequired)
            {
                MethodInvoker method = new MethodInvoker(_SetFormOkDialogResult);
                Invoke(method);
                return;
            }
            _SetFormOkDialogResult();
        }

        private void _SetFormOkDialogResult()
        {
            // On a form shown modally, setting DialogResult closes it.
            DialogResult = DialogResult.OK;            
        }

        #endregion

        #region Обработчики событий UI-элементов

        /// <summary>
        /// Обработчик события нажатия на кнопку <see cref="acceptButton"/>.
        /// </summary>
        /// <param name="sender">Объект инициатор.</param>
        /// <param name="e">Аргументы события.</param>
        private void acceptButton_Click(object sender, EventArgs e)
        {
            // Validation runs on the UI thread before the save thread starts; on failure a message
            // has already been shown and the form stays open.
            bool verificationValuesOfUIElementsIsOk = VerificationValuesOfUIElements();
            if (!verificationValuesOfUIElementsIsOk)
            {
                return;
            }
            SaveData();
        }

        /// <summary>
        /// Обработчик события нажатия на кнопку <see cref="cancelButton"/>.
        /// </summary>
        /// <param name="sender">Объект инициатор.</param>
        /// <param name="e">Аргументы события.</param>
        private void cancelButton_Click(object sender, EventArgs e)
        {
            // Closing raises UpdateClntForm_Closing, which detaches the domain handlers.
            DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Обработчик события загрузки формы.
        /// </summary>
        /// <param name="sender">Объект инициатор.</param>
        /// <param name="e">Аргументы события.</param>
        private void UpdateClntForm_Load(object sender, EventArgs e)
        {
            // Loading starts when the form is shown, not in the constructor, so the splash window
            // has a visible owner.
            LoadData();
        }

        /// <summary>
        /// Обработчик события закрытия формы.
        /// </summary>
        /// <param name="sender">Объект инициатор.</param>
        /// <param name="e">Аргументы события.</param>
        private void UpdateClntForm_Closing(object sender, CancelEventArgs e)
        {
            // The domains come from the caller, so each handler added in the constructor is
            // removed here; otherwise later domain events would still call into this form.
            mainDomain.NeedToUpdateDBOperationInformation -= mainDomain_NeedToUpdateDBOperationInformation;
            //clntDomain
            clntDomain.SourceUpdatingWasFinished -= clntDomain_SourceUpdatingWasFinished;
            clntDomain.NeedToUpdateDBOperationInformation -= clntDomain_NeedToUpdateDBOperationInformation;
            //clntGrpDomain
            clntGrpDomain.SourceUpdatingWasFinished -= clntGrpDomain_SourceUpdatingWasFinished;
            clntGrpDomain.NeedToUpdateDBOperationInformation -= clntGrpDomain_NeedToUpdateDBOperationInformation;
            // Unbinding the combo boxes releases the domain sources before mainDomain.Clear runs.
            clntGrpComboBox.DataSource = null;
            //companyDomain
            companyDomain.SourceUpdatingWasFinished -= companyDomain_SourceUpdatingWasFinished;
            companyDomain.NeedToUpdateDBOperationInformation -= companyDomain_NeedToUpdateDBOperationInformation;
            companyComboBox.DataSource = null;

            mainDomain.Clear();
        }

        /// <summary>
        /// The company combo box and the search box laid over it are enabled and disabled together.
        /// </summary>
        private void cbUseCompany_CheckedChanged(object sender, EventArgs e)
        {
            companyComboBox.Enabled = cbUseCompany.Checked;
            this.tbCompanySearch.Enabled = cbUseCompany.Checked;
        }

        /// <summary>
        /// The text box stays disabled; a group can only be changed through the chooser button.
        /// </summary>
        private void usePropertyGrpCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            var checkBox = (CheckBox)sender;
            choosePropertyGrpButton.Enabled = checkBox.Checked;
        }

        private void choosePropertyGrpButton_Click(object sender, EventArgs e)
        {
            // The chooser opens at the bottom-right corner of the "..." button, converted to
            // screen coordinates.
            var chooseForm = new ChoosePropertyGrpForm(mainDomain.IChoosePropertyGrpFormDomain);
            chooseForm.Owner = this;
            chooseForm.ShowInTaskbar = false;

            var button = (Button)sender;
            var location = new Point(button.Location.X + button.Width, button.Location.Y + button.Height);
            chooseForm.Location = PointToScreen(location);

            PropertyGrpInfo propertyGrpInfo;
            // Only OK changes the stored group; cancelling leaves the previous id and name in
            // place.
            if (chooseForm.ChoosePropertyGrp(out propertyGrpInfo) == DialogResult.OK)
            {
                currentPropertyGrpId = propertyGrpInfo.PropertyGrpId;
                propertyGrpNameTextBox.Text = propertyGrpInfo.PropertyGrpName;
            }
        }

        /// <summary>
        /// Outbound ClientForm objects setter 
        /// </summary>
        public List<ClientForm> ClientForms
        {
            // Called from the loading thread, so the work is done on the UI thread through
            // DoOperationTheViewThread.
            set
            {
                MethodInvoker method = new MethodInvoker(() =>
                {
                    // Gives every item a Result object before binding, so each row of the answers
                    // grid has something to hold its answer.
                    foreach (var form in value)
                    {
                        if (form.ClientFormItems != null)
                        {
                            foreach (var item in form.ClientFormItems)
                            {
                                if (item.Result == null)
                                {
                                    item.Result = new ClientFormItemResult();
                                }
                            }
                        }
                    }


                    // The grid is bound to the ClientFormItems of whichever form cbForms selects,
                    // through the chained binding sources.
                    clientFormBindingSource.DataSource = value;
                    currentClientForms = value;
                    // Moves the current cell to column 1, the answer column, which is the only one
                    // not marked read-only, so typing edits the answer.
                    if (dgClientForms.CurrentRow != null)
                    {
                        dgClientForms.CurrentCell = dgClientForms.CurrentRow.Cells[1];
                    }
                });
                DoOperationTheViewThread(method);
            }
        }

        /// <summary>
        /// Outbound DCard objects setter 
        /// </summary>
        public List<DCard> DCards
        {
            set
            {
                // Like ClientForms, this setter is called from the loading thread and runs on the
                // UI thread.
                MethodInvoker method = new MethodInvoker(() =>
                {
                    // The handler is detached while rebinding; otherwise the selection change
                    // would make SaveCardData write the text boxes into the previous current card
                    // before the new list is shown.
                    cbCards.SelectedValueChanged -= cbCards_SelectedValueChanged;
                    dcardBindingSource.DataSource = value;
                    currentDCards = value;
                    // Index 0 is the placeholder, so with at least one real card the first real
                    // card, index 1, is shown; otherwise the placeholder is.
                    if (value.Count > 1)
                    {
                        currentCard = value[1];
                    }
                    else
                    {
                        currentCard = value[0];
                    }
                    // LoadCardData fills the text boxes for this card before the handler is
                    // attached again.
                    cbCards.SelectedItem = currentCard;
                    LoadCardData();
                    cbCards.SelectedValueChanged += cbCards_SelectedValueChanged;
                });
                DoOperationTheViewThread(method);
            }
        }

        /// <summary>
        /// Выполнить <paramref name="method"/> в потоке UI.
        /// </summary>
        /// <param name="method">Метод для выполнения в потоке UI.</param>
        protected void DoOperationTheViewThread(MethodInvoker method)
        {
            // Runs the delegate directly on the UI thread and through Invoke from any other
            // thread, waiting in both cases until it has finished.
            if (InvokeRequired)
            {
                Invoke(method);
            }
            else
            {
                method();
            }
        }

        private void cbCards_SelectedValueChanged(object sender, EventArgs e)
        {
            // The edits for the card being left are stored before switching, so changes to several
            // cards are kept until saving.
            SaveCardData();

            currentCard = (DCard)cbCards.SelectedItem;
            LoadCardData();
        }

        private void SaveCardData()
        {
            // Trimmed values are stored; the client id is set only for a client that already
            // exists, since currentClntId is -1 during Add.
            if (currentCard != null)
            {
                currentCard.Code = this.tbCardCode.Text?.Trim();
                currentCard.Name = this.tbCardName.Text?.Trim();
                currentCard.PinCode = this.tbCardPinCode.Text?.Trim();
                currentCard.IsPayment = this.cbCardIsPayment.Checked;
                currentCard.IsLock = this.cbCardLocked.Checked;
                if (currentClntId > 0)
                {
                    currentCard.ClntId = currentClntId;
                }
            }
        }

        private void LoadCardData()
        {
            if (currentCard != null)
            {
                tbCardCode.Text = currentCard.Code;
                // The placeholder's name is shown as an empty box, so "Новая карта" itself is
                // never saved back unless typed in by the user.
                if (currentCard.Name != "Новая карта")
                {
                    tbCardName.Text = currentCard.Name;
                }
                else
                {
                    tbCardName.Text = string.Empty;
                }
                tbCardPinCode.Text = currentCard.PinCode;
                cbCardIsPayment.Checked = currentCard.IsPayment;
                cbCardLocked.Checked = currentCard.IsLock;
            }
        }

        private void cbCardIsPayment_CheckedChanged(object sender, EventArgs e)
        {
            // A PIN code can be edited only for a payment card.
            tbCardPinCode.Enabled = cbCardIsPayment.Checked;
        }

        private void tbCompanySearch_KeyDown(object sender, KeyEventArgs e)
        {
            // The search box is multiline, so Enter is suppressed to keep it from inserting a line
            // break.
            if (e.KeyData == Keys.Return)
            {
                e.SuppressKeyPress = true;
            }
        }

        private void tbCompanySearch_Leave(object sender, EventArgs e)
        {
            // Reset on leaving, so the next focus selects all text again.
            alreadyFocused = false;
        }

        private void tbCompanySearch_MouseUp(object sender, MouseEventArgs e)
        {
            // Selects all text on the first click into the box, unless the user already selected
            // text by dragging.
            if (!alreadyFocused && tbCompanySearch.SelectionLength == 0)
            {
                alreadyFocused = true;
                tbCompanySearch.SelectAll();
            }
        }

        private void tbCompanySearch_GotFocus(object sender, EventArgs e)
        {
            // Focus gained with no mouse button down, such as by Tab, selects all text at once; a
            // mouse focus is handled in MouseUp.
            if (MouseButtons == MouseButtons.None)
            {
                tbCompanySearch.SelectAll();
                alreadyFocused = true;
            }
        }

        private void tbCompanySearch_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // Text written from the combo selection does not trigger a new search.
                if (isSetFromSelectedValueChanged)
                {
                    return;
                }
                isSetFromSearchTextBox = true;

                var companyName = tbCompanySearch.Text;
                // Filters a copy of the company table by name or tax number containing the typed
                // text, with EscapeLikeValue guarding LIKE wildcard characters. Example: typing
                // "12" matches rows whose name or tax number contains "12".
                var newDataView = new DataView(showCompanyDomain.Source.Copy());
                newDataView.RowFilter = showCompanyDomain.CompanyNameColumnName
                    + " like '%" + FilterDataView.EscapeLikeValue(companyName) + "%'"
                    + " OR " + showCompanyDomain.CompanyTaxIdentNumColumnName + " like '%" + FilterDataView.EscapeLikeValue(companyName) + "%'";

                // An empty search shows the whole unfiltered company list.
                if (string.IsNullOrEmpty(companyName))
                {
                    newDataView = new DataView(showCompanyDomain.Source.Copy());
                }

                companyComboBox.DataSource = newDataView;
                companyComboBox.IntegralHeight = false;
                companyComboBox.IntegralHeight = true;
                // The list opens with the matches and no selection, and the combo text is set back
                // to what was typed.
                companyComboBox.DroppedDown = true;
                companyComboBox.SelectedIndex = -1;
                companyComboBox.Text = companyName;
                Cursor.Current = Cursors.Default;
               
            }
            finally
            {
                isSetFromSearchTextBox = false;
            }
        }

        private void companyComboBox_DropDownClosed(object sender, EventArgs e)
        {
            //При шаммании в комбобоксе следующие 3 строки возвращают выбранную автозаполнением позицию
            SetSareaSearchTextBoxIfValueComboboxChangedOrClosed();
            // Writes the chosen item into the search box first, then rebinds the full company
            // list, keeping the chosen value when there is one.
            object selectedValue = companyComboBox.SelectedValue;
            companyComboBox.DataSource = new DataView(showCompanyDomain.Source.Copy());
            if (selectedValue != null)
            {
                companyComboBox.SelectedValue = selectedValue;
            }
            else
            {
                companyComboBox.SelectedIndex = -1;
            }
        }

        private void companyComboBox_Format(object sender, ListControlConvertEventArgs e)
        {
            // Every company item is displayed as "column 2 | column 1" of its row.
            e.Value = CreateComboBoxText((DataRowView)e.ListItem);
        }

        private void companyComboBox_SelectedValueChanged(object sender, EventArgs e)
        {
            // Selection changes caused by the search box's own rebinding are ignored.
            if (isSetFromSearchTextBox)
            {
                return;
            }

            SetSareaSearchTextBoxIfValueComboboxChangedOrClosed();
        }

        private void SetSareaSearchTextBoxIfValueComboboxChangedOrClosed()
        {
            try
            {
                // The flag stops tbCompanySearch_TextChanged from filtering again on this text;
                // finally clears it even if formatting fails.
                isSetFromSelectedValueChanged = true;
                if (companyComboBox.SelectedIndex != -1)
                {
                    tbCompanySearch.Text = CreateComboBoxText((DataRowView)companyComboBox.Items[companyComboBox.SelectedIndex]);
                }
            }
            finally
            {
                isSetFromSelectedValueChanged = false;
            }
        }

        private string CreateComboBoxText(DataRowView dataRowView)
        {
            // Joins column 2 and column 1 of the row. Example: a row whose column 2 is "A7" and
            // column 1 is "B" gives "A7 | B".
            string idSarEa = dataRowView[2].ToString();
            string name = dataRowView[1].ToString();

            string newText = idSarEa + " | " + name;
            return newText;
        }


        void UpdateClntFullForm_InputCardNumberSubsystemMessageReceived(object sender, InputCardNumberSubsystemMessageEventArgs e)
        {
            // The subsystem message can arrive on another thread, so parsing and all control
            // updates run on the UI thread through Invoke.
            InputCardNumberSubsystemMessageWasReceivedEventHandler ev = _UpdateClntFullForm_InputCardNumberSubsystemMessageReceived;
            Invoke(ev, sender, e);
        }

        void _UpdateClntFullForm_InputCardNumberSubsystemMessageReceived(object sender, InputCardNumberSubsystemMessageEventArgs e)
        {
            var passportNumber = string.Empty;
            var surname = string.Empty;
            var name = string.Empty;
            DateTime? dateOfExpiry = null;
            DateTime? birthDate = null;

            var message = e.Message;

            // This exact message means an expired passport: a warning is shown and no field
            // changes.
            if (message == "ExpDate")
            {
                SAMessage.ShowWarning(this, "Паспорт просрочен!");
                return;
            }

            // A message with two or more "|" segments is parsed as Key:Value pairs; anything else
            // is taken as a plain card code. Example: "Document_Number:N1|Surname:S|Given_Names:G"
            // sets the card code to "N1" and both names to "S G".
            var explodedMessage = message.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);

            if (explodedMessage.Length > 1)
            {
                foreach (var line in explodedMessage)
                {
                    var explodedLine = line.Split(':');

                    // A segment is used only when it splits into exactly two parts; unknown keys
                    // and values that contain ':' are skipped.
                    if (explodedLine.Length == 2)
                    {
                        var type = explodedLine[0];

                        switch (type)
                        {
                            case "Document_Number":
                                passportNumber = explodedLine[1] ?? string.Empty;
                                break;

                            case "Given_Names":
                                name = explodedLine[1] ?? string.Empty;
                                break;

                            case "Surname":
                                surname = explodedLine[1] ?? string.Empty;
                                break;

                            case "Date_of_Expiry":
                                DateTime expiryDate;
                                // Only an expiry date in exactly dd.MM.yyyy format is used;
                                // anything else leaves dateOfExpiry null.
                                if (DateTime.TryParseExact(explodedLine[1] ?? string.Empty, "dd.MM.yyyy", null, DateTimeStyles.None, out expiryDate))
                                {
                                    dateOfExpiry = expiryDate;
                                }
                                break;
                        }
                    }
                }
                if (!string.IsNullOrEmpty(passportNumber))
                {
                    tbCardCode.Text = passportNumber;
                }
                // Surname and given names, joined by a space, become both the card name and the
                // client name.
                if (!string.IsNullOrEmpty(surname) || !string.IsNullOrEmpty(name))
                {
                    tbCardName.Text = (surname ?? string.Empty) + " " + (name ?? string.Empty);
                    clntNameTextBox.Text = (surname ?? string.Empty) + " " + (name ?? string.Empty);
                }

                // The expiry date becomes the answer to the first item of the selected
                // questionnaire, as dd.MM.yyyy.
                if (dateOfExpiry.HasValue)
                {
                    var form = cbForms.SelectedItem as ClientForm;
                    if (form != null && form.ClientFormItems.Count > 0)
                    {
                        if (form.ClientFormItems[0].Result == null)
                        {
                            form.ClientFormItems[0].Result = new ClientFormItemResult();
                        }
                        form.ClientFormItems[0].ResultValue = dateOfExpiry.HasValue ? dateOfExpiry.Value.ToString("dd.MM.yyyy") : (string)null;
                    }
                }
                if (birthDate.HasValue)
                {
                    clntBirthdayTimePicker.Value = birthDate.Value;
                }
                // The answer was set directly on the item, so the grid is redrawn to show it.
                dgClientForms.Refresh();
            }
            else
            {
                // A message with no field segments is used as the card code.
                tbCardCode.Text = e.Message;
            }
        }

        #endregion
    }
}
