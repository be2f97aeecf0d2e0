/*
 * Builds the add-or-modify binary data dialog. It centres the dialog over its owner and picks the
 * record id and caption from the user action. It also subscribes to the domain's progress and
 * source-finished events. For a new record it fills the value-type selector with four empty value
 * kinds.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using FastReport;
using QuaneRen.Globals.PrintService.Templates;
using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.MP2003.SAManager.Domain;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms
{
    public partial class UpdateBinaryDataForm
    {
        /// <summary>
        /// Dialog adding (binaryDataId -1) or modifying a binary data record, centred on its owner.
        /// </summary>
        public UpdateBinaryDataForm(Form owner, IUpdateBinaryDataFormDomain mainDomain, UserActionType userAction, int binaryDataId)
        {
            InitializeComponent();
            this.Owner = owner;
            // Centre in owner client coordinates, e.g. an 800x600 owner client and a 400x300
            // dialog give (200,150); PointToScreen then converts this to the screen position a
            // form's Location expects.
            Point point = new Point(owner.ClientRectangle.Width / 2 - Width / 2, owner.ClientRectangle.Height / 2 - Height / 2);
            this.Location = owner.PointToScreen(point);

            this.userAction = userAction;
            // -1 marks an unsaved record; binaryDataId is ignored when adding.
            this.currentStringId = userAction == UserActionType.AddRecord ? -1 : binaryDataId;
            this.Text = UIResourceManager.GetString(userAction == UserActionType.AddRecord
                ? (int)Consts.ResourceKeys.UpdateBinaryDataForm.AddBinaryDataMessageText
                : (int)Consts.ResourceKeys.UpdateBinaryDataForm.ModifyBinaryDataMessageText);
            this.splash = new Splash(this);
            this.imageConverter = new ImageConverter();

            this.mainDomain = mainDomain;
            this.mainDomain.NeedToUpdateDBOperationInformation += mainDomain_NeedToUpdateDBOperationInformation;
            this.binaryDataDomain = mainDomain.IBinaryDataDomain;
            this.binaryDataDomain.SourceUpdatingWasFinished += binaryDataDomain_SourceUpdatingWasFinished;
            this.binaryDataDomain.NeedToUpdateDBOperationInformation += binaryDataDomain_NeedToUpdateDBOperationInformation;
            this.showBinaryDataDomain = binaryDataDomain.IShowDomain;

            // A new record's value starts empty in the type chosen from this list.
            if (userAction == UserActionType.AddRecord)
            {
                FrxDataSet frxDataSet = new FrxDataSet();
                // Clone copies the table's schema without rows; the original table already belongs
                // to its own DataSet and could not be added to a second one.
                frxDataSet.Tables.Add((new CashDeskFastReportDataSet()).WarrantyData.Clone());
                gbValueDataType.DataSource = new List<ValueData>(new ValueData[] {
                    new ValueData(null, TemplateType.NonFiscalPos), new ValueData(null, frxDataSet, this.Handle),
                    new ValueData(null, imageConverter), new ValueData(null) });
                // The list order fixes the indexes, so index 0 starts a new record as the
                // NonFiscalPos template value.
                gbValueDataType.SelectedIndex = 0;
            }
        }
    }
}
