/*
 * Redirects every request to the authorization form, passing false so the current response is not
 * ended.
 */
using System;
using QuaneRen.MP2003.Web.WebSupport.Common;

namespace QuaneRen.MP2003.WebGate.Plugin.WGFRViewerWebClient
{
    public partial class Default : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            Response.Redirect(SettingsProvider.Instance.AuthorizationFormPath, false);
        }
    }
}
