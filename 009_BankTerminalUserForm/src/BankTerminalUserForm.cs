/*
 * Presents a menu of bank-terminal service commands and runs the chosen one in the background.
 * Each time the child form is shown, Init fetches the current bank terminal from the domain
 * service, relabels or hides the six report buttons according to the terminal's device name, and
 * registers digit fast keys. A button click or matching digit key calls a PrintReportNInvoke
 * method, which starts PrintReportN asynchronously. That method borrows a terminal manager from
 * the device manager, executes one user command, shows the coded result as a message and releases
 * the manager in a finally block. The Left key, the exit button or the profile's key for this
 * screen hide the form through ChildHide.
 */
using System;
using System.Windows.Forms;
using QuaneRen.MP2003.CashDesk.CashDeskGUI;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.CashDesk.Globals;
using QuaneRen.MP2003.CashDesk.Globals.Forms;
using static QuaneRen.MP2003.CashDesk.Globals.CashProfile;
using QuaneRen.MP2003.Globals.CashDesk;
using static QuaneRen.MP2003.CashDesk.CashDeskSys.DeviceManager;
using QuaneRen.Globals;

namespace BankTerminalUserForm
{
	public partial class BankTerminalUserForm : ChildBaseForm
	{
		/// <summary>
		/// Only builds the controls; the terminal lookup and button setup wait for Init, which runs
		/// from the ChildShowed handler.
		/// </summary>
		public BankTerminalUserForm()
		{
			InitializeComponent();
		}

		#region Методы

