/*
 * Signature for handlers that receive a DocumentProcessedEventArgs together with its sender.
 */
using QuaneRen.Globals;
using QuaneRen.Devices.Printers;

namespace QuaneRen.PrintService.Globals
{
    public delegate void DocumentProcessedEventHandler(object sender, DocumentProcessedEventArgs e);
}
