namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.GUIControlls
{
    /// <summary>
    /// Плоская кнопка экранов кассы (та же, что у кассы: QuaneRen.MP2003.CashDesk.Globals.Forms.FlatButton).
    /// </summary>
    public class FlatButton : QuaneRen.MP2003.CashDesk.Globals.Forms.FlatButton
    {
    }
}
