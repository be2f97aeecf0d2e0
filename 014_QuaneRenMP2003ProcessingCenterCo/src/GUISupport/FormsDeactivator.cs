using System.Collections.Generic;
using System.Windows.Forms;

namespace QuaneRen.MP2003.ProcessingCenter.ConsoleBase.GUISupport
{
    /// <summary>
    /// <see cref="IFormsDeactivator"/> implementation
    /// </summary>
    public class FormsDeactivator
    {
        /// <summary>
        /// The form that was active when it was desided to turn forms off (such as during authentication)
        /// </summary>
        private Form activeForm;

        /// <summary>
        /// Local collection of forms to solve problem with task switching.
        /// </summary>
        private List<Form> formsToEnable = new List<Form>();

        /// <summary>
        /// <see cref="IFormsDeactivator"/> implementation.
        /// </summary>
        public FormsDeactivator()
        {
        }

        /// <summary>
        /// method will disable all existing objects to create modal from emulation
        /// </summary>
        public void DisableForms()
        {
            // Captured before disabling, because disabled forms lose activation and the original
            // form must be restored afterwards.
            activeForm = Form.ActiveForm;

            foreach (Form form in Application.OpenForms)
            {
                // Forms that were already disabled are not recorded, so EnableForms leaves them
                // disabled.
                if (form.Enabled)
                {
                    form.Enabled = false;
                    formsToEnable.Add(form);
                }
            }
        }

        /// <summary>
        /// method will enable all disabled forms and activate active form
        /// </summary>
        public void EnableForms()
        {
            // Only forms this instance disabled are re-enabled; calling this without DisableForms
            // does nothing except clear state.
            foreach (Form form in formsToEnable)
            {
                form.Enabled = true;
            }

            formsToEnable.Clear();
            if (activeForm != null )
            {
                activeForm.Activate();
                activeForm = null;
            }
        }
    }
}
