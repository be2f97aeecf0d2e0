using System.Windows.Forms;

namespace QuaneRen.MP2003.ProcessingCenter.ConsoleBase.GUISupport
{
    /// <summary>
    /// <see cref="IInputListener"/> implementation.
    /// </summary>
    public class InputListener : IInputListener
    {
        /// <summary>
        /// <see cref="IInputListener"/> implementation. "KeyDown" event.
        /// </summary>
        private KeyEventHandler keyDown;

        /// <summary>
        /// <see cref="IInputListener"/> implementation. "MouseMove" event.
        /// </summary>
        private MouseEventHandler mouseMove;

        /// <summary>
        /// Locks objects during the attaching/detaching process.
        /// </summary>
        private object locker = new object();

        /// <summary>
        /// <see cref="IInputListener"/> implementation.
        /// </summary>
        public InputListener()
        {
        }

        /// <summary>
        /// <see cref="IInputListener"/> implementation. "KeyDown" event.
        /// </summary>
        public event KeyEventHandler KeyDown
        {
            // Custom accessors share the lock used by attach and detach, so subscribers change
            // atomically with respect to tree walks.
            add
            {
                lock (this.locker)
                {
                    this.keyDown += value;
                }
            }
            
            remove
            {
                lock (this.locker)
                {
                    this.keyDown -= value;
                }
            }
        }

        /// <summary>
        /// <see cref="IInputListener"/> implementation. "MouseMove" event.
        /// </summary>
        public event MouseEventHandler MouseMove
        {
            add
            {
                lock (this.locker)
                {
                    this.mouseMove += value;
                }
            }

            remove
            {
                lock (this.locker)
                {
                    this.mouseMove -= value;
                }
            }
        }

        /// <summary>
        /// <see cref="IInputListener"/> implementation.
        /// </summary>
        public void AttachToEvents(Control control)
        {
            lock (this.locker)
            {
                // All three walks cover the whole subtree; attaching the same control twice
                // subscribes it twice and doubles the events raised.
                AttachToMouseEvents(control);
                AttachToKeyboardEvents(control);
                // ControlAdded is watched so controls created after attachment, such as pages
                // added to tabs later, are attached too.
                AttachToControlsEvents(control);
            }
        }

        /// <summary>
        /// <see cref="IInputListener"/> implementation.
        /// </summary>
        public void DetachFromEvents(Control control)
        {
            lock (this.locker)
            {
                DetachFromMouseEvents(control);
                DetachFromKeyboardEvents(control);
                DetachFromControlsEvents(control);
            }
        }

        /// <summary>
        /// Method attaches to "MouseMove" events.
        /// </summary>
        private void AttachToMouseEvents(Control control)
        {
            control.MouseMove += control_MouseMove;
            foreach (Control childControl in control.Controls)
            {
                AttachToMouseEvents(childControl);
            }
        }

        /// <summary>
        /// Method detaches from "MouseMove" events.
        /// </summary>
        private void DetachFromMouseEvents(Control control)
        {
            control.MouseMove -= control_MouseMove;
            foreach (Control childControl in control.Controls)
            {
                DetachFromMouseEvents(childControl);
            }
        }

        /// <summary>
        /// Method attaches to "KeyDown" events.
        /// </summary>
        public void AttachToKeyboardEvents(Control control)
        {
            control.KeyDown += control_KeyDown;
            foreach (Control childControl in control.Controls)
            {
                AttachToKeyboardEvents(childControl);
            }
        }

        /// <summary>
        /// Method detaches from "KeyDown" events.
        /// </summary>
        public void DetachFromKeyboardEvents(Control control)
        {
            control.KeyDown -= control_KeyDown;
            foreach (Control childControl in control.Controls)
            {
                DetachFromKeyboardEvents(childControl);
            }
        }

        /// <summary>
        /// Method listen events that raise when controls are added/removed.
        /// </summary>
        private void AttachToControlsEvents(Control control)
        {
            control.ControlAdded += control_ControlAdded;
            control.ControlRemoved += control_ControlRemoved;
            foreach (Control childControl in control.Controls)
            {
                AttachToControlsEvents(childControl);
            }
        }

        /// <summary>
        /// Method detaches from events that raise when controls are added/removed.
        /// </summary>
        private void DetachFromControlsEvents(Control control)
        {
            control.ControlAdded -= control_ControlAdded;
            control.ControlRemoved -= control_ControlRemoved;
            foreach (Control childControl in control.Controls)
            {
                DetachFromControlsEvents(childControl);
            }
        }

        /// <summary>
        /// Occurs when a key is pressed while the control has focus.
        /// </summary>
        private void control_KeyDown(object sender, KeyEventArgs e)
        {
            // The null check covers the case where no subscriber is registered; the delegate is
            // read without the lock.
            if (this.keyDown != null)
            {
                this.keyDown(sender, e);
            }
        }

        /// <summary>
        /// Occurs when the mouse pointer is moved over the control.
        /// </summary>
        private void control_MouseMove(object sender, MouseEventArgs e)
        {
            if (this.mouseMove != null)
            {
                this.mouseMove(sender, e);
            }
        }

        /// <summary>
        /// Generated when the controls that go to the Control.ControlCollection 
        /// is changed by adding or removing the control.
        /// </summary>
        private void control_ControlAdded(object sender, ControlEventArgs e)
        {
            // A control added at run time is attached together with its whole subtree, including
            // its own ControlAdded hooks.
            AttachToEvents(e.Control);
        }

        /// <summary>
        /// Generated when the controls that go to the Control.ControlCollection 
        /// is changed by adding or removing the control.
        /// </summary>
        private void control_ControlRemoved(object sender, ControlEventArgs e)
        {
            // Removed controls are detached so the listener keeps no references to them after they
            // leave the tree.
            DetachFromEvents(e.Control);
        }
    }
}
