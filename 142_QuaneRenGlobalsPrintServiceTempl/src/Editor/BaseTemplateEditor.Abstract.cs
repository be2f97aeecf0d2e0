using System;
using System.Windows.Forms;

namespace QuaneRen.Globals.PrintService.Templates.Editor
{
    /// <summary>
    /// The part of the template editor a concrete editor supplies: where the body panel is placed,
    /// the list of item names, the toolbox and the property view.
    /// </summary>
    public abstract partial class BaseTemplateEditor
    {
        /// <summary>
        /// Places the panel of the loaded body on the design surface.
        /// </summary>
        protected abstract void AddCheckBody(TemplateItemPanel bodyPanel);

        /// <summary>
        /// Takes the body panel off the design surface.
        /// </summary>
        protected abstract void RemoveCheckBody(TemplateItemPanel bodyPanel);

        /// <summary>
        /// An item of the body was registered: its name joins the item list.
        /// </summary>
        protected abstract void AddItem(string itemName);

        protected abstract void RemoveItem(string itemName);

        /// <summary>
        /// Index in the item list of the item with this name, -1 if none.
        /// </summary>
        protected abstract int FindItem(string itemName);

        /// <summary>
        /// Index in the item list of the selected item, -1 when nothing is selected.
        /// </summary>
        protected abstract int CurrentItem { get; set; }

        protected abstract void AddToolboxItem(string componentName, string viewName, TemplateGroup group);

        protected abstract void ClearToolboxItems();

        /// <summary>
        /// Shows the properties of the item.
        /// </summary>
        protected abstract void ShowProperties(TemplateItem item);

        /// <summary>
        /// The selected item changed: its shown properties are read again.
        /// </summary>
        protected abstract void UpdateProperties();
    }
}
