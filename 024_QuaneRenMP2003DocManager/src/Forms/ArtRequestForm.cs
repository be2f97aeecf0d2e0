/*
 * Shows, edits or creates an article request together with its child pack requests in a modal
 * dialog. ViewRequest, EditRequest and CreateRequest store the request and set the read-only mode,
 * then Init copies the request into the controls, and only then is the dialog shown. Picking a
 * sales area reloads its price levels, and a new price level is pushed onto the request and every
 * child. The fields that SetRequestData copies are written back only when the dialog closes with
 * OK and validation passes. Pack edits, article prefill and price level changes write into the
 * request as soon as they happen, whatever button closes the form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QuaneRen.Globals;
using QuaneRen.Globals.Forms;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.Documents;
using QuaneRen.MP2003.Documents.Domain;
using QuaneRen.MP2003.DocManager.Wrappers;
using QuaneRen.MP2003.DocManager.Enviroment;

namespace QuaneRen.MP2003.DocManager.Forms
{
    /// <summary>
    /// Форма просмотра/ввода/корректировки заявки на создание/изменение товара.
    /// </summary>
    internal partial class ArtRequestForm : Form
    {
        /// <summary>
        /// Request shown by the form. It is set by an entry point before Init, and almost every
        /// handler reads it, so none of them may run before ViewRequest or EditRequest.
        /// </summary>
        private ArtRequest request;
        /// <summary>
        /// True when viewing, or when EditRequest receives an already sent request. UpdateGUI and
        /// UpdateButtons use it to lock the inputs and hide OK, and pack clicks then open the pack
        /// in view mode instead of edit mode.
        /// </summary>
        private bool isReadonly;

        /// <summary>
        /// Форма создания заявки.
        /// </summary>
        public ArtRequestForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Заявка.
        /// </summary>
        public ArtRequest ArtRequest { get { return request; } }

        /// <summary>
        /// Просмотр заявки.
        /// </summary>
        /// <param name="request">Заявка.</param>
        public void ViewRequest(ArtRequest request)
        {
            this.request = request;

            // Viewing is read-only whatever the request's state, and the dialog result is
            // discarded.
            isReadonly = true;
            Init(request);

            base.ShowDialog();
        }

        /// <summary>
        /// Редактирование заявки.
        /// </summary>
        /// <param name="request">Заявка.</param>
        /// <returns>Результат показа формы как диалога.</returns>
        public DialogResult EditRequest(ArtRequest request)
        {
            this.request = request;
            // A sent request opens read-only even here. OK is then hidden, so the result can come
            // only from Cancel or from closing the window.
            isReadonly = request.IsSent;

            Init(request);

            return base.ShowDialog();
        }

        /// <summary>
        /// Создание заявки и её ввод.
        /// </summary>
        /// <returns>Результат показа формы как диалога.</returns>
        public DialogResult CreateRequest()
        {
            // The new request is built from the user session. After OK, the caller reads it back
            // through the ArtRequest property.
            return EditRequest(ArtRequest.Create(Program.UserSession));
        }

        /// <summary>
        /// Loads the price levels of a sales area into the combo's binding source. An unknown id
        /// clears the list, so GetSelectedPrcLevel returns null; that hides the pack buttons and
        /// makes validation stop with PrcLevelNotSelected.
        /// </summary>
        private void FillPrcLevel(int sareaID)
        {
            SArea sarea = SArea.Find(sareaID, Program.UserSession);
            if (sarea == null)
            {
                prcLevelBiSource.DataSource = null;
                return;
            }

            prcLevelBiSource.DataSource = sarea.LoadAlivePrcLevel();
            ctlPrcLevel.DisplayMember = "PrcLevelName";
        }

        private void FillTaxGrp()
        {
            // Every call rebuilds the tax group list. When the request has no TaxGrpID, the first
            // group stays current, and SetRequestData saves that one.
            taxGrpBiSource.DataSource = TaxGrp.LoadAll(Program.UserSession);
            ctlTaxGrp.DisplayMember = "TaxGrpName";
        }

        /// <summary>
        /// Инициализация формы.
        /// </summary>
        private void Init(ArtRequest request)
        {
            // торговая площадка
            if (request.SAreaID != null)
            {
                // The Tag holds the id that gets saved. An area that can't be found leaves Tag
                // null, so OK is refused until the user picks an area again.
                SArea s = SArea.Find((int)request.SAreaID, Program.UserSession);
                if (s == null)
                {
                    ctlSArea.Text = "not found";
                    ctlSArea.Tag = null;
                }
                else
                {
                    ctlSArea.Text = s.Name;
                    ctlSArea.Tag = (int)request.SAreaID;
                }
            }

            // A null code shows as an empty box.
            ctlArtCode.Text = request.ArtCode == null ? string.Empty : request.ArtCode.Value.ToString();
            ctlArtName.Text = request.ArtName;
            ctlArtSName.Text = request.ArtSName;
            // Any nonzero flag counts as deleted.
            ctlIsDeleted.Checked = request.ArtDelflag != 0;

            // группа
            if (request.GrpID != null)
            {
                Grp g = Grp.Find((int)request.GrpID, Program.UserSession);

                if (g == null)
                {
                    // Only the text changes here and Tag keeps its earlier value. On a fresh form
                    // that value is null, so validation stops with ArtGrpIsEmpty.
                    ctlArtGrp.Text = "not found";
                }
                else
                {
                    ctlArtGrp.Text = g.GrpName;
                    ctlArtGrp.Tag = (int)request.GrpID;
                }
            }


            // уровень цен
            if (request.SAreaID != null)
            {
                // Price levels load only when the request has an area. Without one, the list keeps
                // its current content, which is empty on a new form.
                FillPrcLevel((int)request.SAreaID);

                if (request.PrcLevelID != null)
                {
                    // If the stored level is not in the list, the position stays on the first
                    // item.
                    SelectPrcLevel((int)request.PrcLevelID);
                }
            }

            // налоговая группа
            FillTaxGrp();

            if (request.TaxGrpID != null)
            {
                SelectTaxGrp((int)request.TaxGrpID);
            }

            // упаковка
            if (request.ChildRequests.Count == 0)
            {
                // Each request keeps at least one child, so the pack grid always has a row to show
                // or edit.
                request.ChildRequests.Add(ArtRequest.Create(Program.UserSession));
            }

            packBiSource.DataSource = request.ChildRequests;
            // The child list is changed in place, so Refresh makes the grid read it again. Every
            // add, edit or delete-mark below does the same.
            packBiSource.CurrencyManager.Refresh();

            UpdateGUI();
        }

        /// <summary>
        /// Scans linearly and moves the position, which moves the combo with it. For example, ids
        /// 3, 7, 9 and prcLevelID 7 give position 1. With no match, the position is left unchanged.
        /// </summary>
        private void SelectPrcLevel(int prcLevelID)
        {
            for (int i = 0; i < prcLevelBiSource.List.Count; i++)
            {
                PrcLevel prcLevel = (PrcLevel)prcLevelBiSource.List[i];

                if (prcLevelID != prcLevel.PrcLevelID)
                {
                    continue;
                }

                prcLevelBiSource.Position = i;
                return;
            }
        }

        private void SelectTaxGrp(int taxGrpID)
        {
            for (int i = 0; i < taxGrpBiSource.List.Count; i++)
            {
                TaxGrp taxGrp = (TaxGrp)taxGrpBiSource.List[i];

                if (taxGrpID != taxGrp.TaxGrpID)
                {
                    continue;
                }

                taxGrpBiSource.Position = i;
                return;
            }
        }

        private void UpdateGUI()
        {
            ctlArtCode.ReadOnly = isReadonly;
            ctlArtName.ReadOnly = isReadonly;
            ctlArtSName.ReadOnly = isReadonly;
            ctlPrcLevel.Enabled = !isReadonly;
            ctlTaxGrp.Enabled = !isReadonly;
            ctlIsDeleted.Enabled = !isReadonly;

            UpdateButtons();
        }


        /// <summary>
        /// Обновление кнопок.
        /// </summary>
        private void UpdateButtons()
        {
            btnArt.Visible = !isReadonly;
            // Prefill from an article needs a price level, because SetArticle loads pack prices
            // for the selected level.
            btnArt.Enabled = GetSelectedPrcLevel() != null;

            btnOK.Visible = !isReadonly;

            btnSArea.Enabled = !isReadonly;
            btnArtGrp.Enabled = !isReadonly;

            // Adding packs is offered only for requests linked to an existing article (ArtID set,
            // which SetArticle does). Edit stays visible in read-only mode because it then opens
            // the pack for viewing.
            btnAddPack.Visible = !isReadonly && request.ArtID != null && GetSelectedPrcLevel() != null;
            btnEditPack.Visible = packBiSource.Current != null && GetSelectedPrcLevel() != null;
            // The count includes children already marked deleted. Two packs show the button, one
            // hides it.
            btnRemovePack.Visible = !isReadonly && request.ArtID != null && request.ChildRequests.Count > 1;
        
            if (isReadonly)
            {
                btnCancel.Text = CultureStrings.CloseLabel;
            }
            else
            {
                btnCancel.Text = CultureStrings.CancelLabel;
            }
        }

        /// <summary>
        /// Needs a selected price level, the same rule that applies to editing.
        /// </summary>
        private void OnViewPack()
        {
            if (GetSelectedPrcLevel() == null)
            {
                return;
            }

            ArtRequest aRequest = (ArtRequest)packBiSource.Current;

            if (aRequest == null)
            {
                return;
            }

            PackRequestForm form = new PackRequestForm();
            form.ViewRequest(aRequest);
     
        }

        private void OnEditPack()
        {
            if (GetSelectedPrcLevel() == null)
            {
                return;
            }

            ArtRequest aRequest = (ArtRequest)packBiSource.Current;

            if (aRequest == null)
            {
                return;
            }

            // The default-pack flag is passed as editable only when there are two or more
            // children.
            bool enableDefault = request.ChildRequests.Count > 1;
            PackRequestForm form = new PackRequestForm();
            
            if (form.EditRequest(aRequest, enableDefault) != DialogResult.OK)
            {
                return;
            }

            // The grid is refreshed only after OK; otherwise the child is assumed untouched.
            packBiSource.CurrencyManager.Refresh();
        }

        #region Обработка событий контролов

        private void btnArt_Click(object sender, EventArgs e)
        {
            ArticleForm form = new ArticleForm();

            if (form.Execute(ArticleForm.BrowseType.SearchOne, false, true) != DialogResult.OK)
            {
                return;
            }

            // After OK this assumes at least one pack is returned, and the article is taken from
            // the first one.
            PackWrapper[] packs = form.PackList;

            SetArticle(packs[0].Pack.Art);
        }

        private PrcLevel GetSelectedPrcLevel()
        {
            return (PrcLevel)prcLevelBiSource.Current;
        }

        private void btnAddPack_Click(object sender, EventArgs e)
        {
            PackRequestForm form = new PackRequestForm();

            if (form.CreateRequest() != DialogResult.OK)
            {
                return;
            }

            // The new pack is appended after the existing children.
            request.ChildRequests.Add(form.ArtRequest);
            packBiSource.CurrencyManager.Refresh();
        }

        private void btnEditPack_Click(object sender, EventArgs e)
        {
            if (isReadonly)
            {
                OnViewPack();
            }
            else
            {
                OnEditPack();
            }
        }

        private void btnRemovePack_Click(object sender, EventArgs e)
        {
            ArtRequest aRequest = (ArtRequest)packBiSource.Current;

            if (aRequest == null)
            {
                return;
            }

            // The child is not removed from the list but only flagged. It stays in the grid, and
            // CellFormatting paints it red.
            aRequest.PackDelflag = 1;
            packBiSource.CurrencyManager.Refresh();
            
            MPMessage.ShowInfo(CultureStrings.ItemMarkerAsDeleted);
        }

        private void btnArtGrp_Click(object sender, EventArgs e)
        {
            GrpForm form = new GrpForm();

            if (form.Execute(false) != DialogResult.OK)
            {
                return;
            }

            ctlArtGrp.Text = form.SelectedGrp.GrpName;
            ctlArtGrp.Tag = (int)form.SelectedGrp.GrpID;
        }

        private void ctlPackList_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // Header cells report negative indexes and carry no data row.
            if (e.RowIndex < 0 || e.ColumnIndex < 0)
            {
                return;
            }

            // The grid row index is used directly as an index into the binding list. This holds
            // only while the grid shows the list unsorted.
            ArtRequest pack = (ArtRequest)packBiSource.List[e.RowIndex];

            if (pack.PackDelflag != 0)
			{
                ctlPackList[e.ColumnIndex, e.RowIndex].Style.ForeColor = Color.Red;
            }

            // Type and divisibility columns have no DataPropertyName, so their text is produced
            // only here.
            if (e.ColumnIndex == colPartialType.Index)
            {
                e.Value = DocumentHelper.GetName(pack.QuantMask);
            }

            if (e.ColumnIndex == colQuantityType.Index)
            {
                e.Value = DocumentHelper.GetName(pack.PackDType);
            }

            if (e.ColumnIndex == colIsDefault.Index)
            {
                e.Value = pack.IsDefault ? CultureStrings.Yes : CultureStrings.No;
            }
        }

        private void ctlPackList_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (isReadonly)
            {
                OnViewPack();
            }
            else
            {
                OnEditPack();
            }
        }

        private void ctlPackList_CellEnter(object sender, DataGridViewCellEventArgs e)
        {
            // The edit button depends on the current row, so moving between cells re-evaluates the
            // buttons.
            UpdateButtons();
        }

        #endregion

        private bool ValidateData()
        {
            // Trimmed text is written back into the box, so " 123 " becomes "123" before the
            // numeric check.
            ctlArtCode.Text = ctlArtCode.Text.Trim();

            if (!StringHelper.IsNumeric(ctlArtCode.Text)) {
                MPMessage.ShowWarning(CultureStrings.InvalidArtCode);
                return false;
            }
            
            // Checks run in a fixed order and stop at the first failure with its own warning:
            // code, group, area, price level, names.
            if (ctlArtGrp.Tag == null)
            {
                MPMessage.ShowWarning(CultureStrings.ArtGrpIsEmpty);
                return false;
            }

            if (ctlSArea.Tag == null)
            {
                MPMessage.ShowWarning(CultureStrings.SAreaNotSelected);
                return false;
            }

            if (GetSelectedPrcLevel() == null)
            {
                MPMessage.ShowWarning(CultureStrings.PrcLevelNotSelected);
                return false;
            }

            ctlArtName.Text = ctlArtName.Text.Trim();
            ctlArtSName.Text = ctlArtSName.Text.Trim();

            // At least one of the two names is required; either one alone passes.
            if (ctlArtName.Text.Length == 0 && ctlArtSName.Text.Length == 0)
            {
                MPMessage.ShowWarning(CultureStrings.ArtNameIsEmpty);
                return false;
            }

            return true; 
        }

        /// <summary>
        /// Runs for every close, but only OK is validated. Setting e.Cancel keeps the dialog open,
        /// so the user can fix the data without losing input.
        /// </summary>
        private void ArtRequestForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // валидация данных
            if (DialogResult == DialogResult.OK && !ValidateData())
            {
                e.Cancel = true;
                return;
            }

            if (DialogResult == DialogResult.OK)
            {
                // установка полей
                SetRequestData();
            }
        }

        private void SetRequestData()
        {
            // The code was validated as numeric, and MaxLength 9 caps it at 999,999,999, which
            // fits Int32.
            request.ArtCode = Convert.ToInt32(ctlArtCode.Text.Trim());
            request.ArtName = ctlArtName.Text.Trim();
            request.ArtSName = ctlArtSName.Text.Trim();
            request.GrpID = (int?)ctlArtGrp.Tag;
            // Tax group and price level come from the current items of their binding sources, not
            // from the request.
            request.TaxGrpID = ((TaxGrp)taxGrpBiSource.Current).TaxGrpID;
            request.SAreaID = (int?)ctlSArea.Tag;
            request.PrcLevelID = ((PrcLevel)prcLevelBiSource.Current).PrcLevelID;
            request.ArtDelflag = ctlIsDeleted.Checked ? 1 : 0;
        }

        /// <summary>
        /// Установка товара, на основе которого создаётся заявка.
        /// </summary>
        /// <param name="art">Товар.</param>
        private void SetArticle(Art art)
        {
            // Prefills the request from an existing article. It replaces all children with one
            // child per article pack, taking prices from the selected level.
            request.TargetSystem = ProfileSettings.GetUniqueInstance().ArtTargetSystem;
            request.ArtID = art.ArtID;
            request.ArtCode = art.ArtCode;
            request.ArtName = art.ArtName;
            request.ArtSName = art.ArtShortName;
            request.TaxGrpID = art.TaxGrp.TaxGrpID;
            request.GrpID = art.Grp.GrpID;
            request.ArtDelflag = 0;

            request.ChildRequests.Clear();

            Pack[] packs = art.LoadPacks();
            PrcLevel prcLevel = GetSelectedPrcLevel();

            Money? price;

            foreach (Pack pack in packs)
            {
                ArtRequest childRequest = ArtRequest.Create(Program.UserSession);
                childRequest.TargetSystem = ProfileSettings.GetUniqueInstance().ArtTargetSystem;
                childRequest.PackID = pack.PackID;
                childRequest.PackName = pack.PackName;
                childRequest.QuantMask = pack.QuantMask;
                childRequest.PackDType = pack.PackDType;
                childRequest.UnitID = pack.Unit.UnitID;

                if (prcLevel != null)
                {
                    price = pack.LoadPackPrice(prcLevel);

                    if (price != null)
                    {
                        childRequest.PackPriceVAT = (Money)price;
                    }
                    else
                    {
                        // A pack with no price on that level gets a default Money value. Without a
                        // selected level, the price is left unset.
                        childRequest.PackPriceVAT = new Money();
                    }
                }

                // The barcode is optional; a pack without one stores a null id.
                childRequest.BarcID = pack.Barc == null ? null : (int?)pack.Barc.BarcID;
                childRequest.IsDefault = pack.IsDefault;
                childRequest.PackDelflag = 0;

                request.ChildRequests.Add(childRequest); 
            }

            // The area is taken from the box before Init runs again, so redisplaying keeps the
            // area the user already picked.
            request.SAreaID = (int?)ctlSArea.Tag;
            Init(request);
        }

        private void btnSArea_Click(object sender, EventArgs e)
        {
            SAreaForm form = new SAreaForm();
            
            if (form.Execute(SAreaForm.ModeType.SelectMode) != DialogResult.OK)
            {
                return;
            }
            
            ctlSArea.Text = form.SArea.Name;
            ctlSArea.Tag = form.SArea.SAreaID;

            // Reloading puts the first level of the new area in place. OnPrcLevelChanged then
            // applies it to the request, and UpdateGUI re-evaluates buttons that depend on the
            // level.
            FillPrcLevel(form.SArea.SAreaID);
            OnPrcLevelChanged();
            UpdateGUI();
        }

        private void ctlPrcLevel_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // SelectionChangeCommitted fires on user choices only, and the position is synced
            // explicitly before reading the current level.
            prcLevelBiSource.Position = ctlPrcLevel.SelectedIndex;
            OnPrcLevelChanged();
        }

        private void OnPrcLevelChanged()
        {
            if (GetSelectedPrcLevel() == null)
            {
                return;
            }

            // Stops when the level is unchanged. A request without a stored level always passes
            // through.
            if (request.PrcLevelID == GetSelectedPrcLevel().PrcLevelID && request.PrcLevelID != null)
            {
                return;
            }

            // The new level is stored on the request and on every child before any question is
            // asked. Answering No still keeps the new level.
            request.PrcLevelID = GetSelectedPrcLevel().PrcLevelID;

            foreach (ArtRequest child in request.ChildRequests)
            {
               child.PrcLevelID = GetSelectedPrcLevel().PrcLevelID;
            }

            bool isArticleCreation = false;

            // The flag is set when any child refers to an existing pack. Only such children can
            // have their prices reloaded.
            foreach (ArtRequest child in request.ChildRequests)
            {
               if (child.PackID != null)
               {
                   isArticleCreation = true;
                   break;
               }
            }

            if (!isArticleCreation)
            {
                return;
            }

            if (MPMessage.YesNoQuestion(CultureStrings.AskArtRequestResetPrcLevelPrice) != DialogResult.Yes)
            {
                return;
            }

            // Children without a pack, or whose pack can't be found, keep their price. A missing
            // price on the new level also keeps the old one, unlike SetArticle, which writes a
            // default Money.
            foreach (ArtRequest child in request.ChildRequests)
            {
                if (child.PackID == null)
                {
                    continue;
                }

                Pack pack = Pack.FindByID((int)child.PackID, Program.UserSession);

                if (pack == null)
                {
                    continue;
                }

                Money? price = pack.LoadPackPrice(GetSelectedPrcLevel());

                if (price != null)
                {
                    child.PackPriceVAT = (Money)price;
                }
            }
        }

        private void ctlArtSName_Leave(object sender, EventArgs e)
        {
            // While the full name still holds the default name for a new article, leaving the
            // short name copies it across. ctlArtName_Leave mirrors this in the other direction.
            if (ctlArtName.Text == ArtRequest.NewArtDefaultName)
            {
                ctlArtName.Text = ctlArtSName.Text;
            }
        }

        private void ctlArtName_Leave(object sender, EventArgs e)
        {
            if (ctlArtSName.Text == ArtRequest.NewArtDefaultName)
            {
                ctlArtSName.Text = ctlArtName.Text;
            }
        }
    }
}
