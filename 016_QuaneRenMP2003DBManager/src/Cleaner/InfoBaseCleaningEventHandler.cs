/*
 * Any void method taking a sender and CleanerInfoEventArgs can subscribe through this signature.
 */
namespace QuaneRen.MP2003.DBManager.Cleaner
{
	public delegate void InfoBaseCleaningEventHandler (object sender, CleanerInfoEventArgs args);
}
