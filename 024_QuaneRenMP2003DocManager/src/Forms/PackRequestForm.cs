/*
 * Edits one pack request in a modal dialog. The constructor fills two fixed lookup lists and binds
 * them to the quantity-type and partial-type combo boxes. ViewRequest, EditRequest or
 * CreateRequest stores the request and the read-only flag, copies its fields into the controls
 * through Init, then shows the dialog. The selected quantity type decides which extra fields are
 * visible. When the user closes with OK, the form validates the input and writes it back into the
 * same request object; if a check fails, the dialog stays open.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using QuaneRen.MP2003.Globals;
using QuaneRen.Globals;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.Documents;
using QuaneRen.Globals.Forms;
using QuaneRen.MP2003.Globals.Forms;
using QuaneRen.MP2003.Documents.Domain;

namespace QuaneRen.MP2003.DocManager.Forms
{
    public partial class PackRequestForm : Form
    {
        /// <summary>
        /// The request being shown; it is set by each entry method before Init runs, and
        /// SetRequestData changes it only after an OK close that passes validation.
        /// </summary>
        private ArtRequest request;
        /// <summary>
        /// Only EditRequest sets this, so ViewRequest keeps the earlier value. When it is false,
        /// ValidateData refuses a checked "deleted" box.
        /// </summary>
        private bool enableDelete;
        private bool isReadonly;

        /// <summary>
        /// The list order is the combo order, and binding-source positions are used directly as
        /// indexes into these lists.
        /// </summary>
        private List<KeyValuePair<Quantity.QuantityTypes, string>> quantityTypeList = new List<KeyValuePair<Quantity.QuantityTypes, string>>();
        private List<KeyValuePair<Quantity.PartialTypes, string>> partialTypeList = new List<KeyValuePair<Quantity.PartialTypes, string>>();

        public PackRequestForm()
        {
            // The lists are filled after InitializeComponent because the binding sources and
            // combos they attach to are created there.
            InitializeComponent();

            FillQuantityTypeList();
            FillPartialTypeList();
        }

        public ArtRequest ArtRequest
        {
            get { return request; }
        }

        public void ViewRequest(ArtRequest request)
        {
            this.request = request;
            isReadonly = true;

            Init(request);

            ShowDialog();
        }

        /// <summary>
        /// The request is read-only once it has been sent. On OK it is changed in place, and the
        /// caller reads the returned result.
        /// </summary>
        public DialogResult EditRequest(ArtRequest request, bool enableDelete)
        {
            this.request = request;
            this.enableDelete = enableDelete;
            isReadonly = request.IsSent;

            Init(request);

            return ShowDialog();
        }

        public DialogResult CreateRequest()
        {
            // A new request always allows deletion.
            return EditRequest(ArtRequest.Create(Program.UserSession), true);
        }

        private void Init(ArtRequest request)
        {
            // Tags hold the IDs that SetRequestData writes back and that ValidateData checks for
            // the unit; Text only shows names.
            ctlPackName.Tag = request.PackID;
            ctlPackName.Text = request.PackName;

            ctlBarc.Tag = request.BarcID;
            if (request.BarcID != null)
            {
                Barc barc = Barc.Find(request.BarcID.Value, Program.UserSession);
                // If the ID no longer resolves, the text is blank but the Tag keeps the stored ID.
                ctlBarc.Text = barc != null ? barc.BarcName : "";
            }

            ctlUnit.Tag = request.UnitID;
            if (request.UnitID != null)
            {
                Unit unit = Unit.Find(request.UnitID.Value, Program.UserSession);
                ctlUnit.Text = unit != null ? unit.UnitName : "";
            }

            ctlQuantityInPack.Text = request.QuantityInPack.ToString();
            ctlPriceVAT.Money = request.PackPriceVAT;
            ctlIsDefault.Checked = request.IsDefault;
            // Any nonzero flag counts as deleted; SetRequestData writes it back as 1 or 0.
            ctlIsDeleted.Checked = request.PackDelflag != 0;

            //позиция в квантификаторе
            SelectQuantityType(request.PackDType);

            //позиция в делимости
            if (request.PackDType == Quantity.QuantityTypes.Adjusted)
                SelectPartialType(request.QuantMask);
            else partialTypeBiSource.Position = -1;

            // This runs after the combo positions are set because UpdateGUI indexes the list by
            // quantityTypeBiSource.Position.
            UpdateGUI();
        }

        /// <summary>
        /// Applies the read-only flag and shows only the field that fits the pack type: Adjusted
        /// shows the partial-type row, Quantitable shows the quantity-in-pack row, and Units shows
        /// neither.
        /// </summary>
        private void UpdateGUI()
        {
            ctlPackName.ReadOnly = isReadonly;
            ctlPartialType.Enabled = !isReadonly;
            ctlQuantityType.Enabled = !isReadonly;
            ctlPriceVAT.ReadOnly = isReadonly;
            ctlIsDefault.Enabled = !isReadonly;
            ctlIsDeleted.Enabled = !isReadonly;

            Quantity.QuantityTypes packType = quantityTypeList[quantityTypeBiSource.Position].Key;

            lblPartialType.Visible = packType == Quantity.QuantityTypes.Adjusted;
            ctlPartialType.Visible = packType == Quantity.QuantityTypes.Adjusted;

            lblQuantityInPack.Visible = packType == Quantity.QuantityTypes.Quantitable;
            ctlQuantityInPack.Visible = packType == Quantity.QuantityTypes.Quantitable;

            // Init clears the partial position for types other than Adjusted, so switching to
            // Adjusted later selects the Adjusted partial type rather than leaving nothing
            // selected.
            if (packType == Quantity.QuantityTypes.Adjusted && partialTypeBiSource.Current == null)
                SelectPartialType(Quantity.PartialTypes.Adjusted);

            UpdateButtons();
        }

        /// <summary>
        /// Обновление кнопок на форме
        /// </summary>
        private void UpdateButtons()
        {
            // In read-only mode the OK button is hidden, and Cancel becomes the only way out,
            // relabelled as Close.
            btnOK.Visible = !isReadonly;
            btnBarc.Enabled = !isReadonly;
            btnUnit.Enabled = !isReadonly;

            //в режиме просмотра
            if (isReadonly) btnCancel.Text = CultureStrings.CloseLabel;
            else btnCancel.Text = CultureStrings.CancelLabel;
        }

        /// <summary>
        /// Выбор типа квантификатора по идентификатору
        /// </summary>
        private void SelectQuantityType(Quantity.QuantityTypes quantityType)
        {
            // A linear scan of the bound list; a type that is not among the three entries throws
            // an MPException instead of leaving the old position.
            foreach (KeyValuePair<Quantity.QuantityTypes, string> item in quantityTypeBiSource.List)
                if (item.Key == quantityType)
                {
                    quantityTypeBiSource.Position = quantityTypeBiSource.IndexOf((object)item);
                    return;
                }

            throw new MPException(String.Format(CultureStrings.QuantityTypeNotFound, quantityType));
        }

        /// <summary>
        /// Выбор типа делимости по идентификатору
        /// </summary>
        private void SelectPartialType(Quantity.PartialTypes partialType)
        {
            foreach (KeyValuePair<Quantity.PartialTypes, string> item in partialTypeBiSource.List)
                if (item.Key == partialType)
                {
                    partialTypeBiSource.Position = partialTypeBiSource.IndexOf(item);
                    return;
                }

            throw new MPException(String.Format(CultureStrings.PartialTypeNotFound, partialType));
        }

        /// <summary>
        /// Adds Quantitable, Units and Adjusted at indexes 0, 1 and 2, then selects index 0 as the
        /// starting default.
        /// </summary>
        private void FillQuantityTypeList()
        {
            quantityTypeList.Clear();
            KeyValuePair<Quantity.QuantityTypes, string> i;
            i = new KeyValuePair<Quantity.QuantityTypes, string>(Quantity.QuantityTypes.Quantitable, DocumentHelper.GetName(Quantity.QuantityTypes.Quantitable)); quantityTypeList.Add(i);
            i = new KeyValuePair<Quantity.QuantityTypes, string>(Quantity.QuantityTypes.Units, DocumentHelper.GetName(Quantity.QuantityTypes.Units)); quantityTypeList.Add(i);
            i = new KeyValuePair<Quantity.QuantityTypes, string>(Quantity.QuantityTypes.Adjusted, DocumentHelper.GetName(Quantity.QuantityTypes.Adjusted)); quantityTypeList.Add(i);

            quantityTypeBiSource.DataSource = quantityTypeList;
            this.ctlQuantityType.DisplayMember = "Value";
            ctlQuantityType.SelectedIndex = 0;
        }

        /// <summary>
        /// Fills the partial type list.
        /// </summary>
        private void FillPartialTypeList()
        {
            // Adds Quantitable, Adjusted and Decimal at indexes 0, 1 and 2, in the same way as the
            // quantity list.
            partialTypeList.Clear();

            KeyValuePair<Quantity.PartialTypes, string> i;
            i = new KeyValuePair<Quantity.PartialTypes, string>(Quantity.PartialTypes.Quantitable, DocumentHelper.GetName(Quantity.PartialTypes.Quantitable));
            partialTypeList.Add(i);
            i = new KeyValuePair<Quantity.PartialTypes, string>(Quantity.PartialTypes.Adjusted, DocumentHelper.GetName(Quantity.PartialTypes.Adjusted));
            partialTypeList.Add(i);
            i = new KeyValuePair<Quantity.PartialTypes, string>(Quantity.PartialTypes.Decimal, DocumentHelper.GetName(Quantity.PartialTypes.Decimal));
            partialTypeList.Add(i);

            partialTypeBiSource.DataSource = partialTypeList;
            this.ctlPartialType.DisplayMember = "Value";
            ctlPartialType.SelectedIndex = 0;
        }

        private void btnBarc_Click(object sender, EventArgs e)
        {
            BarcForm form = new BarcForm();

            // The picker is preselected from the request's stored barcode, not from a choice made
            // earlier in this dialog.
            if (request.BarcID != null)
                form.Barc = Barc.Find(request.BarcID.Value, Program.UserSession);

            DialogResult result = form.Execute(BarcForm.ModeType.SelectMode);
            // If the picker is cancelled, the current barcode text and Tag stay as they are.
            if (result != DialogResult.OK)
                return;

            ctlBarc.Text = form.Barc.BarcName;
            ctlBarc.Tag = form.Barc.BarcID;
        }

        private void btnUnit_Click(object sender, EventArgs e)
        {
            UnitForm form = new UnitForm();

            if (request.UnitID != null)
                form.Unit = Unit.Find(request.UnitID.Value, Program.UserSession);

            DialogResult result = form.Execute(UnitForm.ModeType.SelectMode);
            if (result != DialogResult.OK)
                return;

            ctlUnit.Text = form.Unit.UnitName;
            ctlUnit.Tag = form.Unit.UnitID;

            //название упаковки есть/будет дефолтным
            if (ctlPackName.Text == ArtRequest.NewPackDefaultName)
                ctlPackName.Text = form.Unit.UnitAnyName;
        }

        /// <summary>
        /// Checks run in order, and the first failure shows its warning and returns false. Barcode
        /// is not required. Quantity in pack is checked even when its row is hidden.
        /// </summary>
        private bool ValidateData()
        {
            if (!enableDelete && ctlIsDeleted.Checked)
            {
                MPMessage.ShowWarning(CultureStrings.PackRequestDeleteForbidden);
                return false;
            }

            if (ctlPackName.Text.Trim().Length == 0)
            {
                MPMessage.ShowWarning(CultureStrings.PackNameIsEmpty);
                return false;
            }

            //не выбрана еденица измерений
            if (ctlUnit.Tag == null)
            {
                MPMessage.ShowWarning(CultureStrings.UnitIsEmpty);
                return false;
            }

            //неверно заполнено кол-во в упаковке
            ctlQuantityInPack.Text = ctlQuantityInPack.Text.Trim();
            if (ctlQuantityInPack.Text.Length == 0 || !StringHelper.IsNumeric(ctlQuantityInPack.Text))
            {
                MPMessage.ShowWarning(CultureStrings.InvalidQuantityInPack);
                return false;
            }

            return true;
        }

        private void PackRequestForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Only an OK close is validated; Cancel or the close box never runs these checks.
            // Setting e.Cancel keeps the dialog open for correction.
            if (DialogResult == DialogResult.OK && !ValidateData())
            {
                e.Cancel = true;
                return;
            }

            if (DialogResult == DialogResult.OK)
                SetRequestData();
        }

        private void SetRequestData()
        {
            request.PackName = ctlPackName.Text.Trim();
            // An empty Tag becomes null through the "as int?" cast, which clears the ID.
            request.BarcID = ctlBarc.Tag as int?;
            request.UnitID = ctlUnit.Tag as int?;
            request.PackDType = quantityTypeList[quantityTypeBiSource.Position].Key;
            // QuantMask is kept only for Adjusted; any other type resets it to the enum default,
            // so a stale mask is not saved.
            if (request.PackDType == Quantity.QuantityTypes.Adjusted)
                request.QuantMask = partialTypeList[partialTypeBiSource.Position].Key;
            else request.QuantMask = default(Quantity.PartialTypes);
            // The text is converted even when the quantity row is hidden, so it must hold an
            // integer; for example "12" becomes 12.
            request.QuantityInPack = Convert.ToInt32(ctlQuantityInPack.Text);
            request.PackPriceVAT = ctlPriceVAT.Money;
            request.IsDefault = ctlIsDefault.Checked;
            request.PackDelflag = ctlIsDeleted.Checked ? 1 : 0;
        }

        private void ctlQuantityType_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // This fires only on a user change, so it syncs the binding position from the combo
            // before UpdateGUI reads it.
            quantityTypeBiSource.Position = ctlQuantityType.SelectedIndex;
            UpdateGUI();
        }
    }
}
