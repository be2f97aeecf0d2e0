/*
 * Saves a small mask, stores its path as LastMask in a newly initialised settings file, and runs
 * MainForm with Application.Run on a separate STA thread. A WinForms timer on that thread waits
 * until the form is shown, then reads the text of the control found as frontDirsDescription and
 * closes the form. The test then checks that no thread exception was raised, that the text is the
 * front directory's name, and that the form was disposed when Run returned.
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
	/// 073 starts as Program.Main starts it: its main form opens the last mask on Load and closes without a question.
	/// Needs an X display (xvfb-run -a).
	/// </summary>
	[Collection("FileSettings")]
	public class MaskEditorStartTests
	{
		[Fact]
		public void TheMainFormOpensTheLastMaskAndCloses()
		{
			MaskParser parser = new MaskParser();
			parser.Mask.FrontDirs.AddFrontDirsRow("ART", "Товары", false, null);
			parser.AddBackDir("GOODS", false);
			parser.SetFrontSourceDir("ART", "GOODS");
			string mask = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "qr_sc_start.msk");
			parser.Save(mask);
			string settings = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MaskEditor.xml");
			File.Delete(settings);
			FileSettings.Init(settings);
			FileSettings.SetParameter("LastMask", mask);

			Exception error = null;
			string description = null;
			bool closed = false;
			Thread ui = new Thread(delegate()
			{
				Application.ThreadException += delegate(object sender, ThreadExceptionEventArgs e) { error = e.Exception; };
				MainForm form = new MainForm();
				System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
				timer.Interval = 100;
				timer.Tick += delegate
				{
					// Tick can fire before Load has run and the form is shown; until then the
					// timer keeps polling every 100 ms.
					if (!form.Visible)
						return;
					timer.Stop();
					description = form.Controls.Find("frontDirsDescription", true).Single().Text;
					form.Close();
				};
				timer.Start();
				Application.Run(form);
				closed = form.IsDisposed;
				timer.Dispose();
			});
			ui.SetApartmentState(ApartmentState.STA);
			ui.Start();
			// The 60-second limit on Join fails the test instead of hanging if the form never
			// closes.
			Assert.True(ui.Join(60000));
			Assert.Null(error);
			Assert.Equal("Товары", description);
			Assert.True(closed);
		}
	}
}
