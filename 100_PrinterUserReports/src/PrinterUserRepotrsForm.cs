/*
 * Shows a menu of printer report actions, each reachable by a button click or by a digit fast key.
 * Init runs when the child form is shown. It registers the buttons and hides any whose condition
 * fails: check view needs a printer that reads receipt copies, reprint needs a primary printer
 * named IMLabKassa, and the currency report needs multipayment mode. Click handlers and the
 * fast-key handler lead to the same private actions. Most of these open a parameter child form
 * with a report type. Refund first checks permission, an open session and a nonzero sales sum,
 * reporting each stage through EventCenter.
 */
using System;
using System.Windows.Forms;
using QuaneRen.Devices;
using QuaneRen.Devices.Printers;
using QuaneRen.Globals;
using QuaneRen.Globals.Print;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.CashDesk.CashDeskGUI;
using QuaneRen.MP2003.CashDesk.CashDeskSys;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.CashDesk.Globals;
using QuaneRen.MP2003.CashDesk.Globals.Exceptions;
using QuaneRen.MP2003.CashDesk.Globals.Forms;
using QuaneRen.MP2003.Globals.CashDesk;

namespace PrinterUserReports
{
	/// <summary>
	/// deviceManager, domainService, ChildInfo and the fast-key helpers used below are inherited,
	/// not declared in this class.
	/// </summary>
	public class PrinterUserRepotrsForm : ChildBaseForm
	{
		/// <summary>
		/// The panels only carry layout from resources: the report buttons sit in _panel1 and the
		/// exit button in _panel7.
		/// </summary>
		private Panel _panel6;
		private Panel _panel7;
		private Panel _panel1;
		private Panel _panel4;
		private Panel _panel3;
		private Panel _panel2;
		private FlatButton _btnReportGoods;
		private FlatButton _btnReportOperation;
		private FlatButton _btnReportCheckView;
		private FlatButton _btnReportDepartment;
		private Panel _panel5;
		private FlatButton _btnRefundSumDepartment;
		private FlatButton _btnReportReprint;
		private FlatButton flatButtonMultiPaymentReport;
		private FlatButton _exitButton;

