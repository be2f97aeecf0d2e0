/*
 * Derives from OperationException, so a catch for OperationException also handles print failures.
 * Both constructors forward unchanged to the base, with or without a message.
 */
using QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.SupportEntities;

namespace QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.SupportEntities
{
    public class PrintException : OperationException
    {
        public PrintException()
            : base()
        {
        }


        public PrintException(string message)
            : base(message)
        {
        }
    }
}
