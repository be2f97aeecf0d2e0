/*
 * Immutable e-mail subject (Theme) and body (Text) for SendEMail subscribers; the constructor
 * takes theme first, then text.
 */
using System;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.ClientDistributeManagement
{
	public class SendEMailEventArgs: EventArgs
	{
		private string text;

		private string theme;

		public SendEMailEventArgs(string theme, string text)
		{
			this.text = text;
			this.theme = theme;
		}

		public string Text
		{
			get { return text; }
		}

		public string Theme
		{
			get { return theme; }
		}
	}
}
