/*
 * Generates item names that do not repeat, of the form component name plus number.
 * ParseExistingItems records the highest number already used per component name across the body's
 * tree. GenerateUniqueName then hands out the next number for that component name. Numbers come
 * from every digit in a name, and a name without digits stops parsing with a FormatException.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace QuaneRen.Globals.PrintService.Templates
{
    class TemplateItemNameGenerator
    {

        /// <summary>
        /// Maps each component name to the highest number used. A name never seen starts at -1, so
        /// its first generated number is 0.
        /// </summary>
        IDictionary<String, Int32> nameCashe = new Dictionary<string, int>();

        private void CheckCashe(TemplateItem item)
        {
            if (!this.nameCashe.ContainsKey(item.ToolboxItem.ToolboxComponentName))
            {
                this.nameCashe.Add(item.ToolboxItem.ToolboxComponentName, -1);
            }
        }


        /// <summary>
        /// Collects every digit in the name, not only a trailing run, and keeps their order. For
        /// example, "Text12" gives 12 and "a1b2" gives 12. A name with no digits throws
        /// FormatException.
        /// </summary>
        private Int32 GetItemNameNumber(string name)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = name.Length - 1; i >= 0; i--)
            {
                Int32 outv;
                if (Int32.TryParse(name[i].ToString(), out outv))
                {
                    sb.Insert(0, outv.ToString());
                }
            }
            if (sb.Length == 0)
            {
                throw new FormatException("invalid item name format");
            }
            return Convert.ToInt32(sb.ToString());            
        }


        /// <summary>
        /// Keeps the maximum, so items may be parsed in any order.
        /// </summary>
        private void ParseItem(TemplateItem item)
        {
            Int32 numberOfItem = this.GetItemNameNumber(item.Name);

            if (!this.nameCashe.ContainsKey(item.ToolboxItem.ToolboxComponentName))
            {
                this.nameCashe.Add(item.ToolboxItem.ToolboxComponentName, numberOfItem);
            }
            else
            {
                if (this.nameCashe[item.ToolboxItem.ToolboxComponentName] < numberOfItem)
                {
                    this.nameCashe[item.ToolboxItem.ToolboxComponentName] = numberOfItem;
                }
            }
        }
        /// <summary>
        /// Nested bands are walked before the band's own entry is recorded, so items at every depth
        /// count.
        /// </summary>
        private void ParseBand(TemplateBand band)
        {
            foreach (TemplateItem item in band.Childs)
            {
                TemplateBand childBand = item as TemplateBand;
                if (childBand != null)
                {
                    this.ParseBand(childBand);
                }
                this.ParseItem(item);
            }
        }

        /// <summary>
        /// Increments before returning. The key must already exist, which CheckCashe ensures.
        /// </summary>
        private int GetUniqueCode(TemplateItem item)
        {
            return ++this.nameCashe[item.ToolboxItem.ToolboxComponentName];
        }        
        #region functions needed by TemplateEditor

        /// <summary>
        /// If "Text4" is the highest Text name, the result is "Text5". A component name not seen
        /// before gives "Text0".
        /// </summary>
        internal string GenerateUniqueName(TemplateItem item)
        {
            this.CheckCashe(item);
            return item.ToolboxItem.ToolboxComponentName + GetUniqueCode(item).ToString();
        }

        /// <summary>
        /// Generated names can only avoid names that were parsed here first.
        /// </summary>
        internal void ParseExistingItems(BaseBodyTemplate templatebody)
        {
            foreach (TemplateItem item in templatebody.Childs)
            {
                TemplateBand childBand = item as TemplateBand;
                if (childBand != null)
                {
                    this.ParseBand(childBand);
                }
                this.ParseItem(item);
            }
        }

        #endregion
    }
}
