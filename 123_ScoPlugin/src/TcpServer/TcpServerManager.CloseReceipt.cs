/*
 * Serves the self-service till's requests to close receipts and poll refund payments, and builds
 * the article group tree sent to the till. Payment and close checks read the shared
 * `_curentReceipt` and `_domainCommon`. They answer with Wait while the receipt is still paying or
 * printing, and throw `ScoException` when payment or printing has failed. `GetErrorMessage`
 * supplies the error text, taking it from the receipt first and the domain second. Group loading
 * recurses through `LoadGroupInfo`, which turns each group image into bytes with `GetImage`.
 * Postponed sale receipts are written out as text files in a configured directory.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Threading;
using ScoPlugin.Common.BaseTypes;
using ScoPlugin.Common.BaseTypes.Enums;
using ScoPlugin.Common.BaseTypes.Requests.BaseTypes;
using ScoPlugin.Common.BaseTypes.Requests.Parameters;
using ScoPlugin.Common.BaseTypes.Response.BaseTypes;
using ScoPlugin.Common.BaseTypes.Response.Results;
using ScoPlugin.Exceptions;
using ScoPlugin.ReceiptWrapper;
using ScoPlugin.Settings;
using static QuaneRen.MP2003.CashDesk.CashDeskSys.DeviceManager;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using static QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.Receipt;
using QuaneRen.MP2003.CashDesk.Globals.Exceptions;
using QuaneRen.MP2003.Globals.CashDesk;
using ReceiptType = QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.Receipt.ReceiptType;
using ReceiptItem = QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.Receipt.ReceiptItem;

namespace ScoPlugin.TcpServer
{
	public partial class TcpServerManager
	{
		/// <summary>
		/// Called repeatedly for a refund payment. It checks the assistant, the self-service
		/// permission, the current refund receipt and the payment key, and reports Wait until
		/// `IsPaymenting` clears.
		/// </summary>
		private GetPaymentRefundReceiptResult GetPaymentRefundReceipt(GetPaymentRefundReceiptParams param)
		{
			GetPaymentRefundReceiptResult result = new GetPaymentRefundReceiptResult
			{
				ResultType = ResultType.Successful
			};
			try
			{
				_domainCommon.Login(param.AssistantBarcode);
			}
			catch (MPDomainException ex)
			{
				throw new ScoException(ErrorType.AssistantNotFound, ex.Message);
			}
			if (!_domainCommon.CheckPermission(CashierPermissions.Pvg217CashDeskForOwnService))
			{
				throw new ScoException(ErrorType.CashierIsNotAssistant, "Кассир не имеет права работать на кассе самообслуживания!");
			}
			if (_curentReceipt == null || _curentReceipt.ReceiptType != ReceiptType.Refund)
			{
				throw new ScoException(ErrorType.Base, "Нет выбранного чека возврата!");
			}
			if (!_curentReceipt.PaymentParams.ContainsKey(param.PaymentKey))
			{
				throw new ScoException(ErrorType.Base, "Данная оплата не была инициализоварована!")
				{
					IsUser = true
				};
			}
			// The payment must already have been registered under this key on the receipt, which
			// the check above enforces.
			PaymentParams paymentParam = _curentReceipt.PaymentParams[param.PaymentKey];
			PaymentTypeInfo payType = _paymentTypes.Find((PaymentTypeInfo p) => p.PaymentId == paymentParam.PaymentId);
			// On cancel it asks the terminal to stop, then polls every 100 ms for at most 600
			// rounds, about 60 seconds. The call then goes on to report status even if the
			// terminal is still running.
			if (param.IsCancel)
			{
				MPBankTerminalManager bankTerminal = _curentReceipt.BankTerminal;
				if (bankTerminal != null && bankTerminal.IsExecuted)
				{
					bankTerminal.StopPayment();
					for (int i = 0; bankTerminal.IsExecuted && i < 600; i++)
					{
						Thread.Sleep(100);
					}
				}
			}
			string bankTerminalMessage = _curentReceipt.BankTerminalMessage;
			// Terminal text is passed on only for payment types other than Card.
			if (!string.IsNullOrEmpty(bankTerminalMessage) && payType.PaymentType != Common.BaseTypes.Enums.PaymentType.Card)
			{
				result.Message = bankTerminalMessage;
			}
			if (_curentReceipt.IsPaymenting)
			{
				result.ResultType = ResultType.Wait;
			}
			else
			{
				result.ResultType = ResultType.Successful;
			}
			// An error is raised only while part of the sum is still unpaid. A payment error on a
			// fully paid receipt is not reported.
			if (_curentReceipt.RestSum != 0m && _curentReceipt.GetPaymentError())
			{
				throw new ScoException(ErrorType.Base, GetErrorMessage())
				{
					IsUser = true
				};
			}
			return result;
		}

		/// <summary>
		/// The requested receipt type must match the current receipt's type. A Sales request
		/// without a current sale receipt falls through to the final "receipt not found" exception.
		/// </summary>
		private CloseReceiptResult CloseReceipt(CloseReceiptParams param)
		{
			CloseReceiptResult closeReceiptResult = new CloseReceiptResult();
			SimpleReceipt curentReceipt = _curentReceipt;
			if (param.ReceiptType == Common.BaseTypes.Enums.ReceiptType.Sales)
			{
				if (curentReceipt != null && curentReceipt.ReceiptType == ReceiptType.Sale)
				{
					// A receipt that is already closed counts as success, so repeated close calls
					// are harmless.
					if (!curentReceipt.IsOpen)
					{
						closeReceiptResult.ResultType = ResultType.Successful;
					}
					else
					{
						if (curentReceipt.RestSum > 0m)
						{
							throw new ScoException(ErrorType.Base, "Чек не оплачен!");
						}
						if (curentReceipt.IsError || curentReceipt.GetPrintingError())
						{
							throw new ScoException(ErrorType.Base, curentReceipt.LastMessage);
						}
						int waitCount = 0;
						// Waits in 100 ms steps until printing starts or the receipt closes. After
						// 200 steps, about 20 seconds, every further step asks `PaymentNotWhile`,
						// and a false result resets the receipt error and throws.
						while (!curentReceipt.IsPrinting && curentReceipt.IsOpen)
						{
							Thread.Sleep(100);
							waitCount++;
							if (waitCount > 200 && !curentReceipt.PaymentNotWhile(null, 0m, isCancel: false, out var _))
							{
								string errorMessage = GetErrorMessage();
								curentReceipt.ResetReceiptError();
								throw new ScoException(ErrorType.Base, errorMessage);
							}
						}
						if (!curentReceipt.IsOpen)
						{
							closeReceiptResult.ResultType = ResultType.Successful;
						}
						else
						{
							closeReceiptResult.ResultType = ResultType.Wait;
						}
					}
					// Runs even when the receipt was already closed. The `IsPrintedWarranty` entry
					// in `ReceiptEnvironment` ensures the warranty prints at most once per receipt
					// across repeated calls.
					if (curentReceipt.NeedPrintWarranty && _domainCommon.CurrentCashProfile.Parameters[CashPvg.PvgPrnWarrantyCardsOnCheckClose] && !curentReceipt.ReceiptEnvironment.ContainsKey(IsPrintedWarranty))
					{
						_domainCommon.PrintReceiptWarrany(curentReceipt.BaseReceipt);
						curentReceipt.ReceiptEnvironment.Add(IsPrintedWarranty, true);
					}
					return closeReceiptResult;
				}
			}
			else if (param.ReceiptType == Common.BaseTypes.Enums.ReceiptType.Return && curentReceipt != null && curentReceipt.ReceiptType == ReceiptType.Refund)
			{
				if (!curentReceipt.IsOpen)
				{
					closeReceiptResult.ResultType = ResultType.Successful;
				}
				else
				{
					if (curentReceipt.RestSum > 0m)
					{
						throw new ScoException(ErrorType.Base, "Чек не оплачен!");
					}
					if (curentReceipt.IsError || curentReceipt.GetPrintingError())
					{
						string text = curentReceipt.LastMessage;
						// Certain database error texts get a hint appended telling the user to
						// contact support to update the database.
						if (text.Contains("ОШИБКА: 25P02") || text.ToLower().Contains("fk_sales_sess") || text.Contains("ОШИБКА: 23503"))
						{
							text += " Обратитесь в ЦТО для обновления БД.";
						}
						throw new ScoException(ErrorType.Base, text);
					}
					int waitCount = 0;
					while (!curentReceipt.IsPrinting && curentReceipt.IsOpen)
					{
						Thread.Sleep(100);
						waitCount++;
						if (waitCount > 200 && !curentReceipt.PaymentNotWhile(null, 0m, isCancel: false, out var _))
						{
							string errorMessage2 = GetErrorMessage();
							curentReceipt.ResetReceiptError();
							throw new ScoException(ErrorType.Base, errorMessage2);
						}
					}
					if (!curentReceipt.IsOpen)
					{
						closeReceiptResult.ResultType = ResultType.Successful;
					}
					else
					{
						closeReceiptResult.ResultType = ResultType.Wait;
					}
				}
				return closeReceiptResult;
			}
			throw new ScoException(ErrorType.Base, "Не удается найти чек!");
		}

		/// <summary>
		/// Returns `imageBytes` unchanged when it has content. Otherwise it serializes `image` in
		/// its own `RawFormat`. Any failure yields the original null or empty array.
		/// </summary>
		private byte[] GetImage(byte[] imageBytes, Image image)
		{
			try
			{
				if (imageBytes == null || imageBytes.Length == 0)
				{
					if (image != null)
					{
						try
						{
							using (MemoryStream memoryStream = new MemoryStream())
							{
								image.Save(memoryStream, image.RawFormat);
								return memoryStream.ToArray();
							}
						}
						catch (Exception)
						{
						}
					}
				}
			}
			catch (Exception)
			{
			}
			return imageBytes;
		}

		/// <summary>
		/// Recursively fills `rootGrp` with child groups and their articles. A key of -1 marks the
		/// top level and is passed on as a null parent.
		/// </summary>
		private void LoadGroupInfo(ArtGroupInfo rootGrp)
		{
			if (_domainCommon.GetExtGroups((rootGrp.Key != -1) ? new int?(rootGrp.Key) : null, out var groupInfos))
			{
				if (groupInfos != null)
				{
					foreach (GrpInfo grpInfo in groupInfos)
					{
						ArtGroupInfo artGroupInfo = new ArtGroupInfo
						{
							Key = grpInfo.GrpId,
							Name = grpInfo.GrpName,
							Image = (grpInfo.IsDefaulImage && _domainCommon.CurrentCashProfile.Parameters[CashPvg.SsoHideDefaultImage]) ? null : GetImage(grpInfo.GrpImageArray, grpInfo.GrpImage),
							ChildGroups = new List<ArtGroupInfo>(),
							Arts = new List<ArtQuickSearchInfo>()
						};
						LoadGroupInfo(artGroupInfo);
						rootGrp.ChildGroups.Add(artGroupInfo);
					}
				}
			}
			else
			{
				throw new ScoException(ErrorType.Base, GetErrorMessage());
			}
			// Articles are loaded only for real groups, so the top-level node holds child groups
			// alone.
			if (rootGrp.Key <= -1)
			{
				return;
			}
			if (!_domainCommon.GetArtsFromExtGroupNotProperty(rootGrp.Key, out var artFullScoInfos))
			{
				throw new ScoException(ErrorType.Base, GetErrorMessage());
			}
			else
			{
				if (artFullScoInfos == null)
				{
					return;
				}
				foreach (ArtFullScoInfo artFullScoInfo in artFullScoInfos)
				{
					ArtQuickSearchInfo item = new ArtQuickSearchInfo
					{
						ArtCode = artFullScoInfo.ArtCode,
						Barcode = artFullScoInfo.BarCode,
						Name = (_isAddPackName ? artFullScoInfo.ArticleName : artFullScoInfo.ArtName),
						PackId = artFullScoInfo.PackId
					};
					rootGrp.Arts.Add(item);
				}
			}
		}

		/// <summary>
		/// Walks the tree and turns every non-null image into an empty array, while null images
		/// stay null. This keeps the marker for which groups had a picture but drops the bytes.
		/// </summary>
		private void SetNullImage(ArtGroupInfo rootGrp)
		{
			if (rootGrp == null)
			{
				return;
			}
			rootGrp.Image = ((rootGrp.Image == null) ? null : new byte[0]);
			if (rootGrp.ChildGroups == null)
			{
				return;
			}
			foreach (ArtGroupInfo childGroup in rootGrp.ChildGroups)
			{
				SetNullImage(childGroup);
			}
		}

		/// <summary>
		/// Maps the protocol receipt type to the domain type. Any other value throws.
		/// </summary>
		private ReceiptType GetReceipType(Common.BaseTypes.Enums.ReceiptType receiptType)
		{
			switch (receiptType)
			{
			case Common.BaseTypes.Enums.ReceiptType.Sales:
				return ReceiptType.Sale;
			case Common.BaseTypes.Enums.ReceiptType.Void:
				return (ReceiptType) 4;
			case Common.BaseTypes.Enums.ReceiptType.Return:
				return ReceiptType.Refund;
			default:
				throw new ScoException(ErrorType.Base, "Неизвестный тип чека!");
			}
		}

		/// <summary>
		/// Compares the device id with each terminal in a fixed order, and the first match wins. A
		/// missing terminal, or a missing `_domainCommon`, gives a null id, so that terminal never
		/// matches, and null is returned when nothing matches.
		/// </summary>
		private BankTerminal GetBankTerminal(int key)
		{
			if (key == _domainCommon?.BankTerminal?.Device.IdDevice)
			{
				return _domainCommon.BankTerminal;
			}
			if (key == _domainCommon?.BonusTerminal?.Device.IdDevice)
			{
				return _domainCommon.BonusTerminal;
			}
			if (key == _domainCommon?.CertificateTerminal?.Device.IdDevice)
			{
				return _domainCommon.CertificateTerminal;
			}
			if (key == _domainCommon?.CashQrTerminal?.Device.IdDevice)
			{
				return _domainCommon.CashQrTerminal;
			}
			if (key == _domainCommon?.PhoneQrTerminal?.Device.IdDevice)
			{
				return _domainCommon.PhoneQrTerminal;
			}
			return null;
		}

		/// <summary>
		/// Prefers the current receipt's last message and falls back to the domain's when the
		/// receipt is null or has no text.
		/// </summary>
		private string GetErrorMessage()
		{
			string text = _curentReceipt?.LastMessage;
			if (string.IsNullOrEmpty(text))
			{
				text = _domainCommon.LastMessage;
			}
			return text;
		}

		/// <summary>
		/// Does nothing unless `DirectoryPostend` is set to a non-blank value. Only sale receipts
		/// can be postponed.
		/// </summary>
		private void SavePostponedReceiptInFile()
		{
			if (!string.IsNullOrEmpty(_settingsMain.DirectoryPostend?.Trim()))
			{
				if (_curentReceipt.ReceiptType != ReceiptType.Sale)
				{
					throw new Exception("Отлаживание чека доступно только для чека продажи!");
				}
				string text = string.Empty;
				foreach (ReceiptItem receiptItem in _curentReceipt.ReceiptItems)
				{
					// Cancelled items are skipped. Lines are joined by newlines, with none after
					// the last.
					if (!receiptItem.IsCancel)
					{
						if (!string.IsNullOrEmpty(text))
						{
							text += Environment.NewLine;
						}
						// `Si` takes precedence over `Ukz`. `valueType` is 2 for `Si`, 3 for `Ukz`
						// and 0 when neither is present.
						string markCode = (string.IsNullOrEmpty(receiptItem.Si) ? (string.IsNullOrEmpty(receiptItem.Ukz) ? string.Empty : receiptItem.Ukz) : receiptItem.Si);
						int valueType = (string.IsNullOrEmpty(receiptItem.Si) ? (string.IsNullOrEmpty(receiptItem.Ukz) ? 0 : 3) : 2);
						// Weight and partial quantities are divided by 1000, so an amount of 1500
						// is written as 1.500. Other quantities are written as they are.
						decimal quantity = ((receiptItem.Count.Type == QuaneRen.Globals.Units.Quantity.QuantityTypes.Weight || receiptItem.Count.Type == QuaneRen.Globals.Units.Quantity.QuantityTypes.Partial) ? (receiptItem.Count.Amount / 1000m) : receiptItem.Count.Amount);
						// Money amounts are divided by 100, so a price of 12345 is written as
						// 123.45. Fields are separated by '|'.
						text += $"{receiptItem.PackId}|{receiptItem.BarCode}|{quantity:0.000}|{receiptItem.Price.DecimalAmount / 100m:0.00}|{receiptItem.TotalDiscountSum.DecimalAmount / 100m: 0.00}|{receiptItem.TotalCost.DecimalAmount / 100m:0.00}|{markCode}|{receiptItem.ArticleNameForView}|{receiptItem.UnitName}|{valueType}";
					}
				}
				string directory = _settingsMain.DirectoryPostend.Trim();
				if (!Directory.Exists(directory))
				{
					Directory.CreateDirectory(directory);
					if (!Directory.Exists(directory))
					{
						throw new Exception("Отсутствует указанная директория!");
					}
				}
				// The receipt barcode names the file pair: `<barcode>.rec` holds the item lines,
				// and `<barcode>.in` is an empty file.
				string receiptFile = Path.Combine(directory, _curentReceipt.ReceiptBarcode);
				if (string.IsNullOrEmpty(receiptFile))
				{
					throw new Exception("Не удается определить имя файла!");
				}
				// Old files with the same name are deleted first, so a receipt postponed again
				// replaces its earlier content.
				if (File.Exists(receiptFile + ".rec"))
				{
					File.Delete(receiptFile + ".rec");
				}
				if (File.Exists(receiptFile + ".in"))
				{
					File.Delete(receiptFile + ".in");
				}
				File.WriteAllText(receiptFile + ".rec", text, Encoding.UTF8);
				// The empty .in file is created only after the .rec content has been fully
				// written.
				File.WriteAllText(receiptFile + ".in", string.Empty, Encoding.UTF8);
			}
		}
	}
}
