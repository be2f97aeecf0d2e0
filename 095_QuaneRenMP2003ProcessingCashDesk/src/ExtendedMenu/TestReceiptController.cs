using System;
using System.Collections.Generic;
using QuaneRen.MP2003.CommonUnits.SessionManagement;
using QuaneRen.MP2003.ProcessingCashDesk.DeviceManagement;
using QuaneRen.MP2003.ProcessingCashDesk.SessionManagement;

namespace QuaneRen.MP2003.ProcessingCashDesk.Controllers.Printer
{
	/// <summary>
	/// Тестовый чек: нефискальный документ на первичном принтере (касса, кассир, время) - проверка
	/// печатающего устройства из меню принтера.
	/// </summary>
	public class TestReceiptController : GuiController<ITestReceiptPresenter>
	{
		public TestReceiptController(ISession session)
			: base(session)
		{
		}

		/// <summary>
		/// Окна нет: кнопка меню печатает чек.
		/// </summary>
		public override void Show()
		{
			Print();
		}

		/// <summary>
		/// Строки тестового чека.
		/// </summary>
		public string[] Lines
		{
			get
			{
				List<string> lines = new List<string>();
				lines.Add(CultureStrings.TestReceiptTitle);
				lines.Add(Profile.CurrentLocalProfile != null ? Profile.CurrentLocalProfile.CashDeskName : Profile.CashDeskId.ToString());
				PCashSession cashierSession = SessionManager.Instance.CurrentSession;
				if (cashierSession != null && cashierSession.Cashier != null)
				{
					lines.Add(cashierSession.Cashier.Name);
				}
				lines.Add(DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss"));
				return lines.ToArray();
			}
		}

		/// <summary>
		/// Печатает тестовый чек; ошибка принтера показывается кассиру (false).
		/// </summary>
		public bool Print()
		{
			string[] lines = Lines;
			try
			{
				Presenter.ShowWait(CultureStrings.TestReceiptPrinting, delegate()
				{
					DeviceManager.PrintManager.PrintTextDoc(lines, PrintManager.PrinterType.Primary);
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