		/// <summary>
		/// Runs on every ChildShowed, so captions, visibility and fast keys match the terminal
		/// current at that moment. Three device names get their own layouts; any other terminal,
		/// and a null terminal, fall to the default five-report layout.
		/// </summary>
		private void Init()
		{
			bankTerminal = domainService.GetBankTerminal();
			
			// настраиваем форму в зависимости от банковского терминала
			if (bankTerminal != null)
			{
				// isViewBalanceButton is only ever set to true here; it gates button 6 in the
				// default layout and the D6 branch of the key handler.
				if (bankTerminal.Device.DeviceName == "GTSolutions")
					isViewBalanceButton = true;
			}

			// This device name gets three commands on buttons 1 to 3, with buttons 4 to 6 hidden.
			if (bankTerminal != null && bankTerminal.Device.DeviceName == "Oplati")
            {
                InitFastButton(btnReport1, new FastKey((int)FastKeys.PrintCenterMessage1, Keys.D1, "Получить новый токен",
                "Получает новый токен."));
                InitFastButton(btnReport2, new FastKey((int)FastKeys.PrintCenterMessage2, Keys.D2, "Реестр операций",
                "Предоставляет реестр операций."));
                InitFastButton(btnReport3, new FastKey((int)FastKeys.PrintCenterMessage3, Keys.D3, "Тестирование связи",
                "Тестирует связь."));
                btnReport4.Visible = false;
                btnReport5.Visible = false;
                btnReport6.Visible = false;
            }
			else if( bankTerminal != null && bankTerminal.Device.DeviceName == "zpos_escat_bel" )
			{
				// This device name gets five commands on buttons 1 to 5, with button 6 hidden.
				InitFastButton(btnReport1, new FastKey((int)FastKeys.PrintCenterMessage1, Keys.D1, "Проверить связь с банком",
					"Проверяет связь с банком."));
				InitFastButton(btnReport2, new FastKey((int)FastKeys.PrintCenterMessage2, Keys.D2, "Открытие смены",
					"Открывает смену."));
				InitFastButton(btnReport3, new FastKey((int)FastKeys.PrintCenterMessage3, Keys.D3, "Закрытие смены",
					"Закрывает смену."));
				InitFastButton(btnReport4, new FastKey((int)FastKeys.PrintCenterMessage4, Keys.D4, "Печать промежуточного отчета",
					"Печатает промежуточный отчет."));
				InitFastButton(btnReport5, new FastKey((int)FastKeys.PrintCenterMessage5, Keys.D5, "Отправить логи",
					"Отправляет логи."));
				btnReport6.Visible = false;
			}
            else if (bankTerminal != null && bankTerminal.Device.DeviceName == "integral_pay_terminal")
            {
                // For this device name every report button is hidden, so the exit button is the
                // only visible action.
                btnReport1.Visible = false;
                btnReport2.Visible = false;
                btnReport3.Visible = false;
                btnReport4.Visible = false;
                btnReport5.Visible = false;
                btnReport6.Visible = false;
            }
			else
			{
				// Default layout, also reached when bankTerminal is null, though
				// BankTerminalUserForm_Shown then hides the form.
				InitFastButton(btnReport1, new FastKey((int)FastKeys.PrintCenterMessage1, Keys.D1, "Краткий отчет",
					"Печатает краткий отчет."));
				InitFastButton(btnReport2, new FastKey((int)FastKeys.PrintCenterMessage2, Keys.D2, "Реестр операций",
					"Предоставляет реестр операций."));
				InitFastButton(btnReport3, new FastKey((int)FastKeys.PrintCenterMessage3, Keys.D3, "Тестирование связи",
					"Тестирует связь."));
				InitFastButton(btnReport4, new FastKey((int)FastKeys.PrintCenterMessage4, Keys.D4, "Закрытие смены без контроля",
					"Закрывает смену без контроля."));
				InitFastButton(btnReport5, new FastKey((int)FastKeys.PrintCenterMessage5, Keys.D5, "Копия последнего отчета",
					"Печатает копию последнего отчета."));
				// Button 6 appears only when the balance flag is set. Its fast key uses
				// PrintCenterMessage7 because PrintCenterMessage6 is taken by the exit button
				// below.
				btnReport6.Visible = isViewBalanceButton;
				if( isViewBalanceButton )
				{
					InitFastButton(btnReport6, new FastKey((int)FastKeys.PrintCenterMessage7, Keys.D6, "Сумма на счете",
						"Выводит сумму на счете."));

				}
			}


			// в любом случае назначаем новые fast_keys
			InitFastButton(exitButton, new FastKey((int)FastKeys.PrintCenterMessage6, Keys.Left, "Выход",
				"Выходит из режима работы с банком."), false, false, true, false);

			// The screen's own profile key is set up as well, and RegisterFastKeys is called last,
			// once every key for this pass has been configured.
			InitFastButton(FastKeys.PrintUserRepotrs, false);
			RegisterFastKeys();

			//*** Завершение выполнения метода Init ***********************************************/
		}

        /// <summary>
        /// BeginInvoke on the delegate queues PrintReport1 to a thread-pool thread and returns at
        /// once, so the click or key handler does not wait for the terminal. No callback or
        /// EndInvoke is used, so the user learns the outcome only from the messages PrintReport1
        /// shows.
        /// </summary>
        private void PrintReport1Invoke()
        {
            MethodInvoker dInvoker = new MethodInvoker(PrintReport1);

            dInvoker.BeginInvoke(null, null);
        }

