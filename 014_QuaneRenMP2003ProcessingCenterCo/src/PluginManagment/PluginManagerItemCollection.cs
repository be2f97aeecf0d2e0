using System;
using System.Collections.Generic;

namespace QuaneRen.MP2003.ProcessingCenter.ConsoleBase.PluginManagment
{
    /// <summary>
    /// Коллекция, содержащая объекты <see cref="PluginManagerItem"/>.
    /// </summary>
    public class PluginManagerItemCollection : IEnumerable<PluginManagerItem>
    {
        /// <summary>
        /// Содержит объекты <see cref="PluginManagerItem"/>.
        /// </summary>
        List<PluginManagerItem> itemsList;

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="items">Объекты <see cref="PluginManagerItem"/>.</param>
        public PluginManagerItemCollection(IEnumerable<PluginManagerItem> items)
        {
            if (items == null)
                throw new ArgumentNullException("items");

            // The items are copied, so the collection is fixed at construction and later changes
            // to the source sequence do not affect it.
            itemsList = new List<PluginManagerItem>(items);
        }

        /// <summary>
        /// Индексатор.
        /// </summary>
        /// <param name="index">Индекс элемента.</param>
        /// <returns>Возвращает запрошенный элемент.</returns>
        public PluginManagerItem this[int index]
        {
            // There is no bounds check of its own; an invalid index throws
            // ArgumentOutOfRangeException from the list.
            get { return itemsList[index]; }
        }

        #region Члены IEnumerable<PluginManagerItem>

        /// <summary>
        /// Реализует перечислитель коллекции.
        /// </summary>
        /// <returns>Возвращает перечислитель.</returns>
        public IEnumerator<PluginManagerItem> GetEnumerator()
        {
            return itemsList.GetEnumerator();
        }

        #endregion

        #region Члены IEnumerable

        /// <summary>
        /// Реализует перечислитель коллекции.
        /// </summary>
        /// <returns>Возвращает перечислитель.</returns>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return itemsList.GetEnumerator();
        }

        #endregion
    }
}
