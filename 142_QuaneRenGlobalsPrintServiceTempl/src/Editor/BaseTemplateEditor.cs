/*
 * Hosts a template body in the editor and keeps the editor's item list, toolbox and property
 * display in step with it. Setting BodyTemplate wraps the body in a tree of TemplateItemPanel
 * controls. Each item in that tree is then registered, which subscribes to its selection and
 * refresh events and, for bands, to child add and remove events. Items added or removed later go
 * through the same register and unregister path. The toolbox is filled from the body's components
 * through a factory that is shared with every panel. Selection is kept single: when one item
 * becomes selected, every other selected item in the tree is cleared.
 */
using System;
using System.Windows.Forms;
using QuaneRen.Globals.PrintService.Templates;

namespace QuaneRen.Globals.PrintService.Templates.Editor
{
    public partial class BaseTemplateEditor:UserControl
    {
        #region auxilary functions

        /// <summary>
        /// True only between AddBodyTemplateInternal and RemoveBodyTemplateInternal. It keeps
        /// removal from running when no body is present.
        /// </summary>
        private bool bodyLoaded = false;
        /// <summary>
        /// Root panel for the loaded body. It is null when no template is loaded.
        /// </summary>
        private TemplateItemPanel body=null;
        /// <summary>
        /// Created once in the constructor and passed to every panel. It is loaded with the body's
        /// toolbox components and unloaded when the body goes.
        /// </summary>
        private TemplateItemFactory factory;

        private delegate void ProcessItem(TemplateItemPanel itemPanel);
        /// <summary>
        /// Visits the tree depth-first, starting with the panel itself and then each nested
        /// TemplateItemPanel. A control of any other type is skipped together with anything inside
        /// it.
        /// </summary>
        private void ProcessAllItems(TemplateItemPanel itemPanel, ProcessItem action)
        { 
            action(itemPanel);//using for process all items only
            foreach (Control c in itemPanel.Controls)//for reading only
            {                
                TemplateItemPanel child = c as TemplateItemPanel;
                if (child != null)
                {
                    this.ProcessAllItems(child, action);                    
                }
            }
        }
      
        /// <summary>
        /// When an item becomes selected, every other selected item is cleared and repainted. Only
        /// after that is CurrentItem set, so a nested SelectedChanged raised while clearing cannot
        /// leave it at -1. An item that is deselected sets CurrentItem to -1.
        /// </summary>
        private void Child_SelectedChanged(object sender, EventArgs e)
        {          
            TemplateItem item = sender as TemplateItem;
            if (item != null)
            {
                if (item.Selected)
                {
                    this.ProcessAllItems(body, delegate(TemplateItemPanel child)
                    {
                        if ((child.DisplayedItem.Selected == true) && (item != child.DisplayedItem))
                        {
                            child.DisplayedItem.Selected = false;
                            child.Invalidate();
                        }
                    });
                    this.CurrentItem = FindItem(item.Name);
                }
                else
                {
                    this.CurrentItem = -1;                    
                }
            }
        }

        /// <summary>
        /// Fires for a child added to any registered band, so items created after loading are
        /// tracked like the original ones.
        /// </summary>
        private void checkbody_ChildAdded(object sender, ChildEventArgs e)
        {
            this.AddItemInternal(e.Child);
        }
        private void band_ChildRemoved(object sender, ChildEventArgs e)
        {
            this.RemoveItemInternal(e.Child);
        }

        /// <summary>
        /// The TemplateItemPanel constructor builds panels for the whole child tree. Every item is
        /// registered before the root panel is attached and the flag is set.
        /// </summary>
        private void AddBodyTemplateInternal(BaseBodyTemplate newBody)
        {
            if (newBody == null)
            {
                throw new ArgumentNullException("newBody");
            }
            body = new TemplateItemPanel(newBody, this.factory);           
            this.ProcessAllItems(body, delegate(TemplateItemPanel child)
            {
                this.AddItemInternal(child.DisplayedItem);
            });
            this.AddCheckBody(body);
            this.bodyLoaded = true;
        }
        /// <summary>
        /// Mirrors AddBodyTemplateInternal. It needs a non-null body, which callers ensure by
        /// checking bodyLoaded first.
        /// </summary>
        private void RemoveBodyTemplateInternal()
        {
            this.ProcessAllItems(body, delegate(TemplateItemPanel item)
            {
                this.RemoveItemInternal(item.DisplayedItem);
            });
            this.RemoveCheckBody(body);
            this.bodyLoaded = false;
            body = null;
        }
        
        /// <summary>
        /// Bands also get child add and remove handlers, so their later children are registered and
        /// unregistered automatically.
        /// </summary>
        private void AddItemInternal(TemplateItem item)
        {
            item.SelectedChanged += new EventHandler<EventArgs>(Child_SelectedChanged);
            item.RefreshNeeded += new EventHandler<EventArgs>(item_RefreshNeeded);

            TemplateBand b = item as TemplateBand;
            if (b != null)
            {
                b.ChildAdded += new EventHandler<ChildEventArgs>(checkbody_ChildAdded);
                b.ChildRemoved += new EventHandler<ChildEventArgs>(band_ChildRemoved);
            }
            this.AddItem(item.Name);
        }
        /// <summary>
        /// Unsubscribing with new delegate instances works because delegates compare equal when
        /// their target and method match.
        /// </summary>
        private void RemoveItemInternal(TemplateItem item)
        {
            item.SelectedChanged -= new EventHandler<EventArgs>(Child_SelectedChanged);
            item.RefreshNeeded -= new EventHandler<EventArgs>(item_RefreshNeeded);

            TemplateBand b = item as TemplateBand;
            if (b != null)
            {
                b.ChildAdded -= new EventHandler<ChildEventArgs>(checkbody_ChildAdded);
                b.ChildRemoved -= new EventHandler<ChildEventArgs>(band_ChildRemoved);
            }
            this.RemoveItem(item.Name);
        }

