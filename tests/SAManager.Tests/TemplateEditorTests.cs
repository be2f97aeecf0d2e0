/*
 * Opens TemplateEditorForm on a new cheque template in a separate STA thread, and from the form's
 * Shown handler imitates dropping the toolbox entry «Номер чека» onto the panel of the template's
 * first band by calling that panel's IDropTarget handlers directly. Everything seen on the UI
 * thread goes back through captured locals: exception text, the list box selection, the property
 * grid's object, the dialog result and the editor's Template. After Join, the test checks that the
 * item landed in the band object it passed in and that it survives a SaveState/LoadState round
 * trip.
 */
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using QuaneRen.Globals.PrintService.Templates;
using QuaneRen.Globals.PrintService.Templates.Cheque;
using QuaneRen.Globals.PrintService.Templates.Editor;
using TemplateEditor;
using Xunit;

namespace SAManager.Tests
{
	/// <summary>
	/// The template editor as UpdateBinaryDataForm opens it, an item dropped from its toolbox on a band.
	/// </summary>
	public class TemplateEditorTests
	{
		[Fact]
		public void AnItemDroppedFromTheToolboxIsListedShownAndKeptAfterOk()
		{
			ChequeBodyTemplate template = new ChequeBodyTemplate(TemplateType.NonFiscalPos);
			// The editor edits this template in place: the drop is later found among header's own
			// Childs.
			TemplateBand header = (TemplateBand)System.Linq.Enumerable.First(template.Childs);
			string log = "";
			object listed = null, shown = null;
			DialogResult result = DialogResult.None;
			ChequeBodyTemplate kept = null;
			// WinForms dialogs need an STA thread with their own message loop, and the apartment
			// state must be set before Start.
			Thread thread = new Thread(delegate()
			{
				TemplateEditorForm editor = new TemplateEditorForm(template);
				editor.Shown += delegate
				{
					try
					{
						// What pressing the toolbox's «Номер чека» drags, dropped on the header's panel.
						string dragged = null;
						// The drag payload is the entry's Tag string; if no entry has that text,
						// dragged stays null.
						foreach (TreeNode group in ((TreeView)editor.Controls.Find("toolboxTreeView", true)[0]).Nodes)
							foreach (TreeNode entry in group.Nodes)
								if (entry.Text == "Номер чека")
									dragged = (string)entry.Tag;
						IDropTarget band = FindPanel(editor, header);
						// DragEventArgs carries screen coordinates, as a real drag does, so the
						// point 30,5 inside the band is converted first.
						Point at = ((Control)band).PointToScreen(new Point(30, 5));
						DragEventArgs drop = new DragEventArgs(new DataObject(dragged), 0, at.X, at.Y, DragDropEffects.Copy, DragDropEffects.None);
						// The enter and drop handlers are called in the order a real drag raises
						// them.
						band.OnDragEnter(drop);
						band.OnDragDrop(drop);
						listed = ((ListBox)editor.Controls.Find("itemsListBox", true)[0]).SelectedItem;
						shown = ((PropertyGrid)editor.Controls.Find("propertyGrid", true)[0]).SelectedObject;
					}
					catch (System.Exception ex)
					{
						// The exception is kept as text, so the dialog is still closed below and
						// the failure shows up on the test thread.
						log = ex.ToString();
					}
					// BeginInvoke posts the click until after Shown returns, so ShowDialog's own
					// loop runs it; clicking the AcceptButton ends the dialog with OK.
					editor.BeginInvoke(new MethodInvoker(((Button)editor.AcceptButton).PerformClick));
				};
				result = editor.ShowDialog();
				kept = editor.Template;
				editor.Dispose();
			});
			thread.SetApartmentState(ApartmentState.STA);
			thread.Start();
			// The 30-second bound turns a dialog that never closes into a failed test rather than
			// a hang.
			Assert.True(thread.Join(30000));
			Assert.Equal("", log);
			Assert.Equal(DialogResult.OK, result);
			Assert.Single(header.Childs);
			TemplateItem item = System.Linq.Enumerable.First(header.Childs);
			// The list box holds the item's Name, while the property grid holds the item object
			// itself.
			Assert.Equal(item.Name, listed);
			Assert.Same(item, shown);

			// Kept in Template, as UpdateBinaryDataForm stores it.
			MemoryStream stored = new MemoryStream();
			// ToArray copies the saved bytes into a new stream positioned at 0, so LoadState reads
			// from the start without a rewind.
			kept.SaveState(stored);
			ChequeBodyTemplate loaded = new ChequeBodyTemplate(TemplateType.NonFiscalPos);
			loaded.LoadState(new MemoryStream(stored.ToArray()));
			TemplateBand loadedHeader = (TemplateBand)System.Linq.Enumerable.First(loaded.Childs);
			Assert.Equal(item.Name, System.Linq.Enumerable.Single(loadedHeader.Childs).Name);
		}

		/// <summary>
		/// Depth-first search of the control tree for the panel whose DisplayedItem is this very
		/// item, compared by reference; returns null when there is none.
		/// </summary>
		private static TemplateItemPanel FindPanel(Control parent, TemplateItem item)
		{
			foreach (Control child in parent.Controls)
			{
				TemplateItemPanel panel = child as TemplateItemPanel;
				if (panel != null && panel.DisplayedItem == item)
					return panel;
				panel = FindPanel(child, item);
				if (panel != null)
					return panel;
			}
			return null;
		}
	}
}
