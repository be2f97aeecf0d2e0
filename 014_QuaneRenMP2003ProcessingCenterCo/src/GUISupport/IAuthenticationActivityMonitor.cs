/*
 * Declares a monitor that can be launched, stopped, and asked to demand authentication over an
 * owner form.
 */
using System.Windows.Forms;

namespace QuaneRen.MP2003.ProcessingCenter.ConsoleBase.GUISupport
{
    public interface IAuthenticationActivityMonitor : IModalFormController
    {
        string DemandAuthentication(Form ownerForm);

        void LaunchMonitor();

        void StopMonitor();
    }
}
