/*
 * Shows subscriptions in a read-only grid through a BindingSource, with the same setter,
 * current-row and dialog pattern as the message set view. Its dialog also receives the client map
 * and the message sets to choose from.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using QuaneRen.MP2003.SAManager.Domain.Objects;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.Views;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.MessageSubsystemManagement.Views
{
    /// <summary>
    /// Grid view of the message service's subscriptions (name, client, output subsystem, message
    /// set), after the account type view.
    /// </summary>
    public class MsgSubView : ShowTemplateView, IMsgSubView
    {
        private BindingSource msgSubBindingSource;

        public MsgSubView()
        {
            InitializeComponent();
        }

        #region IMsgSubView members

        public List<MsgSub> MsgSubObjects
        {
            set
            {
                MethodInvoker setDataSource = () => { msgSubBindingSource.DataSource = value; };
                DoOperationTheViewThread(setDataSource);
            }
        }

        public MsgSub ChosenItem
        {
            get
            {
                // Position is -1 on an empty list, which yields null: no subscription chosen.
                if (msgSubBindingSource.Position < 0)
                    return null;
                return (MsgSub)msgSubBindingSource.Current;
            }
        }

        public bool ShowAddModifyMsgSubParametersForm(MsgSub msgSub, Dictionary<string, string> clients,
            List<MsgSubCond> msgSubConds, string captionText)
        {
            bool result = false;
            MethodInvoker show = () =>
                {
                    AddModifyMsgSubParametersForm dialog = new AddModifyMsgSubParametersForm(this, captionText, clients, msgSubConds);
                    result = dialog.AddModifyMsgSubParameters(msgSub) == DialogResult.OK;
                };
            // As in the message set view, result reflects the dialog only if
            // DoOperationTheViewThread runs show before returning.
            DoOperationTheViewThread(show);
            return result;
        }

        #endregion

        /// <summary>
        /// The grid shows ClientName and CondName rather than ids; ClientName is filled by the
        /// subscription dialog only for clients found in its map.
        /// </summary>
        private void InitializeComponent()
        {
            msgSubBindingSource = new BindingSource();
            msgSubBindingSource.DataSource = typeof(MsgSub);
            dgItems.DataSource = msgSubBindingSource;
            DataGridTableStyle tableStyle = new DataGridTableStyle();
            tableStyle.DataGrid = dgItems;
            tableStyle.MappingName = "MsgSub";
            tableStyle.RowHeadersVisible = false;
            tableStyle.GridColumnStyles.Add(Column("Name", "Наименование", 180));
            tableStyle.GridColumnStyles.Add(Column("ClientName", "Клиент", 180));
            tableStyle.GridColumnStyles.Add(Column("Subsystem", "Подсистема", 130));
            tableStyle.GridColumnStyles.Add(Column("CondName", "Набор сообщений", 160));
            dgItems.TableStyles.Add(tableStyle);
            ClientSize = new System.Drawing.Size(695, 379);
            Name = "MsgSubView";
            Text = "Подписки на сообщения";
        }

        private static EnchancedColoredTextBoxColumn Column(string mappingName, string headerText, int width)
        {
            EnchancedColoredTextBoxColumn column = new EnchancedColoredTextBoxColumn();
            column.MappingName = mappingName;
            column.HeaderText = headerText;
            column.ReadOnly = true;
            column.ShowSelect = true;
            column.Width = width;
            return column;
        }
    }
}
