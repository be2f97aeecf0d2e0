using System.Collections.Generic;
using QuaneRen.Devices.OutputDevices;
using QuaneRen.Globals.Devices.Indicators;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.ProcessingCashDesk.Entities.Profile;

namespace QuaneRen.MP2003.ProcessingCashDesk.DeviceManagement
{
	/// <summary>
	/// Индикаторы покупателя профиля и дисплей первичного принтера: сообщения и сведения о строке чека.
	/// </summary>
	public class IndicatorManager
	{
		private readonly List<IIndicator> indicators = new List<IIndicator>();
		private IPrimaryPrinterIndicator primaryPrinterIndicator;
		private bool isRunning;

		/// <summary>
		/// Дисплей первичного принтера (null - нет).
		/// </summary>
		internal IPrimaryPrinterIndicator PrimaryPrinterIndicator
		{
			get { return primaryPrinterIndicator; }
			set { primaryPrinterIndicator = value; }
		}

		public void AddIndicator(IIndicator indicator, Device device)
		{
			lock (indicators)
			{
				if (!indicators.Contains(indicator))
				{
					indicators.Add(indicator);
				}
			}
		}

		/// <summary>
		/// Включает показ: индикаторы очищаются и начинают принимать сообщения.
		/// </summary>
		public void Run()
		{
			isRunning = true;
			Clear();
		}

		/// <summary>
		/// Очищает индикаторы, выключает показ и забывает их (устройства закрывает менеджер устройств).
		/// </summary>
		public void StopAndClear()
		{
			Clear();
			isRunning = false;
			lock (indicators)
			{
				indicators.Clear();
			}
			primaryPrinterIndicator = null;
		}

		public void Clear()
		{
			if (!isRunning)
			{
				return;
			}
			lock (indicators)
			{
				foreach (IIndicator indicator in indicators)
				{
					indicator.Clear();
				}
			}
			if (primaryPrinterIndicator != null)
			{
				primaryPrinterIndicator.Clear();
			}
		}

		/// <summary>
		/// Сообщение в первой строке каждого индикатора, выровненное по его длине строки.
		/// </summary>
		public void ShowMessage(string message, Alignment alignment)
		{
			if (!isRunning)
			{
				return;
			}
			lock (indicators)
			{
				foreach (IIndicator indicator in indicators)
				{
					indicator.Clear();
					indicator.ShowMessage(Align(message, indicator.RowLength, alignment), 0);
				}
			}
			if (primaryPrinterIndicator != null)
			{
				primaryPrinterIndicator.Clear();
				primaryPrinterIndicator.ShowMessage(Align(message, primaryPrinterIndicator.RowLength, alignment), 0);
			}
		}

		/// <summary>
		/// Строка чека: название и стоимость в первой строке, количество и сумма чека во второй.
		/// </summary>
		public void ShowItemInfo(string itemName, Quantity itemCount, Money itemCost, Money recSum)
		{
			if (!isRunning)
			{
				return;
			}
			lock (indicators)
			{
				foreach (IIndicator indicator in indicators)
				{
					ShowItemInfo(indicator.RowCount, indicator.RowLength, indicator.Clear, indicator.ShowMessage, itemName, itemCount, itemCost, recSum);
				}
			}
			if (primaryPrinterIndicator != null)
			{
				ShowItemInfo(primaryPrinterIndicator.RowCount, primaryPrinterIndicator.RowLength, primaryPrinterIndicator.Clear,
					primaryPrinterIndicator.ShowMessage, itemName, itemCount, itemCost, recSum);
			}
		}

		private static void ShowItemInfo(int rowCount, int rowLength, System.Action clear, System.Action<string, int> show,
			string itemName, Quantity itemCount, Money itemCost, Money recSum)
		{
			clear();
			show(TwoSides(itemName, itemCost.ToString(), rowLength), 0);
			if (rowCount > 1)
			{
				show(TwoSides(itemCount.ToString(), recSum.ToString(), rowLength), 1);
			}
		}

		/// <summary>
		/// Левый текст и правый текст в строке длиной length; левый обрезается, если не помещается.
		/// </summary>
		private static string TwoSides(string left, string right, int length)
		{
			left = left ?? string.Empty;
			right = right ?? string.Empty;
			if (length <= 0)
			{
				return left + " " + right;
			}
			if (right.Length >= length)
			{
				return right.Substring(0, length);
			}
			int leftLength = length - right.Length - 1;
			if (left.Length > leftLength)
			{
				left = left.Substring(0, leftLength);
			}
			return left + new string(' ', length - left.Length - right.Length) + right;
		}

		private static string Align(string message, int length, Alignment alignment)
		{
			message = message ?? string.Empty;
			if (length <= 0 || message.Length >= length)
			{
				return length > 0 ? message.Substring(0, length) : message;
			}
			switch (alignment)
			{
				case Alignment.Right:
					return message.PadLeft(length);
				case Alignment.Center:
					return message.PadLeft((length + message.Length) / 2).PadRight(length);
				default:
					return message;
			}
		}
	}
}
