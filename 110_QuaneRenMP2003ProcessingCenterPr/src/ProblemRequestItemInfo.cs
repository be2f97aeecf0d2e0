/*
 * Read-only detail window that lists a problem document's public properties in a property grid and
 * uses the document's ToString text as its title.
 */
using System;
using System.Windows.Forms;
using QuaneRen.MP2003.ProcessingCenter.RequestEntities;

namespace QuaneRen.MP2003.ProcessingCenter.ProcessingServicePlugin
{
    /// <summary>
    /// Подробности проблемного документа (только чтение).
    /// </summary>
    internal class ProblemRequestItemInfo : Form
    {
        private PropertyGrid propertyGrid;
        private Button closeButton;

        /// <summary>
        /// The two public constructors restrict the shown item to these two types and forward to
        /// the private object constructor.
        /// </summary>
        public ProblemRequestItemInfo(ProblemRequest request)
            : this((object)request)
        {
        }

        public ProblemRequestItemInfo(BackAccountTransProblemDocs.BindingItem transDoc)
            : this((object)transDoc)
        {
        }

        private ProblemRequestItemInfo(object item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            InitializeComponent();
            this.Text = item.ToString();
            this.propertyGrid.SelectedObject = item;
        }

        /// <summary>
        /// The close button is both accept and cancel button, so Enter and Esc close the window
        /// with its OK result.
        /// </summary>
        private void InitializeComponent()
        {
            this.propertyGrid = new PropertyGrid();
            this.closeButton = new Button();
            this.SuspendLayout();

            this.propertyGrid.Dock = DockStyle.Fill;
            this.propertyGrid.ToolbarVisible = false;
            this.propertyGrid.HelpVisible = false;

            this.closeButton.Text = "Закрыть";
            this.closeButton.Dock = DockStyle.Bottom;
            this.closeButton.DialogResult = DialogResult.OK;

            this.Controls.Add(this.propertyGrid);
            this.Controls.Add(this.closeButton);
            this.AcceptButton = this.closeButton;
            this.CancelButton = this.closeButton;
            this.ClientSize = new System.Drawing.Size(480, 420);
            this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
        }
    }
}
