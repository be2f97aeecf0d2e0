/*
 * Streams the report HTML that SettingsProvider.ShowReport stored, then clears it. With nothing
 * stored, the page renders normally.
 */
using System;
using QuaneRen.MP2003.Web.WebSupport.Common;
using QuaneRen.MP2003.WebGate.Plugin.WGFRViewerSupport;

namespace QuaneRen.MP2003.WebGate.Plugin.WGFRViewerWebClient.Forms
{
    public partial class ContentForm : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            Title = string.Format(CultureStrings.TitleTemplate, CultureStrings.ContentFormTitle);

            byte[] content = SettingsProvider.Instance.ReportHtmlContent;

            if (content == null)
            {
                return;
            }

            Response.ContentType = PluginConst.ContentTypeHtml;
            // Clear drops any markup already buffered, so only the report bytes reach the client.
            Response.Clear();

            Response.BufferOutput = false;
            Response.BinaryWrite(content);
            Response.Flush();

            // Cleared before End stops the request, so a reload finds null.
            SettingsProvider.Instance.ReportHtmlContent = null;
            Response.End();
        }
    }
}
