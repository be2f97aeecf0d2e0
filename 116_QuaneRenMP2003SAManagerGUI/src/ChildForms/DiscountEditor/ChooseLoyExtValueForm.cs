/*
 * Builds a small fixed-size dialog in code with one text box and OK and Cancel buttons, and
 * returns what the user typed. Execute shows it modally. The buttons' DialogResult values close
 * the form, and AcceptButton and CancelButton map Enter and Escape to them, so no click handlers
 * are needed.
 */
using System.Drawing;
using System.Windows.Forms;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.DiscountEditor
{
    /// <summary>
    /// Ввод значения расширенного свойства лояльности для набора значений в условии скидки.
    /// </summary>
    public class ChooseLoyExtValueForm : Form
    {
        private readonly TextBox tbValue;

        public ChooseLoyExtValueForm()
        {
            Text = "Значение свойства лояльности";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            // With Manual placement the dialog opens at whatever Location the caller sets before
            // calling Execute.
            StartPosition = FormStartPosition.Manual;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(400, 70);

            tbValue = new TextBox();
            tbValue.SetBounds(8, 8, 384, 20);
            // The box stretches with the right edge and the buttons stay pinned to it, so changing
            // ClientSize keeps the row aligned.
            tbValue.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;

            Button btnOk = new Button();
            btnOk.Text = "OK";
            btnOk.DialogResult = DialogResult.OK;
            btnOk.SetBounds(236, 38, 75, 23);
            btnOk.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            Button btnCancel = new Button();
            btnCancel.Text = "Отмена";
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.SetBounds(317, 38, 75, 23);
            btnCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            AcceptButton = btnOk;
            CancelButton = btnCancel;

            Controls.AddRange(new Control[] { tbValue, btnOk, btnCancel });
        }

        /// <summary>Введённое значение; при отмене — пустая строка (не null).</summary>
        public string Execute()
        {
            // A confirmed entry of only spaces also comes back as an empty string, so callers see
            // it the same as a cancel.
            return ShowDialog() == DialogResult.OK ? tbValue.Text.Trim() : string.Empty;
        }
    }
}
