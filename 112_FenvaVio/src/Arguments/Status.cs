using System.Runtime.InteropServices;
using FenvaVio.ComInterface;
using FenvaVio.Enums;

namespace FenvaVio.Arguments
{
    /// <summary>
    /// Состояние фискального регистратора и СКНО
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class Status : IStatus
    {
        public StatusFiscal StatusFiscal { get; set; }
        public StatusSkno StatusSkno { get; set; }
        public bool IsUseSkno { get; set; }
    }
}
