using System.Runtime.InteropServices;
using FenvaVio.Enums;

namespace FenvaVio.Arguments
{
    /// <summary>
    /// Порт и скорость принтера, скорость дисплея
    /// </summary>
    [ComVisible(true)]
    public class PrinterAndDisplaySetting
    {
        public PrinterPort PrinterPort { get; set; }
        public PrinterSpeed PrinterSpeed { get; set; }
        public DisplaySpeed DisplaySpeed { get; set; }
    }
}
