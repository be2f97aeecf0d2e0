namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.MainForm
{
    /// <summary>
    /// Окно «Help»: текст и кнопка «Назад».
    /// </summary>
    public class HelpFormView : HelpFormView1
    {
        public HelpFormView()
            : base()
        {
            textLabel.Text = CultureStrings.HelpText;
        }
    }
}
