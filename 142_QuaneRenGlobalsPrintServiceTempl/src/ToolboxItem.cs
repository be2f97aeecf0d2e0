/*
 * Implements the toolbox item contract by holding the two names and the group fixed at
 * construction. It creates items on demand through a supplied delegate.
 */
namespace QuaneRen.Globals.PrintService.Templates
{
    public sealed class ToolboxItem:IToolboxItem
    {
        /// <summary>
        /// Signature of the callback that makes a new item for this entry.
        /// </summary>
        public delegate TemplateItem CreateItemDelegate();

        private string viewName;
        private string componentName;
        private TemplateGroup group;
        private CreateItemDelegate creator;

        public ToolboxItem(string viewName, string componentName, TemplateGroup group, CreateItemDelegate creator)
        {            
            this.viewName = viewName;
            this.componentName = componentName;
            this.group = group;
            this.creator = creator;
        }

        public string ToolboxViewName
        {
            get { return this.viewName; }
        }

        public string ToolboxComponentName
        {
            get { return this.componentName; }
        }

        /// <summary>
        /// Each call invokes the creator again, so every call returns whatever new item the
        /// delegate builds.
        /// </summary>
        public TemplateItem CreateInstance()
        {
            return this.creator();
        }
        public TemplateGroup Group
        {
            get { return this.group; }             
        }
    }
}
