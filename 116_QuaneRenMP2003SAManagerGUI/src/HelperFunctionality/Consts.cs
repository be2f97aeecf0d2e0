using System.Drawing;

namespace QuaneRen.MP2003.SAManager.GUI.HelperFunctionality
{
    /// <summary>
    /// Оформление таблиц окон (DataGridView): цвет выбранной строки, как у GUI.Consts.
    /// </summary>
    internal static class Consts
    {
        public static readonly Color DataGridRowColor = GUI.Consts.DataGridRowColor;
    }
}
