/*
 * Replaces the till's windows and message boxes with recorders for tests. CashierAnswers is one
 * static message service: it stores every message by kind and answers every question or
 * confirmation with its Answer field. HeadlessPresenter is the base class for the test windows. It
 * keeps a shown flag and the wait texts, runs wait actions at once, and hands
 * CashierAnswers.Current to its controller as the message service. The small window classes only
 * record their newest instance in a static Last where a test needs it.
 */
using System;
using System.Collections.Generic;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.Accounts;

namespace ProcessingCashDesk.Tests
{
	/// <summary>
	/// What a cashier answers and is shown, in place of the till's message boxes (096 is not built yet): questions are
	/// answered by Answer, messages are kept in order.
	/// </summary>
	public class CashierAnswers : IMessageService
	{
		/// <summary>
		/// One instance serves the whole assembly. Tests call Reset before each use, because
		/// otherwise the lists keep growing across tests.
		/// </summary>
		public static readonly CashierAnswers Current = new CashierAnswers();

		public bool Answer = true;
		public readonly List<string> Warnings = new List<string>();
		public readonly List<string> Infos = new List<string>();
		public readonly List<string> Errors = new List<string>();
		public readonly List<string> Questions = new List<string>();

		public void Reset(bool answer)
		{
			Answer = answer;
			Warnings.Clear();
			Infos.Clear();
			Errors.Clear();
			Questions.Clear();
		}

		public void ShowError(string msg, string caption) { Errors.Add(msg); }
		public void ShowError(string msg) { Errors.Add(msg); }
		/// <summary>
		/// Only the exception's message is recorded; nothing is logged.
		/// </summary>
		public void ShowAndLogException(Exception err) { Errors.Add(err.Message); }
		/// <summary>
		/// Each confirmation is recorded in the list of its kind and returns Answer, so after
		/// Reset(false) the cashier declines every one.
		/// </summary>
		public bool ShowErrorConfirm(string msg) { Errors.Add(msg); return Answer; }
		public bool ShowErrorConfirm(string msg, string caption) { Errors.Add(msg); return Answer; }
		public void ShowInfo(string msg) { Infos.Add(msg); }
		public void ShowInfo(string msg, string caption) { Infos.Add(msg); }
		public bool ShowQuestion(string msg) { Questions.Add(msg); return Answer; }
		public bool ShowQuestion(string msg, string caption) { Questions.Add(msg); return Answer; }
		public bool ShowQuestion(string msg, string caption, string yesText, string noText) { Questions.Add(msg); return Answer; }
		public void ShowWarning(string msg, string caption) { Warnings.Add(msg); }
		public void ShowWarning(string msg) { Warnings.Add(msg); }
		public bool ShowWarningConfirm(string msg, string caption) { Warnings.Add(msg); return Answer; }
		public bool ShowWarningConfirm(string msg) { Warnings.Add(msg); return Answer; }
	}

	/// <summary>
	/// A window without a window: shown/hidden state and the wait texts, the wait action run at once.
	/// </summary>
	public abstract class HeadlessPresenter : IGuiPresenter
	{
		public bool Shown;
		public readonly List<string> WaitTexts = new List<string>();

		public void ShowWait(string message) { WaitTexts.Add(message); }
		public void ShowWaitAsync(string message) { WaitTexts.Add(message); }
		public void HideWait() { }
		public void SetWaitText(string message) { WaitTexts.Add(message); }
		/// <summary>
		/// The latest wait text, or an empty string when none has been shown.
		/// </summary>
		public string WaitText { get { return WaitTexts.Count > 0 ? WaitTexts[WaitTexts.Count - 1] : string.Empty; } }

		public void ShowWait(string message, WaitMethodInvoker method)
		{
			WaitTexts.Add(message);
			// The action runs synchronously on the caller's thread, so whatever the controller
			// does under the wait window has finished when ShowWait returns. That is why HideWait
			// has nothing to do.
			method();
		}

		/// <summary>
		/// Every headless window shares the same message service, so a test sees all messages in
		/// one place.
		/// </summary>
		public IMessageService MessageService { get { return CashierAnswers.Current; } }

		public void Show() { Shown = true; }
		public void Hide() { Shown = false; }
		/// <summary>
		/// Returns at once instead of blocking the way a modal window would.
		/// </summary>
		public void ShowModal() { Shown = true; }
		public void ShowCursor() { }
		public void HideCursor() { }
		public ControllerInfo ControllerInfo { get { return new ControllerInfo(); } }
		public event EventHandler ViewShowed;
	}

	public class OpenAccountWindow : HeadlessPresenter, IOpenAccountPresenter
	{
		public static OpenAccountWindow Last;

		public OpenAccountWindow(object mainForm, OpenAccountController controller)
		{
			Last = this;
		}
	}
}

namespace ProcessingCashDesk.Tests
{
	public class CommonWindow : HeadlessPresenter, ICommonPresenter
	{
		public static CommonWindow Last;

		public CommonWindow(object mainForm, CommonController controller)
		{
			Last = this;
		}
	}
}

namespace ProcessingCashDesk.Tests
{
	public class MovementAccountWindow : HeadlessPresenter, IMovementAccountPresenter
	{
		public MovementAccountWindow(object mainForm, MovementAccountController controller)
		{
		}
	}

	public class CloseDepositAccountWindow : HeadlessPresenter, QuaneRen.MP2003.ProcessingCashDesk.Controllers.ClosedLoop.ICloseDepositAccountPresenter
	{
		public CloseDepositAccountWindow(object mainForm, QuaneRen.MP2003.ProcessingCashDesk.Controllers.ClosedLoop.CloseDepositAccountController controller)
		{
		}
	}
}

namespace ProcessingCashDesk.Tests
{
	public class FindAccountWindow : HeadlessPresenter, IFindAccountPresenter
	{
		public FindAccountWindow(object mainForm, FindAccountController controller)
		{
		}
	}
}
