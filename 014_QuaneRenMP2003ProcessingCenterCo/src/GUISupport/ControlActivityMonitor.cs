using System.Windows.Forms;

namespace QuaneRen.MP2003.ProcessingCenter.ConsoleBase.GUISupport
{
    /// <summary>
    /// <see cref="IControlActivityMonitor"/> implementation.
    /// </summary>
    internal class ControlActivityMonitor : ActivityMonitor
    {
        /// <summary>
        /// Control with activity events listener.
        /// </summary>
        private InputListener inputListener;

        /// <summary>
        /// <see cref="ActivityMonitor"/> implementation.
        /// </summary>
        public ControlActivityMonitor() : base()
        {
            // One listener is shared by every control attached through this monitor, so keyboard
            // and mouse events from all of them reset the same idle timer.
            this.inputListener = new InputListener();
            this.inputListener.KeyDown += control_KeyDown;
            this.inputListener.MouseMove += control_MouseMove;
        }

        /// <summary>
        /// <see cref="IControlActivityMonitor"/> implementation.
        /// </summary>
        public void AttachToEvents(Control control)
        {
            this.inputListener.AttachToEvents(control);
        }

        /// <summary>
        /// <see cref="IControlActivityMonitor"/> implementation.
        /// </summary>
        public void DetachFromEvents(Control control)
        {
            this.inputListener.DetachFromEvents(control);
        }

        /// <summary>
        /// Updates application activity.
        /// </summary>
        void control_KeyDown(object sender, KeyEventArgs e)
        {
            // Any key press anywhere in an attached control tree counts as user activity.
            UpdateActivity();
        }

        /// <summary>
        /// Updates application activity.
        /// </summary>
        void control_MouseMove(object sender, MouseEventArgs e)
        {
            // Pointer movement over any attached control counts as activity, even when nothing is
            // clicked.
            UpdateActivity();
        }
    }
}
