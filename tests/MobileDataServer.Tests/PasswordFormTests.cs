/*
 * Runs PasswordForm on its own STA thread and drives it with a WinForms timer on that same thread,
 * because Execute blocks in the form's modal loop. The first tick submits a wrong password; the
 * next checks that the form stayed visible with the box emptied, then submits the right one, after
 * which Execute must return OK.
 */
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using QuaneRen.MP2003.Globals.Forms;
using Xunit;

namespace MobileDataServer.Tests
{
	/// <summary>
	/// The login of the proxy (MainForm.ShowLogin): 166's PasswordForm. Needs an X display (xvfb-run -a).
	/// </summary>
	public class PasswordFormTests
	{
		[Fact]
		public void LoginPassesOnlyWithThePassword()
		{
			DialogResult result = DialogResult.None;
			bool keptOpenAfterWrongPassword = false;
			Thread ui = new Thread(delegate()
			{
				using (PasswordForm form = new PasswordForm())
				{
					TextBox box = form.Controls.OfType<TextBox>().Single();
					Button ok = (Button)form.AcceptButton;
					int step = 0;
					System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
					timer.Interval = 50;
					timer.Tick += delegate
					{
						// Ticks that come before the form is shown are skipped, so the first entry
						// lands in the visible dialog.
						if (!form.Visible)
							return;
						if (step == 0)
						{
							box.Text = "admin1";
							ok.PerformClick();
							step = 1;
						}
						else if (step == 1)
						{
							keptOpenAfterWrongPassword = form.Visible && box.Text.Length == 0;
							box.Text = "admin";
							ok.PerformClick();
							timer.Stop();
						}
					};
					timer.Start();
					result = form.Execute("Прокси-сервер мобильных устройств: пароль", "admin");
					timer.Dispose();
				}
			});
			ui.SetApartmentState(ApartmentState.STA);
			ui.Start();
			// The join timeout keeps a stuck dialog from hanging the run, and the flags are read
			// only after the thread has ended.
			Assert.True(ui.Join(30000));
			Assert.True(keptOpenAfterWrongPassword);
			Assert.Equal(DialogResult.OK, result);
		}
	}
}
