/*
 * Static helpers for the document-editing windows: they insert tree nodes in text order, reapply a
 * grid's current sort, merge chosen packs into a goods document, find positions by code or name,
 * and write one chosen price field. AddDocumentItems is the only method that changes document
 * data. It updates document.DocumentItems, adds each new item to the bound list it is given, and
 * sends each price through SetPrice. The FindArtInDoc overloads either move a BindingSource
 * position (and the grid's current cell) or return lists of matches without touching the UI. The
 * first FindArtInDoc overload reads and saves its search criteria in the ProfileSettings
 * singleton, so each search starts from the last accepted one.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;

using QuaneRen.Globals.Units;

using QuaneRen.MP2003.Documents;
using QuaneRen.MP2003.Documents.Domain;
using QuaneRen.MP2003.Globals.Forms;
using QuaneRen.Globals.Forms;
using QuaneRen.MP2003.DocManager.Controls;
using QuaneRen.MP2003.DocManager.Wrappers;
using QuaneRen.MP2003.DocManager.Enviroment;

namespace QuaneRen.MP2003.DocManager.Forms
{
    /// <summary>
    /// Класс-помощник для операций над окнами
    /// </summary>
    internal class FormHelper
    {
        /// <summary>
        /// Вспомогательная процедура для добавления в treeView узлов с сортировкой
        /// </summary>
        /// <param name="treeView">Tree view.</param>
        /// <param name="parentNode">Parent node.</param>
        /// <param name="nodeToAdd">Node to add.</param>
        /// <param name="sort">If set to <c>true</c> sort.</param>
        public static void AddTreeNode(TreeView treeView, TreeNode parentNode, 
            TreeNode nodeToAdd, bool sort)
        {
            // A null parentNode means the node goes at the root of the tree.
            TreeNodeCollection nodeCollToAdd = null;
            if (parentNode == null)
            {
                nodeCollToAdd = treeView.Nodes;
            }
            else
            {
                nodeCollToAdd = parentNode.Nodes;
            }

            // добавляем новый узел *без сортировки*
            if (sort == false)
            {
                nodeCollToAdd.Add(nodeToAdd);
            }
            else
            {
                // Sorted insert is a linear scan that places the node before the first sibling
                // whose Text compares greater, case-sensitively. For example, with siblings
                // "A","C" and new "B", Compare("A","B") is negative and Compare("C","B") is
                // positive, so "B" goes in at index 1. Equal texts land after the existing ones.
                // The result is only in order if the siblings already were.
                for (int i = 0; i < nodeCollToAdd.Count; i++)
                {
                    // сравниваем значения добавляемого и уже имеющегося нода
                    if (String.Compare(nodeCollToAdd[i].Text, nodeToAdd.Text, false) > 0)
                    {
                        // The return is needed; without it the Add below would insert the node a
                        // second time.
                        nodeCollToAdd.Insert(i, nodeToAdd);
                        return;
                    }
                }

                // добавляем новый узел в конец
                nodeCollToAdd.Add(nodeToAdd);
            }
        }
        
        /// <summary>
        /// Updates the grid sorting.
        /// </summary>
        /// <param name="dgv">The DGV.</param>
        public static void UpdateGridSorting(DataGridView dgv)
        {
            // Re-sorts by the grid's current sort column and direction. It does nothing when no
            // column is sorted or the order is None.
            DataGridViewColumn sortColumn = dgv.SortedColumn;
            if (sortColumn == null)
            {
                return;
            }
            
            if (dgv.SortOrder == SortOrder.None)
            {
                return;
            }
            
            if (dgv.SortOrder == SortOrder.Ascending)
            {
                dgv.Sort(sortColumn, ListSortDirection.Ascending);
            }
            else
            {
                dgv.Sort(sortColumn, ListSortDirection.Descending);
            }
        }

        /// <summary>
        /// Заполняет документ из списка newItems
        /// </summary>
        /// <param name="document">Документ</param>
        /// <param name="goodsBiList">Привязанный список позиций документа, включающий уже имеющиеся в позиции</param>
        /// <param name="newItems">Список пакетов для добавления</param>
        /// <param name="confirmMerge">признак, указывающий на необходимость подтверждения объединения</param>
        /// <returns>True, если были добавлены позиции в документ</returns>
        public static bool AddDocumentItems(GoodDocument document, 
            SortableBindingList<GoodItem> goodsBiList, PackWrapper[] newItems, bool confirmMerge)
        {
            bool result = false;

            foreach (PackWrapper newItem in newItems)
            {
                bool isExisting = false;

                // Packs are matched by PackID, and the breaks mean only the first matching
                // position is looked at.
                foreach (GoodItem docItem in document.DocumentItems)
                {
                    if (docItem.PackID == newItem.Pack.PackID)
                    {
                        // The flag is set before the merge question, so answering No skips both
                        // the merge and the creation of a new position: that pack is not added at
                        // all.
                        isExisting = true;

                        // если требуется подтверждение объединения - спрашиваем
                        if (confirmMerge)
                        {
                            string textToAsk = String.Format(
                                CultureStrings.AskGoodItemMerge, docItem.ArtName);

                            if (MPMessage.YesNoWarning(textToAsk) != DialogResult.Yes)
                            {
                                break; // нет - не объединяем
                            }
                        }
                        
                        {                            
                            // Quantities are summed: for example, an existing 3 plus a new 2 gives
                            // 5. The price is overwritten only when a non-zero one is supplied. A
                            // merge never sets result, so the return value reports only newly
                            // created positions.
                            docItem.PackQuantity += newItem.PackQuantity;
                            if (newItem.Price != null && newItem.Price.Value.DecimalAmount != 0)                            
                            {
                                FormHelper.SetPrice(docItem, newItem);
                            }
                            
                            break;
                        }
                    }
                }

                // позиции нет - создаем
                if (!isExisting)
                {
                    // Each new position gets the pack's quantity and, for RA and IN documents, an
                    // expected quantity.
                    GoodItem packItem = document.CreateDocumentItem(newItem.Pack);
                    packItem.PackQuantity = newItem.PackQuantity;

                    // если нужно (DocType == RA or IN), находим остаток по упаковке и выставляем ожидаемый остаток
                    if ((document.DocType == DocumentType.RA) || 
                        (document.DocType == DocumentType.IN))
                    {
                        // The rest is looked up for the document's area, primary warehouse and the
                        // pack. If none is found, PackExpectedQuantity keeps whatever
                        // CreateDocumentItem gave it.
                        Rest docRest = Rest.FindRest(document.SArea,
                            document.PrimaryWarehouse, 
                            newItem.Pack, Program.UserSession);

                        if (docRest != null)
                        {
                            packItem.PackExpectedQuantity = docRest.Quantity;
                        }
                    }

                    // задаем указанную цену
                    if (newItem.Price != null)
                    {
                        // Unlike the merge branch, a new position takes the price even when it is
                        // zero.
                        FormHelper.SetPrice(packItem, newItem);
                    }
                    
                    // The position is added to the document, logged, and then added to the bound
                    // list, in that order.
                    document.DocumentItems.Add(packItem);
                    LogActionHelper.LogDocumentPositionAdded(
                        document.DocID, packItem.PackID, document.SArea.SAreaID);

                    // обязательно должно быть - необходимо обновить ОТА-список позиций документа
                    goodsBiList.Add(packItem);
                    result = true;
                }
            }
            
            // True only if at least one position was created; merges alone give false.
            if (result) // были добавлены позиции
            {
                return true;
            }
            
            return false;
        }
        
        /// <summary>
        /// Ищет позицию в документе и делает ее текущей в ОТА-списке
        /// </summary>
        public static void FindArtInDoc(GoodDocument document, DocDataGridView ctlGoods,
            DataGridViewTextBoxColumn colArtName, BindingSource goodsBiSource)
        {
            // An empty list returns before the search window is created or shown.
            if (goodsBiSource.List.Count == 0)
            {
                return;
            }

            // поиск
            DocItemSearchExForm searchForm = new DocItemSearchExForm();

            // выбор критериев поиска
            DocItemSearchExForm.SearchType searchType = DocItemSearchExForm.SearchType.Name;
            // The initial search type and condition come from the saved profile settings.
            if (ProfileSettings.GetUniqueInstance().FindDocItemByCode)
            {
                searchType = DocItemSearchExForm.SearchType.Code;
            }

            DocItemSearchExForm.SearchCondition searchCondition = DocItemSearchExForm.SearchCondition.Contains;
            if (ProfileSettings.GetUniqueInstance().FindDocItemNameAsStartsWith)
            {
                searchCondition = DocItemSearchExForm.SearchCondition.StartsWith;
            }

            searchForm.SelectedSearchType = searchType;
            searchForm.SelectedSearchCondition = searchCondition;
            
            // выполнение поиска
            if (searchForm.Execute(document.DocumentItems) != DialogResult.OK)
            {
                return; // отмена 
            }

            // Criteria are saved only after the dialog returns OK, so a cancelled search leaves
            // the profile unchanged.
            ProfileSettings profileSettings = ProfileSettings.GetUniqueInstance();

            // запоминаем критерии поиска
            profileSettings.FindDocItemByCode =
                searchForm.SelectedSearchType == DocItemSearchExForm.SearchType.Code;
            profileSettings.FindDocItemNameAsStartsWith =
                searchForm.SelectedSearchCondition == DocItemSearchExForm.SearchCondition.StartsWith;

            // обновляем значение позиции
            for (int i = 0; i < goodsBiSource.List.Count; ++i)
            {
                // The found item is matched to the bound list by DocItemNum. On a match the list
                // position moves first, and then the grid's current cell is set to the name column
                // in that row. If nothing matches, nothing changes.
                GoodItem item = (GoodItem)goodsBiSource.List[i];
                if (searchForm.FoundItem.DocItemNum == item.DocItemNum)
                {
                    goodsBiSource.Position = i;

                    ctlGoods.CurrentCell = ctlGoods[
                        colArtName.Name, goodsBiSource.Position];

                    return;
                }
            }
        }

        /// <summary>
        /// Ищет первую попавшуюся позицию, начинающейся с введенного текста
        /// </summary>
        /// <returns>True, если позиция найдена</returns>
        public static bool FindArtInDoc(string searchText, BindingSource goodsBiSource)
        {
            int artCode;
            bool isArtCode;

            // Each item is checked first for an exact article code, when the text parses as an
            // int, and then for a name prefix ignoring case. The first item that passes either
            // test becomes current. For example, "12" selects an item with ArtCode 12, or one
            // named "12…", whichever comes first. An empty text matches the first non-null item,
            // because an empty prefix compares equal.
            isArtCode = int.TryParse(searchText, out artCode);
            for (int i = 0; i < goodsBiSource.List.Count; ++i)
            {
                GoodItem item = (GoodItem)goodsBiSource[i];
                if (item != null)
                {
                    if (isArtCode && artCode == item.ArtCode)
                    {
                        goodsBiSource.Position = i;
                        return true;
                    }

                    // The length check keeps Substring from reading past the end of names shorter
                    // than the search text.
                    if (item.ArtName.Length >= searchText.Length)
                    {
                        string subString = item.ArtName.Substring(0, searchText.Length);
                        if (String.Compare(subString, searchText, true) == 0)
                        {
                            goodsBiSource.Position = i;
                            return true;
                        }
                    }
                }
            }

            return false;
        }
        
        /// <summary>
        /// Ищет все позиции с заданным кодом номенклатуры
        /// </summary>
        /// <returns>Список найденных позиций</returns>
        public static List<GoodItem> FindArtInDoc(int artCode, DocumentItemCollection<GoodItem> documentItems)
        {
            // Collects every position with the given article code, in collection order. The list
            // is empty if there are none.
            List<GoodItem> result = new List<GoodItem>();
            
            foreach (GoodItem item in documentItems)
            {
                if (item.ArtCode == artCode)
                {
                    result.Add(item);
                }
            }

            return result;
        }                
        
        /// <summary>
        /// Ищет все позиции с заданным текстом
        /// </summary>
        /// <returns>Список найденных позиций</returns>
        public static List<GoodItem> FindArtInDoc(
            string searchText, DocumentItemCollection<GoodItem> documentItems, bool startsWith)
        {
            List<GoodItem> result = new List<GoodItem>();

            // Both sides are lower-cased, so matching ignores case. With startsWith true only
            // prefixes match, and with false any substring matches. The two branches never both
            // add the same item.
            searchText = searchText.ToLower();
            foreach (GoodItem item in documentItems)
            {
                if (item.ArtName.ToLower().StartsWith(searchText) && startsWith != false)
                {
                    result.Add(item);
                }
                else if (item.ArtName.ToLower().Contains(searchText) && !startsWith)
                {
                    result.Add(item);
                }                
            }

            return result;
        }

        /// <summary>
        /// Sets the price.
        /// </summary>
        /// <param name="goodItem">The good item.</param>
        /// <param name="packWrapper">The pack wrapper.</param>
        public static void SetPrice(GoodItem goodItem, PackWrapper packWrapper)
        {
            // PriceType decides which single one of the four fields (Price, PriceVAT, Sum, SumVAT)
            // gets packWrapper.Price.Value. Only that field is written here. Any other PriceType
            // throws ArgumentOutOfRangeException, so callers must pass a wrapper whose Price holds
            // a value.
            switch (packWrapper.PriceType)
            {
                case PriceType.Price:
                    goodItem.Price = packWrapper.Price.Value;
                    break;
                case PriceType.PriceVAT:
                    goodItem.PriceVAT = packWrapper.Price.Value;
                    break;
                case PriceType.Sum:
                    goodItem.Sum = packWrapper.Price.Value;
                    break;
                case PriceType.SumVAT:
                    goodItem.SumVAT = packWrapper.Price.Value;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("Unknown PriceType");
            }
        }
    }
}
