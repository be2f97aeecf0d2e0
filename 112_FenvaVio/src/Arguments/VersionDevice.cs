using System.Runtime.InteropServices;
using FenvaVio.ComInterface;

namespace FenvaVio.Arguments
{
    /// <summary>
    /// Версия программы и контрольная сумма устройства
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class VersionDevice : IVersionDevice
    {
        public string Version { get; set; }
        public string CheckSum { get; set; }
    }
}
