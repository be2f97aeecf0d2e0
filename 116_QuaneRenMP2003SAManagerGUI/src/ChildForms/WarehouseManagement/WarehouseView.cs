/*
 * Shows warehouses in a read-only grid of code and name, and lets a presenter set the list, read
 * the chosen row and open the add/modify dialog. Every member runs its work through
 * DoOperationTheViewThread, which executes the delegate on the form's thread and waits for it, so
 * values written inside the delegate are ready when the member returns.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QuaneRen.MP2003.SAManager.Domain.Objects;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.Views;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.WarehouseManagement
{
    /// <summary>
    /// The warehouse list, like the currency list: code and name.
    /// </summary>
    public class WarehouseView : ShowTemplateView, IWarehouseView
    {
        private IContainer components;
        private BindingSource warehouseBindingSource;
        private System.Windows.Forms.DataGridTableStyle dataGridTableStyle1;
        private EnchancedColoredTextBoxColumn idColumn;
        private EnchancedColoredTextBoxColumn nameColumn;

        public WarehouseView()
        {
            InitializeComponent();
        }

        public List<Warehouse> WarehouseObjects
        {
            set
            {
                MethodInvoker method = delegate
                {
                    // Replacing DataSource moves the grid to the new list; ResetBindings(false)
                    // then refreshes the rows, the false telling bound controls that the columns
                    // themselves did not change.
                    warehouseBindingSource.DataSource = value;
                    warehouseBindingSource.ResetBindings(false);
                };
                DoOperationTheViewThread(method);
            }
        }

        public Warehouse ChosenItem
        {
            get
            {
                Warehouse chosen = null;
                MethodInvoker method = delegate
                {
                    // Position is -1 when the list is empty, so the getter returns null instead of
                    // casting a missing row.
                    if (warehouseBindingSource.Position > -1)
                        chosen = (Warehouse)warehouseBindingSource.Current;
                };
                DoOperationTheViewThread(method);
                return chosen;
            }
        }

        public bool ShowAddModifyWarehouseParametersForm(Warehouse warehouse, string captionText)
        {
            bool result = false;
            MethodInvoker method = () =>
            {
                AddModifyWarehouseParametersForm form = new AddModifyWarehouseParametersForm(this, captionText);
                // Only DialogResult.OK counts as success; any other way of closing the dialog
                // leaves result false.
                result = form.AddModifyWarehouseParameters(warehouse) == DialogResult.OK;
            };
            DoOperationTheViewThread(method);
            return result;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Column widths 95 and 460 add up to 555, which fits inside the 574-pixel grid; both
        /// columns are read-only, so the grid only displays.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            warehouseBindingSource = new BindingSource(components);
            dataGridTableStyle1 = new System.Windows.Forms.DataGridTableStyle();
            idColumn = new EnchancedColoredTextBoxColumn();
            nameColumn = new EnchancedColoredTextBoxColumn();
            infoGroupBox.SuspendLayout();
            ((ISupportInitialize)dgItems).BeginInit();
            ((ISupportInitialize)warehouseBindingSource).BeginInit();
            SuspendLayout();

            actionGroupBox.Location = new Point(7, 321);
            actionGroupBox.Size = new Size(574, 56);
            infoGroupBox.MinimumSize = new Size(580, 320);
            infoGroupBox.Size = new Size(580, 320);
            dgItems.DataSource = warehouseBindingSource;
            dgItems.Size = new Size(574, 301);
            dgItems.TableStyles.AddRange(new System.Windows.Forms.DataGridTableStyle[] { dataGridTableStyle1 });
            warehouseBindingSource.DataSource = typeof(Warehouse);

            dataGridTableStyle1.DataGrid = dgItems;
            dataGridTableStyle1.GridColumnStyles.AddRange(new DataGridColumnStyle[] { idColumn, nameColumn });
            dataGridTableStyle1.GridLineColor = Color.Black;
            dataGridTableStyle1.HeaderForeColor = SystemColors.ControlText;
            dataGridTableStyle1.MappingName = "Warehouse";
            dataGridTableStyle1.RowHeadersVisible = false;
            idColumn.HeaderText = "Код";
            idColumn.MappingName = "Id";
            idColumn.ReadOnly = true;
            idColumn.Width = 95;
            nameColumn.HeaderText = "Наименование";
            nameColumn.MappingName = "Name";
            nameColumn.ReadOnly = true;
            nameColumn.Width = 460;

            ClientSize = new Size(584, 379);
            Name = "WarehouseView";
            Text = "Склады";
            infoGroupBox.ResumeLayout(false);
            ((ISupportInitialize)dgItems).EndInit();
            ((ISupportInitialize)warehouseBindingSource).EndInit();
            ResumeLayout(false);
        }
    }
}