		/// <summary>
		/// Shows a wait indicator, borrows a manager for bankTerminal and runs the ShortReport
		/// command. When the holder returns no manager, the command is skipped and only the wait
		/// indicator appears and disappears.
		/// </summary>
		private void PrintReport1()
		{
			domainService.ShowWait("Выполняется \"Краткий отчет\"!");

            MPBankTerminalManager bankTerminalManager = null;
			try
			{
				bankTerminalManager = deviceManager.BankTerminalHolder.GetBankTerminalManager(bankTerminal);
				if (bankTerminalManager != null)
				{
					// The result is coded by its first character, and the message text starts at
					// index 2. For example, "2 Done" shows Information "Done", "1 Done" shows a
					// Warning, and any other first character shows an Error. A one-character
					// result makes Substring throw, which the catch reports as a warning.
					string result = (string)bankTerminalManager.ExecuteUserCommand((int)MPBankTerminalManager.UserCommand.ShortReport, null);

					if (!string.IsNullOrEmpty(result))
					{
						domainService.ShowDomainMessage(result[0] == '2' ? MessageType.Information :
							(result[0] == '1' ? MessageType.Warning : MessageType.Error), result.Substring(2));
					}
				}

			}
			catch (Exception ex)
			{
				// Failures while acquiring the manager or running the command are logged and shown
				// as a warning with the exception text rather than rethrown, since nothing on the
				// background thread would observe them.
				Log.Write(ex, null);
				domainService.ShowDomainMessage(MessageType.Warning, ex.Message);
			}
			finally
			{
				// The wait indicator is hidden and the manager is returned to the holder even
				// after an exception. The manager stays null if acquisition threw, so only one
				// that was actually borrowed is freed.
				domainService.HideWait();
                if (bankTerminalManager != null)
                {
                    deviceManager.BankTerminalHolder.FreeBankTerminalManager(bankTerminalManager);
                }
			}
		}

        private void PrintReport2Invoke()
        {
            MethodInvoker dInvoker = new MethodInvoker(PrintReport2);

            dInvoker.BeginInvoke(null, null);
        }

		/// <summary>
		/// Same sequence as PrintReport1, using the CompleteReport command and the same result
		/// coding.
		/// </summary>
		private void PrintReport2()
		{
			domainService.ShowWait("Выполняется \"Реестр операций\"!");

            MPBankTerminalManager bankTerminalManager = null;
			try
			{
				bankTerminalManager = deviceManager.BankTerminalHolder.GetBankTerminalManager(bankTerminal);				
									

				string result =
					(string)bankTerminalManager.ExecuteUserCommand((int)MPBankTerminalManager.UserCommand.CompleteReport, null);

				if (!string.IsNullOrEmpty(result))
				{
					domainService.ShowDomainMessage(result[0] == '2' ? MessageType.Information :
						(result[0] == '1' ? MessageType.Warning : MessageType.Error), result.Substring(2));
				}
			}
			catch (Exception ex)
			{
				Log.Write(ex, null);
				domainService.ShowDomainMessage(MessageType.Warning, ex.Message);
			}
			finally
			{
				domainService.HideWait();
                if (bankTerminalManager != null)
                {
                    deviceManager.BankTerminalHolder.FreeBankTerminalManager(bankTerminalManager);
                }
			}
		}

        private void PrintReport3Invoke()
        {
            MethodInvoker dInvoker = new MethodInvoker(PrintReport3);

            dInvoker.BeginInvoke(null, null);
        }

		/// <summary>
		/// Same sequence as PrintReport1, using the TestingConnection command.
		/// </summary>
		private void PrintReport3()
		{
			domainService.ShowWait("Выполняется \"Тестирование связи\"!");

            MPBankTerminalManager bankTerminalManager = null;
			try
			{
				bankTerminalManager = deviceManager.BankTerminalHolder.GetBankTerminalManager(bankTerminal);					

				string result =
					(string)bankTerminalManager.ExecuteUserCommand((int)MPBankTerminalManager.UserCommand.TestingConnection, null);

				if (!string.IsNullOrEmpty(result))
				{
					domainService.ShowDomainMessage(result[0] == '2' ? MessageType.Information :
						(result[0] == '1' ? MessageType.Warning : MessageType.Error), result.Substring(2));
				}
			}
			catch (Exception ex)
			{
				Log.Write(ex, null);
				domainService.ShowDomainMessage(MessageType.Warning, ex.Message);
			}
			finally
			{
				domainService.HideWait();
                if (bankTerminalManager != null)
                {
                    deviceManager.BankTerminalHolder.FreeBankTerminalManager(bankTerminalManager);
                }
			}
		}

        private void PrintReport4Invoke()
        {
            MethodInvoker dInvoker = new MethodInvoker(PrintReport4);

            dInvoker.BeginInvoke(null, null);
        }

