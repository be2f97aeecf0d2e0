/*
 * Builds one text field per form item and saves the answers as one batch. InitView sorts the
 * items, creates a labelled box for each with its stored value, and records each item and box pair
 * in fields. Save walks fields in the same order, so both the required check and the result follow
 * the display order.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.Client;

namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.Clients
{
    /// <summary>
    /// Анкета клиента: по полю на элемент анкеты (обязательные - со звёздочкой) с сохранённым значением;
    /// «Сохранить» - FormController.Save, пока обязательные поля не заполнены - предупреждение.
    /// </summary>
    public class FormView : ClientEditView<FormController, IFormPresenter>
    {
        private readonly List<KeyValuePair<ClientFormItems, TextBox>> fields = new List<KeyValuePair<ClientFormItems, TextBox>>();

        public FormView()
        {
            AddButton(CultureStrings.Save, delegate { Save(); });
        }

        protected override void InitView()
        {
            base.InitView();
            Run(delegate
            {
                ClientFormItems[] items = Controller.LoadFormItems();
                // Sorting by OrderNumber fixes the display order: items numbered 3, 1 and 2 appear
                // as 1, 2, 3.
                Array.Sort(items, delegate(ClientFormItems x, ClientFormItems y) { return x.OrderNumber.CompareTo(y.OrderNumber); });
                foreach (ClientFormItems item in items)
                {
                    // The box name carries the item ID, so item 17 gets the name item17.
                    TextBox box = AddText(item.IsRequired ? item.ClientFormItem + " *" : item.ClientFormItem,
                        "item" + item.ClientFormItemID, Controller.GetClientPropertyValue(item.ClientFormID, item.ClientFormItemID));
                    fields.Add(new KeyValuePair<ClientFormItems, TextBox>(item, box));
                }
            });
        }

        private void Save()
        {
            List<ClientFormResultItems> result = new List<ClientFormResultItems>();
            foreach (KeyValuePair<ClientFormItems, TextBox> field in fields)
            {
                string value = field.Value.Text.Trim();
                // The value is trimmed first, so a required field holding only spaces counts as
                // empty.
                if (field.Key.IsRequired && value.Length == 0)
                {
                    Controller.MessageService.ShowWarning(string.Format(CultureStrings.FormItemRequired, field.Key.ClientFormItem), CultureStrings.Warning);
                    field.Value.Focus();
                    // Returning here sends nothing at all. The first empty required field stops
                    // the save and takes the focus, and the answers already typed stay in their
                    // boxes.
                    return;
                }
                // The trimmed text is what gets stored, so '  Ann ' is saved as 'Ann'.
                result.Add(new ClientFormResultItems(field.Key.ClientFormItemID, value));
            }
            Run(delegate { Controller.Save(result.ToArray()); });
        }

        protected override void Back()
        {
            Controller.Cancel();
        }

        protected override void RefreshView()
        {
            textLabel.Text = Controller.ClientName + ": " + Controller.FormName;
        }
    }
}
