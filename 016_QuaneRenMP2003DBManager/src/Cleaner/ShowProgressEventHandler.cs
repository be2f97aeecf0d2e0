/*
 * Any void method taking a sender and ShowProgressEventArgs can subscribe through this signature.
 */
namespace QuaneRen.MP2003.DBManager.Cleaner
{
	public delegate void ShowProgressEventHandler(object sender, ShowProgressEventArgs args);
}
