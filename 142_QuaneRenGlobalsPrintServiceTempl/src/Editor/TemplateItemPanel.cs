/*
 * Provides an editor panel that shows one template item, paints it, and lets the user select,
 * move, resize, delete and reorder it with the mouse, keyboard and context menu. Each panel
 * mirrors its item. Size and location changes on the panel are corrected by the item and written
 * back, and the item's AfterMove and AfterResize events push values back to the panel. For bands
 * the panel builds a nested panel per child, and it adds or removes panels as the band's child
 * list changes. A drag starts on mouse down, follows mouse moves while the mouse is captured, and
 * is committed to the item on mouse up. Drops of toolbox names create new child items through the
 * shared factory.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace QuaneRen.Globals.PrintService.Templates.Editor
{
    /// <summary>
    /// One panel per template item. Nesting of panels follows the nesting of bands and their
    /// children.
    /// </summary>
    public class TemplateItemPanel : Panel
    {       
        private TemplateItem item;
        /// <summary>
        /// Chosen in OnMouseDown from the edge zone under the pointer and the current cursor, then
        /// read on every mouse move while resizing.
        /// </summary>
        private TemplateResizeDirection resizeDirection=TemplateResizeDirection.None;
        /// <summary>
        /// The corrected point where the left button went down. It stays fixed while moving because
        /// the panel travels with the mouse, and it is cleared on mouse up.
        /// </summary>
        private Nullable<Point> oldMousePoint=null;
        private TemplateItemFactory factory;
        private Nullable<Int32> scrollPosition = null;

        private System.ComponentModel.IContainer components;
        private ContextMenuStrip cmsZOrderControl;
        private ToolStripMenuItem sendToBackToolStripMenuItem;
        private ToolStripMenuItem bringToFrontToolStripMenuItem;
        private ToolStripMenuItem removeToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator1;

        #region behaviors
        private bool IsResizeMarkIncluded(TemplateResizeMark valueToCheck)
        {
            return TemplateItem.IsResizeMarkIncluded(this.DisplayedItem.ResizeMarks, valueToCheck);
        }

        /// <summary>
        /// An edge or corner is chosen only when the cursor already shows the matching arrow.
        /// SetCursor sets that arrow only where the item's resize marks allow it. Later checks
        /// override earlier ones. For example, on a 100 x 40 panel with cursor SizeNWSE, a press at
        /// (97, 38) yields BottomRight, since TopLeft needs Y ≤ 5.
        /// </summary>
        private void SetResizeDirection(Point mouseCoordinats)
        {
            this.resizeDirection = TemplateResizeDirection.None;
            if (((this.Size.Height - mouseCoordinats.Y) <= Consts.Globals.ResizeBuffer) &&
                (this.Cursor == Cursors.SizeNS))
                resizeDirection = TemplateResizeDirection.Bottom;
            if ((this.Size.Height - mouseCoordinats.Y) <= Consts.Globals.ResizeBuffer)
            {
                if (((this.Size.Width - mouseCoordinats.X) <= Consts.Globals.ResizeBuffer) &&
                (this.Cursor == Cursors.SizeNWSE))
                    resizeDirection = TemplateResizeDirection.BottomRight;
            }
          
            if (((this.Size.Width - mouseCoordinats.X) <= Consts.Globals.ResizeBuffer) &&
            (this.Cursor == Cursors.SizeWE))
                resizeDirection = TemplateResizeDirection.Right;
            if (((this.Size.Width - mouseCoordinats.X) <= Consts.Globals.ResizeBuffer) &&
                (mouseCoordinats.Y <= Consts.Globals.ResizeBuffer) &&
                (this.Cursor == Cursors.SizeNESW))
                resizeDirection = TemplateResizeDirection.TopRight;
            if ((mouseCoordinats.Y <= Consts.Globals.ResizeBuffer) &&
                 (this.Cursor == Cursors.SizeNS))
                resizeDirection = TemplateResizeDirection.Top;
            if ((mouseCoordinats.Y <= Consts.Globals.ResizeBuffer) &&
                 (mouseCoordinats.X <= Consts.Globals.ResizeBuffer) &&
                 (this.Cursor == Cursors.SizeNWSE))
                resizeDirection = TemplateResizeDirection.TopLeft;
            if ((mouseCoordinats.X <= Consts.Globals.ResizeBuffer) &&             
                (this.Cursor == Cursors.SizeWE))
                resizeDirection = TemplateResizeDirection.Left;
            if (((this.Size.Height - mouseCoordinats.Y) <= Consts.Globals.ResizeBuffer) &&
               (mouseCoordinats.X <= Consts.Globals.ResizeBuffer) &&
               (this.Cursor == Cursors.SizeNESW))
                resizeDirection = TemplateResizeDirection.BottomLeft;                       
        }

        /// <summary>
        /// Left alone during a resize so the arrow does not flicker. The corner checks come after
        /// the edge checks, so a corner arrow wins where zones overlap.
        /// </summary>
        private void SetCursor(Point e)
        {
            if (this.DisplayedItem.Resizing)
            {
                return;
            }
            Cursor newCursor = Cursors.Default;
            if (((e.X <= Consts.Globals.ResizeBuffer) && IsResizeMarkIncluded(TemplateResizeMark.Left)) 
                ||
                ((this.Size.Width - e.X <= Consts.Globals.ResizeBuffer) && IsResizeMarkIncluded(TemplateResizeMark.Right)))
            {
                newCursor = Cursors.SizeWE;
            }
            if (((e.Y <= Consts.Globals.ResizeBuffer) && IsResizeMarkIncluded(TemplateResizeMark.Top)) 
                || 
                ((this.Size.Height - e.Y <= Consts.Globals.ResizeBuffer) && IsResizeMarkIncluded(TemplateResizeMark.Bottom)))
            {
                newCursor = Cursors.SizeNS;
            }
            if ((((e.X <= Consts.Globals.ResizeBuffer) && (e.Y <= Consts.Globals.ResizeBuffer) && IsResizeMarkIncluded(TemplateResizeMark.Top | TemplateResizeMark.Left))
                ||
                ((this.Size.Width - e.X <= Consts.Globals.ResizeBuffer) && (this.Size.Height - e.Y <= Consts.Globals.ResizeBuffer) && IsResizeMarkIncluded(TemplateResizeMark.Bottom | TemplateResizeMark.Right))))
            {
                newCursor = Cursors.SizeNWSE;
            }
            if ((((e.X <= Consts.Globals.ResizeBuffer) && (this.Size.Height - e.Y <= Consts.Globals.ResizeBuffer) && IsResizeMarkIncluded(TemplateResizeMark.Bottom | TemplateResizeMark.Left))
                ||
                ((this.Size.Width - e.X <= Consts.Globals.ResizeBuffer) && (e.Y <= Consts.Globals.ResizeBuffer) && IsResizeMarkIncluded(TemplateResizeMark.Right | TemplateResizeMark.Top))))
            {
                newCursor = Cursors.SizeNESW;
            }
            this.Cursor = newCursor;
        }

        //for resize
        private void SetResizeBounds(Point position)
        {
            switch (resizeDirection)
            {
                case TemplateResizeDirection.None:
                    {
                        break;
                    }
                case TemplateResizeDirection.Bottom:
                    {
                        this.Size = new Size(this.Size.Width, position.Y); 
                        break;
                    }
                case TemplateResizeDirection.BottomRight:
                    {
                        this.Size = new Size(position.X, position.Y);
                        break;
                    }
                case TemplateResizeDirection.Right:
                    {
                        this.Size = new Size(position.X, this.Size.Height); 
                        break;
                    }
                case TemplateResizeDirection.TopRight:
                    {
                        this.Location = new Point(this.Location.X, this.Location.Y + position.Y);
                        this.Size = new Size(position.X, this.Size.Height - position.Y);
                        break;
                    }
                case TemplateResizeDirection.Top:
                    {
                        this.Location = new Point(this.Location.X, this.Location.Y + position.Y);
                        this.Size = new Size(this.Size.Width, this.Size.Height - position.Y);
                        break;
                    }
                case TemplateResizeDirection.TopLeft:
                    {
                        this.Location = new Point(this.Location.X + position.X, this.Location.Y + position.Y);
                        this.Size = new Size(this.Size.Width - position.X, this.Size.Height - position.Y);
                        break;
                    }
                case TemplateResizeDirection.Left:
                    {
                        this.Location = new Point(this.Location.X + position.X, this.Location.Y);
                        this.Size = new Size(this.Size.Width - position.X, this.Size.Height);
                        break;
                    }
                case TemplateResizeDirection.BottomLeft:
                    {
                        this.Location = new Point(this.Location.X + position.X, this.Location.Y);
                        this.Size = new Size(this.Size.Width - position.X, position.Y);
                        break;
                    }
            }
        }

        //for moving 
        private void SetMoveBounds(Point position)
        {
            if (!oldMousePoint.HasValue)
            {
                throw new ArgumentNullException("position");
            }
            Int32 x = this.Location.X + (position.X-oldMousePoint.Value.X);
            Int32 y = this.Location.Y + (position.Y-oldMousePoint.Value.Y);
            this.Location = new Point(x, y);
        }

        /// <summary>
        /// Keeps the panel in step when the item's pixel size or location changes from outside.
        /// </summary>
        private void item_AfterResize(object sender, EventArgs e)
        {
            this.Size = DisplayedItem.PixelSize;
        }
        private void item_AfterMove(object sender, EventArgs e)
        {            
            this.Location = DisplayedItem.PixelLocation;
        }

        /// <summary>
        /// Only direct child panels are searched, by item reference. If no panel shows the removed
        /// child, a TemplateEditorException is thrown.
        /// </summary>
        private void band_ChildRemoved(object sender, ChildEventArgs e)
        {
            TemplateItemPanel toRemove = null;
            foreach (Control child in this.Controls)
            { 
                TemplateItemPanel itemPanel = child as TemplateItemPanel;
                if (itemPanel != null)
                {
                    if (itemPanel.DisplayedItem == e.Child)
                    {
                        toRemove = itemPanel;
                        break;                       
                    }
                }
            }
            if(toRemove == null)
            {
                throw new TemplateEditorException("Item Not Found");
            }
            this.Controls.Remove(toRemove);            
        }
        /// <summary>
        /// The new panel builds its own child panels in its constructor.
        /// </summary>
        private void band_ChildAdded(object sender, ChildEventArgs e)
        {
            this.Controls.Add(new TemplateItemPanel(e.Child, this.factory));
        }

        #endregion
        #region myevents

        /// <summary>
        /// Both arguments are required. Drops are accepted only when the item allows children and,
        /// for a band, when the band also allows adding them. Panels for existing children are
        /// created before the band's add and remove events are hooked, so none is added twice.
        /// </summary>
        public TemplateItemPanel(TemplateItem item, TemplateItemFactory factory)
            : base()
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            if (factory == null)
            {
                throw new ArgumentNullException("factory");
            }
            this.InitializeComponent();
            this.item = item;
            this.factory = factory;
            this.AllowDrop = item.AllowHasChildren;
            if (item.AllowHasChildren)
            {
                TemplateBand band = item as TemplateBand;
                if (band != null)
                {
                    this.AllowDrop = this.AllowDrop && band.AllowAddChilds;
                }
                
                if (band != null)
                {
                    foreach (TemplateItem child in band.Childs)
                    {
                        this.Controls.Add(new TemplateItemPanel(child, this.factory));
                    }
                }
                if (band != null)
                {
                    band.ChildAdded += new EventHandler<ChildEventArgs>(band_ChildAdded);
                    band.ChildRemoved += new EventHandler<ChildEventArgs>(band_ChildRemoved);
                }
            }
            this.Size = item.PixelSize;
            this.Location = item.PixelLocation;
            item.AfterMove += new EventHandler<EventArgs>(item_AfterMove);
            item.AfterResize += new EventHandler<EventArgs>(item_AfterResize);
            item.SelectedChanged += delegate(object sender, EventArgs args)
            {
                this.Invalidate();
            };
            item.RefreshNeeded += delegate(object sender, EventArgs args)
            {           
                this.Invalidate();
            };
            // Double buffering and redraw on resize keep the painted item from flickering while it
            // is dragged or sized.
            this.DoubleBuffered = true;
            this.ResizeRedraw = true;
            this.BackColor = Color.Transparent;
        }
        #endregion
        #region overrides

        public TemplateItem DisplayedItem
        {
            get
            {
                return this.item;
            }
        }

        /// <summary>
        /// The background is painted first, then the item draws itself with the panel's Graphics.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            this.item.DrawItemInternal(e.Graphics);
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            this.DisplayedItem.Selected = true;
        }

        /// <summary>
        /// OnMouseDown runs before OnClick, so the first press on an unselected item only selects
        /// it, and a drag starts on a later press. Resizing takes precedence over moving. The
        /// pointer is clipped to the parent's bounds, which are converted to screen coordinates
        /// through the grandparent because Bounds are given in the grandparent's coordinates.
        /// Capture keeps mouse moves arriving even when the pointer leaves the panel.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            
            if(!this.DisplayedItem.Interectable)
            {
                return;
            }
            if (!this.DisplayedItem.Selected)
            {
                return;
            }
            if (e.Button != MouseButtons.Left)
            {
                return;
            }

            Point newP = e.Location;
            this.DisplayedItem.CorrectPoint(ref newP);
            this.oldMousePoint = newP;
            SetResizeDirection(e.Location);
            if (this.resizeDirection == TemplateResizeDirection.None)
            {
                if (this.DisplayedItem.Movable)
                {
                    this.DisplayedItem.Moving = true;
                }                
            }
            else
            {
                this.DisplayedItem.Resizing = true;
            }
            if(this.Parent != null)
            {
                if(this.Parent.Parent != null)
                {
                    Cursor.Clip = this.Parent.Parent.RectangleToScreen(this.Parent.Bounds);
                }
            }
            this.Capture = true;
        }

        /// <summary>
        /// The clip is released for any button on a selected item. Only the left button ends the
        /// drag, commits the panel's size or location to the item, and clears the flags.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            if (!this.DisplayedItem.Selected)
            {
                return;
            }

            Cursor.Clip = new Rectangle();

            if (e.Button != MouseButtons.Left)
            {
                return;
            }

            this.Capture = false;
            if (this.DisplayedItem.Resizing)
            {
                this.DisplayedItem.PixelSize = this.Size;
            }

            if (this.DisplayedItem.Moving)
            {
                this.DisplayedItem.PixelLocation = this.Location;
            }

            this.DisplayedItem.Resizing = false;
            this.DisplayedItem.Moving = false;
            this.oldMousePoint = null;
        }

        /// <summary>
        /// Without capture the handler only updates the cursor. With capture the pointer is
        /// corrected by the item before it is used to resize or move.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (!this.DisplayedItem.Selected)
            {
                return;
            }

            if (!this.DisplayedItem.Moving)
            {
                SetCursor(e.Location);
            }
            if (!this.Capture)
            {
                return;
            }

            Point newP = e.Location;
            this.DisplayedItem.CorrectPoint(ref newP);

            if (this.DisplayedItem.Resizing)
            {
                this.SetResizeBounds(newP);
            }

            if (this.DisplayedItem.Moving)
            {
                this.SetMoveBounds(newP);
            }

        }

        /// <summary>
        /// Uses the same removal path as the context menu, and only when the item permits removal.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.Delete)
                if (this.DisplayedItem.EnabelRemove())
                    this.removeToolStripMenuItem_Click(this, new EventArgs());
        }


        /// <summary>
        /// The corrected size is assigned again. That raises SizeChanged once more only if it
        /// differs, and the nested call then corrects it again. The item is written only when its
        /// size actually differs.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            Size newS = this.Size;
            this.DisplayedItem.CorrectSize(ref newS);
            this.Size = newS;
            if (this.DisplayedItem.PixelSize != this.Size)
            {
                this.DisplayedItem.PixelSize = this.Size;
            }
        }
        /// <summary>
        /// Same correction and write-back as OnSizeChanged, applied to location.
        /// </summary>
        protected override void OnLocationChanged(EventArgs e)
        {
            base.OnLocationChanged(e);
            Point newP = this.Location;
            this.DisplayedItem.CorrectPoint(ref newP);
            this.Location = newP;
            if (this.DisplayedItem.PixelLocation != this.Location)
            {
                this.DisplayedItem.PixelLocation = this.Location;
            }
        }

        protected override void OnScroll(ScrollEventArgs se)
        {
            base.OnScroll(se);            
            this.scrollPosition = se.NewValue;            
        }
        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);            
        }

        #endregion
        #region Drag and Drop selected items

        /// <summary>
        /// The first data format holding a name the factory knows supplies the template. Adding the
        /// item to the band's Childs fires band_ChildAdded, which appends the panel, so the last
        /// control is the new one. A horizontally filling item keeps its X and takes only the
        /// drop's Y. Drop coordinates come in screen space and are converted to client space. A
        /// TemplateException is shown in a message box instead of escaping.
        /// </summary>
        protected override void OnDragDrop(DragEventArgs drgevent)
        {
            base.OnDragDrop(drgevent);
            try
            {
                if (!this.item.AllowHasChildren)
                {
                    throw new TemplateEditorException(CultureStrings.AddingChildsNotAllowed);
                }

                string droppedItem = null;

                foreach (string type in drgevent.Data.GetFormats())
                {
                    droppedItem = drgevent.Data.GetData(type) as String;
                    if ((droppedItem != null) && this.factory.TemplateExists(droppedItem))
                    {
                        break;
                    }
                }
                if (droppedItem == null)
                {
                    drgevent.Effect = DragDropEffects.None;
                }

                TemplateItem newItem = this.factory.CreateComponent(droppedItem);
                (DisplayedItem as TemplateBand).Childs.Add(newItem);
                this.Controls[this.Controls.Count - 1].BringToFront();

                if(newItem.HorizontallFill)
                {
                    Int32 y = this.PointToClient(new Point(drgevent.X, drgevent.Y)).Y;
                    newItem.PixelLocation = new Point(newItem.PixelLocation.X, y);
                }
                else
                {
                    newItem.PixelLocation = this.PointToClient(new Point(drgevent.X, drgevent.Y));
                }
                
                newItem.Selected = true;
            }
            catch (TemplateException ex)
            {
                MessageBox.Show(ex.Message, CultureStrings.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Copy is offered only when some data format holds a name the factory knows.
        /// </summary>
        protected override void OnDragEnter(DragEventArgs drgevent)
        {
            base.OnDragEnter(drgevent);
            foreach (string type in drgevent.Data.GetFormats())
            {
                string droppedItem = drgevent.Data.GetData(type) as String;
                if ((droppedItem != null) && this.factory.TemplateExists(droppedItem))
                {
                    drgevent.Effect = DragDropEffects.Copy;
                    break;
                }
            }
        }

        #endregion

        /// <summary>
        /// Changes only the panel's z-order among its siblings. The band's child order is not
        /// touched.
        /// </summary>
        private void sendToBackToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.SendToBack();
        }

        private void bringToFrontToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.BringToFront();
        }

        /// <summary>
        /// The panel is removed by removing the item from its parent band. The ChildRemoved
        /// handlers on the parent panel and the editor then drop the panel and unregister the item.
        /// An item whose parent is not a band stays.
        /// </summary>
        private void removeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            TemplateBand parent = this.DisplayedItem.Parent as TemplateBand;
            if(parent != null)
            {
                parent.Childs.Remove(this.DisplayedItem);
            }            
        }

        /// <summary>
        /// Re-evaluated whenever the menu shows or hides, so the Remove entry reflects the item's
        /// current state.
        /// </summary>
        private void cmsZOrderControl_VisibleChanged(object sender, EventArgs e)
        {
            this.removeToolStripMenuItem.Enabled = this.DisplayedItem.EnabelRemove();
        }
        /// <summary>
        /// Builds the context menu with send-to-back and bring-to-front, a separator, and Remove.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.cmsZOrderControl = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.sendToBackToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.bringToFrontToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.removeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.cmsZOrderControl.SuspendLayout();
            this.SuspendLayout();
            // 
            // cmsZOrderControl
            // 
            this.cmsZOrderControl.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.sendToBackToolStripMenuItem,
            this.bringToFrontToolStripMenuItem});
            this.cmsZOrderControl.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripSeparator1,
            this.removeToolStripMenuItem});
            this.cmsZOrderControl.Name = "cmsZOrderControl";
            this.cmsZOrderControl.Size = new System.Drawing.Size(189, 70);
            this.cmsZOrderControl.VisibleChanged += new System.EventHandler(this.cmsZOrderControl_VisibleChanged);
            // 
            // sendToBackToolStripMenuItem
            // 
            this.sendToBackToolStripMenuItem.Name = "sendToBackToolStripMenuItem";
            this.sendToBackToolStripMenuItem.Size = new System.Drawing.Size(188, 22);
            this.sendToBackToolStripMenuItem.Text = CultureStrings.SendToBack;
            this.sendToBackToolStripMenuItem.Click += new System.EventHandler(this.sendToBackToolStripMenuItem_Click);
            // 
            // bringToFrontToolStripMenuItem
            // 
            this.bringToFrontToolStripMenuItem.Name = "bringToFrontToolStripMenuItem";
            this.bringToFrontToolStripMenuItem.Size = new System.Drawing.Size(188, 22);
            this.bringToFrontToolStripMenuItem.Text = CultureStrings.BringToFront;
            this.bringToFrontToolStripMenuItem.Click += new System.EventHandler(this.bringToFrontToolStripMenuItem_Click);
            
            // removeToolStripMenuItem
            // 
            this.removeToolStripMenuItem.Name = "removeToolStripMenuItem";
            this.removeToolStripMenuItem.Size = new System.Drawing.Size(188, 22);
            this.removeToolStripMenuItem.Text = CultureStrings.RemoveItem;
            this.removeToolStripMenuItem.Click += new System.EventHandler(this.removeToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(185, 6);
            // 
            // TemplateItemPanel
            // 
            this.ContextMenuStrip = this.cmsZOrderControl;
            this.cmsZOrderControl.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        protected override void Dispose(bool disposing)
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
           
    }
}
