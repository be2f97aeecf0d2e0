/*
 * Declares a grid column that adds nothing to ColoredTextBoxColumn and keeps it out of the
 * designer toolbox and design surface.
 */
using System.ComponentModel;
using QuaneRen.Globals.DataGridStyles;
using System.Windows.Forms;

namespace QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls
{
    [ToolboxItem(false)]
    [DesignTimeVisible(false)]
    public class EnchancedColoredTextBoxColumn : ColoredTextBoxColumn
    {
        public EnchancedColoredTextBoxColumn()
            : base()
        {
        }
    }
}
