/*
 * A band is a container item, and every add, insert or remove on its nested collection goes
 * through the band. The band checks, names and parents each child, gives it the band's character
 * size and watches it for moves. Moves and resizes are tracked in two steps: a Before event
 * records the child's old rectangle, and the After event hands it to ChildPositionChanged. That
 * method puts the child back if it now overlaps a sibling, unless AllowIntersect is set. Saving
 * writes a ChildN key per child with its toolbox name, plus a section per child. Loading recreates
 * the children through the factory, orders them by N, adds them and only then loads each one's
 * state.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using QuaneRen.Globals;
using System.ComponentModel;
using System.Globalization;

namespace QuaneRen.Globals.PrintService.Templates
{
	/// <summary>
	/// Представляет класс, хранящий в себе другие элементы и позволяющий размещать их на документе.
	/// </summary>
	public abstract class TemplateBand : TemplateItem
	{
		#region Вспомогательные классы
		/// <summary>
		/// Представляет класс, который имея доступ ко всем полям и методам объекта, 
		/// поддерживает различные операции над его коллекцией объетков типа <see cref="TemplateItem"/>
		/// </summary>
		public sealed class TemplateItemCollection : ICollection<TemplateItem>, IList<TemplateItem>
		{
			/// <summary>
			/// Children in list order; the save order and the N in each ChildN key follow this
			/// order.
			/// </summary>
			private List<TemplateItem> internalList;
			private TemplateBand owner;

			/// <summary>
			/// Создает экземпляр объекта TemplateItemCollection
			/// </summary>
			/// <param name="owner">Одержатель объекта TemplateItemCollection, устанавливается навсегда и в
			/// дальнейшем не изменяется.</param>
			public TemplateItemCollection(TemplateBand owner)
			{
				if (owner == null) throw new ArgumentNullException("owner");
				this.owner = owner;
				internalList = new List<TemplateItem>();
			}

			/// <summary>
			/// Sorting raises no add or remove events, and since section names come from the index,
			/// it changes which section each child is saved under.
			/// </summary>
			public void Sort(Comparison<TemplateItem> comparison)
			{
				internalList.Sort(comparison);
			}

			#region ICollection<TemplateItem> Members

			public void Add(TemplateItem item)
			{
				if (item == null) throw new ArgumentNullException("item");
				// The band checks and attaches the item before it enters the list, so a rejected
				// item leaves the list unchanged; the placement done there sees only the existing
				// children.
				owner.AddItemInternal(item);
				internalList.Add(item);
				owner.OnChildAdded(new ChildEventArgs(item));
			}

			public void Clear()
			{
				// Removes from the end so the indexes of the items still to remove stay valid as
				// the list shrinks.
				for (int i = internalList.Count - 1; i >= 0; i--)
					if (!this.Remove(internalList[i])) throw new TemplateException();
			}

			public bool Contains(TemplateItem item)
			{
				return internalList.Contains(item);
			}

			public void CopyTo(TemplateItem[] array, int arrayIndex)
			{
				internalList.CopyTo(array, arrayIndex);
			}

			public int Count
			{
				get { return internalList.Count; }
			}

			public bool IsReadOnly
			{
				get { return false; }
			}

			public bool Remove(TemplateItem item)
			{
				if (item == null) throw new ArgumentNullException("item");
				// An unknown item throws instead of returning false, so Remove returns true
				// whenever it returns at all.
				if (!internalList.Contains(item)) throw new TemplateException(CultureStrings.TemplateNotFound);
				// Detaching (handlers, Parent, and the contents of a nested band) happens before
				// the item leaves the list.
				owner.RemoveItemInternal(item);
				if (!internalList.Remove(item)) throw new TemplateException();
				owner.OnChildRemoved(new ChildEventArgs(item));
				return true;
			}
			#endregion

			#region IEnumerable<TemplateItem> Members

			public IEnumerator<TemplateItem> GetEnumerator()
			{
				return internalList.GetEnumerator();
			}
			#endregion

			#region IEnumerable Members

			System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
			{
				return internalList.GetEnumerator();
			}
			#endregion

			#region IList<TemplateItem> Members

			public int IndexOf(TemplateItem item)
			{
				return internalList.IndexOf(item);
			}

			public void Insert(int index, TemplateItem item)
			{
				if (item == null) throw new ArgumentNullException("item");
				// index may equal Count, which appends at the end.
				if (index < 0 || index > internalList.Count) throw new ArgumentOutOfRangeException("index");
				owner.AddItemInternal(item);
				internalList.Insert(index, item);
				owner.OnChildAdded(new ChildEventArgs(item));
			}

			public void RemoveAt(int index)
			{
				if (index < 0 || index >= internalList.Count) throw new ArgumentOutOfRangeException("index");
				if (!Remove(internalList[index])) throw new TemplateException();
			}

			public TemplateItem this[int index]
			{
				get { return internalList[index]; }
				// Replacing by index is refused because it would skip the band's checks and
				// events; callers must remove and insert instead.
				set { throw new NotSupportedException(); }
			}
			#endregion
		}
		#endregion

		#region Разработчик
		//событие сообщающее о добавлении элемента к банду
		private EventHandler<ChildEventArgs> childAdded;
		//событие сообщающее о удалении элемента из банда
		private EventHandler<ChildEventArgs> childRemoved;

		#region Поля и их методы доступа
		/// <summary>
		/// Rectangle a child had when its move or resize began; set by the Before handlers and
		/// cleared by the After handlers, and while set the band draws its grid dots.
		/// </summary>
		private Rectangle? itemBounds;
		private bool allowAddBands;
		private bool allowAddChilds;
		private bool allowIntersect;
		private TemplateItemCollection items;

		//тут храним информацию рисуется ли имя банда.
		private bool drawBandName;

		/// <summary>
		/// Разрешено ли добавлять дочерним элементам сависимые от способов их размещения бланки
		/// </summary>
		protected bool AllowAddBands
		{
			get
			{
				return allowAddBands;
			}

			set
			{
				if (allowAddBands == value) return;
				allowAddBands = value;
			}
		}

		/// <summary>
		/// Разрешить ли элементам накладывать друг на друга
		/// </summary>
		protected internal bool AllowIntersect
		{
			get
			{
				return allowIntersect;
			}

			protected set
			{
				if (allowIntersect == value) return;
				allowIntersect = value;
			}
		}

		/// <summary>
		/// Разрешить ли рисоватькак имя наименование бланка
		/// </summary>
		protected bool DrawBandName
		{
			get
			{
				return drawBandName;
			}

			set
			{
				if (value == drawBandName) return;
				drawBandName = value;
				// Redraws because the name is part of the band's own drawing.
				this.OnRefreshNeeded(EventArgs.Empty);
			}

		}

		[Browsable(false)]
		public virtual TemplateItemCollection Childs
		{
			get
			{
				return items;
			}
		}
		/// <summary>
		/// Разрешено ли добавлять объекты бланка типа <c>TemplateBand</c> к объектам коллекции items(Cтаниц форм печати)
		/// </summary>
		protected internal bool AllowAddChilds
		{
			get
			{
				return allowAddChilds;
			}

			set
			{
				if (allowAddChilds == value) return;
				allowAddChilds = value;
			}
		}
		#endregion

		#region События
		/// <summary>
		/// Handlers go to the private delegates that OnChildAdded and OnChildRemoved invoke.
		/// </summary>
		public event EventHandler<ChildEventArgs> ChildRemoved
		{
			add { childRemoved += value; }
			remove { childRemoved -= value; }
		}

		public event EventHandler<ChildEventArgs> ChildAdded
		{
			add { childAdded += value; }
			remove { childAdded -= value; }
		}
		#endregion

		#region Закрытые Методы
		private void StoreItemPosition(TemplateItem item)
		{
			itemBounds = new Rectangle(item.PixelLocation, item.PixelSize);
		}

		//рисует точки по разбивке на шаги положения и размера
		private void DrawStepPoints(Graphics g)
		{
			// Draws a one-pixel dot at the top-left of each character cell, e.g. a TextSize of
			// 10x4 gives 40 dots spaced by CharSize.
			using (Pen pen = new Pen(Color.Black))
			for (int i = 0; i < TextSize.Width; i++)
				for (int j = 0; j < TextSize.Height; j++)
					g.DrawArc(pen, new Rectangle(i * CharSize.Width, j * CharSize.Height,
						1, 1), 0, 360);
		}

		void item_AfterResize(object sender, EventArgs e)
		{
			// An After event with no rectangle recorded by a Before event is ignored.
			if (!itemBounds.HasValue) return;
			this.ChildPositionChanged(sender as TemplateItem, itemBounds.Value);
			// Clearing the record ends the move, which also hides the grid dots.
			itemBounds = null;
			this.OnRefreshNeeded(EventArgs.Empty);
		}

		void item_AfterMove(object sender, EventArgs e)
		{
			if (!itemBounds.HasValue) return;
			this.ChildPositionChanged(sender as TemplateItem, itemBounds.Value);
			itemBounds = null;
			this.OnRefreshNeeded(EventArgs.Empty);
		}

		void item_BeforeResize(object sender, EventArgs e)
		{
			// Records the old rectangle and redraws so the grid dots appear during the resize.
			StoreItemPosition(sender as TemplateItem);
			this.OnRefreshNeeded(EventArgs.Empty);
		}

		void item_BeforeMove(object sender, EventArgs e)
		{
			StoreItemPosition(sender as TemplateItem);
			this.OnRefreshNeeded(EventArgs.Empty);
		}

		private string GenerateChildSectionName(TemplateItem item)
		{
			// Section names come from the child's index, so an item not in this band cannot get
			// one.
			if (!items.Contains(item)) throw new TemplateException(CultureStrings.WrongParent);
			return GenerateDefaultChildSectionName(items.IndexOf(item));
		}

		private string GenerateDefaultChildSectionName(int num)
		{
			// E.g. a band named Page gives its child at index 2 the section name PageChild2.
			return this.Name + "Child" + num.ToString();
		}

		private void AddItemInternal(TemplateItem item)
		{
			// Checks run before anything is changed, so a rejected item keeps its parent, name and
			// handlers.
			if (!AllowHasChildren) throw new TemplateException(CultureStrings.ChildsNotAllowed);
			this.CheckItem(item);
			this.SetChildName(item);
			item.Parent = this;
			// The child takes over the band's character grid so its pixel and text coordinates
			// line up with the band's.
			item.CharSize = this.CharSize;
			this.SubsribeToMovedEvents(item);
			// Finds the lowest bottom edge among the existing children; with none it stays 0, so
			// the fallback row is y 1.
			int MaxChildsBottom = 0;
			foreach (TemplateItem child in this.Childs)
				if (child.PixelLocation.Y + child.PixelSize.Height >= MaxChildsBottom)
					MaxChildsBottom = child.PixelLocation.Y + child.PixelSize.Height;

			// The rectangle just below every child serves as the fallback: the item keeps its own
			// position unless it overlaps a child, and then it moves there, e.g. with children
			// ending at y 40 and y 75 it goes to y 76 with X and size unchanged.
			ChildPositionChanged(item, new Rectangle(new Point(
				item.PixelLocation.X,
				MaxChildsBottom + 1),
				item.PixelSize));
		}

		private void RemoveItemInternal(TemplateItem item)
		{
			if (item == null) throw new ArgumentNullException("item");
			UnsubsribeFromMovedEvents(item);
			item.Parent = null;
			TemplateBand band = item as TemplateBand;
			// A nested band is emptied as well, from its last child back, so its children get
			// their own ChildRemoved events and are detached in turn.
			if (band != null)
				for (int i = band.Childs.Count - 1; i >= 0; i--)
					band.Childs.Remove(band.Childs[i]);
		}

		private void SubsribeToMovedEvents(TemplateItem item)
		{
			item.BeforeMove += new EventHandler<EventArgs>(item_BeforeMove);
			item.BeforeResize += new EventHandler<EventArgs>(item_BeforeResize);
			item.AfterMove += new EventHandler<EventArgs>(item_AfterMove);
			item.AfterResize += new EventHandler<EventArgs>(item_AfterResize);
		}

		private void UnsubsribeFromMovedEvents(TemplateItem item)
		{
			// Removal works with freshly created delegates because delegates to the same method on
			// the same instance compare equal.
			item.BeforeMove -= new EventHandler<EventArgs>(item_BeforeMove);
			item.BeforeResize -= new EventHandler<EventArgs>(item_BeforeResize);
			item.AfterMove -= new EventHandler<EventArgs>(item_AfterMove);
			item.AfterResize -= new EventHandler<EventArgs>(item_AfterResize);
		}
		#endregion

		#region Защищеные и виртуальные методы
		protected override void DrawItem(Graphics g)
		{
			base.DrawItem(g);

			// Grid dots are drawn only while a child is being moved or resized.
			if (this.itemBounds.HasValue)
				this.DrawStepPoints(g);

			if (DrawBandName)
			{
				Rectangle destinationRectangle = new Rectangle(new Point(0, 0), this.PixelSize);
				// Draws the toolbox view name in large light-gray bold text, centered across the
				// whole band.
				TextRenderer.DrawText(g, this.ToolboxItem.ToolboxViewName,
					new Font("Courier", 25, FontStyle.Bold), destinationRectangle, Color.LightGray,
					TextFormatFlags.HorizontalCenter |
					TextFormatFlags.VerticalCenter);
			}
		}

		protected override void SaveState(XmlIniFile file)
		{
			base.SaveState(file);
			int childCounter = 0;
			// The section is put back before each key and after the loop, so every ChildN key
			// lands in this band's section wherever a child's save leaves RootSection.
			string currentRootSection = file.RootSection;
			foreach (TemplateItem item in Childs)
			{
				file.RootSection = currentRootSection;
				// Keys are numbered by position starting at Child0, and each holds the toolbox
				// component name the factory needs on load.
				file.WriteString("Child" + childCounter.ToString(), item.ToolboxItem.ToolboxComponentName);
				// Assigns the section that LoadState will derive again from this child's ChildN
				// key.
				item.SectionName = GenerateChildSectionName(item);
				item.SaveStateInternal(file);
				++childCounter;
			}
			file.RootSection = currentRootSection;
		}

		protected override void LoadState(XmlIniFile file, TemplateItemFactory factory)
		{
			base.LoadState(file, factory);

			string currentRootSection = file.RootSection;
			//после сортировки в этой структуре будут храниться элементы в порядке их очередности
			List<KeyValuePair<int, TemplateItem>> orderedItems = new List<KeyValuePair<int, TemplateItem>>();

			List<string> keys = file.ReadKeys();
			foreach (string key in keys)
			{
				// The rest of the key is parsed as the number, so a key such as ChildX makes
				// Int32.Parse throw a FormatException.
				if (key.StartsWith("Child"))
				{
					int id =
						Int32.Parse(key.Substring("Child".Length), CultureInfo.CurrentCulture);
					string templateName = file.ReadString(key, string.Empty);
					if (string.IsNullOrEmpty(templateName)) throw new TemplateException(CultureStrings.TemplateNotFound);
					TemplateItem item = factory.CreateComponent(templateName);
					// The section comes from the saved number rather than the later position, so
					// gaps in the numbering still find the right section.
					item.SectionName = GenerateDefaultChildSectionName(id);
					orderedItems.Add(new KeyValuePair<int, TemplateItem>(id, item));
				}
			}
			// Sorts by number ascending, e.g. keys read as 3, 0, 1 are added as 0, 1, 3.
			orderedItems.Sort(delegate(KeyValuePair<int, TemplateItem> x, KeyValuePair<int, TemplateItem> y) { return (x.Key <= y.Key) ? ((x.Key >= y.Key) ? 0 : -1) : 1; });
			// Existing children are removed first, each raising ChildRemoved.
			Childs.Clear();
			foreach (KeyValuePair<int, TemplateItem> pair in orderedItems)
				Childs.Add(pair.Value);
			// State is loaded only after all children are added, since adding resets each child's
			// position below the previous ones. Overlap checks are off meanwhile, since the children
			// not yet loaded still stand at those positions.
			bool oldValue = AllowIntersect;
			AllowIntersect = true;
			foreach (TemplateItem child in Childs)
				child.LoadStateInternal(file, factory);
			AllowIntersect = oldValue;
			file.RootSection = currentRootSection;
		}

		/// <summary>
		/// Возвращает значение, определяющее, будет ли данный дочерний элемент добавлен.
		/// </summary>
		protected virtual bool AllowChildBandType(TemplateBand band)
		{
			if (band == null) throw new ArgumentNullException("band");
			// Any band type is accepted here; CheckItem asks this only for items that are bands.
			return true;
		}

		protected virtual void CheckItem(TemplateItem item)
		{
			// Rejects, in this order, a band when bands are not allowed, a band whose type
			// AllowChildBandType refuses, and an item that already has a parent.
			if (!AllowAddBands && item as TemplateBand != null) throw new TemplateException(CultureStrings.BandsNotAllowed);
			if (item as TemplateBand != null && !AllowChildBandType(((TemplateBand)item))) throw new TemplateException(CultureStrings.BandsTypeNotAllowed);
			if (item.Parent != null) throw new TemplateException(CultureStrings.TemplateAlredyAdded);
		}

		protected virtual void OnChildRemoved(ChildEventArgs args)
		{
			// Only a TemplateException from a handler is logged and swallowed; the removal it
			// reports stays in effect.
			if (childRemoved != null)
			{
				try
				{
					childRemoved(this, args);
				}
				catch (TemplateException ex)
				{
					Log.Write(ex, this);
				}
			}
		}

		protected virtual void OnChildAdded(ChildEventArgs args)
		{
			// As with removal, only TemplateException is caught, and the child stays added.
			if (childAdded != null)
			{
				try
				{
					childAdded(this, args);
				}
				catch (TemplateException ex)
				{
					Log.Write(ex, this);
				}
			}
		}

		protected virtual void ChildPositionChanged(TemplateItem child, Rectangle oldBounds)
		{
			// With overlaps allowed the new position is kept without checking.
			if (AllowIntersect) return;
			// Handlers are detached while the child's location and size may be set back, so
			// restoring raises no nested Before or After handling in this band.
			this.UnsubsribeFromMovedEvents(child);

			foreach (TemplateItem item in items)
			{
				if (item != child)
				{
					Rectangle childRect = new Rectangle(item.PixelLocation, item.PixelSize);
					Rectangle newItemRect = new Rectangle(child.PixelLocation, child.PixelSize);
					// At the first overlapping sibling the child returns to oldBounds and the loop
					// ends, e.g. a 100x20 child dragged from (0,0) to (0,30) over a sibling at
					// (0,25) of 100x20 goes back to (0,0); if oldBounds still overlaps that
					// sibling, an exception is thrown.
					if (childRect.IntersectsWith(newItemRect))
					{
						child.PixelLocation = oldBounds.Location;
						child.PixelSize = oldBounds.Size;
						if (childRect.IntersectsWith(new Rectangle(child.PixelLocation, child.PixelSize)))
							throw new TemplateException(CultureStrings.AlwaysIntersectNotAllowed);
						else
							break;
					}
				}
			}
			SubsribeToMovedEvents(child);
		}

		
		protected virtual void SetChildName(TemplateItem item)
		{
			// Naming is handed up to the parent band; a band whose parent is not a band does
			// nothing here.
			TemplateBand band = Parent as TemplateBand;
			if (band != null) band.SetChildName(item);

		}
		#endregion
		#endregion
		#region Конструкторы
		/// <summary>
		/// Создает экземпляр объекта TemplateBand
		/// </summary>
		protected TemplateBand() : base()
		{
			// The collection is created first so that Childs is never null once the band exists.
			this.items = new TemplateItemCollection(this);
			this.AllowHasChildren = true;
			this.AllowAddChilds = true;

			// Bands span the full width and show their toolbox name by default.
			HorizontallFill = true;
			DrawBandName = true;
		}
		#endregion

		#region ITemplate Members
		public override void PrepareItemForPrint(TemplatePrintInfo.FontRatio fontRatio)
		{
			// Only the children are prepared; the band has nothing of its own to resample.
			foreach (TemplateItem item in Childs)
				item.PrepareItemForPrint(fontRatio);
		}

		public override object GetItemDataInTextPosition(int textHeightPosition)
		{
			// Accepted rows run from -1 to TextSize.Height inclusive.
			if (textHeightPosition < -1 || textHeightPosition > this.TextSize.Height) throw new ArgumentOutOfRangeException("textPosition");

			List<TemplateItem> tempList = new List<TemplateItem>();
			foreach (TemplateItem TI in Childs)
			{
				// A child is kept only if the row is its top row or lies strictly inside it: a
				// child at row 3 with height 2 matches rows 3 and 4 only.
				if ((textHeightPosition != TI.TextLocation.Y) &&
					(textHeightPosition <= TI.TextLocation.Y || textHeightPosition >= TI.TextLocation.Y + TI.TextSize.Height))
					continue;

				// A full-width child on this row replaces everything collected so far and ends the
				// search, so the result holds that child alone.
				if (TI.HorizontallFill)
				{
					tempList.Clear();
					tempList.Add(TI);
					break;
				}
				tempList.Add(TI);
			}
			// The result lists the children left to right by text column.
			tempList.Sort(delegate(TemplateItem X, TemplateItem Y) { return X.TextLocation.X - Y.TextLocation.X; });
			//формируем результирующий массив элементов
			return tempList.ToArray();
		}
		#endregion

		[Browsable(false)]
		public override bool HorizontallFill
		{
			get
			{
				return base.HorizontallFill;
			}
			set
			{
				base.HorizontallFill = value;
			}
		}

		public override Size CharSize
		{
			get
			{
				return base.CharSize;
			}
			set
			{
				// временно разрешаем пересечение, пока меняется размер дочерних элементов
				bool oldValue = AllowIntersect;
				// Children are rescaled one at a time and can briefly meet siblings still at the
				// old scale; the band's own size is set only after all of them.
				AllowIntersect = true;
				foreach (TemplateItem item in Childs)
					item.CharSize = value;
				AllowIntersect = oldValue;
				base.CharSize = value;
			}
		}
	}
}
