/*
 * Shows message sets in a read-only grid through a BindingSource. The list setter replaces the
 * data source, and ChosenItem reads the current row. The dialog method runs
 * AddModifyMsgSubCondParametersForm owned by this view. Both the setter and the dialog go through
 * DoOperationTheViewThread.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using QuaneRen.MP2003.SAManager.Domain.Objects;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.Views;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.MessageSubsystemManagement.Views
{
    /// <summary>
    /// Grid view of the message sets (name, number of messages), after the account type view.
    /// </summary>
    public class MsgSubCondView : ShowTemplateView, IMsgSubCondView
    {
        private BindingSource msgSubCondBindingSource;

        public MsgSubCondView()
        {
            InitializeComponent();
        }

        #region IMsgSubCondView members

        public List<MsgSubCond> MsgSubCondObjects
        {
            set
            {
                MethodInvoker setDataSource = () => { msgSubCondBindingSource.DataSource = value; };
                DoOperationTheViewThread(setDataSource);
            }
        }

        public MsgSubCond ChosenItem
        {
            get
            {
                // An empty list leaves Position at -1, so null means no set is chosen.
                if (msgSubCondBindingSource.Position < 0)
                    return null;
                return (MsgSubCond)msgSubCondBindingSource.Current;
            }
        }

        public bool ShowAddModifyMsgSubCondParametersForm(MsgSubCond msgSubCond, string captionText)
        {
            bool result = false;
            MethodInvoker show = () =>
                {
                    AddModifyMsgSubCondParametersForm dialog = new AddModifyMsgSubCondParametersForm(this, captionText);
                    result = dialog.AddModifyMsgSubCondParameters(msgSubCond) == DialogResult.OK;
                };
            DoOperationTheViewThread(show);
            // result is set inside show, so it holds the dialog's outcome only if
            // DoOperationTheViewThread has run show by the time it returns; otherwise false comes
            // back.
            return result;
        }

        #endregion

        /// <summary>
        /// Binding the type first lets the grid build its MsgSubCond columns before any list is
        /// set. The read-only columns map to Id, Name and ItemCount by name.
        /// </summary>
        private void InitializeComponent()
        {
            msgSubCondBindingSource = new BindingSource();
            msgSubCondBindingSource.DataSource = typeof(MsgSubCond);
            dgItems.DataSource = msgSubCondBindingSource;
            DataGridTableStyle tableStyle = new DataGridTableStyle();
            tableStyle.DataGrid = dgItems;
            tableStyle.MappingName = "MsgSubCond";
            tableStyle.RowHeadersVisible = false;
            tableStyle.GridColumnStyles.Add(Column("Id", "Ид.", 75));
            tableStyle.GridColumnStyles.Add(Column("Name", "Наименование", 375));
            tableStyle.GridColumnStyles.Add(Column("ItemCount", "Сообщений", 200));
            dgItems.TableStyles.Add(tableStyle);
            ClientSize = new System.Drawing.Size(695, 379);
            Name = "MsgSubCondView";
            Text = "Наборы сообщений";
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
