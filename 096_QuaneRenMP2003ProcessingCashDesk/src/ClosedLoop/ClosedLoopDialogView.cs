using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

using QuaneRen.Globals.Units;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.GUIForms;

namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.ClosedLoop
{
    /// <summary>
    /// Окно замкнутого контура: текст сверху вниз, поля ввода над ним, кнопки внизу; ошибки действий
    /// показываются окном сообщений контроллера.
    /// </summary>
    public class ClosedLoopDialogView<TController, TPresenter> : DialogBoxBaseForm<TController, TPresenter>
        where TController : GuiController<TPresenter>
        where TPresenter : IGuiPresenter
    {
        private FlowLayoutPanel inputPanel;

        public ClosedLoopDialogView()
        {
            textLabel.TextAlign = ContentAlignment.MiddleLeft;
            textLabel.Font = new Font("Arial", 12F, FontStyle.Bold);
            // «Назад» окна замкнутого контура - отказ контроллера (Back), а не простое скрытие.
            buttonPanel.Controls.Remove(btnBack);
            btnBack = AddButton(CultureStrings.Back, delegate { Run(Back); });
        }

        /// <summary>
        /// Кнопка «Назад»: по умолчанию окно скрывается.
        /// </summary>
        protected virtual void Back()
        {
            Controller.Hide();
        }

        /// <summary>
        /// Поле ввода с подписью над текстом окна.
        /// </summary>
        protected TextBox AddInput(string caption)
        {
            if (inputPanel == null)
            {
                inputPanel = new FlowLayoutPanel();
                inputPanel.Dock = DockStyle.Top;
                inputPanel.Height = 40;
                Controls.Add(inputPanel);
                textLabel.BringToFront();
            }
            Label label = new Label();
            label.AutoSize = true;
            label.Text = caption;
            label.Margin = new Padding(3, 10, 3, 3);
            TextBox box = new TextBox();
            box.Width = 200;
            box.Font = new Font("Arial", 12F);
            inputPanel.Controls.Add(label);
            inputPanel.Controls.Add(box);
            return box;
        }

        /// <summary>
        /// Сумма из поля ввода в рублях (запятая или точка), в копейках Money; при неверном вводе - предупреждение и false.
        /// </summary>
        protected bool ReadMoney(TextBox box, out Money sum)
        {
            decimal value;
            string text = box.Text.Trim().Replace(',', '.');
            if (text.Length == 0)
            {
                text = "0";
            }
            if (!decimal.TryParse(text, NumberStyles.Number, CultureInfo.InvariantCulture, out value))
            {
                sum = new Money(0);
                Controller.MessageService.ShowWarning(CultureStrings.ClosedLoopIncorrectSum, CultureStrings.Warning);
                return false;
            }
            sum = new Money(Money.DoNotShowCoins ? value : value * 100m);
            return true;
        }

        /// <summary>
        /// Выполняет действие кассира; ошибка показывается и пишется в журнал, окно остаётся.
        /// </summary>
        protected void Run(MethodInvoker action)
        {
            try
            {
                action();
            }
            catch (Exception err)
            {
                Controller.MessageService.ShowAndLogException(err);
            }
            if (!IsDisposed && Visible)
            {
                RefreshView();
            }
        }

        /// <summary>
        /// Обновляет текст и доступность кнопок по состоянию контроллера.
        /// </summary>
        protected virtual void RefreshView()
        {
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            RefreshView();
        }
    }
}
