using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.DivisionSupport;

namespace QuaneRen.MP2003.ProcessingCenter.ConsoleBase.DivisionSupport
{
    /// <summary>
    /// Abstract <see cref="ICommonModesController"/> implementation.
    /// </summary>
    public abstract class CommonModesController
    {
        /// <summary>
        /// Parent control for modes.
        /// </summary>
        protected Control parentControl;

        /// <summary>
        /// Operation modes list.
        /// </summary>
        protected IList<CommonMode> modes;

        /// <summary>
        /// Current operation mode.
        /// </summary>
        protected CommonMode currentMode;

        /// <summary>
        /// Creates a list of division modes.
        /// </summary>
        /// <returns>List of division modes.</returns>
        protected abstract IList<CommonMode> GetModes();

        /// <summary>
        /// <see cref="CommonModesController"/> implementation.
        /// </summary>
        /// <param name="parentControl">
        /// Parent control for modes.
        /// </param>
        /// <exception cref="ArgumentNullException"/>
        public CommonModesController(Control parentControl)
        {
            if (parentControl == null)
            {
                throw new ArgumentNullException("parentControl");
            }
            this.parentControl = parentControl;
        }

        /// <summary>
        /// <see cref="ICommonModesController"/> implementation.
        /// </summary>
        public void Launch()
        {
            // Calling Launch again discards the previous list but not controls already added to
            // parentControl.
            modes = new List<CommonMode>();
            foreach (CommonMode mode in GetModes())
            {
                AddMode(mode);
            }
        }

        /// <summary>
        /// <see cref="ICommonModesController"/> implementation.
        /// </summary>
        public void NextMode()
        {
            // If currentMode is null or missing, IndexOf returns -1 and the move goes to modes[0];
            // an empty list throws.
            int index = modes.IndexOf(currentMode);

            // Wraps round: with 3 modes, from index 2 the next is index 0.
            if (index != modes.Count - 1)
            {
                SetMode(modes[++index]);
            }
            else
            {
                SetMode(modes[0]);
            }
        }

        /// <summary>
        /// <see cref="ICommonModesController"/> implementation.
        /// </summary>
        public void PreviousMode()
        {
            int index = modes.IndexOf(currentMode);

            // With no current mode the index is -1, so the move goes to the last mode, as it does
            // from index 0.
            if (index > 0)
            {
                SetMode(modes[--index]);
            }
            else
            {
                SetMode(modes[modes.Count - 1]);
            }
        }

        /// <summary>
        /// <see cref="ICommonModesController"/> implementation.
        /// </summary>
        public int CurrentmodeIndex
        {
            get
            {
                return modes.IndexOf(currentMode);
            }
        }

        /// <summary>
        /// <see cref="ICommonModesController"/> implementation.
        /// </summary>
        public CommonMode Currentmode
        {
            get
            {
                return currentMode;
            }
        }

        /// <summary>
        /// Adds mode to the mode list.
        /// </summary>
        /// <param name="mode">
        /// User interface control with mode logic.
        /// </param>
        protected void AddMode(CommonMode mode)
        {
            modes.Add(mode);
            parentControl.Controls.Add(mode.Control);
            mode.Control.Dock = DockStyle.Fill;
            // Modes start hidden; only SetMode makes one visible, so at most one docked control
            // shows at a time.
            mode.Control.Visible = false;
            mode.Launch();
        }

        /// <summary>
        /// Removes mode from the mode list.
        /// </summary>
        /// <param name="mode">
        /// User interface control with mode logic.
        /// </param>
        protected void RemoveMode(CommonMode mode)
        {
            modes.Remove(mode);
            parentControl.Controls.Remove(mode.Control);
        }

        /// <summary>
        /// Sets the current mode.
        /// </summary>
        /// <param name="mode">
        /// User interface control with mode logic.
        /// </param>
        /// <returns>
        /// "True" if correctly has left the current mode and switched to
        /// the new one, "False" if mode switching is interrupted.
        /// </returns>
        /// <exception cref="InvalidOperationException"/>
        /// <exception cref="ArgumentNullException"/>
        protected bool SetMode(CommonMode mode)
        {
            if (mode == null)
            {
                throw new ArgumentNullException("mode");
            }

            if (currentMode != null)
            {
                // The current mode may veto leaving; nothing is changed in that case.
                if (!currentMode.ExitMode(mode))
                {
                    return false;
                }
            }

            if (!mode.EnterMode())
            {
                // The new mode refused to enter, so the old one is re-entered; if that also fails,
                // or there was none, no mode is active and the controller throws.
                if (currentMode == null || !currentMode.EnterMode())
                {
                    throw new InvalidOperationException("Invalid state of the modes controller!");
                }
                return false;
            }

            // Reached only when the new mode entered: the old mode is hidden and the new one
            // shown.
            if (currentMode != null)
            {
                currentMode.Control.Visible = false;
            }

            mode.Control.Visible = true;
            currentMode = mode;
            return true;
        }
    }
}