		/// <summary>
		/// Texts and positions come from the resource file through ApplyResources. Each button gets
		/// a hand cursor, TabStop false and its Click handler here. The form's FastKeyPressed and
		/// ChildShowed events are also wired here.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PrinterUserRepotrsForm));
			this._exitButton = new QuaneRen.MP2003.CashDesk.Globals.Forms.FlatButton();
			this._btnReportCheckView = new QuaneRen.MP2003.CashDesk.Globals.Forms.FlatButton();
			this._panel6 = new System.Windows.Forms.Panel();
			this._panel7 = new System.Windows.Forms.Panel();
			this._panel1 = new System.Windows.Forms.Panel();
			this._btnReportDepartment = new QuaneRen.MP2003.CashDesk.Globals.Forms.FlatButton();
			this._btnReportOperation = new QuaneRen.MP2003.CashDesk.Globals.Forms.FlatButton();
			this._btnReportGoods = new QuaneRen.MP2003.CashDesk.Globals.Forms.FlatButton();
			this._panel5 = new System.Windows.Forms.Panel();
			this._panel4 = new System.Windows.Forms.Panel();
			this._panel3 = new System.Windows.Forms.Panel();
			this._panel2 = new System.Windows.Forms.Panel();
			this._btnRefundSumDepartment = new QuaneRen.MP2003.CashDesk.Globals.Forms.FlatButton();
			this._btnReportReprint = new QuaneRen.MP2003.CashDesk.Globals.Forms.FlatButton();
			this.flatButtonMultiPaymentReport = new QuaneRen.MP2003.CashDesk.Globals.Forms.FlatButton();
			((System.ComponentModel.ISupportInitialize)(this.formIcon)).BeginInit();
			this.captionPanel.SuspendLayout();
			this._panel7.SuspendLayout();
			this._panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// captionLabel
			// 
			resources.ApplyResources(this.captionLabel, "captionLabel");
			// 
			// formIcon
			// 
			resources.ApplyResources(this.formIcon, "formIcon");
			// 
			// bottomPanel
			// 
			resources.ApplyResources(this.bottomPanel, "bottomPanel");
			// 
			// infoPanel
			// 
			resources.ApplyResources(this.infoPanel, "infoPanel");
			// 
			// _exitButton
			// 
			this._exitButton.Cursor = System.Windows.Forms.Cursors.Hand;
			resources.ApplyResources(this._exitButton, "_exitButton");
			this._exitButton.Name = "_exitButton";
			this._exitButton.TabStop = false;
			this._exitButton.Click += new System.EventHandler(this.ExitButtonClick);
			// 
			// _btnReportCheckView
			// 
			this._btnReportCheckView.Cursor = System.Windows.Forms.Cursors.Hand;
			resources.ApplyResources(this._btnReportCheckView, "_btnReportCheckView");
			this._btnReportCheckView.Name = "_btnReportCheckView";
			this._btnReportCheckView.TabStop = false;
			this._btnReportCheckView.Click += new System.EventHandler(this.BtnReportCheckViewClick);
			// 
			// _panel6
			// 
			resources.ApplyResources(this._panel6, "_panel6");
			this._panel6.Name = "_panel6";
			// 
			// _panel7
			// 
			this._panel7.Controls.Add(this._exitButton);
			resources.ApplyResources(this._panel7, "_panel7");
			this._panel7.Name = "_panel7";
			// 
			// _panel1
			// 
			this._panel1.Controls.Add(this.flatButtonMultiPaymentReport);
			this._panel1.Controls.Add(this._btnReportReprint);
			this._panel1.Controls.Add(this._btnRefundSumDepartment);
			this._panel1.Controls.Add(this._btnReportCheckView);
			this._panel1.Controls.Add(this._btnReportDepartment);
			this._panel1.Controls.Add(this._btnReportOperation);
			this._panel1.Controls.Add(this._btnReportGoods);
			this._panel1.Controls.Add(this._panel5);
			this._panel1.Controls.Add(this._panel4);
			this._panel1.Controls.Add(this._panel3);
			this._panel1.Controls.Add(this._panel2);
			resources.ApplyResources(this._panel1, "_panel1");
			this._panel1.Name = "_panel1";
			// 
			// _btnReportDepartment
			// 
			this._btnReportDepartment.Cursor = System.Windows.Forms.Cursors.Hand;
			resources.ApplyResources(this._btnReportDepartment, "_btnReportDepartment");
			this._btnReportDepartment.Name = "_btnReportDepartment";
			this._btnReportDepartment.TabStop = false;
			this._btnReportDepartment.Click += new System.EventHandler(this.BtnReportDepartmentClick);
			// 
			// _btnReportOperation
			// 
			this._btnReportOperation.Cursor = System.Windows.Forms.Cursors.Hand;
			resources.ApplyResources(this._btnReportOperation, "_btnReportOperation");
			this._btnReportOperation.Name = "_btnReportOperation";
			this._btnReportOperation.TabStop = false;
			this._btnReportOperation.Click += new System.EventHandler(this.BtnReportOperationClick);
			// 
			// _btnReportGoods
			// 
			this._btnReportGoods.Cursor = System.Windows.Forms.Cursors.Hand;
			resources.ApplyResources(this._btnReportGoods, "_btnReportGoods");
			this._btnReportGoods.Name = "_btnReportGoods";
			this._btnReportGoods.TabStop = false;
			this._btnReportGoods.Click += new System.EventHandler(this.BtnReportGoodsClick);
			// 
			// _panel5
			// 
			resources.ApplyResources(this._panel5, "_panel5");
			this._panel5.Name = "_panel5";
			// 
			// _panel4
			// 
			resources.ApplyResources(this._panel4, "_panel4");
			this._panel4.Name = "_panel4";
			// 
			// _panel3
			// 
			resources.ApplyResources(this._panel3, "_panel3");
			this._panel3.Name = "_panel3";
			// 
			// _panel2
			// 
			resources.ApplyResources(this._panel2, "_panel2");
			this._panel2.Name = "_panel2";
			// 
			// _btnRefundSumDepartment
			// 
			this._btnRefundSumDepartment.Cursor = System.Windows.Forms.Cursors.Hand;
			resources.ApplyResources(this._btnRefundSumDepartment, "_btnRefundSumDepartment");
			this._btnRefundSumDepartment.Name = "_btnRefundSumDepartment";
			this._btnRefundSumDepartment.TabStop = false;
			this._btnRefundSumDepartment.Click += new System.EventHandler(this.BtnRefundCheckClick);
			// 
			// _btnReportReprint
			// 
			this._btnReportReprint.Cursor = System.Windows.Forms.Cursors.Hand;
			resources.ApplyResources(this._btnReportReprint, "_btnReportReprint");
			this._btnReportReprint.Name = "_btnReportReprint";
			this._btnReportReprint.TabStop = false;
			this._btnReportReprint.Click += new System.EventHandler(this.BtnReprintClick);
			// 
			// flatButtonMultiPaymentReport
			// 
			this.flatButtonMultiPaymentReport.Cursor = System.Windows.Forms.Cursors.Hand;
			resources.ApplyResources(this.flatButtonMultiPaymentReport, "flatButtonMultiPaymentReport");
			this.flatButtonMultiPaymentReport.Name = "flatButtonMultiPaymentReport";
			this.flatButtonMultiPaymentReport.TabStop = false;
			this.flatButtonMultiPaymentReport.Click += new System.EventHandler(this.BtnReportMultipaymentClick);
			// 
			// PrinterUserRepotrsForm
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this._panel1);
			this.Controls.Add(this._panel7);
			this.Controls.Add(this._panel6);
			this.Name = "PrinterUserRepotrsForm";
			this.FastKeyPressed += new QuaneRen.MP2003.CashDesk.CashDeskGUI.CashDeskBaseForm.FastKeyPressedEventHandler(this.PrinterUserRepotrsFormFastKeyPressed);
			this.ChildShowed += new QuaneRen.MP2003.CashDesk.CashDeskGUI.ChildBaseForm.ChildShowedEventHandler(this.PrinterUserRepotrsFormChildShowed);
			this.Controls.SetChildIndex(this.captionPanel, 0);
			this.Controls.SetChildIndex(this.infoPanel, 0);
			this.Controls.SetChildIndex(this.bottomPanel, 0);
			this.Controls.SetChildIndex(this._panel6, 0);
			this.Controls.SetChildIndex(this._panel7, 0);
			this.Controls.SetChildIndex(this._panel1, 0);
			((System.ComponentModel.ISupportInitialize)(this.formIcon)).EndInit();
			this.captionPanel.ResumeLayout(false);
			this._panel7.ResumeLayout(false);
			this._panel1.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Only builds the controls; fast keys and button visibility are set later, in Init.
		/// </summary>
		public PrinterUserRepotrsForm()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Runs on every ChildShowed. Each shown button gets an id and a key. All report buttons
		/// pass the same four flags; exit passes false as the last one.
		/// </summary>
		private void Init()
		{
			InitFastButton(_btnReportGoods,
				new FastKey(
				1001,
				Keys.D1,
				"Отчет по товарам",
				"Печатает на принтер отчет по товарам."),
				false,
				false,
				true,
				true
				);

			InitFastButton(_btnReportOperation,
				new FastKey(
				1002,
				Keys.D2,
				"Отчет по кассирам",
				"Печатает на принтер отчет по кассирам."),
				false,
				false,
				true,
				true
				);

			InitFastButton(_btnReportDepartment,
				new FastKey(
				1003,
				Keys.D3,
				"Отчет по секциям",
				"Печатает на принтер отчет по секциям."),
				false,
				false,
				true,
				true
				);

			// When IsReadRecCopy is false the button is hidden. The fast-key handler repeats this
			// test, so D4 then does nothing either.
			if (deviceManager.PrintManager.PrimaryPrinter.Features.IsReadRecCopy)
			{
				InitFastButton(_btnReportCheckView,
					new FastKey(
					1004,
					Keys.D4,
					"Просмотр чека",
					"Выводит на экран выбранный чек."),
					false,
					false,
					true,
					true
					);
			}
			else
			{
				_btnReportCheckView.Visible = false;
			}

			// Refund takes id 1006 with D5, while exit below takes 1005, so ids do not follow key
			// order.
			InitFastButton(_btnRefundSumDepartment,
				new FastKey(
				1006,
				Keys.D5,
				"Возврат суммы",
				"Печатает чек возврата."),
				false,
				false,
				true,
				true
				);

			// Exact string comparison on the primary printer's DeviceName; the fast-key handler
			// applies the same test to D6.
			if (deviceManager.PrintManager.PrimaryPrinter.DeviceName == "IMLabKassa")
			{
				InitFastButton(_btnReportReprint,
					new FastKey(
					1007,
					Keys.D6,
					"Перепечатка чеков",
					"Печатает чеки."),
					false,
					false,
					true,
					true
					);
			}
			else
			{
				_btnReportReprint.Visible = false;
			}

			// The multipayment flag is read here for visibility and read again when D8 is pressed.
			if (domainService.CurrentCashProfile.Parameters[ CashPvg.MultipaymentMode ])
			{
				InitFastButton(flatButtonMultiPaymentReport,
					new FastKey(
					1008,
					Keys.D8,
					"Отчет по валютам",
					"Печатает на принтер отчет по валютам."),
					false,
					false,
					true,
					true
					);
			}
			else
			{
				flatButtonMultiPaymentReport.Visible = false;
			}


			InitFastButton(_exitButton,
				new FastKey(
				1005,
				Keys.Left,
				CultureStrings.ExitDesc,
				CultureStrings.ExitExDesc),
				false,
				false,
				true,
				false);

			// Esc takes its key from the cash profile. RegisterFastKeys runs last, after every
			// InitFastButton call above.
			InitFastButton(FastKeys.KeyEsc, false);
			RegisterFastKeys();
		}

