/*
 * Calls a delegate late-bound with a sender and event args, so the delegate must accept exactly
 * those two arguments; a null delegate means there are no subscribers, and nothing happens.
 */
using System;

namespace QuaneRen.MP2003.SAManager.GUI.HelperFunctionality
{
    public static class EventHelper
    {
        public static void RaiseEvent(MulticastDelegate multicastDelegate)
        {
            // No sender is passed: the delegate gets null and EventArgs.Empty.
            RaiseEvent(multicastDelegate, null, EventArgs.Empty);
        }

        public static void RaiseEvent(MulticastDelegate multicastDelegate, object sender, EventArgs args)
        {
            if (multicastDelegate != null)
            {
                multicastDelegate.DynamicInvoke(new object[] { sender, args });
            }
        }
    }
}