		/// <summary>
		/// Same sequence as PrintReport1, using the ClosingShiftWithoutControl command.
		/// </summary>
		private void PrintReport4()
		{
			domainService.ShowWait("Выполняется \"Закрытие смены без контроля\"!");

            MPBankTerminalManager bankTerminalManager = null;
			try
			{
				bankTerminalManager = deviceManager.BankTerminalHolder.GetBankTerminalManager(bankTerminal);					

				string result =
					(string)bankTerminalManager.ExecuteUserCommand((int)MPBankTerminalManager.UserCommand.ClosingShiftWithoutControl, null);

				if (!string.IsNullOrEmpty(result))
				{
					domainService.ShowDomainMessage(result[0] == '2' ? MessageType.Information :
						(result[0] == '1' ? MessageType.Warning : MessageType.Error), result.Substring(2));

				}
			}
			catch (Exception ex)
			{
				Log.Write(ex, null);
				domainService.ShowDomainMessage(MessageType.Warning, ex.Message);
			}
			finally
			{
				domainService.HideWait();
                if (bankTerminalManager != null)
                {
                    deviceManager.BankTerminalHolder.FreeBankTerminalManager(bankTerminalManager);
                }
			}
		}

        private void PrintReport5Invoke()
        {
            MethodInvoker dInvoker = new MethodInvoker(PrintReport5);

            dInvoker.BeginInvoke(null, null);
        }

		/// <summary>
		/// Same sequence as PrintReport1, using the LastReportCopy command.
		/// </summary>
		private void PrintReport5()
		{
			domainService.ShowWait("Выполняется \"Копия последнего отчета\"!");

            MPBankTerminalManager bankTerminalManager = null;
			try
			{
				bankTerminalManager = deviceManager.BankTerminalHolder.GetBankTerminalManager(bankTerminal);					

				string result =
					(string)bankTerminalManager.ExecuteUserCommand((int)MPBankTerminalManager.UserCommand.LastReportCopy, null);

				if (!string.IsNullOrEmpty(result))
				{
					domainService.ShowDomainMessage(result[0] == '2' ? MessageType.Information :
						(result[0] == '1' ? MessageType.Warning : MessageType.Error), result.Substring(2));

				}
			}
			catch (Exception ex)
			{
				Log.Write(ex, null);
				domainService.ShowDomainMessage(MessageType.Warning, ex.Message);
			}
			finally
			{
				domainService.HideWait();
                if (bankTerminalManager != null)
                {
                    deviceManager.BankTerminalHolder.FreeBankTerminalManager(bankTerminalManager);
                }
			}
		}

        private void PrintReport6Invoke()
        {
            MethodInvoker dInvoker = new MethodInvoker(PrintReport6);

            dInvoker.BeginInvoke(null, null);
        }

		/// <summary>
		/// Same sequence as PrintReport1, using the BalanceOfAn command. It is reachable from
		/// button 6 or D6 only when isViewBalanceButton is set.
		/// </summary>
		private void PrintReport6()
		{
			domainService.ShowWait("Выполняется \"Сумма на счете\"!");

            MPBankTerminalManager bankTerminalManager = null;
			try
			{
				bankTerminalManager = deviceManager.BankTerminalHolder.GetBankTerminalManager(bankTerminal);					

				string result =
					(string)bankTerminalManager.ExecuteUserCommand((int)MPBankTerminalManager.UserCommand.BalanceOfAn, null);

				if (!string.IsNullOrEmpty(result))
				{
					domainService.ShowDomainMessage(result[0] == '2' ? MessageType.Information :
						(result[0] == '1' ? MessageType.Warning : MessageType.Error), result.Substring(2));

				}
			}
			catch (Exception ex)
			{
				Log.Write(ex, null);
				domainService.ShowDomainMessage(MessageType.Warning, ex.Message);
			}
			finally
			{
				domainService.HideWait();
                if (bankTerminalManager != null)
                {
                    deviceManager.BankTerminalHolder.FreeBankTerminalManager(bankTerminalManager);
                }
			}
		}

