using System.Drawing;

namespace QuaneRen.Devices.ExtReceiptSystem
{
    /// <summary>
    /// Элемент выбора, который касса показывает картинкой
    /// </summary>
    public interface IChoiceItem
    {
        /// <summary>
        /// Изображение элемента
        /// </summary>
        Image Image { get; }
    }
}
