// Stand-in for the AjaxControlToolkit CalendarExtender: see AjaxControlToolkit.csproj.
using System;
using System.Web.UI;

namespace AjaxControlToolkit
{
	/// <summary>
	/// Extends the text box TargetControlID: a click on PopupButtonID shows a date field beside it; the date picked is
	/// written into the text box as dd.MM.yyyy (Format). Without a popup button the text box itself opens it.
	/// </summary>
	public class CalendarExtender : Control
	{
		private string targetControlID = "";
		private string popupButtonID = "";
		private string format = "dd.MM.yyyy";

		public string TargetControlID
		{
			get { return targetControlID; }
			set { targetControlID = value ?? ""; }
		}

		public string PopupButtonID
		{
			get { return popupButtonID; }
			set { popupButtonID = value ?? ""; }
		}

		/// <summary>Date format in the text box: dd, MM and yyyy are replaced.</summary>
		public string Format
		{
			get { return format; }
			set { format = value ?? "dd.MM.yyyy"; }
		}

		protected override void Render(HtmlTextWriter writer)
		{
			Control target = NamingContainer.FindControl(TargetControlID);
			if (target == null)
				throw new InvalidOperationException("CalendarExtender: no control " + TargetControlID);
			Control button = PopupButtonID.Length > 0 ? NamingContainer.FindControl(PopupButtonID) : null;
			string opener = button != null ? button.ClientID : target.ClientID;
			string picker = ClientID + "_date";

			writer.AddAttribute(HtmlTextWriterAttribute.Id, picker);
			writer.AddAttribute(HtmlTextWriterAttribute.Type, "date");
			writer.AddStyleAttribute(HtmlTextWriterStyle.Display, "none");
			writer.RenderBeginTag(HtmlTextWriterTag.Input);
			writer.RenderEndTag();
			writer.Write("<script type=\"text/javascript\">(function(){");
			writer.Write("var p=document.getElementById('" + picker + "'),t=document.getElementById('" + target.ClientID + "'),");
			writer.Write("o=document.getElementById('" + opener + "'),f='" + Format.Replace("'", "") + "';");
			writer.Write("o.onclick=function(){p.style.display=p.style.display=='none'?'inline':'none';return false;};");
			writer.Write("p.onchange=function(){var d=p.value.split('-');if(d.length==3){");
			writer.Write("t.value=f.replace('yyyy',d[0]).replace('MM',d[1]).replace('dd',d[2]);}p.style.display='none';};");
			writer.Write("})();</script>");
		}
	}
}