		/// <summary>
		/// The four report methods differ only in ReportType. Each opens a fresh ExtReportParamForm
		/// as a child through ChildInfo.
		/// </summary>
		private void PrintReportGoods()
		{
			ExtReportParamForm md = new ExtReportParamForm();
			md.ReportType = ExtReportType.ReportGoods;
			md.ChildShow(ChildInfo);
		}

		private void PrintReportOperation()
		{
			ExtReportParamForm md = new ExtReportParamForm();
			md.ReportType = ExtReportType.ReportCashiers;
			md.ChildShow(ChildInfo);
		}

		private void PrintReportDepartment()
		{
			ExtReportParamForm md = new ExtReportParamForm();
			md.ReportType = ExtReportType.ReportDepartment;
			md.ChildShow(ChildInfo);
		}

		private void PrintReportMultiPayment()
		{
			ExtReportParamForm md = new ExtReportParamForm();
			md.ReportType = ExtReportType.ReportMultiPayment;
			md.ChildShow(ChildInfo);
		}

		private void PrintReportCheckView()
		{
			// Without Sale permission the method returns silently; no message or event is raised
			// here.
			if (domainService.CheckPermission(CashierPermissions.Sale))
			{
				ExtReportParamCheckViewForm md = new ExtReportParamCheckViewForm();
				md.ChildShow(ChildInfo);
			}
		}

