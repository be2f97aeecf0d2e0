/*
 * Builds a generic dialog body on top of ChildBaseForm. A bold, centred text label fills the form,
 * and a right-to-left flow panel of 160×36 buttons sits inside the inherited infoPanel. The Back
 * button is added first, so it stays at the right end and every button added later through
 * AddButton lands to its left. Back, and the MoveTopDocument fast key that is routed to it, both
 * end in Controller.Hide. OnLayout grows or shrinks infoPanel so that wrapped rows of buttons stay
 * visible.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.GUIControlls;

namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.GUIForms
{
    /// <summary>
    /// Дочерняя форма-диалог: текст и кнопки внизу, кнопка «Назад» скрывает контроллер.
    /// </summary>
    public class DialogBoxBaseForm<TController, TPresenter> : ChildBaseForm<TController, TPresenter>
        where TController : GuiController<TPresenter>
        where TPresenter : IGuiPresenter
    {
        protected Label textLabel;
        protected FlowLayoutPanel buttonPanel;
        protected FlatButton btnBack;

        public DialogBoxBaseForm()
        {
            textLabel = new Label();
            textLabel.Dock = DockStyle.Fill;
            textLabel.TextAlign = ContentAlignment.MiddleCenter;
            textLabel.Font = new Font("Arial", 14F, FontStyle.Bold);
            buttonPanel = new FlowLayoutPanel();
            buttonPanel.Dock = DockStyle.Fill;
            buttonPanel.FlowDirection = FlowDirection.RightToLeft;
            btnBack = new FlatButton();
            btnBack.Size = new Size(160, 36);
            btnBack.Text = CultureStrings.Back;
            btnBack.Click += new EventHandler(btnBack_Click);
            buttonPanel.Controls.Add(btnBack);
            infoPanel.Controls.Add(buttonPanel);
            Controls.Add(textLabel);
            // Docked controls are laid out from the back of the z-order forward, so the Fill label
            // must be frontmost to take only the space the docked info panel leaves, instead of
            // lying under it.
            textLabel.BringToFront();
            FastKeyPressed += new EventHandler<FastKeyPressedEventArgs>(DialogBoxBaseForm_FastKeyPressed);
        }

        protected override void InitView()
        {
            base.InitView();
            // «Назад» берёт быструю клавишу MoveTopDocument, как кнопка «Назад» меню (MenuBaseForm).
            InitFastButton(btnBack, FastKeys.MoveTopDocument, false, false, true, false);
            RegisterFastKeys();
        }

        private void DialogBoxBaseForm_FastKeyPressed(object sender, FastKeyPressedEventArgs e)
        {
            // The key is compared with the one the current Profile binds to MoveTopDocument, so
            // rebinding it there changes which key goes Back.
            if (e.Key == Profile.FastKeys[FastKeys.MoveTopDocument].Key)
            {
                btnBack.PerformClick();
                // Marks the key as consumed for whoever raised FastKeyPressed; any other key
                // passes through untouched.
                e.IsCommit = true;
            }
        }

        /// <summary>
        /// Добавляет кнопку диалога, вызывающую action.
        /// </summary>
        protected FlatButton AddButton(string text, EventHandler action)
        {
            FlatButton button = new FlatButton();
            button.Size = new Size(160, 36);
            button.Text = text;
            button.Click += action;
            buttonPanel.Controls.Add(button);
            return button;
        }

        /// <summary>
        /// Панель кнопок занимает столько рядов, сколько нужно, чтобы все кнопки были видны в окне.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs levent)
        {
            // The number of buttons per row comes from the panel width and Back's size plus
            // margins, and is kept at least 1 so a panel narrower than one button cannot cause a
            // division by zero. Example: width 700 and 160 plus 6 of margin give 700 / 166 = 4.
            int perRow = Math.Max(1, infoPanel.ClientSize.Width / (btnBack.Width + btnBack.Margin.Horizontal));
            // Ceiling division: 6 buttons at 4 per row give (6 + 3) / 4 = 2 rows.
            int rows = (buttonPanel.Controls.Count + perRow - 1) / perRow;
            // Every button is assumed to have Back's size, as AddButton makes them. With 6 of
            // vertical margin and no padding, 2 rows give 2 × 42 = 84, and the height never drops
            // below 40.
            int height = Math.Max(40, rows * (btnBack.Height + btnBack.Margin.Vertical) + buttonPanel.Padding.Vertical);
            if (infoPanel.Height != height)
            {
                infoPanel.Height = height;
            }
            base.OnLayout(levent);
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            Controller.Hide();
        }
    }
}
