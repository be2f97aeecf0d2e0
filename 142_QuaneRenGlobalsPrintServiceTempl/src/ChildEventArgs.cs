/*
 * Carries the template item that a band's OnChildAdded handler receives and repositions.
 */
using System;

namespace QuaneRen.Globals.PrintService.Templates
{
	public class ChildEventArgs : EventArgs
	{
		private TemplateItem child;

		public TemplateItem Child
		{
			get { return this.child; }
		}

		public ChildEventArgs(TemplateItem child)
		{
			this.child = child;
		}
	}
}