        /// <summary>
        /// Needs body to be set, so it runs after AddBodyTemplateInternal. The factory learns each
        /// component before the toolbox lists it under its group.
        /// </summary>
        private void LoadToolboxComponents()
        {
            BaseBodyTemplate temp = this.body.DisplayedItem as BaseBodyTemplate;
            this.factory.LoadComponents(temp.ToolboxComponents);
            foreach (IToolboxItem item in temp.ToolboxComponents)
            {
                this.AddToolboxItem(item.ToolboxComponentName, item.ToolboxViewName, item.Group);
            }
        }
        private void UnloadToolboxComponents()
        {
            this.ClearToolboxItems();
            this.factory.UnloadComponents();
        }

        /// <summary>
        /// Properties are refreshed only for the selected item, because that is the only one whose
        /// properties are shown.
        /// </summary>
        private void item_RefreshNeeded(object sender, EventArgs e)
        {
            TemplateItem item = sender as TemplateItem;
            if (item != null)
            {
                if (item.Selected)
                {
                    this.UpdateProperties(); 
                }
            }
        }

        #endregion

        /// <summary>
        /// An existing body is torn down first, toolbox before items. A null argument therefore
        /// throws only after the old body has already been removed.
        /// </summary>
        private void LoadBodyTemplate(BaseBodyTemplate templateBody)
        {
            if (bodyLoaded)
            {
                this.UnloadToolboxComponents();
                this.RemoveBodyTemplateInternal();                
            }
            if (templateBody == null)
            {
                throw new ArgumentNullException("templateBody");
            }            
            this.AddBodyTemplateInternal(templateBody);
            this.LoadToolboxComponents();
        }
        /// <summary>
        /// Does nothing when no body is loaded. It removes items before unloading the toolbox, the
        /// reverse of the order in LoadBodyTemplate.
        /// </summary>
        private void RemoveBodyTemplate()
        {
            if (!bodyLoaded)
            {
                return;
            }
            this.RemoveBodyTemplateInternal();
            this.UnloadToolboxComponents();
        }

        #region behavior

        /// <summary>
        /// The getter returns null when nothing is loaded. The setter always removes the current
        /// body, and a null value leaves the editor empty.
        /// </summary>
        public BaseBodyTemplate BodyTemplate
        {
            get 
            {              
                if (body == null)
                {
                    return null;
                }
                return body.DisplayedItem as BaseBodyTemplate;
            }
            set
            {
                this.RemoveBodyTemplate();
                if (value == null)
                {
                    return;
                }
                this.LoadBodyTemplate(value);
            }
        }

        #endregion

        #region abstract methods's immplementations

        /// <summary>
        /// Every item whose name matches is marked selected and its properties are shown. Other
        /// selections are cleared through Child_SelectedChanged when the item raises
        /// SelectedChanged.
        /// </summary>
        protected void SelectItem(string itemName)
        {
            ProcessAllItems(body, delegate(TemplateItemPanel item)
            {
                if (TemplateItem.CompareItemsByName(item.DisplayedItem.Name, itemName))
                {
                    item.DisplayedItem.Selected = true;
                    ShowProperties(item.DisplayedItem);
                }
            });                
        }
        /// <summary>
        /// The toolbox name travels as plain string data. TemplateItemPanel accepts the drop when
        /// the factory knows that name.
        /// </summary>
        protected void BeginDrag(string toolboxItem)
        {
            this.DoDragDrop(toolboxItem, DragDropEffects.Copy);
        }

        #endregion

        protected BaseTemplateEditor()
            : base()
        {
            InitializeComponent();
            this.factory = new TemplateItemFactory();
        }

        #region zoom

        protected int MinZoom
        {
            get { return 1; }
        }
        protected int MaxZoom
        {
            get { return 10; }
        }
        /// <summary>
        /// The character width is 5 + (int)(1.2 * zoom), and the getter inverts this and rounds up
        /// when truncation loses a step. For zoom 3 the setter gives width 8. The getter computes
        /// (8 - 5) / 1.2 = 2.5, truncates to 2, sees 5 + 2 = 7 ≠ 8, and returns 3. Both accessors
        /// need a loaded body template.
        /// </summary>
        protected int Zoom
        {
            get
            {
                int ans = (int)((this.BodyTemplate.CharSize.Width - 5) / 1.2);
                if ((ans != MaxZoom) && (5 + (int)(1.2 * ans) != this.BodyTemplate.CharSize.Width)) ans++;
                return ans;
            }
            set
            {
                // Values outside MinZoom..MaxZoom (1 to 10) throw ArgumentOutOfRangeException. The
                // character size is always set square.
                if ((MinZoom > value) || (value > MaxZoom))
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                int width = 5;
                width += (int)(1.2 * value);

                this.BodyTemplate.CharSize = new System.Drawing.Size(width, width);
            }
        }
        #endregion

        #region Windows Form Designer generated code

        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }
        
        #region Component Designer generated code
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
		}
		#endregion
		#endregion
    }
}
