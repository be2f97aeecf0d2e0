/*
 * Delegate shape for handlers that take a sender and plain EventArgs.
 */
using System;

namespace QuaneRen.MP2003.CashDesk.Globals.UserInterface
{
	public delegate void GUIClosedEventHandler(object sender, EventArgs e);
}
