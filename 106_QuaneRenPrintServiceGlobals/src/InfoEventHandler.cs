/*
 * Signature for handlers that receive an InfoEventArgs together with the sending object.
 */
namespace QuaneRen.PrintService.Globals
{
    public delegate void InfoEventHandler(object sender, InfoEventArgs e);
}
