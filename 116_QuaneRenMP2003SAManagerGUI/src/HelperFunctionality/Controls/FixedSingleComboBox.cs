using System.Windows.Forms;

namespace QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls
{
    /// <summary>
    /// Выпадающий список только для выбора: значение не вводится с клавиатуры.
    /// </summary>
    public class FixedSingleComboBox : ComboBox
    {
        public FixedSingleComboBox()
        {
            DropDownStyle = ComboBoxStyle.DropDownList;
        }
    }
}
