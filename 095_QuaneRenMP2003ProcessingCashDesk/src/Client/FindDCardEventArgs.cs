/*
 * Event data that carries one DCard to handlers, fixed at construction and exposed through a
 * getter with no setter.
 */
#region Using Directives

using System;
using QuaneRen.MP2003.Entities;
#endregion


namespace QuaneRen.MP2003.ProcessingCashDesk.Controllers.Client
{
    public class FindDCardEventArgs : EventArgs
    {
        private DCard selectedCard;

        /// <summary>
        /// No null check is made, so a null card is stored and returned as is.
        /// </summary>
        public FindDCardEventArgs(DCard selectedCard)
        {
            this.selectedCard = selectedCard;
        }

        public DCard SelectedCard
        {
            get
            {
                return selectedCard;
            }
        }
    }
}
