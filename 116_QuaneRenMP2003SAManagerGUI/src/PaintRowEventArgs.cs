/*
 * Carries a data row to a PaintRow handler, with Icon and Brush set to null by the column. A
 * handler that sets Icon gets the icon drawn at the cell's left edge, and one that sets Brush gets
 * that brush used as the cell background.
 */
using System;
using System.Data;
using System.Drawing;

namespace QuaneRen.MP2003.SAManager.GUI
{
    public class PaintRowEventArgs : EventArgs
    {
        private DataRow row;
        private SolidBrush brush;
        private Image icon;

        public PaintRowEventArgs(DataRow row, Image icon, SolidBrush brush)
        {
            this.row = row;
            this.icon = icon;
            this.brush = brush;
        }

        public DataRow Row
        {
            get { return row; }
        }

        public Image Icon
        {
            set { icon = value; }
            get { return icon; }
        }

        public SolidBrush Brush
        {
            set { brush = value; }
            get { return brush; }
        }
    }
}
