/*
 * Handler shape for an event that carries no data beyond the sender and a plain EventArgs.
 */
using System;

namespace QuaneRen.MP2003.DBManager.Cleaner
{
	public delegate void BaseCleaningFinishedEventHandler(object sender, System.EventArgs args);
}
