/*
 * Any void method taking a sender and InitProgressEventArgs can subscribe through this signature.
 */
namespace QuaneRen.MP2003.DBManager.Cleaner
{
	public delegate void InitProgressEventHandler (object sender, InitProgressEventArgs args);
}
