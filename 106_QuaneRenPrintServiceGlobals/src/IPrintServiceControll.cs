/*
 * Contract with two calls, one to start the print service and one to stop it.
 */
namespace QuaneRen.PrintService.Globals
{
    public interface IPrintServiceControll
    {
        void StartService();

        void StopService();
    }
}
