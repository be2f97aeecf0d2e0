using System.Drawing;
using System.Windows.Forms;
using QuaneRen.MP2003.SAManager.Domain.Objects;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls;
using Keys = QuaneRen.MP2003.SAManager.GUI.Consts.ResourceKeys.WarehouseManagement;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.WarehouseManagement
{
    /// <summary>
    /// Warehouse dialog: its name.
    /// </summary>
    public sealed class AddModifyWarehouseParametersForm : AddModifyTemplateForm
    {
        private TextBox tbName;

        public AddModifyWarehouseParametersForm(Form owner, string captionText)
            : base(owner)
        {
            InitializeComponent();
            Text = captionText;
        }

        public DialogResult AddModifyWarehouseParameters(Warehouse warehouse)
        {
            tbName.Text = warehouse.Name;
            DialogResult dialogResult = ShowDialog();
            if (dialogResult == DialogResult.OK)
                warehouse.Name = tbName.Text.Trim();
            return dialogResult;
        }

        protected override bool DataIsValid()
        {
            if (tbName.Text.Trim().Length == 0)
            {
                SAMessage.ShowInformation(this, UIResourceManager.GetString((int)Keys.EnterWarehouseNameMessage));
                return false;
            }
            return true;
        }

        private void InitializeComponent()
        {
            tbName = new TextBox();
            Label label = new Label();
            panel2.SuspendLayout();
            SuspendLayout();
            label.Text = "Наименование:";
            label.Location = new Point(10, 15);
            label.Size = new Size(100, 16);
            tbName.Name = "tbName";
            tbName.Location = new Point(116, 12);
            tbName.Size = new Size(226, 20);
            tbName.MaxLength = 255;
            panel2.Controls.Add(label);
            panel2.Controls.Add(tbName);
            ClientSize = new Size(360, 110);
            panel2.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
