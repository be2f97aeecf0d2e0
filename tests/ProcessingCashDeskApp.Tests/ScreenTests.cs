using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using ProcessingCashDesk.Tests;
using QuaneRen.MP2003.ProcessingCashDesk.App;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.ClosedLoop;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.Clients;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.GUIForms;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.MainForm;
using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.MP2003.ProcessingCashDesk.WorkDayManagement;
using Xunit;

namespace ProcessingCashDeskApp.Tests
{
	/// <summary>
	/// In the running till at 800x600: every button of the closed-loop and exit windows inside the window, a
	/// refused operation's message in the program's log, the extended menu's back button with its caption. Each test
	/// leaves no work day or session of its till in the process's WorkDayManager.
	/// </summary>
	[Collection("center")]
	public class ScreenTests
	{
		readonly CenterProcess center;

		public ScreenTests(CenterProcess center)
		{
			this.center = center;
		}

		/// <summary>
		/// The window's visible buttons, each checked to lie inside the window.
		/// </summary>
		static int ButtonsInside(Form window)
		{
			int count = 0;
			foreach (Button button in Buttons(window))
			{
				Rectangle bounds = window.RectangleToClient(button.RectangleToScreen(button.ClientRectangle));
				Assert.True(window.ClientRectangle.Contains(bounds), button.Text + " " + bounds + " outside " + window.ClientRectangle);
				count++;
			}
			return count;
		}

		/// <summary>
		/// The key as the message loop hands it to the shown window (its OnKeyDown).
		/// </summary>
		static void Press(Form window, Keys key)
		{
			typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(window, new object[] { new KeyEventArgs(key) });
			Application.DoEvents();
		}

		static System.Collections.Generic.List<Button> Buttons(Control parent)
		{
			System.Collections.Generic.List<Button> buttons = new System.Collections.Generic.List<Button>();
			foreach (Control c in parent.Controls)
			{
				if (c is Button && c.Visible)
				{
					buttons.Add((Button)c);
				}
				buttons.AddRange(Buttons(c));
			}
			return buttons;
		}

		[Fact]
		public void TheClosedLoopAndExitWindowsShowEveryButtonAndTheMenuItsBackCaption()
		{
			// The profile's back key (MoveTopDocument) as the cash profile editor writes it: FastKeys number, key code.
			ClosedLoopTests.Till("app_screen", center.Address,
				"INSERT INTO CASHPROFILEKEY (CASHPROFILEID, CASHPROFILEKEYKEY, CASHPROFILEKEYVALUE) VALUES (7, " +
				(int)FastKeys.MoveTopDocument + ", " + (int)Keys.Escape + ")");
			ViewsTests.Hands hands = new ViewsTests.Hands("111", "111");
			MainFormView main = null;
			try
			{
				hands.Start();
				main = Program.Start();
				Assert.Equal(new Size(800, 600), main.ClientSize);

				// Клиент, Открыть счёт, Пополнить, Закрыть счёт, Услуги, Выписка, Счета-фактуры, Назад.
				ClosedLoopView loop = ClosedLoopTests.OpenClosedLoop(main, hands);
				Assert.Equal(8, ButtonsInside(loop));
				Press(loop, Keys.Escape);
				Assert.False(loop.Visible, "closed loop after its back key");

				// Выход: Закрыть день, Закрыть смену, Блокировать, Перезапуск, Выход, Назад.
				ViewsTests.Click(main, "Выход");
				ExitFormView exit = ViewsTests.Wait(delegate { return ViewsTests.Top() as ExitFormView; });
				Assert.Equal(6, ButtonsInside(exit));
				Press(exit, Keys.Escape);
				Assert.False(exit.Visible, "exit window after its back key");

				// The extended menu's back button shows its caption.
				ViewsTests.Click(main, "Меню");
				Form menu = ViewsTests.Wait(delegate { return ViewsTests.Top(); });
				Assert.NotNull(ViewsTests.VisibleButton(menu, "Назад"));
				ViewsTests.Click(menu, "Назад");
			}
			finally
			{
				hands.Stop();
				Program.Stop();
				WorkDayManager.GetUniqueInstance().Session = null;
				WorkDayManager.GetUniqueInstance().WorkDay = null;
				if (main != null && !main.IsDisposed)
				{
					main.Close();
				}
			}
		}

		[Fact]
		public void ADepositTheCenterRefusesShowsItsMessageAndTheLogHasIt()
		{
			// Client 104 is the till's only: the center doesn't know him.
			ClosedLoopTests.Till("app_refused", center.Address,
				"INSERT INTO CLNT (CLNTID, CLNTGRPID, CLNTNAME, ISLOCKED) VALUES (104, 1, 'Kuznetsov', 0)");
			ViewsTests.Hands hands = new ViewsTests.Hands("111", "111");
			MainFormView main = null;
			try
			{
				hands.Start();
				main = Program.Start();
				ViewsTests.Click(main, "Замкнутый контур");
				ClosedLoopView loop = ViewsTests.Wait(delegate { return ViewsTests.Top() as ClosedLoopView; });
				ViewsTests.Click(loop, "Клиент");
				FindClientView find = ViewsTests.Wait(delegate { return ViewsTests.Top() as FindClientView; });
				ViewsTests.Hands.Find(find, "searchBox").Text = "Kuz";
				((ListBox)ViewsTests.Hands.Find(find, "clients")).SelectedIndex = 0;
				ViewsTests.Click(find, "Выбрать");
				ViewsTests.Click(loop, "Открыть счёт");
				OpenDepositLoopView open = ViewsTests.Wait(delegate { return ViewsTests.Top() as OpenDepositLoopView; });
				ClosedLoopTests.Input(open, "Сумма").Text = "100";
				int before = hands.Messages.Count;
				ViewsTests.Click(open, "Открыть счёт");

				// The question, then the center's refusal; the refusal's text is in the program's log.
				string refusal = hands.Messages[hands.Messages.Count - 1];
				Assert.True(hands.Messages.Count >= before + 2, string.Join("|", hands.Messages.ToArray()));
				string log;
				using (StreamReader reader = new StreamReader(new FileStream(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log", "ProcessingCashDeskApp.Tests.log"),
					FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
				{
					log = reader.ReadToEnd();
				}
				Assert.Contains(refusal, log);
			}
			finally
			{
				hands.Stop();
				Program.Stop();
				WorkDayManager.GetUniqueInstance().Session = null;
				WorkDayManager.GetUniqueInstance().WorkDay = null;
				if (main != null && !main.IsDisposed)
				{
					main.Close();
				}
			}
		}
	}
}
