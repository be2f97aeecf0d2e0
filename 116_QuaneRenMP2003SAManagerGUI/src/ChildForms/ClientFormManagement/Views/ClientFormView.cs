/*
 * Shows customer questionnaires in a read-only two-column grid and serves them to a presenter
 * through IClientFormView. The presenter pushes the list in with ClientForms and reads the
 * selected row through ChosenClientForm. AddModifyClientFormParameters pairs a new dialog with its
 * own presenter and reports whether the dialog closed with OK.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using QuaneRen.MP2003.SAManager.Domain;
using QuaneRen.MP2003.SAManager.Domain.Objects;
using QuaneRen.MP2003.SAManager.GUI.ChildForms.ClientFormManagement.Presenters;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.Views;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.ClientFormManagement.Views
{
    /// <summary>
    /// Grid of customer questionnaires (number and name); the add/modify dialog runs with its own
    /// presenter.
    /// </summary>
    public class ClientFormView : ShowTemplateView, IClientFormView
    {
        private BindingSource clientFormBindingSource;
        private DataGridTableStyle dataGridTableStyle1;
        private EnchancedColoredTextBoxColumn dgcOrderNum;
        private EnchancedColoredTextBoxColumn dgcName;

        public ClientFormView()
        {
            InitializeComponent();
        }

        #region IClientFormView members

        public List<ClientForm> ClientForms
        {
            set
            {
                // The binding source is rebound inside a delegate handed to
                // DoOperationTheViewThread rather than assigned directly.
                MethodInvoker method = () => { clientFormBindingSource.DataSource = value; };
                DoOperationTheViewThread(method);
            }
        }

        public ClientForm ChosenClientForm
        {
            get
            {
                // Position is -1 when the list is empty or is still the design-time
                // typeof(ClientForm) source. That case, or a current item of another type, yields
                // null.
                if (clientFormBindingSource.Position < 0 || !(clientFormBindingSource.Current is ClientForm))
                    return null;
                return (ClientForm)clientFormBindingSource.Current;
            }
        }

        public bool AddModifyClientFormParameters(int clientFormId, UserActionType userActionType)
        {
            bool result = false;
            MethodInvoker method = () =>
            {
                AddModifyClientFormParametersForm dialog = new AddModifyClientFormParametersForm(this);
                // The presenter is constructed for this dialog and is not stored here.
                new AddModifyClientFormParametersPresenter(dialog, clientFormId, userActionType);
                result = dialog.ShowDialog() == DialogResult.OK;
            };
            DoOperationTheViewThread(method);
            // result is set only when the delegate runs, so it reflects the dialog only if
            // DoOperationTheViewThread has run it before returning.
            return result;
        }

        #endregion

        /// <summary>
        /// Binding to typeof(ClientForm) gives the grid an empty typed list before data arrives.
        /// The table style's MappingName must match the bound list's name, and the column
        /// MappingNames must match ClientForm property names, or the grid falls back to default
        /// columns.
        /// </summary>
        private void InitializeComponent()
        {
            clientFormBindingSource = new BindingSource();
            dataGridTableStyle1 = new DataGridTableStyle();
            dgcOrderNum = new EnchancedColoredTextBoxColumn();
            dgcName = new EnchancedColoredTextBoxColumn();
            infoGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(dgItems)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(clientFormBindingSource)).BeginInit();
            SuspendLayout();

            dgItems.DataSource = clientFormBindingSource;
            dgItems.TableStyles.AddRange(new DataGridTableStyle[] { dataGridTableStyle1 });
            clientFormBindingSource.DataSource = typeof(ClientForm);

            dataGridTableStyle1.DataGrid = dgItems;
            dataGridTableStyle1.GridColumnStyles.AddRange(new DataGridColumnStyle[] { dgcOrderNum, dgcName });
            dataGridTableStyle1.GridLineColor = System.Drawing.Color.Black;
            dataGridTableStyle1.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            dataGridTableStyle1.MappingName = "ClientForm";
            dataGridTableStyle1.RowHeadersVisible = false;

            dgcOrderNum.HeaderText = "№";
            dgcOrderNum.MappingName = "OrderNum";
            dgcOrderNum.ReadOnly = true;
            dgcOrderNum.ShowSelect = true;
            dgcOrderNum.Width = 60;

            dgcName.HeaderText = "Наименование";
            dgcName.MappingName = "Name";
            dgcName.ReadOnly = true;
            dgcName.ShowSelect = true;
            dgcName.Width = 400;

            Name = "ClientFormView";
            Text = "Анкеты клиентов";
            infoGroupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(dgItems)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(clientFormBindingSource)).EndInit();
            ResumeLayout(false);
        }
    }
}
