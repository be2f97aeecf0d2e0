/*
 * A user control with a selection mark on its left. Pressing the panel or the mark selects it,
 * which shows the mark, and raises SelectPanelMouseDown. A double-click raises
 * SelectPanelDoubleClick. The four neighbour links are only stored here, for the code that moves a
 * selection with the arrow keys.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.GUIControlls
{
    /// <summary>
    /// Панель, которую можно выбрать (отметка слева), с соседями для перехода стрелками.
    /// </summary>
    public class SelectingPanel : UserControl
    {
        public delegate void SelectPanelDoubleClickEventHandler(object sender, EventArgs e);
        public delegate void SelectPanelMouseDownEventHandler(object sender, EventArgs e);

        /// <summary>
        /// The left strip holds the mark picture, which is docked to fill the strip.
        /// </summary>
        protected Panel pnlPicture;
        protected PictureBox selectPicture;
        private bool isSelect;
        private SelectingPanel upPanel;
        private SelectingPanel downPanel;
        private SelectingPanel leftPanel;
        private SelectingPanel rightPanel;

        public event SelectPanelDoubleClickEventHandler SelectPanelDoubleClick;
        public event SelectPanelMouseDownEventHandler SelectPanelMouseDown;

        public SelectingPanel()
        {
            pnlPicture = new Panel();
            selectPicture = new PictureBox();
            pnlPicture.SuspendLayout();
            selectPicture.Dock = DockStyle.Fill;
            selectPicture.SizeMode = PictureBoxSizeMode.CenterImage;
            selectPicture.Image = PictureResources.NextPictureSmall;
            // Clicks on the mark picture do not reach the panel's own mouse handlers, so they are
            // forwarded to the same select and double-click logic.
            selectPicture.MouseDown += delegate { OnSelectPanelMouseDown(); };
            selectPicture.DoubleClick += delegate { OnSelectPanelDoubleClick(); };
            pnlPicture.Controls.Add(selectPicture);
            pnlPicture.Dock = DockStyle.Left;
            pnlPicture.Size = new Size(62, 30);
            Controls.Add(pnlPicture);
            pnlPicture.ResumeLayout(false);
            // Panels start unselected, so the mark is hidden until IsSelect is set.
            UpdateSelect();
        }

        /// <summary>
        /// Панель выбрана: отметка видна.
        /// </summary>
        public bool IsSelect
        {
            get { return isSelect; }
            set
            {
                isSelect = value;
                UpdateSelect();
            }
        }

        /// <summary>
        /// Neighbour links are plain references with no checks. Null means there is no panel in
        /// that direction.
        /// </summary>
        public SelectingPanel UpPanel
        {
            get { return upPanel; }
            set { upPanel = value; }
        }

        public SelectingPanel DownPanel
        {
            get { return downPanel; }
            set { downPanel = value; }
        }

        public SelectingPanel LeftPanel
        {
            get { return leftPanel; }
            set { leftPanel = value; }
        }

        public SelectingPanel RightPanel
        {
            get { return rightPanel; }
            set { rightPanel = value; }
        }

        /// <summary>
        /// Selection only changes the mark's visibility. Nothing here clears other panels; that is
        /// left to whoever handles SelectPanelMouseDown.
        /// </summary>
        private void UpdateSelect()
        {
            selectPicture.Visible = isSelect;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            OnSelectPanelMouseDown();
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            base.OnDoubleClick(e);
            OnSelectPanelDoubleClick();
        }

        /// <summary>
        /// Нажатие на панель выбирает её.
        /// </summary>
        protected virtual void OnSelectPanelMouseDown()
        {
            // The panel is selected before listeners are told, so a handler sees IsSelect already
            // true.
            IsSelect = true;
            if (SelectPanelMouseDown != null)
                SelectPanelMouseDown(this, EventArgs.Empty);
        }

        protected virtual void OnSelectPanelDoubleClick()
        {
            if (SelectPanelDoubleClick != null)
                SelectPanelDoubleClick(this, EventArgs.Empty);
        }
    }
}
