using System.Drawing;
using System.Windows.Forms;
using QuaneRen.Globals.PrintService.Templates.Cheque;

namespace TemplateEditor
{
    /// <summary>
    /// Receipt template editor: the template's bands and items in 142's editor (ChequeTemplateEditor),
    /// where items are dropped from the toolbox, moved, resized and removed. OK keeps the edits in Template.
    /// </summary>
    public class TemplateEditorForm : Form
    {
        private readonly ChequeBodyTemplate template;
        private ChequeTemplateEditor editor;
        private Panel buttonsPanel;
        private Button okButton;
        private Button cancelButton;

        public TemplateEditorForm(ChequeBodyTemplate template)
        {
            this.template = template;
            InitializeComponent();
            editor.BodyTemplate = template;
        }

        public ChequeBodyTemplate Template
        {
            get { return template; }
        }

        private void InitializeComponent()
        {
            editor = new ChequeTemplateEditor();
            buttonsPanel = new Panel();
            okButton = new Button();
            cancelButton = new Button();
            SuspendLayout();

            editor.Dock = DockStyle.Fill;

            okButton.Text = "ОК";
            okButton.DialogResult = DialogResult.OK;
            okButton.Location = new Point(976, 6);
            okButton.Size = new Size(84, 24);
            okButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;

            cancelButton.Text = "Отмена";
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Location = new Point(1068, 6);
            cancelButton.Size = new Size(84, 24);
            cancelButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;

            buttonsPanel.Dock = DockStyle.Bottom;
            buttonsPanel.Size = new Size(1160, 36);
            buttonsPanel.Controls.Add(okButton);
            buttonsPanel.Controls.Add(cancelButton);

            AcceptButton = okButton;
            CancelButton = cancelButton;
            ClientSize = new Size(1160, 620);
            Controls.Add(editor);
            Controls.Add(buttonsPanel);
            StartPosition = FormStartPosition.CenterParent;
            Text = "Шаблон";
            ResumeLayout(false);
        }
    }
}
