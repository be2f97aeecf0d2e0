/*
 * Abstract root band of a template. It is fixed in place, 680 pixels wide, resizable from the
 * bottom and right, and may contain bands. LoadState and SaveState move the whole tree through an
 * XmlIniFile over a stream. A factory filled from the subclass's AllComponents creates the items
 * while loading. Each added child is moved to the left edge and given a unique name by the shared
 * name generator.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;

namespace QuaneRen.Globals.PrintService.Templates
{
	public abstract class BaseBodyTemplate : TemplateBand
	{
		private TemplateItemNameGenerator nameGenerator;

		protected BaseBodyTemplate()
		{
			this.nameGenerator = new TemplateItemNameGenerator();
			this.Movable = false;
			this.HorizontallFill = false;
			this.PixelSize = new Size(680, this.PixelSize.Height + 100);
			this.AllowAddBands = true;
			this.ResizeMarks = TemplateResizeMark.Bottom | TemplateResizeMark.Right;
			this.DrawBandName = false;
		}

		public abstract TemplateType TemplateType { get; }

		protected abstract IEnumerable<IToolboxItem> AllComponents { get; }

		[Browsable(false)]
		public abstract IEnumerable<IToolboxItem> ToolboxComponents { get; }

		public override bool EnabelRemove()
		{
			return false;
		}

		public virtual void LoadState(Stream stream)
		{
			XmlIniFile file = new XmlIniFile(stream);
			TemplateItemFactory factory = new TemplateItemFactory();
			factory.LoadComponents(this.AllComponents);
			try
			{
				this.LoadState(file, factory);
				// Registers the loaded names with the generator after loading, so names generated
				// later take them into account.
				this.nameGenerator.ParseExistingItems(this);
			}
			catch (Exception)
			{
				// On failure the children are removed so no partly loaded tree remains, and the
				// error is rethrown. The finally block unloads the factory's components in every
				// case.
				this.Childs.Clear();
				throw;
			}
			finally
			{
				factory.UnloadComponents();
			}
		}

		public virtual void SaveState(Stream stream)
		{
			XmlIniFile file = new XmlIniFile();
			this.SaveState(file);
			file.UpdateFile(stream);
		}

		protected override void OnChildAdded(ChildEventArgs args)
		{
			base.OnChildAdded(args);
			// Keeps each child's vertical position but forces its X to 0.
			args.Child.PixelLocation = new Point(0, args.Child.PixelLocation.Y);
		}

		protected override void SetChildName(TemplateItem item)
		{
			base.SetChildName(item);
			item.Name = this.nameGenerator.GenerateUniqueName(item);
		}

		protected static IEnumerable<IToolboxItem> AllComponentsFromAssembly(Assembly asm)
		{
			return TemplateItemFactory.ParseAssembly(asm);
		}
	}
}
