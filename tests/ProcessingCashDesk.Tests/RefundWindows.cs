/*
 * Presenters for the refund windows that show nothing. Each modal window sets Shown and passes its
 * controller to the static Cashier delegate, so a test can script what the cashier does before
 * ShowModal returns. The delegates are static and stay set until a test replaces them.
 */
using System;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.RefundManagement;

namespace ProcessingCashDesk.Tests
{
	/// <summary>
	/// The refund's windows without windows: a modal one runs what the cashier does in it (Cashier) before it returns.
	/// </summary>
	public class FindRefundReceiptWindow : HeadlessPresenter, IFindRefundReceiptPresenter
	{
		/// <summary>
		/// Takes its arguments and keeps nothing; this window has no Cashier hook.
		/// </summary>
		public FindRefundReceiptWindow(object mainForm, FindRefundReceiptController controller)
		{
		}
	}

	public class ChooseRefundWindow : HeadlessPresenter, IChooseRefundPresenter, IGuiPresenter
	{
		/// <summary>
		/// The test's script for this window, which gets the window's controller.
		/// </summary>
		public static Action<ChooseRefundController> Cashier;
		readonly ChooseRefundController controller;

		public ChooseRefundWindow(object mainForm, ChooseRefundController controller)
		{
			this.controller = controller;
		}

		/// <summary>
		/// Hides the base ShowModal: a call through the HeadlessPresenter type still runs the base
		/// version.
		/// </summary>
		public new void ShowModal()
		{
			Shown = true;
			// With no script set, the window just counts as shown and returns.
			if (Cashier != null)
			{
				Cashier(controller);
			}
		}
	}

	public class RefundBodyWindow : HeadlessPresenter, IRefundBodyPresenter, IGuiPresenter
	{
		public static Action<RefundBodyController> Cashier;
		readonly RefundBodyController controller;

		public RefundBodyWindow(object mainForm, RefundBodyController controller)
		{
			this.controller = controller;
		}

		public new void ShowModal()
		{
			Shown = true;
			if (Cashier != null)
			{
				Cashier(controller);
			}
		}
	}

	public class RefundPaymentWindow : HeadlessPresenter, IRefundPaymentPresenter, IGuiPresenter
	{
		public static Action<RefundPaymentController> Cashier;
		readonly RefundPaymentController controller;

		public RefundPaymentWindow(object mainForm, RefundPaymentController controller)
		{
			this.controller = controller;
		}

		public new void ShowModal()
		{
			Shown = true;
			if (Cashier != null)
			{
				Cashier(controller);
			}
		}
	}
}
