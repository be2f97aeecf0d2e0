/*
 * Event data carrying the client chosen in a client search to its handlers; the value is fixed in
 * the constructor and only readable afterward.
 */
#region Using Directives

using System;
#endregion


namespace QuaneRen.MP2003.ProcessingCashDesk.Controllers.Client
{
    /// <summary>
    /// Данные события выбора клиента: выбранный клиент (null - клиент сброшен).
    /// </summary>
    public class FindClientEventArgs : EventArgs
    {
        private QuaneRen.MP2003.Entities.Client selectedClient;

        /// <summary>
        /// null is accepted and passed through as is.
        /// </summary>
        public FindClientEventArgs(QuaneRen.MP2003.Entities.Client selectedClient)
        {
            this.selectedClient = selectedClient;
        }

        public QuaneRen.MP2003.Entities.Client SelectedClient
        {
            get
            {
                return selectedClient;
            }
        }
    }
}