		/// <summary>
		/// Hides the child form through ChildHide; the instance is not disposed here.
		/// </summary>
		private void Exit()
		{
			ChildHide();
		}

		#endregion

		#region Обработчики

		private void exitButton_Click(object sender, EventArgs e)
		{
			Exit();
		}

		/// <summary>
		/// Clicks take the same asynchronous path as the matching digit keys, so the UI thread
		/// never runs a terminal command directly.
		/// </summary>
		private void btnReport1_Click(object sender, EventArgs e)
		{
            PrintReport1Invoke();
		}

		private void btnReport2_Click(object sender, EventArgs e)
		{
            PrintReport2Invoke();
		}

		private void btnReport3_Click(object sender, EventArgs e)
		{
            PrintReport3Invoke();
		}

		private void btnReport4_Click(object sender, EventArgs e)
		{
            PrintReport4Invoke();
		}

		private void btnReport5_Click(object sender, EventArgs e)
		{
            PrintReport5Invoke();
		}

		private void btnReport6_Click(object sender, EventArgs e)
		{		
			PrintReport6Invoke();
		}

		/// <summary>
		/// Each matched key starts its command or exits, sets IsCommit and returns, so no later
		/// check runs. Keys that match nothing leave IsCommit untouched. D6 with the balance flag
		/// off falls through to the remaining checks.
		/// </summary>
		private void PrinterUserRepotrsForm_FastKeyPressed(object sender, FastKeyPressedEventArgs e)
		{
			CashProfile cashProfile = CashProfile.GetUniqueInstance();

			if (e.Key == Keys.D1)
			{
				PrintReport1Invoke();
				e.IsCommit = true;
				return;
			}

			if (e.Key == Keys.D2)
			{
				PrintReport2Invoke();
				e.IsCommit = true;
				return;
			}

			if (e.Key == Keys.D3)
			{
				PrintReport3Invoke();
				e.IsCommit = true;
				return;
			}

			if (e.Key == Keys.D4)
			{
				PrintReport4Invoke();
				e.IsCommit = true;
				return;
			}

			if (e.Key == Keys.D5)
			{
				PrintReport5Invoke();
				e.IsCommit = true;
				return;
			}

			if( e.Key == Keys.D6 )
			{
				if( isViewBalanceButton )
				{
					PrintReport6Invoke();
					e.IsCommit = true;
					return;
				}				
			}

			if (e.Key == Keys.Left)
			{
				Exit();
				e.IsCommit = true;
				return;
			}

			// The key the cash profile assigns to FastKeys.PrintUserRepotrs also hides the form,
			// in addition to the Left key.
			if (e.Key == cashProfile.CashFastKeys[FastKeys.PrintUserRepotrs].Key)
			{
				Exit();
				e.IsCommit = true;
				return;
			}
		}

		/// <summary>
		/// Init is tied to ChildShowed, so it reruns on every display rather than once in the
		/// constructor.
		/// </summary>
		private void PrinterUserRepotrsForm_ChildShowed(object sender, EventArgs e)
		{
			Init();
		}

		/// <summary>
		/// bankTerminal is assigned only in Init, so a null value here means the domain service
		/// reported no terminal, and the form hides itself.
		/// </summary>
		private void BankTerminalUserForm_Shown(object sender, EventArgs e)
		{
			if (bankTerminal == null)
			{
				ChildHide();
				return;
			}
		}

		#endregion //EoF Обработчики
	}

    /// <summary>
    /// Factory for the form: each GetForm call returns a fresh BankTerminalUserForm, and nothing is
    /// cached between calls.
    /// </summary>
    public class BankTerminalUserFormImpl : IBankTerminalUserForm
    {
        #region IBankTerminalUserForm Members

        public ChildBaseForm GetForm()
        {
            return new BankTerminalUserForm();
        }

        #endregion
    }
}
