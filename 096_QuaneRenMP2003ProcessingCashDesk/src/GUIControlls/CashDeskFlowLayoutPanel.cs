/*
 * A FlowLayoutPanel with vertical scrolling turned on, whose content can be moved in fixed steps
 * of ScrollSize pixels by ScrollUp and ScrollDown. Both methods read and write
 * VerticalScroll.Value directly.
 */
using System.Windows.Forms;

namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.GUIControlls
{
    /// <summary>
    /// Класс панели со скроллером.
    /// </summary>
    public class CashDeskFlowLayoutPanel : FlowLayoutPanel
    {
        /// <summary>
        /// Размер скролинга.
        /// </summary>
        private int scrollSize = 23;

        /// <summary>
        /// Инициализация класса.
        /// </summary>
        public CashDeskFlowLayoutPanel()
        {
            VScroll = true;
        }

        /// <summary>
        /// Размер скроллинга.
        /// </summary>
        public int ScrollSize
        {
            get { return scrollSize; }
            set { scrollSize = value; }
        }

        /// <summary>
        /// Прокручивание вверх
        /// </summary>
        public void ScrollUp()
        {
            // Adds one step to the position. For example, Value 40 with ScrollSize 23 gives 63. If
            // the result passes Maximum, the call returns and the position does not move.
            int i = ScrollSize + VerticalScroll.Value;
            if (i > VerticalScroll.Maximum)
                return;
            VScroll = true;
            VerticalScroll.Value = i;
            VerticalScroll.Value = i;
        }

        /// <summary>
        /// Прокручивание вниз
        /// </summary>
        public void ScrollDown()
        {
            // Subtracts one step from the position. A result below Minimum is set to 0, so Value
            // 10 with a step of 23 ends at 0.
            int i = VerticalScroll.Value - ScrollSize;
            if (i < VerticalScroll.Minimum)
                i = 0;
            VScroll = true;
            VerticalScroll.Value = i;
            VerticalScroll.Value = i;
        }
    }
}
