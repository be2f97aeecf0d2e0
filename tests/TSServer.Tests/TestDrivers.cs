/*
 * Supplies three fake drivers (a proximity reader, a display and a bank terminal) that the engine
 * creates like real ones. Each one logs what is done to it as a line 'DeviceName call' in one
 * static list that tests read back. The reader lets a test push a card number into the engine, the
 * display logs every message, and the terminal logs each transaction. Static switches make the
 * terminal either return a payment or throw as a refusing processing center would. Because the
 * list and the switches are static, tests must clear or reset them.
 */
using System;
using System.Collections.Generic;
using QuaneRen.Devices;
using QuaneRen.Devices.BankTerminals;
using QuaneRen.Devices.InputDevices.ProximityReaders;
using QuaneRen.Devices.OutputDevices;
using QuaneRen.Globals;
using QuaneRen.Globals.Units;

namespace TSServer.Tests
{
	/// <summary>
	/// Drivers of a test's own (found by 168 DeviceInfo among the loaded assemblies): each keeps what the engine did to it.
	/// </summary>
	public abstract class TestDriver : IDevice
	{
		/// <summary>
		/// Shared by every driver and every test. All access here locks on the list itself.
		/// </summary>
		public static readonly List<string> Calls = new List<string>();
		private bool isOpened;

		public abstract string DeviceName { get; }

		public string DeviceFriendlyName
		{
			get { return DeviceName; }
		}

		public Port DefaultPort
		{
			// Each read builds a new loopback Port numbered 0.
			get { return new Port(PortType.ETHERNET, 0, "127.0.0.1"); }
		}

		public PortType[] PortTypes
		{
			get { return new PortType[] { PortType.ETHERNET }; }
		}

		public Parameter[] Parameters { get; set; } = new Parameter[0];

		/// <summary>
		/// Only opening is logged; Close just clears the flag, so the log shows 'TestReader open'
		/// and never a matching close.
		/// </summary>
		public void Open(Port port)
		{
			Record("open");
			isOpened = true;
		}

		public void Close()
		{
			isOpened = false;
		}

		public bool IsOpened
		{
			get { return isOpened; }
		}

		public Parameter[] GetParameters(PortType portType)
		{
			return Parameters;
		}

		public Parameter[] GetDefaultParameters(PortType portType)
		{
			return new Parameter[0];
		}

		public bool IsPortSupported(PortType portType)
		{
			return portType == PortType.ETHERNET;
		}

		/// <summary>
		/// Prefixes the driver's name; for example, TestDisplay recording 'show Go|Bye' adds
		/// 'TestDisplay show Go|Bye'.
		/// </summary>
		protected void Record(string call)
		{
			lock (Calls)
				Calls.Add(DeviceName + " " + call);
		}
	}

	public class TestReader : TestDriver, IProximityReader
	{
		/// <summary>
		/// Every construction overwrites this field, so it holds the reader built most recently.
		/// Tests read it only after the engine has started.
		/// </summary>
		public static TestReader Last;

		public TestReader()
		{
			Last = this;
		}

		public override string DeviceName
		{
			get { return "TestReader"; }
		}

		public event StringDataInputedEventHandler StringDataInputed;

		public bool OnKeyDown(char symbol)
		{
			return false;
		}

		public void CheckMessage()
		{
		}

		public void ClearMessage()
		{
		}

		public void Read(string card)
		{
			// Invokes the handler directly. With no subscriber the event is null and the call
			// throws NullReferenceException, so reads work only once the engine has attached.
			StringDataInputed(this, new StringDataInputedEventArgs(card, false));
		}
	}

	public class TestDisplay : TestDriver, IOutputDevice
	{
		public override string DeviceName
		{
			get { return "TestDisplay"; }
		}

		public int RowCount
		{
			get { return 2; }
		}

		public int RowLength
		{
			get { return 20; }
		}

		public void Clear()
		{
		}

		public void SetDefaultMessage(string message)
		{
		}

