/*
 * Variant of the emulator that adds IPcsFiscalPrinter with a no-op text method and its own device
 * identifier and friendly name, inheriting all other behaviour.
 */
using QuaneRen.Globals;
using QuaneRen.Devices;
using QuaneRen.Globals.Units;

namespace QuaneRen.Devices.Printers.FiscalEmu
{
	public class FiscalPrinterEmuPks : FiscalPrinterEmu, IPcsFiscalPrinter, IFiscalPrinter, IDevice
	{
		#region IDevice Members

		/// <summary>
		/// These hide rather than override: a FiscalPrinterEmu-typed reference still gets the base
		/// values, while calls through the interfaces listed again on this class reach these.
		/// </summary>
		public new string DeviceName
		{
			get
			{
				return "BDA7C227-8FE0-4656-8929-01B5AF8CC025";
			}
		}

		public new string DeviceFriendlyName
		{
			get
			{
				return "Эмулятор принтера ПКС";
			}
		}

		#endregion IDevice Members       

		#region IPcsFiscalPrinter Members

		/// <summary>
		/// Печатает текст
		/// </summary>
		public void AddTextInReceipt(string[] text)
		{
		}

		#endregion
	}
}