		private void PrintRefundCheck()
		{
			// The same Hashtable goes to the before, error and after events, and gains
			// ErrorDescription only on failure paths.
			System.Collections.Hashtable param = new System.Collections.Hashtable();

			try
			{
				// The before event fires ahead of every check, so listeners see it even when a
				// later check stops the refund.
				EventCenter.SendEvent(BeforeCashDeskEvents.SaleCheckViewMenuItemClick, param);

				if (!domainService.CheckPermission(CashierPermissions.WriteOff))
				{
					param.Add(CashDeskEventInfo.ErrorDescription, CashDeskSysStrings.GetString(17));
					EventCenter.SendEvent(ErrorCashDeskEvents.SaleCheckViewMenuItemClick, param);
					return;
				}

				try
				{
					// A SessId below 1 is treated as no open session. The throw routes it to the
					// inner catch below.
					if (domainService.SessionInfo.SessId < 1)
					{
						throw new MPDomainException("Смена кассира не открыта!");
					}

					// A zero sales sum ends the action with an informational message and raises no
					// error event.
					if (deviceManager.PrintManager.PrimaryPrinter.SalesSum == new Money(0))
					{
						domainService.ShowDomainMessage(MessageType.TransactionDesc,
							"Для осуществления возврата требуется провести хотя бы одну операцию продажи!");
						return;
					}
				}
				catch (MPDomainException exc)
				{
					// Only MPDomainException from the checks above lands here. The shown text adds
					// the sales-needed sentence even for the session error.
					param.Add(CashDeskEventInfo.ErrorDescription, exc.Message);
					EventCenter.SendEvent(ErrorCashDeskEvents.SaleCheckViewMenuItemClick, param);
					domainService.ShowDomainMessage(MessageType.ErrorDesc,
						exc.Message + " Для осуществления возврата требуется провести хотя бы одну операцию продажи!");
					return;
				}

				ExtRefundSumParamForm refundSumForm = new ExtRefundSumParamForm();
				refundSumForm.ChildShow(ChildInfo);

				// The after event fires once the refund form has been shown through ChildShow.
				EventCenter.SendEvent(AfterCashDeskEvents.SaleCheckViewMenuItemClick, param);
			}
			catch (Exception exc)
			{
				// Any other exception, including one from the events or the form, is logged, sent
				// as an error event and shown as a message.
				Log.Write(exc, this);
				param.Add(CashDeskEventInfo.ErrorDescription, exc.Message);
				EventCenter.SendEvent(ErrorCashDeskEvents.SaleCheckViewMenuItemClick, param);
				domainService.ShowDomainMessage(MessageType.ErrorDesc, exc.Message);
			}
		}

