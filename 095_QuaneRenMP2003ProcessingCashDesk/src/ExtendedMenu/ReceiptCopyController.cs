using System;
using QuaneRen.MP2003.CommonUnits.Permissions;
using QuaneRen.MP2003.CommonUnits.SessionManagement;
using QuaneRen.MP2003.Globals.CashDesk;

namespace QuaneRen.MP2003.ProcessingCashDesk.Controllers.WorkDayManagement
{
	/// <summary>
	/// Копия чека из памяти фискального принтера (меню кассира: копия последнего чека).
	/// </summary>
	public class ReceiptCopyController : GuiController<IReceiptCopyPresenter>
	{
		public ReceiptCopyController(ISession session)
			: base(session)
		{
		}

		/// <summary>
		/// Окна нет: кнопка меню печатает копию последнего чека.
		/// </summary>
		public override void Show()
		{
			Print(null);
		}

		/// <summary>
		/// Печатает копию чека с номером number (null - последнего); без права на повторную печать
		/// чека - предупреждение, ошибка принтера показывается кассиру (false).
		/// </summary>
		public bool Print(int? number)
		{
			if (!Session.PermissionChecker.Check(CashDeskPermissions.GetPermission(CashierPermissions.ReprintCheck)))
			{
				MessageService.ShowWarning(CultureStrings.LogPermissionsDenied);
				return false;
			}
			try
			{
				Presenter.ShowWait(CultureStrings.ReceiptCopyPrinting, delegate()
				{
					DeviceManager.PrintManager.PrintRecCopy(number);
				});
				return true;
			}
			catch (Exception exception)
			{
				MessageService.ShowAndLogException(exception);
				return false;
			}
		}
	}
}
