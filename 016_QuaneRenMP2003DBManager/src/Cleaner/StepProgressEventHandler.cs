/*
 * Any void method taking a sender and StepProgressEventArgs can subscribe through this signature.
 */
namespace QuaneRen.MP2003.DBManager.Cleaner
{
	public delegate void StepProgressEventHandler(object sender, StepProgressEventArgs args);
}
