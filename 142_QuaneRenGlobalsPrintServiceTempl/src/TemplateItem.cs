/*
 * Base class for template items that keeps its position and size in pixels but snaps both to a
 * grid of character cells (CharSize, 17x17 by default). Assigning PixelLocation or PixelSize runs
 * the same sequence: a permission check, snapping to the grid, an early return when nothing
 * changed, a before-event, the store, horizontal-fill recalculation, an after-event and
 * RefreshNeeded. When an item has a parent it listens to the parent's AfterResize, so an item with
 * HorizontallFill set stretches to the parent's width. SaveState and LoadState keep the geometry
 * in an XmlIniFile section named by SectionName. The ICustomTypeDescriptor members wrap every
 * property so each one shows its TemplatePropertyName caption.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Globalization;

namespace QuaneRen.Globals.PrintService.Templates
{
    public abstract class TemplateItem : ICustomTypeDescriptor
    {
        #region Members
        /// <summary>
        /// The item subscribes to this parent's AfterResize event through the Parent setter, so
        /// assign the field only through that setter.
        /// </summary>
        private TemplateItem parent;
        /// <summary>
        /// Saved and loaded under the CustomData_ChildIndex key, and only when the item has a
        /// parent.
        /// </summary>
        private int childIndex;
        private Size pixelSize;
        private Point pixelLocation;
        private string name;
        private bool allowHasChildren;
        private bool selected;
        private bool interectable;
        private TemplateResizeMark resizeMarks;
        private bool movable;
        private string sectionName;
        /// <summary>
        /// Every conversion between pixels and character cells, and every snap, divides by this
        /// width and height.
        /// </summary>
        private Size charSize = new Size(17, 17);
        private bool horizontallFill;
        /// <summary>
        /// While true, PixelSize and PixelLocation raise no before or after events of their own.
        /// The Resizing setter raises the resize events once at the start and once at the end.
        /// </summary>
        private bool resizing;
        /// <summary>
        /// While true, PixelLocation raises no move events. The Moving setter raises them once at
        /// the start and once at the end.
        /// </summary>
        private bool moving;
        /// <summary>
        /// Guards against re-entry. RecalculateHorizontalFill assigns PixelLocation and PixelSize,
        /// and both setters call RecalculateHorizontalFill again.
        /// </summary>
        private bool horizontalFillCalculation;
        private event EventHandler<EventArgs> selectedChanged;
        private event EventHandler<EventArgs> beforeResize;
        private event EventHandler<EventArgs> afterResize;
        private event EventHandler<EventArgs> beforeMove;
        private event EventHandler<EventArgs> afterMove;
        private event EventHandler<EventArgs> refreshNeeded;
        #endregion

        #region Constructor
        /// <summary>
        /// The order of the steps matters. ResizeMarks, Movable and Interectable are set before
        /// location and size, because both setters return silently until they allow changes. Parent
        /// is still null here, so the fill recalculation does nothing.
        /// </summary>
        protected TemplateItem()
        {
            Selected = false;
            Interectable = true;
            Movable = true;
            ResizeMarks = TemplateResizeMark.Bottom | TemplateResizeMark.Right |
            TemplateResizeMark.Top | TemplateResizeMark.Left;
            // Both values come from the derived class's ToolboxItem. The SectionName setter throws
            // ArgumentException if that name is null or empty.
            Name = ToolboxItem.ToolboxComponentName;
            SectionName = ToolboxItem.ToolboxComponentName;
            PixelLocation = new Point(0, 0);
            // The size is snapped to the 17x17 grid, so 100x50 becomes 85x34 (100/17=5 cells,
            // 50/17=2 cells).
            PixelSize = new Size(100, 50);
        }
        #endregion

        #region Properties

        [Browsable(false)]
        public TemplateItem Parent
        {
            get { return parent; }
            // The handler is removed from the old parent before it is added to the new one, so the
            // item never reacts to a parent it has left. Assigning the same parent again returns
            // early, which avoids subscribing twice.
            set
            {
                if (parent == value) return;
                if (parent != null)
                    parent.AfterResize -= new EventHandler<EventArgs>(parent_AfterResize);
                parent = value;
                if (parent != null)
                    parent.AfterResize += new EventHandler<EventArgs>(parent_AfterResize);
            }
        }

        [Browsable(false)]
        public string SectionName
        {
            get
            {
                return sectionName;
            }
            internal set
            {
                if (String.IsNullOrEmpty(value))
                    throw new ArgumentException(CultureStrings.WrongSectionName);
                sectionName = value;
            }
        }

        [TemplatePropertyName("Размер в символах")]
        public Size TextSize
        {
            // Integer division truncates, so an 85x34 item with 17x17 cells reports 5x2.
            get
            {
                return new Size(
                    PixelSize.Width / CharSize.Width,
                    PixelSize.Height / CharSize.Height);
            }
            // Goes through PixelSize, so permission checks, snapping, the one-cell minimum and the
            // events all apply.
            set
            {
                PixelSize = new Size(
                    value.Width * CharSize.Width,
                    value.Height * CharSize.Height);
            }
        }

        [TemplatePropertyName("Размер в пикселях")]
        [Browsable(false)]
        public Size PixelSize
        {
            get
            {
                return pixelSize;
            }
            // Returns silently when ResizeMarks is None or the item is not interactable. The
            // equality check runs after snapping, so a value that snaps to the current size raises
            // no events.
            set
            {
                if ((!AllowChangeSize())) return;
                CorrectSize(ref value);
                if (pixelSize == value) return;
                if (!Resizing) OnBeforeResize(new EventArgs());
                pixelSize = value;
                // With fill on and a parent set, this assigns PixelSize again with the parent's
                // width. Only the height of the new value survives, and the outer call then raises
                // AfterResize.
                RecalculateHorizontalFill();
                if (!Resizing) OnAfterResize(new EventArgs());
                OnRefreshNeeded(new EventArgs());
            }
        }

        [TemplatePropertyName("Позиция в символах")]
        public Point TextLocation
        {
            get
            {
                return new Point(
                    PixelLocation.X / CharSize.Width,
                    PixelLocation.Y / CharSize.Height);
            }
            set
            {
                PixelLocation = new Point(
                    value.X * CharSize.Width,
                    value.Y * CharSize.Height);
            }
        }

        [TemplatePropertyName("Позиция в пикселях")]
        [Browsable(false)]
        public virtual Point PixelLocation
        {
            get
            {
                return pixelLocation;
            }
            // Snaps first and then clamps negative coordinates to 0. Snapping truncates toward
            // zero, so -20 becomes -17 and is then clamped to 0.
            set
            {
                if ((!AllowChangeLocation())) return;
                CorrectPoint(ref value);
                if (pixelLocation == value) return;
                if (value.X < 0) value.X = 0;
                if (value.Y < 0) value.Y = 0;
                // During a move or a resize these per-assignment move events are skipped. Location
                // changes made during a resize therefore raise no move events at all.
                if (!Moving && !Resizing) OnBeforeMove(new EventArgs());
                pixelLocation = value;
                RecalculateHorizontalFill();
                if (!Moving && !Resizing) OnAfterMove(new EventArgs());
                OnRefreshNeeded(new EventArgs());
            }
        }

        [Browsable(false)]
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                if (name == value) return;
                name = value;
            }
        }

        [TemplatePropertyName("Заполнить полосу")]
        [DefaultValue(false)]
        public virtual bool HorizontallFill
        {
            get
            {
                return horizontallFill;
            }
            // Turning fill on can be refused by CheckHorizantalFill. Once accepted with a parent
            // set, the item moves to x=0 and takes the parent's width. Turning fill off does not
            // restore the earlier width.
            set
            {
                if (horizontallFill == value) return;
                if (!CheckHorizantalFill(value)) return;
                horizontallFill = value;
                RecalculateHorizontalFill();
            }
        }

        [Browsable(false)]
        public virtual Size CharSize
        {
            get
            {
                return charSize;
            }
            // Keeps the item's size and position the same in character cells while the cell size
            // changes. Both are read under the old cells before charSize changes and then
            // reassigned, which rescales the pixels. For example, 5x2 cells at 17x17 become 50x20
            // pixels with 10x10 cells. The reassignment goes through the setters, so a
            // non-interactable item keeps its old pixel values.
            set
            {
                if (charSize == value) return;
                Size tempTextSize = TextSize;
                Point tempTextLocation = TextLocation;
                charSize = value;
                TextSize = tempTextSize;
                TextLocation = tempTextLocation;
                OnRefreshNeeded(new EventArgs());
            }
        }
        #endregion

        #region Methods
        public abstract void PrepareItemForPrint(QuaneRen.Globals
            .TemplatePrintInfo.FontRatio fontRatio);

        public abstract object GetItemDataInTextPosition(
            int textHeightPosition);

        public virtual bool EnabelRemove()
        {
            return true;
        }

        /// <summary>
        /// The default implementation ignores the resolution and forwards to the single-argument
        /// overload.
        /// </summary>
        public virtual object GetItemDataInTextPosition(
            int textHeightPosition, float dpiX, float dpiY)
        {
            return GetItemDataInTextPosition(textHeightPosition);
        }

        /// <summary>
        /// Draws a 5x5 white handle with a black outline at pt, in item-local coordinates. GDI+
        /// draws an outline one pixel past the given width and height, which is why callers offset
        /// handles by 5 + 1 from the far edges.
        /// </summary>
        protected static void DrawMark(Point pt, Graphics g)
        {
            if (g == null)
                throw new ArgumentNullException("g");
            g.FillRectangle(
                new SolidBrush(Color.White),
                new Rectangle(pt, new Size(5, 5)));
            g.DrawRectangle(
                new Pen(Color.Black),
                new Rectangle(pt, new Size(5, 5)));
        }

        /// <summary>
        /// Draws with the item's top-left corner as the origin. Resize handles appear only while
        /// Selected is true. The switch matches exact flag combinations. The default branch passes
        /// the whole value to the private overload, which draws only a single edge and throws
        /// ArgumentOutOfRangeException for anything else.
        /// </summary>
        protected virtual void DrawItem(Graphics g)
        {
            DrawBorder(g);
            if (!Selected) return;
            switch (ResizeMarks)
            {
                case TemplateResizeMark.Right | TemplateResizeMark.Left:
                    DrawMark(TemplateResizeMark.Left, g);
                    DrawMark(TemplateResizeMark.Right, g);
                    break;
                case TemplateResizeMark.Bottom | TemplateResizeMark.Top:
                    DrawMark(TemplateResizeMark.Top, g);
                    DrawMark(TemplateResizeMark.Bottom, g);
                    break;
                // Bottom and Right also get a handle at the bottom-right corner.
                case TemplateResizeMark.Bottom | TemplateResizeMark.Right:
                    DrawMark(TemplateResizeMark.Bottom, g);
                    DrawMark(TemplateResizeMark.Right, g);
                    DrawMark(new Point(PixelSize.Width - 5 - 1,
                        PixelSize.Height - 5 - 1), g);
                    break;
                // With all four edges enabled, eight handles are drawn: one at each corner and one
                // at each edge midpoint.
                case TemplateResizeMark.Bottom | TemplateResizeMark.Right |
                    TemplateResizeMark.Top | TemplateResizeMark.Left:
                    DrawMark(new Point(0, 0), g);
                    DrawMark(new Point(PixelSize.Width - 5 - 1, 0), g);
                    DrawMark(new Point(0, PixelSize.Height - 5 - 1), g);
                    DrawMark(new Point(PixelSize.Width - 5 - 1,
                        PixelSize.Height - 5 - 1), g);
                    DrawMark(TemplateResizeMark.Left, g);
                    DrawMark(TemplateResizeMark.Bottom, g);
                    DrawMark(TemplateResizeMark.Right, g);
                    DrawMark(TemplateResizeMark.Top, g);
                    break;
                case TemplateResizeMark.None:
                    break;
                default:
                    DrawMark(ResizeMarks, g);
                    break;
            }
        }

        protected void DrawBorder(Graphics g)
        {
            if (g == null)
                throw new ArgumentNullException("g");
            // Shrinking the rectangle by one pixel keeps the outline, which is drawn one pixel
            // past the width and height, inside the item's area.
            Rectangle borderRectangle = new Rectangle(0, 0,
                PixelSize.Width - 1, PixelSize.Height - 1);
            Pen borderPen = new Pen(new SolidBrush(Color.Black));
            borderPen.DashStyle = System.Drawing.Drawing2D.DashStyle.DashDotDot;
            g.DrawRectangle(borderPen, borderRectangle);
        }

        protected virtual void OnSelectedChanged(EventArgs args)
        {
            if (selectedChanged != null)
                selectedChanged(this, args);
        }

        protected virtual void OnAfterMove(EventArgs args)
        {
            if (afterMove != null)
                afterMove(this, args);
        }

        protected virtual void OnBeforeResize(EventArgs args)
        {
            if (beforeResize != null)
                beforeResize(this, args);
        }

        protected virtual void OnBeforeMove(EventArgs args)
        {
            if (beforeMove != null)
                beforeMove(this, args);
        }

        protected virtual void OnAfterResize(EventArgs args)
        {
            if (afterResize != null)
                afterResize(this, args);
        }

        protected virtual void OnRefreshNeeded(EventArgs args)
        {
            if (refreshNeeded != null)
                refreshNeeded(this, args);
        }

        /// <summary>
        /// Deletes any existing element for this section first, so keys left from an earlier save
        /// do not survive. The key spelled "LoactionX" must stay identical to the one LoadState
        /// reads.
        /// </summary>
        protected virtual void SaveState(XmlIniFile file)
        {
            if (file == null)
                throw new ArgumentNullException("file");
            file.RootSection = XmlIniFile.RootName;
            if (file.ElementExists(SectionName))
                file.DeleteElement(SectionName);
            file.RootSection = XmlIniFile.RootName + SectionName;

            file.WriteInt32("LoactionX", PixelLocation.X);
            file.WriteInt32("LocationY", PixelLocation.Y);
            file.WriteInt32("SizeX", PixelSize.Width);
            file.WriteInt32("SizeY", PixelSize.Height);
            file.WriteInt32("CharSizeX", CharSize.Width);
            file.WriteInt32("CharSizeY", CharSize.Height);
            file.WriteString("Name", Name);
            file.WriteBool("HorizontalFill", HorizontallFill);
            // The parent's name and the child index are stored as strings, and only for items that
            // have a parent.
            if (Parent != null)
            {
                file.WriteString("CustomData_" + "Parent", Parent.Name);
                file.WriteString("CustomData_" + "ChildIndex",
                    ChildIndex.ToString());
            }
        }

        /// <summary>
        /// Writes straight into the fields, so the stored geometry skips snapping, permission
        /// checks and events. The size defaults to one cell. CharSize is read after the size, with
        /// the current cell size as the default. HorizontallFill goes through its setter, so the
        /// overlap check and the fill recalculation apply.
        /// </summary>
        protected virtual void LoadState(XmlIniFile file,
            TemplateItemFactory factory)
        {
            if (file == null)
                throw new ArgumentNullException("file");
            file.RootSection = XmlIniFile.RootName;
            if (!file.ElementExists(SectionName))
                throw new TemplateException(CultureStrings.TemplateNotFound);
            file.RootSection = XmlIniFile.RootName + SectionName;

            pixelLocation.X = file.ReadInt32("LoactionX", 0);
            pixelLocation.Y = file.ReadInt32("LocationY", 0);
            pixelSize.Width = file.ReadInt32("SizeX", CharSize.Width);
            pixelSize.Height = file.ReadInt32("SizeY", CharSize.Height);
            charSize.Width = file.ReadInt32("CharSizeX", CharSize.Width);
            charSize.Height = file.ReadInt32("CharSizeY", CharSize.Height);
            Name = file.ReadString("Name", Name);
            HorizontallFill = file.ReadBool("HorizontalFill", HorizontallFill);
            // Parent must already be set before loading. If the key is missing, the empty default
            // is passed to Int32.Parse, which throws FormatException.
            if (Parent != null)
            {
                string parentName = file.ReadString("CustomData_" + "Parent",
                    String.Empty);
                // String.Compare with no options is case-sensitive and culture-sensitive, so the
                // stored name must match the parent's name exactly.
                if (String.Compare(Parent.Name, parentName) != 0)
                    throw new TemplateException(CultureStrings.WrongParent);
                ChildIndex = Int32.Parse(file.ReadString("CustomData_" + "ChildIndex",
                    String.Empty), CultureInfo.CurrentCulture);
            }
        }
        #endregion

        #region Events
        internal event EventHandler<EventArgs> SelectedChanged
        {
            add { selectedChanged += value; }
            remove { selectedChanged -= value; }
        }

        internal event EventHandler<EventArgs> BeforeResize
        {
            add { beforeResize += value; }
            remove { beforeResize -= value; }
        }

        internal event EventHandler<EventArgs> AfterMove
        {
            add { afterMove += value; }
            remove { afterMove -= value; }
        }

        internal event EventHandler<EventArgs> BeforeMove
        {
            add { beforeMove += value; }
            remove { beforeMove -= value; }
        }

        internal event EventHandler<EventArgs> AfterResize
        {
            add { afterResize += value; }
            remove { afterResize -= value; }
        }

        internal event EventHandler<EventArgs> RefreshNeeded
        {
            add { refreshNeeded += value; }
            remove { refreshNeeded -= value; }
        }
        #endregion

        #region InternalMethods
        /// <summary>
        /// Compares case-insensitively under the current culture, so "Band1" and "band1" count as
        /// equal.
        /// </summary>
        internal static bool CompareItemsByName(string itemName1, 
            string itemName2)
        {
            return String.Compare(itemName1, itemName2, true, CultureInfo.CurrentCulture) == 0;
        }

        internal static bool IsResizeMarkIncluded(TemplateResizeMark resizeMark,
            TemplateResizeMark valueToCheck)
        {
            // True only when every flag in valueToCheck is set. None is its own bit (1), not zero,
            // so checking for None is true only when that bit is set.
            return (resizeMark & valueToCheck) == valueToCheck;
        }

        /// <summary>
        /// These internal wrappers let other code in the assembly reach the protected virtual save,
        /// load and draw members.
        /// </summary>
        internal void SaveStateInternal(XmlIniFile file)
        {
            SaveState(file);
        }

        internal void LoadStateInternal(XmlIniFile file, TemplateItemFactory factory)
        {
            LoadState(file, factory);
        }

        internal void DrawItemInternal(Graphics g)
        {
            DrawItem(g);
        }

        /// <summary>
        /// Snaps toward zero to the nearest multiple of the cell size. For example, (40, 20) with
        /// 17x17 cells becomes (34, 17), and -20 becomes -17.
        /// </summary>
        internal virtual void CorrectPoint(ref Point point)
        {
            Point tempPoint = new Point(point.X / CharSize.Width,
                point.Y / CharSize.Height);
            point = new Point(tempPoint.X * CharSize.Width,
                tempPoint.Y * CharSize.Height);
        }

        /// <summary>
        /// Snaps like a point, then raises any dimension that reached 0 or less to one cell. For
        /// example, 10x40 becomes 17x34, and a height of -40 becomes -34 and then 17.
        /// </summary>
        internal void CorrectSize(ref Size size)
        {
            Point tempPoint = new Point(size);
            CorrectPoint(ref tempPoint);
            if (tempPoint.X <= 0) tempPoint.X = CharSize.Width;
            if (tempPoint.Y <= 0) tempPoint.Y = CharSize.Height;
            size = new Size(tempPoint);
        }

        internal int ChildIndex
        {
            get
            {
                return childIndex;
            }
            set
            {
                if (childIndex == value) return;
                childIndex = value;
            }
        }
        #endregion

        #region Internals Properties
        /// <summary>
        /// Raises SelectedChanged only when the value actually changes.
        /// </summary>
        protected internal bool Selected
        {
            get { return selected; }
            set
            {
                if (selected == value) return;
                selected = value;
                OnSelectedChanged(new EventArgs());
            }
        }

        protected internal bool AllowHasChildren
        {
            get
            {
                return allowHasChildren;
            }
            protected set
            {
                if (allowHasChildren == value)
                    return;
                allowHasChildren = value;
            }
        }

        protected internal TemplateResizeMark ResizeMarks
        {
            get { return resizeMarks; }
            // None is its own bit (1), so a value that includes None is stored as None alone; any
            // other value is kept as given, including the constructor's four-way marks.
            protected set
            {
                if (IsResizeMarkIncluded(value, TemplateResizeMark.None))
                {
                    resizeMarks = TemplateResizeMark.None;
                    return;
                }
                resizeMarks = value;
            }
        }

        /// <summary>
        /// When false, the PixelLocation and PixelSize setters ignore every assignment. That
        /// includes changes made through TextSize, TextLocation, CharSize and the fill
        /// recalculation.
        /// </summary>
        protected internal bool Interectable
        {
            get
            {
                return interectable;
            }
            protected set
            {
                if (interectable == value)
                    return;
                interectable = value;
            }
        }

        protected internal bool Movable
        {
            get
            {
                return movable;
            }
            protected set
            {
                if (movable == value)
                    return;
                movable = value;
            }
        }

        /// <summary>
        /// Brackets a drag. Setting true raises BeforeMove once and setting false raises AfterMove
        /// once. In between, PixelLocation changes raise no move events.
        /// </summary>
        protected internal bool Moving
        {
            get
            {
                return moving;
            }
            set
            {
                if (moving == value) return;
                moving = value;
                if (moving)
                    OnBeforeMove(new EventArgs());
                else
                    OnAfterMove(new EventArgs());
                OnRefreshNeeded(new EventArgs());
            }
        }

        /// <summary>
        /// Brackets a resize. Setting true raises BeforeResize once and setting false raises
        /// AfterResize once. While it is true, PixelSize raises no resize events and PixelLocation
        /// raises no move events.
        /// </summary>
        protected internal bool Resizing
        {
            get
            {
                return resizing;
            }
            set
            {
                if (resizing == value) return;
                resizing = value;
                if (resizing)
                    OnBeforeResize(new EventArgs());
                else
                    OnAfterResize(new EventArgs());
                OnRefreshNeeded(new EventArgs());
            }
        }
        #endregion

        #region ToolboxItems
        [Browsable(false)]
        public abstract IToolboxItem ToolboxItem { get; }
        #endregion

        #region Private Methods
        /// <summary>
        /// The parent raises AfterResize once per size change, or once when its own Resizing ends,
        /// so items with fill on follow the parent's new width.
        /// </summary>
        private void parent_AfterResize(object sender, EventArgs e)
        {
            RecalculateHorizontalFill();
        }

        /// <summary>
        /// Sets the location before the size, and both go through the normal setters. An item that
        /// cannot move therefore keeps its x, and one with ResizeMarks None keeps its width.
        /// </summary>
        private void RecalculateHorizontalFill()
        {
            if (Parent == null) return;
            if (HorizontallFill && !horizontalFillCalculation)
            {
                horizontalFillCalculation = true;
                PixelLocation = new Point(0, PixelLocation.Y);
                PixelSize = new Size(Parent.PixelSize.Width, PixelSize.Height);
                horizontalFillCalculation = false;
            }
        }

        /// <summary>
        /// Places a handle at the middle of one edge. For example, an item 85 pixels wide gets
        /// markX = (85-5)/2 = 40, which centres the 5-pixel handle.
        /// </summary>
        private void DrawMark(TemplateResizeMark mark, Graphics g)
        {
            int markY = (PixelSize.Height - 5) / 2;
            int markX = (PixelSize.Width - 5) / 2;
            switch (mark)
            {
                case TemplateResizeMark.Bottom:
                    DrawMark(new Point(markX, PixelSize.Height - 5 - 1),
                        g);
                    break;
                case TemplateResizeMark.Right:
                    DrawMark(new Point(PixelSize.Width - 5 - 1, markY),
                        g);
                    break;
                case TemplateResizeMark.Top:
                    DrawMark(new Point(markX, 0), g);
                    break;
                case TemplateResizeMark.Left:
                    DrawMark(new Point(0, markY), g);
                    break;
                case TemplateResizeMark.None:
                default:
                    throw new ArgumentOutOfRangeException("mark");
            }
        }

        private Boolean AllowChangeLocation()
        {
            return Movable && Interectable;
        }

        /// <summary>
        /// With ResizeMarks None the size cannot change through PixelSize. This also blocks
        /// TextSize and the rescaling done by CharSize.
        /// </summary>
        private Boolean AllowChangeSize()
        {
            return ResizeMarks != TemplateResizeMark.None && Interectable;
        }

        /// <summary>
        /// Projects this item and each sibling across the band's full width and compares their
        /// vertical spans. Turning the fill on is refused only when one overlaps and the band does
        /// not allow intersection; turning it off is never refused. The item itself is among the
        /// Childs, so it is skipped.
        /// </summary>
        private bool CheckHorizantalFill(bool value)
        {
            if (Parent == null || !value) return true;
            TemplateBand tempParent = Parent as TemplateBand;
            if (tempParent == null) return true;
            // Both rectangles start at x=0 and span the parent's width, so only vertical overlap
            // decides the result. For example, an item at y=34 with height 34 covers 34..68 and
            // meets a sibling at y=51 with height 17.
            Rectangle bandRectangle = new Rectangle(
                new Point(0, PixelLocation.Y),
                new Size(Parent.PixelSize.Width, PixelSize.Height));

            foreach (TemplateItem child in tempParent.Childs)
            {
                if (child == this) continue;
                Rectangle childRectangle = new Rectangle(
                    new Point(0, child.PixelLocation.Y),
                    new Size(Parent.PixelSize.Width, child.PixelSize.Height));
                if (childRectangle.IntersectsWith(bandRectangle)
                    && !tempParent.AllowIntersect)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Wraps each descriptor in order, so the property list is unchanged except that display
        /// names come from TemplatePropertyName.
        /// </summary>
        private static PropertyDescriptorCollection CreatePropertyDescriptorCollection(
            PropertyDescriptorCollection coll)
        {
            PropertyDescriptor[] newProps = new PropertyDescriptor[coll.Count];

            for (int i = 0; i < coll.Count; i++)
            {
                newProps[i] = new TemplateItemPropertyDescriptor(coll[i]);
            }

            PropertyDescriptorCollection newColl = new 
                PropertyDescriptorCollection(new PropertyDescriptor[0]);
            foreach (PropertyDescriptor prop in newProps)
                newColl.Add(prop);
            return newColl;
        }
        #endregion

        #region Custom Type Descriptor Methods
        /// <summary>
        /// Passing true makes TypeDescriptor read the default metadata instead of calling back into
        /// this ICustomTypeDescriptor, which would recurse.
        /// </summary>
        public AttributeCollection GetAttributes()
        {
            return TypeDescriptor.GetAttributes(this, true);
        }

        public string GetClassName()
        {
            return TypeDescriptor.GetClassName(this, true);
        }

        public string GetComponentName()
        {
            return TypeDescriptor.GetComponentName(this, true);
        }

        public TypeConverter GetConverter()
        {
            return TypeDescriptor.GetConverter(this, true);
        }

        public EventDescriptor GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(this, true);
        }

        public PropertyDescriptor GetDefaultProperty()
        {
            return TypeDescriptor.GetDefaultProperty(this, true);
        }

        public object GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(this, editorBaseType, true);
        }

        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(this, attributes, true);
        }

        public EventDescriptorCollection GetEvents()
        {
            return TypeDescriptor.GetEvents(this, true);
        }

        /// <summary>
        /// Queries the type rather than the instance, so TypeDescriptor does not call back into
        /// this method.
        /// </summary>
        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {

            return CreatePropertyDescriptorCollection(
                TypeDescriptor.GetProperties(GetType(), attributes));
        }

        public PropertyDescriptorCollection GetProperties()
        {
            return CreatePropertyDescriptorCollection(
                TypeDescriptor.GetProperties(this, true));
        }

        /// <summary>
        /// Returning the item itself makes the wrapped descriptors read and write values on this
        /// item.
        /// </summary>
        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            return this;
        }
        #endregion
    }
}
