/*
 * Any void method taking a sender and CleanerErrorEventArgs can subscribe through this signature.
 */
namespace QuaneRen.MP2003.DBManager.Cleaner
{
	public delegate void ErrorBaseCleaningEventHandler (object sender, CleanerErrorEventArgs args);
}
