/*
 * Runs the mask editor's main form on its own STA thread and steers it with a WinForms timer
 * ticking every 200 ms. Each tick first answers any visible message box with No, then fills and
 * accepts any open add-back-directory or field dialog, and only otherwise moves a small step
 * machine forward. The steps select the third tab, click the directory grid's Добавить item, then
 * click the field grid's Добавить item, and finally close the form. The directory grid's visible
 * row count is read just before the field is added, and the field grid's count is read just before
 * closing. The step state, both counts and the first UI exception are shared with the test thread,
 * which joins and then asserts.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using QuaneRen.Globals;
using QuaneRen.MP2003.Mask;
using Xunit;

namespace ScaleManager.Tests
{
	/// <summary>
	/// On a mask without back directories (the shipped bin/DefaultMask.msk), 073's «Справочники бэка» page
	/// adds a back directory and then its field through the grids' context menus and dialogs; each shows in its grid at
	/// once. Needs an X display (xvfb-run -a).
	/// </summary>
	[Collection("FileSettings")]
	public class MaskNewRowsTests
	{
		[Fact]
		public void ABackDirectoryAndItsFieldShowAsSoonAsTheyAreAdded()
		{
			// The shipped default mask is copied under a name only this test uses, overwriting any
			// earlier copy, so the shipped file itself is never edited.
			string mask = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "qr_sc_newrows.msk");
			File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DefaultMask.msk"), mask, true);
			string settings = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MaskEditor.xml");
			File.Delete(settings);
			FileSettings.Init(settings);
			FileSettings.SetParameter("LastMask", mask);

			Exception error = null;
			// dirsShown and fieldsShown start at -1, so if a step is never reached the equality
			// asserts fail instead of passing on a default 0.
			int step = 0, answered = 0, waited = 0, dirsShown = -1, fieldsShown = -1;
			Thread ui = new Thread(delegate()
			{
				Application.ThreadException += delegate(object sender, ThreadExceptionEventArgs e) { if (error == null) error = e.Exception; };
				MainForm form = new MainForm();
				System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
				timer.Interval = 200;
				timer.Tick += delegate
				{
					Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.GetType().Name.Contains("MessageBox"));
					if (box != null)
					{
						box.DialogResult = DialogResult.No;
						return;
					}
					Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && (f is AddBackDir || f is EditFieldForm));
					if (dialog != null)
					{
						dialog.Controls.Find(dialog is AddBackDir ? "backDirName" : "fieldName", true).Single().Text = dialog is AddBackDir ? "GOODS" : "B_NAME";
						dialog.BeginInvoke((MethodInvoker)delegate { ((Button)dialog.AcceptButton).PerformClick(); });
						answered++;
						return;
					}
					if (!form.Visible)
						return;
					DataGrid dirs = (DataGrid)form.Controls.Find("backDirsGrid", true).Single();
					DataGrid fields = (DataGrid)form.Controls.Find("backFieldsGrid", true).Single();
					// a step waits for the dialog the step before opened to be answered, and a tick more
					if (answered < step - 1 || waited++ == 0)
						return;
					// Resetting waited gives every step the same one idle tick. Example: step 2
					// opens the directory dialog, a later tick answers it and answered becomes 1,
					// the next tick only counts as the idle tick, and the tick after that runs
					// step 3.
					waited = 0;
					step++;
					if (step == 1)
						((TabControl)form.Controls.Find("tabControl1", true).Single()).SelectedIndex = 2;
					else if (step == 2 || step == 3)
					{
						if (step == 3)
							dirsShown = dirs.VisibleRowCount;
						ToolStripItem add = (step == 2 ? dirs : fields).ContextMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Text.StartsWith("Добавить"));
						form.BeginInvoke((MethodInvoker)delegate { add.PerformClick(); });
					}
					else if (step == 4)
					{
						fieldsShown = fields.VisibleRowCount;
						form.BeginInvoke((MethodInvoker)delegate { form.Close(); });
					}
				};
				timer.Start();
				Application.Run(form);
				timer.Dispose();
			});
			ui.SetApartmentState(ApartmentState.STA);
			ui.Start();
			// A hung UI is bounded at 60 s. A false join fails the test before the counts are
			// read.
			Assert.True(ui.Join(60000));
			Assert.Null(error);
			Assert.Equal(1, dirsShown);
			Assert.Equal(1, fieldsShown);
		}
	}
}