		private void Exit()
		{
			ChildHide();
		}

		private void ReprintReceiptInvoke()
		{
			// BeginInvoke on the delegate runs ReprintReceipt on a thread-pool thread, and the
			// caller returns at once. No EndInvoke is called, so errors are handled inside
			// ReprintReceipt.
			new MethodInvoker(ReprintReceipt).BeginInvoke(null, null);
		}

		private void ReprintReceipt()
		{
			// The wait indicator is cleared in finally, on success and failure alike. User report
			// 5 is requested with an empty argument array.
			domainService.ShowWait("Идет \"Перепечатка чеков\"!");
			try
			{
				deviceManager.PrintManager.PrintUserReport(5, new object[0]);
			}
			catch (Exception exc)
			{
				Log.Write(exc, null);
				domainService.ShowDomainMessage(MessageType.ErrorDesc, exc.Message);
			}
			finally
			{
				domainService.HideWait();
			}
		}

		#region Обработчики событий

		private void ExitButtonClick(object sender, EventArgs e)
		{
			Exit();
		}

		private void BtnReportGoodsClick(object sender, EventArgs e)
		{
			PrintReportGoods();
		}

		private void BtnReportOperationClick(object sender, EventArgs e)
		{
			PrintReportOperation();
		}

		private void BtnReportCheckViewClick(object sender, EventArgs e)
		{
			PrintReportCheckView();
		}

		private void BtnReportDepartmentClick(object sender, EventArgs e)
		{
			PrintReportDepartment();
		}

		private void BtnRefundCheckClick(object sender, EventArgs e)
		{
			PrintRefundCheck();
		}

		private void BtnReprintClick(object sender, EventArgs e)
		{
			ReprintReceiptInvoke();
		}

		private void BtnReportMultipaymentClick(object sender, EventArgs e)
		{
			PrintReportMultiPayment();
		}

		/// <summary>
		/// Keys are tested in an else-if chain where the first match wins, and each handled key
		/// sets IsCommit. D4 and D6 repeat Init's visibility conditions, so hidden actions stay
		/// unreachable from the keyboard.
		/// </summary>
		private void PrinterUserRepotrsFormFastKeyPressed(object sender, FastKeyPressedEventArgs e)
		{
			// The profile is needed only for the Esc lookup at the end of the chain.
			CashProfile cashProfile = CashProfile.GetUniqueInstance();

			if (e.Key == Keys.D1)
			{
				PrintReportGoods();
				e.IsCommit = true;
			}
			else
				if (e.Key == Keys.D2)
				{
					PrintReportOperation();
					e.IsCommit = true;
				}
				else
					if (e.Key == Keys.D3)
					{
						PrintReportDepartment();
						e.IsCommit = true;
					}
					else
						if (e.Key == Keys.D4 && deviceManager.PrintManager.PrimaryPrinter.Features.IsReadRecCopy)
						{
							PrintReportCheckView();
							e.IsCommit = true;
						}
						else
							if (e.Key == Keys.D5)
							{
								PrintRefundCheck();
								e.IsCommit = true;
							}
							else
								if (e.Key == Keys.D6 && deviceManager.PrintManager.PrimaryPrinter.DeviceName == "IMLabKassa")
								{
									ReprintReceiptInvoke();
									e.IsCommit = true;
								}
								else
									if (e.Key == Keys.Left)
									{
										Exit();
										e.IsCommit = true;
									}
									else
										if (e.Key == cashProfile.CashFastKeys[FastKeys.KeyEsc].Key)
										{
											Exit();
											e.IsCommit = true;
										}

			// D8 is tested after the chain and outside it, with the multipayment flag read fresh
			// at press time.
			if (e.Key == Keys.D8 && domainService.CurrentCashProfile.Parameters[CashPvg.MultipaymentMode])
			{
				PrintReportMultiPayment();
				e.IsCommit = true;
			}
		}

		private void PrinterUserRepotrsFormChildShowed(object sender, EventArgs e)
		{
			// Button setup and visibility are redone each time the form is shown, not once in the
			// constructor.
			Init();
		}

		#endregion
	}
}
