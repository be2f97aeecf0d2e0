/*
 * Runs methods and reads or writes properties on Windows Forms controls by name, from any thread.
 * Each public entry point checks InvokeRequired. Off the control's thread it wraps the matching
 * private worker in a delegate and passes it to Control.Invoke, which blocks until the worker has
 * run on the control's thread and hands back its result. On the control's thread it calls the
 * worker directly. The workers find the member by name with Type.InvokeMember.
 */
using System.Windows.Forms;
using System.Reflection;

namespace QuaneRen.MP2003.SAManager.GUI
{
	public class ControlHelper
	{
        delegate RT CallMethodDelegate<RT, C>(C control, string methodName, object[] parameters) where C : Control;
        delegate void CallMethodDelegate<C>(C control, string methodName, object[] parameters) where C : Control;

        public static RT CallMethod<RT, C>(C control, string methodName, object[] parameters) where C : Control {
			if(control.InvokeRequired){
                CallMethodDelegate<RT, C> del = new CallMethodDelegate<RT, C>(_CallMethod<RT, C>);
				return (RT)control.Invoke(del, new object[]{control, methodName, parameters});
			}
			return _CallMethod<RT, C>(control, methodName, parameters);
		}

        private static RT _CallMethod<RT, C>(C control, string methodName, object[] parameters) where C : Control {
			// The member is looked up on the control's runtime type, so members declared only in a
			// derived control class can be reached. The result is cast to RT, which for a value
			// type must be its exact type: an int result cannot be read as long.
			return (RT)control.GetType().InvokeMember(methodName, BindingFlags.InvokeMethod, null, control, parameters);
        }

        /// <summary>
        /// Works like the generic overload above but returns no result; Invoke still waits until
        /// the call has finished.
        /// </summary>
        public static void CallMethod<C>(C control, string methodName, object[] parameters) where C : Control {
            if (control.InvokeRequired) {
                CallMethodDelegate<C> del = new CallMethodDelegate<C>(_CallMethod<C>);
                control.Invoke(del, new object[] { control, methodName, parameters });
            }
            else {
                _CallMethod<C>(control, methodName, parameters);
            }
        }

        private static void _CallMethod<C>(C control, string methodName, object[] parameters) where C : Control {
            control.GetType().InvokeMember(methodName, BindingFlags.InvokeMethod, null, control, parameters);
        }

        delegate RT GetPropertyValueDelegate<RT, C>(C control, string properyName) where C : Control;
        /// <summary>
        /// Example: GetPropertyValue&lt;string, TextBox&gt;(box, "Text") called from a worker
        /// thread runs _GetPropertyValue on the box's thread and returns its text.
        /// </summary>
        public static RT GetPropertyValue<RT, C>(C control, string propertyName) where C : Control {
			if(control.InvokeRequired){
                GetPropertyValueDelegate<RT, C> del = new GetPropertyValueDelegate<RT, C>(_GetPropertyValue<RT, C>);
                return (RT)control.Invoke(del, new object[] { control, propertyName });
			}
			return _GetPropertyValue<RT, C>(control, propertyName);
		}

        private static RT _GetPropertyValue<RT, C>(C control, string propertyName) where C : Control {
            return (RT)control.GetType().InvokeMember(propertyName, BindingFlags.GetProperty, null, control, null);
		}

        delegate void SetPropertyValueDelegate<C,V>(C control, string propertyName, V value) where C:Control;
        public static void SetPropertyValue<C, V>(C control, string propertyName, V value) where C : Control {
			if(control.InvokeRequired){
                SetPropertyValueDelegate<C, V> del = new SetPropertyValueDelegate<C, V>(_SetPropertyValue<C, V>);
                // Invoke returns only after the worker has set the property; the worker wraps the
                // value in a one-element argument array.
                control.Invoke(del, new object[] { control, propertyName, value });
			} else {
				_SetPropertyValue<C, V>(control, propertyName, value);
			}
		}

        private static void _SetPropertyValue<C, V>(C control, string propertyName, V value) where C : Control {
            control.GetType().InvokeMember(propertyName, BindingFlags.SetProperty, null, control, new object[] { value });
		}

        delegate RT GetValueDelegate<RT, C>(C control) where C : Control;
        public static int? GetComboBoxSelectedValue(ComboBox comboBox)
        {
            if (comboBox.InvokeRequired)
            {
                GetValueDelegate<int?, ComboBox> del = new GetValueDelegate<int?, ComboBox>(_GetComboBoxSelectedValue);
                return (int?)comboBox.Invoke(del, new object[] { comboBox });
            }
            else
            {
                return _GetComboBoxSelectedValue(comboBox);
            }
        }

        public static int? _GetComboBoxSelectedValue(ComboBox comboBox)
        {
            // SelectedIndex -1 means no item is selected, so null is returned and SelectedValue is
            // not read.
            if (comboBox.SelectedIndex == -1)
            {
                return null;
            }
            else
            {
                // SelectedValue is unboxed to int?, so the combo box's value member has to yield
                // int values or null.
                return (int?)comboBox.SelectedValue;
            }
        }
    }
}
