namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.MainForm
{
    /// <summary>
    /// Окно «About»: текст и кнопка «Назад».
    /// </summary>
    public class AboutFormView : AboutFormView1
    {
        public AboutFormView()
            : base()
        {
            textLabel.Text = CultureStrings.AboutText;
        }
    }
}
