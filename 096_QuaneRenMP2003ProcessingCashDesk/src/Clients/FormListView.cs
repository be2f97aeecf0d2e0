/*
 * Lists the client forms from FormListController and opens the selected one for filling. InitView
 * loads the forms, and formList_DrawItem paints each row itself so that filled forms take the
 * controller's colour. A double-click and the fill button both go through FillSelected.
 * RefreshView uses the label docked at the bottom to report an empty list.
 */
using System.Drawing;
using System.Windows.Forms;

using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.ClosedLoop;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.Client;

namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.Clients
{
    /// <summary>
    /// Анкеты клиента: список анкет торговой точки (заполненные - цветом профиля), «Заполнить» открывает выбранную.
    /// </summary>
    public class FormListView : ClosedLoopDialogView<FormListController, IFormListPresenter>
    {
        private readonly ListBox formList;

        public FormListView()
        {
            // The label moves to the bottom, 40 pixels high, so the form list docked as Fill takes
            // the space above it.
            textLabel.Dock = DockStyle.Bottom;
            textLabel.Height = 40;
            formList = new ListBox();
            formList.Name = "forms";
            formList.Dock = DockStyle.Fill;
            formList.Font = new Font("Arial", 14F);
            formList.ItemHeight = 30;
            // Fixed owner drawing makes every row 30 pixels high and leaves all painting to
            // formList_DrawItem.
            formList.DrawMode = DrawMode.OwnerDrawFixed;
            formList.DrawItem += new DrawItemEventHandler(formList_DrawItem);
            formList.DoubleClick += delegate { FillSelected(); };
            Controls.Add(formList);
            formList.BringToFront();
            AddButton(CultureStrings.FillForm, delegate { FillSelected(); });
        }

        private void FillSelected()
        {
            ClientForm form = formList.SelectedItem as ClientForm;
            if (form != null)
            {
                Run(delegate { Controller.ShowClientForm(form); });
            }
        }

        protected override void InitView()
        {
            base.InitView();
            Run(delegate
            {
                formList.Items.Clear();
                foreach (ClientForm form in Controller.LoadClientForms())
                {
                    formList.Items.Add(form);
                }
                if (formList.Items.Count > 0)
                {
                    formList.SelectedIndex = 0;
                }
            });
        }

        private void formList_DrawItem(object sender, DrawItemEventArgs e)
        {
            e.DrawBackground();
            // The list can ask to draw index -1, for example when it has no items. In that case
            // only the background and focus rectangle are drawn.
            if (e.Index >= 0)
            {
                ClientForm form = (ClientForm)formList.Items[e.Index];
                // A filled form uses Controller.FilledFormColor. Any other form uses the row's
                // normal text colour, which itself changes when the row is selected.
                Color color = form.IsFilled ? Controller.FilledFormColor : e.ForeColor;
                using (Brush brush = new SolidBrush(color))
                {
                    e.Graphics.DrawString(form.ClientFormName, e.Font, brush, e.Bounds);
                }
            }
            e.DrawFocusRectangle();
        }

        protected override void Back()
        {
            Controller.Cancel();
        }

        protected override void RefreshView()
        {
            // The message is cleared as soon as at least one form was loaded.
            textLabel.Text = formList.Items.Count == 0 ? CultureStrings.NoClientForms : string.Empty;
        }
    }
}
