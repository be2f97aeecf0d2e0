/*
 * Shows the error caption that SettingsProvider.ShowErrorForm decoded from the server's reply,
 * filling it only on the first load.
 */
using System;
using QuaneRen.MP2003.Web.WebSupport.Common;

namespace QuaneRen.MP2003.WebGate.Plugin.WGFRViewerWebClient.Forms
{
    public partial class LicenseDenyForm : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            Title = string.Format(CultureStrings.TitleTemplate, CultureStrings.ServiceUnavailable);

            if (IsPostBack)
            {
                return;
            }

            labelCaption.Text = SettingsProvider.Instance.ErrorCaption;
        }
    }
}
