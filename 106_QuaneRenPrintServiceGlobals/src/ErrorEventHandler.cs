/*
 * Signature for handlers that receive an ErrorEventArgs together with the sending object.
 */
namespace QuaneRen.PrintService.Globals
{
	public delegate void ErrorEventHandler(
		object sender, ErrorEventArgs e);
}
