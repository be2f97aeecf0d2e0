/*
 * Wraps a SimpleReceipt built for a POS terminal so that receipt operations report failure as
 * false instead of throwing. Open, SetPaymentType, AddReceiptItem, AddDiscountCard, both payment
 * methods, RefreshConnection and SetGamesCount each catch any exception, log it with the
 * operation-failed code and return false. The property getters and GetReceiptItems call the
 * wrapped receipt without a guard. ArticleLoader uses the sequence Open, then AddReceiptItem, then
 * GetReceiptItems.
 */
using System;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Wrappers;
using QuaneRen.MP2003.Globals;
using QuaneRen.Globals;
using QuaneRen.MP2003.CommonUnits;
using QuaneRen.Devices.BankTerminals;

namespace QuaneRen.MP2003.TSServer.Service
{
	internal sealed class SafeReceipt
	{
		#region Constructors

		public SafeReceipt(int sessID, int sareaID, int systemID, int cashierID, int workdayID,int cashDeskProfileID, IMPDataBase database)
		{
			// Receives an empty string for one of the wrapped receipt's text arguments, along with
			// SystemType.POSTerminal. The database may be null, as ArticleLoader passes.
			receipt = new MP2003.Wrappers.SimpleReceipt(sessID, sareaID, systemID, cashierID, "", workdayID, database, SystemType.POSTerminal, cashDeskProfileID);
		}

		#endregion
		
		#region Public methods

		public bool Open()
		{
			try
			{
				bool ret = receipt.Open(true);
				return ret;
			}
			catch(Exception e)
			{
				Log.Write(e, Log.MessageType.Error, MPLogInfoHolder.GetLogInfo(LogEventCodes.TSServer.RC_OperationFailed));
				return false;
			}
		}

		public QuaneRen.MP2003.Globals.CashDesk.CashDeskPaymentType PaymentType
		{
			get
			{
				return receipt.PaymentType;
			}
		}

		public bool SetPaymentType(QuaneRen.MP2003.Globals.CashDesk.CashDeskPaymentType paymentType)
		{
			try
			{
				return receipt.SetPaymentType(paymentType);
			}
			catch(Exception e)
			{
				Log.Write(e, Log.MessageType.Error, MPLogInfoHolder.GetLogInfo(LogEventCodes.TSServer.RC_OperationFailed));
				return false;
			}
		}

		public bool AddReceiptItem(int packID)
		{
			try
			{
				// Each call adds a quantity of exactly one whole piece, with no partial quantity.
				bool ret = receipt.AddReceiptItem(packID, new Quantity(1, Quantity.QuantityTypes.PIECE, Quantity.PartialTypes.NONE));
				return ret;
			}
			catch(Exception e)
			{
				Log.Write(e, Log.MessageType.Error, MPLogInfoHolder.GetLogInfo(LogEventCodes.TSServer.RC_OperationFailed));
				return false;
			}
		}

        public bool AddDiscountCard(string code)
        {
            try
            {
                bool ret = receipt.AddDiscountCard(code);
                return ret;
            }
            catch (Exception e)
            {
                Log.Write(e, Log.MessageType.Error, MPLogInfoHolder.GetLogInfo(LogEventCodes.TSServer.RC_OperationFailed));
                return false;
            }
        }

		public Money ReceiptSum
		{
			get
			{
				return receipt.ReceiptSum;
			}
		}

		public bool Payment(PaymentParameters paymentParameters)
		{
			try
			{
				// Pays the full ReceiptSum. A true result means the wrapped receipt is closed
				// afterwards, so a payment that throws nothing but leaves the receipt open still
				// returns false.
				receipt.Payment(receipt.ReceiptSum, paymentParameters);

				return (!receipt.IsOpen);
			}
			catch(Exception e)
			{
				Log.Write(e, Log.MessageType.Error, MPLogInfoHolder.GetLogInfo(LogEventCodes.TSServer.RC_OperationFailed));
				return false;
			}
		}

		public bool PaymentByRestSum(PaymentParameters paymentParameters)
		{
			try
			{
				// Same as Payment except that it pays ReceiptRestSum instead of ReceiptSum. It
				// also returns true only if the receipt ends up closed.
				receipt.Payment(receipt.ReceiptRestSum, paymentParameters);

				return (!receipt.IsOpen);
			}
			catch(Exception e)
			{
				Log.Write(e, Log.MessageType.Error, MPLogInfoHolder.GetLogInfo(LogEventCodes.TSServer.RC_OperationFailed));
				return false;
			}
		}

		public bool RefreshConnection()
		{
			try
			{
				receipt.RefreshConnection();

                // True only means that RefreshConnection threw nothing, because that call returns
                // no result to check.
                return true;
            }
            catch (Exception e)
            {
                Log.Write(e, Log.MessageType.Error, MPLogInfoHolder.GetLogInfo(LogEventCodes.TSServer.RC_OperationFailed));
                return false;
            }
		}

		/// <summary>
		/// Unlike the guarded methods, this lets any exception from the wrapped receipt reach the
		/// caller.
		/// </summary>
		public SimpleReceiptItem[] GetReceiptItems()
		{
			return receipt.GetReceiptItems();
		}

		public bool SetGamesCount(int receiptItemIndex, int gamesCount)
		{
			try
			{
				// The wrapped call returns nothing, so any call that throws nothing is reported as
				// true.
				receipt.SetGamesCount(receiptItemIndex, gamesCount);
				
				return true;
			}
			catch(Exception e)
			{
				Log.Write(e, Log.MessageType.Error, MPLogInfoHolder.GetLogInfo(LogEventCodes.TSServer.RC_OperationFailed));
				return false;
			}
		}

		#endregion
		#region Properties

	
		public string LastMessage
		{
			get
			{
				return receipt.LastMessage;
			}
		}

		#endregion
		#region Private data

		private SimpleReceipt receipt;

		#endregion
	}
}