		public void SetDefaultMessage(string message, int row)
		{
		}

		public void SetDefaultMessage(string[] messages)
		{
		}

		public void ShowMessage(string message)
		{
			Record("show " + message);
		}

		public void ShowMessage(string message, int row)
		{
			Record("show " + message);
		}

		/// <summary>
		/// Joins the rows with '|', so {"Pass", "Price 250"} is logged as 'show Pass|Price 250'.
		/// The single-string overloads log the text unchanged and drop the row number.
		/// </summary>
		public void ShowMessage(string[] messages)
		{
			Record("show " + string.Join("|", messages));
		}
	}

	public class TestTerminal : TestDriver, IBankTerminal
	{
		public override string DeviceName
		{
			get { return "TestTerminal"; }
		}

		public event PrintMessageEventHandler PrintMessage;

		public event StatusMessageEventHandler StatusMessage;

		public string BankName
		{
			get { return "Test"; }
		}

		public bool IsOfflineMode
		{
			get { return false; }
		}

		public BankTerminalTransactionMode TransactionMode
		{
			get { return BankTerminalTransactionMode.Integrated; }
		}

		public void Init(int sareaId, int systemId, int currencyId, int deviceId)
		{
			// Logs the four ids in argument order.
			Record(string.Format("init {0} {1} {2} {3}", sareaId, systemId, currencyId, deviceId));
		}

		public bool CanExecuteTransaction(TransactionType transactionType)
		{
			return false;
		}

		public TransactionInfoParameter[] GetExtendedParameters(TransactionType transactionType)
		{
			return new TransactionInfoParameter[0];
		}

		public void CheckExtendedParameters(TransactionInfoParameter[] extParameters, TransactionType transactionType)
		{
		}

		/// <summary>false - every transaction fails as a broken link would.</summary>
		public static bool Accepts = true;

		/// <summary>Not 0 - a refusal of the processing center with this code (147005: not enough money).</summary>
		public static int RefusalCode;

		/// <summary>The transaction id of the parameters the last transaction was given.</summary>
		public static string LastTransactionId;

		/// <summary>
		/// Stores the transaction id and logs the type, the amount and the card number (empty when
		/// no parameters are passed) before deciding. A refused payment therefore still leaves a
		/// line such as 'TestTerminal SVPayment 25000 ' followed by the card.
		/// </summary>
		public PaymentParameters ExecuteTransaction(Money summa, PaymentParameters paymentParameters, TransactionType transactionType,
			TransactionInfoParameter[] extParameters, decimal currencySum, int currencyCode, byte decimalPlace)
		{
			LastTransactionId = paymentParameters == null ? null : paymentParameters.TransactionId;
			Record(string.Format("{0} {1} {2}", transactionType, summa.Amount, paymentParameters == null ? "" : paymentParameters.CardNumber));
			// With Accepts false this always throws. RefusalCode 0 gives a DeviceException with
			// null as its second argument; any other code passes a ProcessingException carrying
			// that code.
			if (!Accepts)
				throw new DeviceException("the terminal refuses", RefusalCode == 0 ? null
					: new QuaneRen.MP2003.ProcessingCenter.ProcessingException("refused", RefusalCode));
			// An accepted payment returns the full amount with the incoming card number and
			// transaction type; the other strings are empty.
			return new PaymentParameters(summa, "", "", paymentParameters == null ? "" : paymentParameters.CardNumber, "", transactionType);
		}

		public AccountInfo[] GetAccountsInfo(string cardCode)
		{
			return new AccountInfo[0];
		}

		public void CreateClientWithdraw(Money summa)
		{
		}

		public void OfflineAuthorization(string authorizationCode)
		{
		}

		public void VirtualPort(string message)
		{
		}

		public void Stop()
		{
		}

		public void OpenWorkDay()
		{
		}

		public void CloseWorkDay()
		{
		}

		public object ExecuteUserCommand(int commandId, object commandData)
		{
			return null;
		}
	}
}
